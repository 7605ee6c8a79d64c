using System;
using System.Configuration;
using System.Web.Configuration;
using System.Web.Security;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Collections;
using Microsoft.Practices.EnterpriseLibrary.Security.Cryptography;

namespace MS.Services
{
	/// <summary>
	/// Helper is class with helper methods
	/// </summary>
	public class Helper
	{
		#region Private Variables
		private static Hashtable cache = new Hashtable();
		/// <summary>
		/// Normal copies characters to the output; Parameter collects a placeholder name into the
		/// buffer until the closing brace.
		/// </summary>
		private enum ParseState{Normal, Parameter}
		public static ExtensionHelper ExtensionHelper = new ExtensionHelper();

		#endregion

		#region Helper Methods For AuthorizeUser Function

		/// <summary>
		/// Returns null when the section is absent or is not a MembershipSection, because the cast
		/// uses "as".
		/// </summary>
		public static MembershipSection GetMembershipSection()
		{
			return ConfigurationManager.GetSection("system.web/membership") as MembershipSection;
		}

		/// <summary>
		/// Builds a new provider instance from the named membership entry on every call. Returns
		/// null when the section or the named entry is missing. Exceptions thrown while
		/// constructing the provider reach the caller.
		/// </summary>
		public static MembershipProvider GetMembershipProvider(string name)
		{
			MembershipProvider provider = null;

			MembershipSection section = GetMembershipSection();
			if(section != null)
			{	
				ProviderSettings ps = section.Providers[name];
				if(ps != null)
				{
					provider = ProvidersHelper.InstantiateProvider(ps, typeof(MembershipProvider))
						as MembershipProvider;
				}
			}
			return provider;
		}

		public static RoleManagerSection GetRoleManagerSection()
		{
			return ConfigurationManager.GetSection("system.web/roleManager") as RoleManagerSection;
		}

		/// <summary>
		/// The same lookup for role providers, except that any exception thrown while constructing
		/// the provider is swallowed. A null result therefore covers a missing section, a missing
		/// name and a failed construction alike.
		/// </summary>
		public static RoleProvider GetRoleProvider(string name)
		{
			RoleProvider provider = null;

			RoleManagerSection section = GetRoleManagerSection();
			if(section != null)
			{	
				ProviderSettings ps = section.Providers[name];
				if(ps != null)
				{
					try
					{
				provider = ProvidersHelper.InstantiateProvider(ps, typeof(RoleProvider))
					as RoleProvider;
						}
					catch{}
				}
			}
			return provider;
		}
		#endregion

		#region Tools
	
				/// <summary>
				/// Encrypts specified plain text using Rijndael symmetric key algorithm
				/// and returns a hex string.
				/// </summary>
				/// <param name="plainText">
				/// Plain text to be encrypted.
				/// </param>
				/// <param name="passPhrase">
				/// Passphrase from which a pseudo-random password will be derived. The
				/// derived password will be used to generate the encryption key.
				/// Passphrase can be any string. In this example we assume that this
				/// passphrase is an ASCII string.
				/// </param>
				/// <param name="saltValue">
				/// Salt value used along with passphrase to generate password. Salt can
				/// be any string. In this example we assume that salt is an ASCII string.
				/// </param>
				/// <param name="hashAlgorithm">
				/// Hash algorithm used to generate password. Allowed values are: "MD5" and
				/// "SHA1". SHA1 hashes are a bit slower, but more secure than MD5 hashes.
				/// </param>
				/// <param name="passwordIterations">
				/// Number of iterations used to generate password. One or two iterations
				/// should be enough.
				/// </param>
				/// <param name="initVector">
				/// Initialization vector (or IV). This value is required to encrypt the
				/// first block of plaintext data. For RijndaelManaged class IV must be 
				/// exactly 16 ASCII characters long.
				/// </param>
				/// <param name="keySize">
				/// Size of encryption key in bits. Allowed values are: 128, 192, and 256.
				/// Longer keys are more secure than shorter keys.
				/// </param>
				/// <returns>
				/// Hex encoded string containing encrypted value.
				/// </returns>
				/// <remarks>
				/// If any of the specified arguments is null, an exception will be thrown.
				/// </remarks>
			#region For Backwards Compatibility!
				[Obsolete("Use Microsoft.Practices.EnterpriseLibrary.Security.Cryptography instead.")]
				private static string EncryptHex(	string plainText,
					string passPhrase,
					string saltValue,
					string hashAlgorithm,
					int passwordIterations,
					string initVector,
					int keySize)
				{
					// Convert strings defining encryption key characteristics into byte
					// arrays. Let us assume that strings only contain ASCII codes.
					// If strings include Unicode characters, use Unicode, UTF7. or UTF8 
					// encoding.
					byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
					// Encoding.ASCII turns each non-ASCII character into '?'. Two salts that
					// differ only in such characters derive the same key.
					byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
				
					// Convert our plaintext into a byte array.
					// Let us assume that plaintext contains UTF8-encoded characters.
					byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
				
					// First, we must create a password, from which the key will be derived.
					// This password will be generated from the specified passphrase and 
					// salt value. The password will be created using the specified hash 
					// algorithm. Password creation can be done in several iterations.
					PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, 
						saltValueBytes, 
						hashAlgorithm, 
						passwordIterations);
				
