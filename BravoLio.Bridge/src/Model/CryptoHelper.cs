using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace BravoLio.Bridge.Model
{
	/// <summary>
	/// AES with a key and IV derived by PBKDF2 from a passphrase and salt. Moved here from BravoLio,
	/// where it stood as BetaCryptoHelper, so that Bridge's Util and BravoLio share one implementation.
	/// </summary>
	public static class CryptoHelper
	{
		#region [  Private Static Values  ]

		private static byte[] _key = null;
		private static byte[] _iV = null;

		#endregion [  Private Static Values  ]

		#region [  Public Functions  ]
		static CryptoHelper()
		{
			// The static constructor derives the default key and IV once, on first use of the
			// class. If derivation throws here, every later use of the class fails with a
			// TypeInitializationException.
			GenerateSignature("BETA_KEY_PLACEHOLDER", "BETA_SALT_PLACEHOLDER", out _key, out _iV);
		}

		/// <summary>
		/// Throws FormatException when the input is not valid Base64.
		/// </summary>
		public static byte[] Decode(string encoded)
		{
			return Convert.FromBase64String(encoded);
		}

		public static string Encode(byte[] decoded)
		{
			return Convert.ToBase64String(decoded);
		}

		/// <summary>
		/// The key and IV are derived once per call, not per string. The result is a fully built
		/// list, so nothing is deferred.
		/// </summary>
		public static IEnumerable<string> EncryptStrings(IEnumerable<string> plainText, string key, string iV)
		{
			List<string> oList = new List<string>();
			byte[] oKey, oIV;

			//Generate byte arrays from key and iV
			GenerateSignature(key, iV, out oKey, out oIV);

			foreach (string sText in plainText)
				oList.Add(Encode(Encrypt(sText, oKey, oIV)));

			return oList;
		}

		/// <summary>
		/// Each entry must be Base64 of ciphertext made with the same key/IV passphrase pair, or
		/// the whole call throws on that entry.
		/// </summary>
		public static IEnumerable<string> DecryptStrings(IEnumerable<string> cipherText, string key, string iV)
		{
			List<string> oList = new List<string>();
			byte[] oKey, oIV;

			//Generate byte arrays from key and iV
			GenerateSignature(key, iV, out oKey, out oIV);

			foreach (string oText in cipherText)
				oList.Add(Decrypt(Decode(oText), oKey, oIV));

			return oList;
		}

		public static List<byte[]> Encrypt(List<string> plainText, string key, string iV)
		{
			List<byte[]> oList = new List<byte[]>();
			byte[] oKey;
			byte[] oIV;

			//Generate byte arrays from key and iV
			GenerateSignature(key, iV, out oKey, out oIV);

			foreach (string sText in plainText)
				oList.Add(Encrypt(sText, oKey, oIV));

			return oList;
		}

		public static List<string> Decrypt(List<byte[]> cipherText, string key, string iV)
		{
			List<string> oList = new List<string>();
			byte[] oKey;
			byte[] oIV;

			//Generate byte arrays from key and iV
			GenerateSignature(key, iV, out oKey, out oIV);

			foreach (var oText in cipherText)
				oList.Add(Decrypt(oText, oKey, oIV));

			return oList;

		}

		public static byte[] Encrypt(string plainText, string key, string iV)
		{
			byte[] oKey;
			byte[] oIV;

			//Generate byte arrays from key and iV
			GenerateSignature(key, iV, out oKey, out oIV);

			return Encrypt(plainText, oKey, oIV);
		}

		public static string Decrypt(byte[] cipherText, string key, string iV)
		{
			byte[] oKey;
			byte[] oIV;

			//Generate byte arrays from key and iV
			GenerateSignature(key, iV, out oKey, out oIV);

			return Decrypt(cipherText, oKey, oIV);
		}

		/// <summary>
		/// Uses the key and IV derived in the static constructor.
		/// </summary>
		public static byte[] Encrypt(string plainText)
		{
			return Encrypt(plainText, _key, _iV);
		}

		public static string Decrypt(byte[] cipherText)
		{
			return Decrypt(cipherText, _key, _iV);
		}
		#endregion

		#region [  Private Functions  ]
		private static void GenerateSignature(string sKey, string sIV, out byte[] bKey, out byte[] bIV)
		{
			using (Aes oAes = Aes.Create())
			{
				// The IV argument becomes the PBKDF2 salt, as ASCII bytes. Rfc2898DeriveBytes
				// throws if the salt is shorter than 8 bytes, and non-ASCII characters become '?'.
				var oSalt = Encoding.ASCII.GetBytes(sIV);
				var oSpec = new Rfc2898DeriveBytes(sKey, oSalt);

				// Key and IV are read one after the other from the same PBKDF2 stream
				// (Rfc2898DeriveBytes: HMAC-SHA1, 1000 iterations by default). Swapping these two
				// lines changes both values, and existing ciphertext would no longer decrypt. With
				// the Aes defaults, KeySize 256 gives 32 key bytes and BlockSize 128 gives 16 IV
				// bytes.
				bKey = oSpec.GetBytes(oAes.KeySize / 8);
				bIV = oSpec.GetBytes(oAes.BlockSize / 8);
			}
		}

		private static byte[] Encrypt(string plainText, byte[] key, byte[] iV)
		{
			// An empty string is rejected the same way as null, so "" can never be encrypted.
			if (plainText == null || plainText.Length <= 0)
				throw new ArgumentNullException("plainText");

			if (key == null || key.Length <= 0)
				throw new ArgumentNullException("key");

			if (iV == null || iV.Length <= 0)
				throw new ArgumentNullException("iV");

			byte[] oEncrypted;

			// Create a new instance of the Aes class.  
			// This generates a new key and initialization vector (IV).
			using (Aes oAes = Aes.Create())
			{

				oAes.Key = key;
				oAes.IV = iV;
				ICryptoTransform oEncryptor = oAes.CreateEncryptor(oAes.Key, oAes.IV);

				using (var oMemoryStream = new System.IO.MemoryStream())
				{
					using (var oCryptoStream = new CryptoStream(oMemoryStream, oEncryptor, CryptoStreamMode.Write))
					using (var oStreamWriter = new System.IO.StreamWriter(oCryptoStream))
						oStreamWriter.Write(plainText);

					// ToArray is read only after the CryptoStream has been disposed, because
					// disposing writes the final padded block. Reading it inside the using would
					// return truncated ciphertext. MemoryStream.ToArray still works after the
					// stream is closed.
					oEncrypted = oMemoryStream.ToArray();
				}
			}

			// Return the encrypted bytes from the memory stream.
			return oEncrypted;
		}

		private static string Decrypt(byte[] cipherText, byte[] key, byte[] iV)
		{
			// An empty array is rejected like null. A wrong key, wrong IV or corrupt input throws
			// a CryptographicException from ReadToEnd rather than returning garbage.
			if (cipherText == null || cipherText.Length <= 0)
				throw new ArgumentNullException("cipherText");

			if (key == null || key.Length <= 0)
				throw new ArgumentNullException("key");

			if (iV == null || iV.Length <= 0)
				throw new ArgumentNullException("iV");

			// Get the string that was decrypted.
			string sDecrypted = null;

			// Create an Aes object
			// with the specified key and IV.
			using (Aes oAes = Aes.Create())
			{

				oAes.Key = key;
				oAes.IV = iV;
				ICryptoTransform oDecryptor = oAes.CreateDecryptor(oAes.Key, oAes.IV);

				using (var msDecrypt = new System.IO.MemoryStream(cipherText))
				using (var oCryptoStream = new CryptoStream(msDecrypt, oDecryptor, CryptoStreamMode.Read))
				using (var oStreamReader = new System.IO.StreamReader(oCryptoStream))
					sDecrypted = oStreamReader.ReadToEnd();
			}

			return sDecrypted;
		}

		#endregion
	}
}
