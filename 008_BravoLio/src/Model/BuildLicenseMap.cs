using Common;
using BravoLio.Bridge.Model;
using NetworkInfo = BravoLio.Bridge.Model.ApplicationSettings.NetworkInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BravoLio.Model
{
	internal static class BetaCryptoHelper
	{
		#region [  Private Static Values  ]

		private static byte[] _key = null;
		private static byte[] _iV = null;

		#endregion [  Private Static Values  ]

		#region [  Public Functions  ]
		static BetaCryptoHelper()
		{
			// The static constructor derives the default key and IV once, on first use of the
			// class. If derivation throws here, every later use of the class fails with a
			// TypeInitializationException.
			GenerateSignature("BETA_KEY_PLACEHOLDER", "BETA_SALT_PLACEHOLDER", out _key, out _iV);
		}

		/// <summary>
		/// Throws FormatException when the input is not valid Base64.
		/// </summary>
		internal static byte[] Decode(string encoded)
		{
			return Convert.FromBase64String(encoded);
		}

		internal static string Encode(byte[] decoded)
		{
			return Convert.ToBase64String(decoded);
		}

		/// <summary>
		/// The key and IV are derived once per call, not per string. The result is a fully built
		/// list, so nothing is deferred.
		/// </summary>
		internal static IEnumerable<string> EncryptStrings(IEnumerable<string> plainText, string key, string iV)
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
		internal static IEnumerable<string> DecryptStrings(IEnumerable<string> cipherText, string key, string iV)
		{
			List<string> oList = new List<string>();
			byte[] oKey, oIV;

			//Generate byte arrays from key and iV
			GenerateSignature(key, iV, out oKey, out oIV);

			foreach (string oText in cipherText)
				oList.Add(Decrypt(Decode(oText), oKey, oIV));

			return oList;
		}

		internal static List<byte[]> Encrypt(List<string> plainText, string key, string iV)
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

		internal static List<string> Decrypt(List<byte[]> cipherText, string key, string iV)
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

		internal static byte[] Encrypt(string plainText, string key, string iV)
		{
			byte[] oKey;
			byte[] oIV;

			//Generate byte arrays from key and iV
			GenerateSignature(key, iV, out oKey, out oIV);

			return Encrypt(plainText, oKey, oIV);
		}

		internal static string Decrypt(byte[] cipherText, string key, string iV)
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
		internal static byte[] Encrypt(string plainText)
		{
			return Encrypt(plainText, _key, _iV);
		}

		internal static string Decrypt(byte[] cipherText)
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

	/// <summary>
	/// Holds the fixed server entries. OtherNetworkSettings is deliberately not readonly, because
	/// ApplySettingsToBuild replaces it.
	/// </summary>
	internal static class BuildConfig
	{
		#region [  Internal Readonly Values  ]

		internal static readonly NetworkInfo PrimaryFTPSettings = new NetworkInfo(BravoLio.Bridge.Model.NetworkInfoIdentifier.PrimaryFTP
																							, BravoLio.Bridge.Model.LocalizableStrings.Buttons.GetNetworkInfoDisplay(BravoLio.Bridge.Model.NetworkInfoIdentifier.PrimaryFTP)
																							, Common.Net.NetworkCommunicationProtocol.SFTP
																							, "ftp://eftp.firmware.example/FIRMWARE/"
																							, "FTP_USER_PLACEHOLDER"
																							, ""
																							, 4);

		internal static readonly NetworkInfo SecondaryFTPSettings = new NetworkInfo(BravoLio.Bridge.Model.NetworkInfoIdentifier.SecondaryFTP
																							, BravoLio.Bridge.Model.LocalizableStrings.Buttons.GetNetworkInfoDisplay(BravoLio.Bridge.Model.NetworkInfoIdentifier.SecondaryFTP)
																							, Common.Net.NetworkCommunicationProtocol.SFTP
																							, "ftp://eftp2.firmware.example/FIRMWARE/"
																							, "FTP_USER_PLACEHOLDER"
																							, ""
																							, 2);

		internal static readonly NetworkInfo StagingHTTPSettings = new NetworkInfo(BravoLio.Bridge.Model.NetworkInfoIdentifier.StagingHttp
																							, BravoLio.Bridge.Model.LocalizableStrings.Buttons.GetNetworkInfoDisplay(BravoLio.Bridge.Model.NetworkInfoIdentifier.StagingHttp)
																							, Common.Net.NetworkCommunicationProtocol.HTTP
																							, "https://service-staging.example/api/"
																							, ""
																							, ""
																							, 4);

		internal static readonly NetworkInfo ProductionHTTPSettings = new NetworkInfo(BravoLio.Bridge.Model.NetworkInfoIdentifier.ProductionHttp
																							, BravoLio.Bridge.Model.LocalizableStrings.Buttons.GetNetworkInfoDisplay(BravoLio.Bridge.Model.NetworkInfoIdentifier.ProductionHttp)
																							, Common.Net.NetworkCommunicationProtocol.HTTP
																							, "https://service-live.example/api/"
																							, ""
																							, ""
																							, 4);

		internal static NetworkInfo OtherNetworkSettings = new NetworkInfo(BravoLio.Bridge.Model.NetworkInfoIdentifier.OtherNetwork
																							, BravoLio.Bridge.Model.LocalizableStrings.Buttons.GetNetworkInfoDisplay(BravoLio.Bridge.Model.NetworkInfoIdentifier.OtherNetwork)
																							, Common.Net.NetworkCommunicationProtocol.HTTP
																							, ""
																							, ""
																							, ""
																							, 4);
		#endregion [  Internal Readonly Values  ]

		#region [  Private Values  ]

		/// <summary>
		/// Static initializers run in text order, so this map must stay below the NetworkInfo
		/// fields whose Identifier it reads. Otherwise it would dereference null.
		/// </summary>
		private static Dictionary<NetworkInfoIdentifier, string> PasswordMap
			= new Dictionary<NetworkInfoIdentifier, string>() {
				{ PrimaryFTPSettings.Identifier, "FTP_PASSWORD_PLACEHOLDER"},
				{ SecondaryFTPSettings.Identifier, "FTP_PASSWORD_PLACEHOLDER"},
				{ StagingHTTPSettings.Identifier, ""},
				{ ProductionHTTPSettings.Identifier, ""},
				{ OtherNetworkSettings.Identifier, ""}
			};

		#endregion [  Private Values  ]
		internal static Dictionary<NetworkInfoIdentifier, NetworkInfo> NetworkInfoMap
			= new Dictionary<NetworkInfoIdentifier, NetworkInfo>() {
								{ PrimaryFTPSettings.Identifier, PrimaryFTPSettings},
								{ SecondaryFTPSettings.Identifier, SecondaryFTPSettings},
								{ StagingHTTPSettings.Identifier, StagingHTTPSettings},
								{ ProductionHTTPSettings.Identifier, ProductionHTTPSettings},
								{ OtherNetworkSettings.Identifier, OtherNetworkSettings}
							};

		#region [  Internal Functions  ]

		internal static string GetNetworkPassword(NetworkInfoIdentifier identifier)
		{
			if (identifier == NetworkInfoIdentifier.OtherNetwork)
				return OtherNetworkSettings.Password;

			// OtherNetwork is answered first because its password lives on the replaceable
			// instance. Any identifier not in PasswordMap throws KeyNotFoundException.
			return PasswordMap[identifier];
		}

		#endregion [  Internal Functions  ]
	}

	public static class BuildLicenseMap
	{
		#region [  Public Singleton Static Properties  ]

		public static Common.License License
		{
			get
			{
				return oLicense;
			}
		}

		#endregion [  Public Singleton Static Properties  ]

		#region [  Public Functions  ]

		/// <summary>
		/// Each call returns a new provider, but the provider reads License live, so it reflects
		/// InitLicense even if created earlier.
		/// </summary>
		public static ISecurityProvider ToSecurityProvider()
		{
			return new BuildLicenseSecurityProvider();
		}

		public static bool IsDeviceLockCountEnabled(License buildLicense)
		{
			return buildLicense.Level == LicenseLevel.Full;
		}

		public static bool IsDeviceFilterEnabled(License buildLicense)
		{
			return buildLicense.Level == LicenseLevel.Full;
		}

		public static bool IsAdHocNetworkAvailable(License buildLicense)
		{
			return buildLicense.Level == LicenseLevel.Full;
		}

		public static bool RequiresConstantInternet(License buildLicense)
		{
			return buildLicense.Level == LicenseLevel.Manufacturer || buildLicense.Level == LicenseLevel.Full;
		}

		public static bool IsSettingsSumaryAvailable(License buildLicense)
		{
			// True for every level except Consumer, including any level not named in this class.
			return !(buildLicense.Level == LicenseLevel.Consumer);
		}

		public static bool IsExternalFlashAvailable(License buildLicense)
		{
			return true;
		}

		public static IEnumerable<NetworkInfo> GetAvailableNetworks(License buildLicense)
		{
			LinkedList<NetworkInfo> oNetworks = new LinkedList<NetworkInfo>();

			// A level not listed here gets an empty list, not an exception.
			switch (buildLicense.Level)
			{
				case LicenseLevel.Consumer:
					oNetworks.AddLast(BuildConfig.ProductionHTTPSettings);
					oNetworks.AddLast(BuildConfig.StagingHTTPSettings);
					break;

				case LicenseLevel.Full:
					oNetworks.AddLast(BuildConfig.PrimaryFTPSettings);
					oNetworks.AddLast(BuildConfig.SecondaryFTPSettings);
					oNetworks.AddLast(BuildConfig.ProductionHTTPSettings);
					oNetworks.AddLast(BuildConfig.StagingHTTPSettings);
					oNetworks.AddLast(BuildConfig.OtherNetworkSettings);
					break;

				case LicenseLevel.Manufacturer:
					oNetworks.AddLast(BuildConfig.PrimaryFTPSettings);
					oNetworks.AddLast(BuildConfig.SecondaryFTPSettings);
					break;
			}

			return oNetworks;
		}

		public static bool IsNavigationAllowed(License buildLicense, ContentViews content)
		{
			switch (buildLicense.Level)
			{
				case LicenseLevel.Manufacturer:
					switch (content)
					{
						case ContentViews.Settings:
						case ContentViews.Flash:
						case ContentViews.ConnectedDevices:
						case ContentViews.Advanced:
						case ContentViews.Log:
							return true;
						case ContentViews.DebugTab:
							// DebugTab is open to Manufacturer only for these two licence keys.
							return buildLicense.LicenseKey == "FCON" || buildLicense.LicenseKey == "INN";
						default:
							return false;
					}
				case LicenseLevel.Full:
					switch (content)
					{
						case ContentViews.NotificationSection:
						case ContentViews.Login:

						case ContentViews.Settings:
						case ContentViews.Input:
						case ContentViews.Online:
						case ContentViews.Flash:
						case ContentViews.ConnectedDevices:
						case ContentViews.FlashLog:
						case ContentViews.Log:
						case ContentViews.ScheduledLog:
						case ContentViews.Advanced:

						case ContentViews.CreateRelease:
						case ContentViews.ListReleases:
						case ContentViews.MinimumVersionDialog:
						case ContentViews.UploadRelease:
						case ContentViews.ReleaseDetails:
						case ContentViews.EditRelease:
						case ContentViews.DeleteRelease:
						case ContentViews.ReleaseHistory:
						case ContentViews.DebugTab:
							return true;
						default:
							return false;
					}

				// Consumer and any unlisted level land here. Settings is not in this list, which
				// is why ApplySettingsToBuild falls back to Input for Consumer.
				default:
					switch (content)
					{
						case ContentViews.NotificationSection:
						case ContentViews.Input:
						case ContentViews.FlashLog:

						case ContentViews.CreateRelease:
						case ContentViews.ListReleases:
						case ContentViews.MinimumVersionDialog:
						case ContentViews.ReleaseDetails:
						case ContentViews.EditRelease:
						case ContentViews.DeleteRelease:
						case ContentViews.ReleaseHistory:
							return true;
						default:
							return false;
					}
			}
		}


		public static void ApplySettingsToBuild(HashSet<int> licensedApplicationIds, bool isNew)
		{
			License oBuildLicense = License;
			ApplicationSettings currentSettings = ApplicationSettings.Current;
			// Nothing is changed until InitLicense has set a licence.
			if (oBuildLicense == null)
				return;

			if (isNew)
			{
				// No default branch, so an unlisted level gets no defaults even when isNew is
				// true. The force step below still runs for it.
				switch (oBuildLicense.Level)
				{
					case LicenseLevel.Consumer:
						DefaultConsumerSettings(currentSettings);
						break;

					case LicenseLevel.Full:
						DefaultTBSettings(currentSettings);
						break;

					case LicenseLevel.Manufacturer:
						DefaultManufacturerSettings(currentSettings);
						break;
				}
			}

			// Full and every unlisted level share the TB rules.
			switch (oBuildLicense.Level)
			{
				case LicenseLevel.Consumer:
					ForceConsumerSettings(currentSettings);
					break;

				case LicenseLevel.Manufacturer:
					ForceManufacturerSettings(currentSettings, licensedApplicationIds);
					break;

				default:
					ForceTBSettings(currentSettings);
					break;

			}

			// The fallback view must be one IsNavigationAllowed accepts for that level: Input for
			// Consumer, Settings for Manufacturer and Full.
			if (!IsNavigationAllowed(oBuildLicense, currentSettings.SelectedContentView))
			{
				if (oBuildLicense.Level == LicenseLevel.Consumer)
					currentSettings.SelectedContentView = ContentViews.Input;
				else
					currentSettings.SelectedContentView = ContentViews.Settings;
			}

			// Opening on Input applies consumer settings at any level, after the level-specific
			// force step. This resets the network, the count type, the application id and beta.
			if (currentSettings.SelectedContentView == ContentViews.Input)
				ForceConsumerSettings(currentSettings);

			// A selected id of 0 means none and is left alone. licensedApplicationIds must not be
			// null. An empty set clears the selection, and an unlicensed id is replaced by the
			// set's first element.
			if (currentSettings.DeviceSettings.SelectedApplicationId > 0)
			{
				if (licensedApplicationIds.Count > 0)
				{
					if (!licensedApplicationIds.Contains(currentSettings.DeviceSettings.SelectedApplicationId))
						currentSettings.DeviceSettings.SelectedApplicationId = licensedApplicationIds.First();
				}
				else
					currentSettings.DeviceSettings.SelectedApplicationId = 0;
			}


			// Runs last so the Other entry mirrors the settings after all forcing above. A clone
			// is used so later edits to either object do not affect the other.
			BuildConfig.OtherNetworkSettings = currentSettings.NetworkSettings.StrongTypedClone();
			// The clone carries the source's identifier and name, so both are overwritten to keep
			// it recognisable as OtherNetwork.
			BuildConfig.OtherNetworkSettings.Identifier = NetworkInfoIdentifier.OtherNetwork;
			BuildConfig.OtherNetworkSettings.Name = BravoLio.Bridge.Model.LocalizableStrings.Buttons.GetNetworkInfoDisplay(NetworkInfoIdentifier.OtherNetwork);
			// The map still points at the previous instance, so it must be updated too. Otherwise
			// lookups through the map and the field would disagree.
			BuildConfig.NetworkInfoMap[NetworkInfoIdentifier.OtherNetwork] = BuildConfig.OtherNetworkSettings;
		
		}

		#endregion [  Public Functions  ]

		#region [  Private Functions  ]

		private static void DefaultManufacturerSettings(ApplicationSettings currentSettings)
		{
			currentSettings.NetworkSettings = BuildConfig.PrimaryFTPSettings.StrongTypedClone();
			currentSettings.SelectedContentView = ContentViews.Settings;
			// DeviceSettings is recreated before DeviceCountType is set. Reordering these two
			// lines would lose the count type.
			currentSettings.DeviceSettings = new ApplicationSettings.DeviceInfo();
			
			currentSettings.DeviceSettings.DeviceCountType = DeviceCountType.Off;
		}
		private static void DefaultConsumerSettings(ApplicationSettings currentSettings)
		{
			currentSettings.NetworkSettings = BuildConfig.ProductionHTTPSettings.StrongTypedClone();
			currentSettings.DeviceSettings = new ApplicationSettings.DeviceInfo();
			currentSettings.SelectedContentView = ContentViews.Settings;
			currentSettings.DeviceSettings.DeviceCountType = DeviceCountType.Download;
		}

		private static void DefaultTBSettings(ApplicationSettings currentSettings)
		{
			currentSettings.NetworkSettings = BuildConfig.PrimaryFTPSettings.StrongTypedClone();
			currentSettings.DeviceSettings = new ApplicationSettings.DeviceInfo();
			currentSettings.SelectedContentView = ContentViews.Settings;
			currentSettings.DeviceSettings.DeviceCountType = DeviceCountType.Off;
		}

		internal static void ForceConsumerSettings(ApplicationSettings currentSettings)
		{
			currentSettings.NetworkSettings = BuildConfig.ProductionHTTPSettings.StrongTypedClone();
			currentSettings.DeviceSettings.DeviceCountType = DeviceCountType.Download;
			currentSettings.DeviceSettings.SelectedApplicationId = 0;
			currentSettings.IsBetaActivated = false;
		}

		private static void ForceManufacturerSettings(ApplicationSettings currentSettings, HashSet<int> licensedApplicationIds)
		{
			// Any non-SFTP or missing network is replaced with the primary FTP entry. An existing
			// SFTP choice, including the secondary one, is kept.
			if (currentSettings.NetworkSettings == null || currentSettings.NetworkSettings.Protocol != Common.Net.NetworkCommunicationProtocol.SFTP)
				currentSettings.NetworkSettings = BuildConfig.PrimaryFTPSettings.StrongTypedClone();


			currentSettings.DeviceSettings.DeviceCountType = DeviceCountType.Off;

			// FirstOrDefault yields 0 for an empty set, so the selection stays at "none" in that
			// case.
			if (currentSettings.DeviceSettings.SelectedApplicationId == 0)
				currentSettings.DeviceSettings.SelectedApplicationId = licensedApplicationIds.FirstOrDefault();
		}

		private static void ForceTBSettings(ApplicationSettings currentSettings)
		{
			if (currentSettings.NetworkSettings == null || currentSettings.NetworkSettings.Protocol != Common.Net.NetworkCommunicationProtocol.SFTP)
				currentSettings.NetworkSettings = BuildConfig.PrimaryFTPSettings.StrongTypedClone();

			currentSettings.DeviceSettings.DeviceCountType = DeviceCountType.Off;
		}
		#endregion [  Private Functions  ]

		public static void InitLicense()
		{
			// The lock makes the lookup run at most once per successful result. A null result
			// leaves oLicense null, so the next call tries again.
			lock(oSyncLock)
			{
				if (oLicense == null)
					oLicense = LicenseManager.GetLicenseByKey("CSR");
			}
		}

		#region [  Private Static Values  ]
		private static Common.License oLicense;
		private static readonly Object oSyncLock = new Object();
		#endregion [  Private Static Values  ]

		public class BuildLicenseSecurityProvider : ISecurityProvider
		{
			public bool IsExternalFlashAvailable()
			{
				return BuildLicenseMap.IsExternalFlashAvailable(BuildLicenseMap.License);
			}
		}
	}
}