					// Use the password to generate pseudo-random bytes for the encryption
					// key. Specify the size of the key in bytes (instead of bits).
					byte[] keyBytes = password.GetBytes(keySize / 8);
				
					// Create uninitialized Rijndael encryption object.
					RijndaelManaged symmetricKey = new RijndaelManaged();
				
					// It is reasonable to set encryption mode to Cipher Block Chaining
					// (CBC). Use default options for other symmetric key parameters.
					symmetricKey.Mode = CipherMode.CBC;        
				
					// Generate encryptor from the existing key bytes and initialization 
					// vector. Key size will be defined based on the number of the key 
					// bytes.
					ICryptoTransform encryptor = symmetricKey.CreateEncryptor(
						keyBytes, 
						initVectorBytes);
				
					// Define memory stream which will be used to hold encrypted data.
					MemoryStream memoryStream = new MemoryStream();
								
					// Define cryptographic stream (always use Write mode for encryption).
					CryptoStream cryptoStream = new CryptoStream(memoryStream, 
						encryptor,
						CryptoStreamMode.Write);
					// Start encrypting.
					cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
				
					// Finish encrypting.
					cryptoStream.FlushFinalBlock();
				
					// Convert our encrypted data from a memory stream into a byte array.
					byte[] cipherTextBytes = memoryStream.ToArray();
				
					// Close both streams.
					memoryStream.Close();
					cryptoStream.Close();
				
					// Convert encrypted data into a hex string.
					string cipherText = ToHexString(cipherTextBytes);
				
					// Return encrypted string.
					return cipherText;
				}
				
