/*
 * Three named compression levels; Normal is declared first, so it is the default.
 */
namespace MS.Services.Compression
{	
	public enum CompressionLevels
	{				
		Normal, 
		High,
		Low		
	}
}
