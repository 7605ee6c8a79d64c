// Stand-in for Enterprise Library 4.1 Security.Cryptography: AES with the key of the named
// symmetric provider in the securityCryptographyConfiguration section.
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Security.Cryptography
{
	/// <summary>
	/// &lt;add name="..." key="base64 AES key" /&gt;
	/// </summary>
	public class SymmetricProviderData : NamedConfigurationElement
	{
		[ConfigurationProperty("key", IsRequired = true)]
		public string Key
		{
			get { return (string)this["key"]; }
		}
	}

	public class CryptographySettings : ConfigurationSection
	{
		public const string SectionName = "securityCryptographyConfiguration";

		[ConfigurationProperty("symmetricCryptoProviders")]
		public NamedElementCollection<SymmetricProviderData> SymmetricCryptoProviders
		{
			get { return (NamedElementCollection<SymmetricProviderData>)this["symmetricCryptoProviders"]; }
		}
	}

	public static class Cryptographer
	{
		/// <summary>
		/// Returns base64 of a random IV followed by the AES-CBC cipher text of the UTF-8 plain text,
		/// without its '=' padding: ASP.NET reads a cookie value holding '=' as subkeys.
		/// </summary>
		public static string EncryptSymmetric(string symmetricInstance, string plaintext)
		{
			using (Aes aes = CreateAes(symmetricInstance))
			using (MemoryStream output = new MemoryStream())
			{
				aes.GenerateIV();
				output.Write(aes.IV, 0, aes.IV.Length);
				using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
				{
					byte[] data = Encoding.UTF8.GetBytes(plaintext);
					crypto.Write(data, 0, data.Length);
				}
				// The trailing '=' padding is cut off here and DecryptSymmetric adds it back, so
				// this text is not the padded base64 that Enterprise Library's Cryptographer
				// returns.
				return Convert.ToBase64String(output.ToArray()).TrimEnd('=');
			}
		}

		public static string DecryptSymmetric(string symmetricInstance, string ciphertextBase64)
		{
			byte[] data = Convert.FromBase64String(ciphertextBase64.PadRight(ciphertextBase64.Length + (4 - ciphertextBase64.Length % 4) % 4, '='));
			using (Aes aes = CreateAes(symmetricInstance))
			{
				byte[] iv = new byte[aes.BlockSize / 8];
				if (data.Length < iv.Length)
					throw new CryptographicException("The cipher text is too short.");
				Array.Copy(data, iv, iv.Length);
				aes.IV = iv;
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
					return Encoding.UTF8.GetString(plain);
				}
			}
		}

		static Aes CreateAes(string symmetricInstance)
		{
			CryptographySettings settings = ConfigurationManager.GetSection(CryptographySettings.SectionName) as CryptographySettings;
			if (settings == null || !settings.SymmetricCryptoProviders.Contains(symmetricInstance))
				throw new ConfigurationErrorsException("The symmetric provider '" + symmetricInstance + "' is not configured.");
			Aes aes = Aes.Create();
			// The key is read as base64 straight from configuration; Enterprise Library keeps a
			// symmetric provider's key in a DPAPI-protected key file.
			aes.Key = Convert.FromBase64String(settings.SymmetricCryptoProviders.Get(symmetricInstance).Key);
			return aes;
		}
	}
}