				/// <summary>
				/// Decrypts specified ciphertext using Rijndael symmetric key algorithm.
				/// </summary>
				/// <param name="cipherText">
				/// Hex-formatted ciphertext value.
				/// </param>
				/// <param name="passPhrase">
				/// Passphrase from which a pseudo-random password will be derived. The
				/// derived password will be used to generate the encryption key.
				/// Passphrase can be any string. In this example we assume that this
				/// passphrase is an ASCII string.
				/// </param>
				/// <param name="saltValue">
				/// Salt value used along with passphrase to generate password. Salt can
				/// be any string. In this example we assume that salt is an ASCII string.
				/// </param>
				/// <param name="hashAlgorithm">
				/// Hash algorithm used to generate password. Allowed values are: "MD5" and
				/// "SHA1". SHA1 hashes are a bit slower, but more secure than MD5 hashes.
				/// </param>
				/// <param name="passwordIterations">
				/// Number of iterations used to generate password. One or two iterations
				/// should be enough.
				/// </param>
				/// <param name="initVector">
				/// Initialization vector (or IV). This value is required to encrypt the
				/// first block of plaintext data. For RijndaelManaged class IV must be
				/// exactly 16 ASCII characters long.
				/// </param>
				/// <param name="keySize">
				/// Size of encryption key in bits. Allowed values are: 128, 192, and 256. 
				/// Longer keys are more secure than shorter keys.
				/// </param>
				/// <returns>
				/// Decrypted string value.
				/// </returns>
				/// <remarks>
				/// Most of the logic in this function is similar to the Encrypt
				/// logic. In order for decryption to work, all parameters of this function
				/// - except cipherText value - must match the corresponding parameters of
				/// the Encrypt function which was called to generate the 
				/// ciphertext.
				/// </remarks>
				[Obsolete("Use Microsoft.Practices.EnterpriseLibrary.Security.Cryptography instead.")]
				private static string DecryptHex(	string cipherText,
					string passPhrase,
					string saltValue,
					string hashAlgorithm,
					int passwordIterations,
					string initVector,
					int keySize)
				{
					// Convert strings defining encryption key characteristics into byte
					// arrays. Let us assume that strings only contain ASCII codes.
					// If strings include Unicode characters, use Unicode, UTF7, or UTF8
					// encoding.
					byte[] initVectorBytes      = Encoding.ASCII.GetBytes(initVector);
					// These bytes must equal the salt bytes used in EncryptHex, or the derived key
					// differs.
					byte[] saltValueBytes       = Encoding.ASCII.GetBytes(saltValue);
				
					// Convert our ciphertext into a byte array.
					byte[] cipherTextBytes      = FromHexString(cipherText);
				
					// First, we must create a password, from which the key will be 
					// derived. This password will be generated from the specified 
					// passphrase and salt value. The password will be created using
					// the specified hash algorithm. Password creation can be done in
					// several iterations.
					PasswordDeriveBytes password = new PasswordDeriveBytes(
						passPhrase,
						saltValueBytes,
						hashAlgorithm,
						passwordIterations);
				
					// Use the password to generate pseudo-random bytes for the encryption
					// key. Specify the size of the key in bytes (instead of bits).
					byte[] keyBytes = password.GetBytes(keySize / 8);
				
					// Create uninitialized Rijndael encryption object.
					RijndaelManaged symmetricKey = new RijndaelManaged();
				
					// It is reasonable to set encryption mode to Cipher Block Chaining
					// (CBC). Use default options for other symmetric key parameters.
					symmetricKey.Mode = CipherMode.CBC;
				
					// Generate decryptor from the existing key bytes and initialization 
					// vector. Key size will be defined based on the number of the key 
					// bytes.
					ICryptoTransform decryptor = symmetricKey.CreateDecryptor(
						keyBytes, 
						initVectorBytes);
				
					// Define memory stream which holds the encrypted data.
					MemoryStream memoryStream = new MemoryStream(cipherTextBytes);
								
					// Define cryptographic stream (always use Read mode for decryption).
					CryptoStream cryptoStream = new CryptoStream(memoryStream, 
						decryptor,
						CryptoStreamMode.Read);
				
					// Since at this point we don't know what the size of decrypted data
					// will be, allocate the buffer long enough to hold ciphertext;
					// plaintext is never longer than ciphertext.
					byte[] plainTextBytes = new byte[cipherTextBytes.Length];
				
					// Start decrypting.
					int decryptedByteCount = cryptoStream.Read(plainTextBytes, 
						0, 
						plainTextBytes.Length);
				
					// Close both streams.
					memoryStream.Close();
					cryptoStream.Close();
				
					// Convert decrypted data into a string. 
					// Let us assume that the original plaintext string was UTF8-encoded.
					string plainText = Encoding.UTF8.GetString(plainTextBytes, 
						0, 
						decryptedByteCount);
				
					// Return decrypted string.
					return plainText;
				}
		#endregion

