/*
 * Selectable hash algorithms; SHA1 is declared first, so it is the default value.
 */
namespace MS.Services
{
	public enum EncryptionHashAlgorithm
	{
		SHA1,
		SHA512,
		SHA384,
		SHA256,
		MD5
	}
}
