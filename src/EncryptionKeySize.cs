namespace MS.Services
{
	/// <summary>
	/// Specifies the standard KeySize. Values: 32,128,256,512,1024
	/// 'None' will default to 128.
	/// </summary>
	public enum EncryptionKeySize
	{
		/// <summary>
		/// The type comment says None falls back to a 128-bit key; other members equal their bit
		/// count.
		/// </summary>
		None = 0,
		_32Bit = 32,
		_128Bit = 128,
		_256Bit = 256,
		_512Bit = 512,
		_1024Bit = 1024
	}
}