		/// <summary>
		/// Translates byte to Hex
		/// </summary>
		private static char[] hexDigits = {
											  '0', '1', '2', '3', '4', '5', '6', '7',
											  '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'};
		/// <summary>
		/// Each byte becomes two uppercase hex digits, high nibble first; for example {0x0A, 0xFF}
		/// gives "0AFF". An empty array gives "", and a null array throws on Length.
		/// </summary>
		private static string ToHexString(byte[] bytes)
		{
			if (bytes.Length == 0) return "";
			
			char[] charDigits = new char[bytes.Length * 2];
			
			for (int i = 0; i < bytes.Length; i++)
			{
				int b = bytes[i];
				// b is 0..255, so b >> 4 and b & 0xF are both 0..15 and always index inside
				// hexDigits.
				charDigits[i * 2] = hexDigits[b >> 4];
				charDigits[i * 2 + 1] = hexDigits[b & 0xF];
			}
			
			return new string(charDigits);
		}
		
		/// <summary>
		/// From hex to byte
		/// </summary>
		/// <param name="hexString"></param>
		/// <returns></returns>
		private static byte[] FromHexString(string hexString)
		{
			// Null or empty input gives an empty array rather than an exception.
			if (hexString == null || hexString == String.Empty )
				return new byte[0];
			
			// Odd-length input is padded with a trailing '0', so the last digit becomes a high
			// nibble: "ABC" decodes as "ABC0", giving {0xAB, 0xC0}.
			string inputString = hexString + ((hexString.Length%2==1)?"0":"");
			byte[] bytes = new byte[inputString.Length/2];
			char[] digitals = inputString.ToCharArray();
			for (int i = 0; i < digitals.Length; i += 2)
			{
				char c1 = digitals[i];
				char c2 = digitals[i + 1];

				// Both upper and lower case are accepted. Any other character silently counts as
				// 0, so "G1" decodes to 0x01.
				int high = (c1 >= '0' && c1 <= '9') ? ((c1 - '0') << 4)
					: ((c1 >= 'A' && c1 <= 'F') ? (((c1 - 'A')+10) << 4)
					: ((c1 >= 'a' && c1 <= 'f') ? (((c1 - 'a')+10) << 4) : 0));
				int low = (c2 >= '0' && c2 <= '9') ? (c2 - '0')
					: ((c2 >= 'A' && c2 <= 'F') ? ((c2 - 'A') + 10)
					: ((c2 >= 'a' && c2 <= 'f') ? ((c2 - 'a') + 10) : 0));
				// high is 0..240 in steps of 16 and low is 0..15, so the sum always fits in a
				// byte.
				bytes[i / 2] = (byte) (high + low);
			}
			return bytes;
		}
		#endregion

		#region Parameter
		/// <summary>
		/// ParseParameters method parses and replaces stream text {...} with parameter.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="originalText"></param>
		/// <returns></returns>
		public static string ParseParameters(IBriteZaContext context, string originalText)
		{
			// Replaces each {name} with the matching value from the execution parameters. A name
			// with no value drops the whole placeholder. For example, "id={x}&y" with x = "5"
			// gives "id=5&y".
			ParseState state = ParseState.Normal;
			StringBuilder parsedText = new StringBuilder();
			StringBuilder buffer = null;

			// originalText must not be null.
			int length = originalText.Length;
			for(int i = 0; i < length; i++)
			{
				char ch = originalText[i];
				switch(ch)
				{
					case '{':
						// A '{' inside a placeholder is dropped, so placeholders do not nest:
						// "{a{b}" looks up "ab".
						if(state != ParseState.Normal)
							continue;
						buffer = new StringBuilder();
						state = ParseState.Parameter;
						continue;
					case '}':
						// A '}' outside a placeholder is dropped, not copied to the output.
						if(state != ParseState.Parameter)
							continue;
						string paramName = buffer.ToString();
						// Throws InvalidCastException when the stored value is not a string.
						string value = (string)context.Parameters.ExecutionCollection[paramName];
						if(value != null)
							parsedText.Append(value);
						state = ParseState.Normal;
						continue;
				}

				// A placeholder left unterminated at the end is discarded: "x{abc" yields "x".
				if(state == ParseState.Normal)
					parsedText.Append(ch);
				else if(state == ParseState.Parameter)
					buffer.Append(ch);
			}

			return parsedText.ToString();
		}

		#endregion
	}
}
