/*
 * Holds the build's fixed network endpoints and the licence that decides which features, views and
 * networks the app offers. BuildConfig keeps five NetworkInfo entries, plus maps from identifier
 * to entry and to password. BuildLicenseMap loads one licence through InitLicense, and its query
 * methods turn the licence level into yes/no answers, network lists and allowed views.
 * ApplySettingsToBuild runs after InitLicense and rewrites ApplicationSettings.Current to fit that
 * level. Its last step replaces BuildConfig's OtherNetwork entry with the current network
 * settings, so NetworkInfoMap and GetNetworkPassword then reflect the user's own network.
 */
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
	/// <summary>
	/// Static fields initialize in textual order, so PasswordMap and NetworkInfoMap must stay below
	/// the five settings fields they read; moved above them, they would read null and the type
	/// would fail to initialize.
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

		/// <summary>
		/// Not readonly, because ApplySettingsToBuild replaces this object with one built from the
		/// user's current network settings; the instance created here only lasts until that runs.
		/// </summary>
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
		/// Passwords are kept apart from the NetworkInfo entries and keyed by identifier. The
		/// OtherNetwork entry is never read, because GetNetworkPassword returns before reaching the
		/// map for that identifier.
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
		/// <summary>
		/// Starts out holding the first OtherNetwork object; ApplySettingsToBuild overwrites that
		/// entry so lookups return the replacement and not this stale one.
		/// </summary>
		internal static Dictionary<NetworkInfoIdentifier, NetworkInfo> NetworkInfoMap
			= new Dictionary<NetworkInfoIdentifier, NetworkInfo>() {
								{ PrimaryFTPSettings.Identifier, PrimaryFTPSettings},
								{ SecondaryFTPSettings.Identifier, SecondaryFTPSettings},
								{ StagingHTTPSettings.Identifier, StagingHTTPSettings},
								{ ProductionHTTPSettings.Identifier, ProductionHTTPSettings},
								{ OtherNetworkSettings.Identifier, OtherNetworkSettings}
							};

		#region [  Internal Functions  ]

		/// <summary>
		/// An identifier missing from PasswordMap makes the dictionary indexer throw
		/// KeyNotFoundException.
		/// </summary>
		internal static string GetNetworkPassword(NetworkInfoIdentifier identifier)
		{
			// OtherNetwork reads from the live settings object, which after ApplySettingsToBuild
			// carries whatever password the user's network settings hold.
			if (identifier == NetworkInfoIdentifier.OtherNetwork)
				return OtherNetworkSettings.Password;

			return PasswordMap[identifier];
		}

		#endregion [  Internal Functions  ]
	}

	public static class BuildLicenseMap
	{
		#region [  Public Singleton Static Properties  ]

		/// <summary>
		/// Null until InitLicense has run. Most methods below that take a License dereference it
		/// without a check, so callers must pass a loaded one.
		/// </summary>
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
		/// Each call returns a new provider; it holds no state and reads License only when asked.
		/// </summary>
		public static ISecurityProvider ToSecurityProvider()
		{
			return new BuildLicenseSecurityProvider();
		}

		/// <summary>
		/// Every plugged device the licence allows, in application or bootloader mode, found by each
		/// allowed adapter's ids. Discovery reports the devices plugged before the start before
		/// anyone listens, so the start takes them up from here.
		/// </summary>
		public static List<CommonDevice> GetConnectedDevices()
		{
			// Each allowed id yields two adapters, one per flag value, and null adapters are
			// dropped. Each adapter is looked up by vendor id plus its bootloader or application
			// id, chosen by its mode; a result that is not a CommonDevice becomes null and is
			// dropped. Distinct removes a device reached twice. Example: two ids, one of which
			// lacks a bootloader adapter, give three lookups.
			return License.AllowedDevices
				.SelectMany(id => new[] { CommonDeviceAdapterFactory.CreateAdapter(id, false), CommonDeviceAdapterFactory.CreateAdapter(id, true) })
				.Where(adapter => adapter != null)
				.Select(adapter => EliteUSB.DeviceManager.DefaultManager.GetDeviceByUniqueKey(adapter.VendorId,
					adapter.IsBootloader ? adapter.BootloaderId : adapter.ApplicationId) as CommonDevice)
				.Where(device => device != null)
				.Distinct()
				.ToList();
		}

		/// <summary>
		/// Lock count, device filter and ad hoc network are Full-only; Consumer and Manufacturer
		/// get false.
		/// </summary>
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

		/// <summary>
		/// True for Manufacturer and Full; Consumer and any other level get false.
		/// </summary>
		public static bool RequiresConstantInternet(License buildLicense)
		{
			return buildLicense.Level == LicenseLevel.Manufacturer || buildLicense.Level == LicenseLevel.Full;
		}

		/// <summary>
		/// Written as a negation, so every level except Consumer, including levels not named in
		/// this file, gets true.
		/// </summary>
		public static bool IsSettingsSumaryAvailable(License buildLicense)
		{
			return !(buildLicense.Level == LicenseLevel.Consumer);
		}

		/// <summary>
		/// True for every level. The argument is never read, so the answer holds even when License
		/// is still null.
		/// </summary>
		public static bool IsExternalFlashAvailable(License buildLicense)
		{
			return true;
		}

		/// <summary>
		/// Callers see the networks in the order they are added. A level not listed here gets an
		/// empty sequence. Full receives OtherNetworkSettings as it stands at call time, which
		/// after ApplySettingsToBuild is the user's network.
		/// </summary>
		public static IEnumerable<NetworkInfo> GetAvailableNetworks(License buildLicense)
		{
			LinkedList<NetworkInfo> oNetworks = new LinkedList<NetworkInfo>();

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

		/// <summary>
		/// There are three tables, and the default branch covers Consumer and any unlisted level.
		/// Example: Manufacturer with Input gives false, while Full with Input gives true.
		/// </summary>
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
				// Full's list is the widest, but Login and NotificationSection are absent from
				// Manufacturer's list.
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

				// Only input, flash log and release views pass here; Settings does not.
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


		/// <summary>
		/// Steps run in a fixed order: defaults for new settings, then level rules, then view
		/// fallback, then an Input re-check, then the application id check, then the OtherNetwork
		/// refresh. Later steps depend on earlier ones; ForceConsumerSettings zeroes the
		/// application id, so the id check that follows does nothing.
		/// </summary>
		public static void ApplySettingsToBuild(HashSet<int> licensedApplicationIds, bool isNew)
		{
			License oBuildLicense = License;
			ApplicationSettings currentSettings = ApplicationSettings.Current;
			// With no licence nothing changes, and OtherNetworkSettings keeps its build-time
			// value.
			if (oBuildLicense == null)
				return;

			// The Default methods replace DeviceSettings with a fresh DeviceInfo, which drops any
			// selected application id. They run only when isNew is set.
			if (isNew)
			{
				// An unlisted level gets no defaults here and only the level rules below.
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

			// Any level whose view is Input, Full included, which allows it, gets consumer
			// settings: production HTTP, Download counting, application id 0 and beta off.
			if (currentSettings.SelectedContentView == ContentViews.Input)
				ForceConsumerSettings(currentSettings);

			// A zero id is left alone. Example: licensed {4} with selected 9 becomes 4, and an
			// empty set with selected 9 becomes 0. First takes whichever element the set
			// enumerates first.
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


			// The identifier and name are overwritten so the entry reads as OtherNetwork whichever
			// network the user picked. The map is updated next because it still holds the previous
			// object.
			BuildConfig.OtherNetworkSettings = currentSettings.NetworkSettings.StrongTypedClone();
			BuildConfig.OtherNetworkSettings.Identifier = NetworkInfoIdentifier.OtherNetwork;
			BuildConfig.OtherNetworkSettings.Name = BravoLio.Bridge.Model.LocalizableStrings.Buttons.GetNetworkInfoDisplay(NetworkInfoIdentifier.OtherNetwork);
			BuildConfig.NetworkInfoMap[NetworkInfoIdentifier.OtherNetwork] = BuildConfig.OtherNetworkSettings;
		
		}

		#endregion [  Public Functions  ]

		#region [  Private Functions  ]

		/// <summary>
		/// Manufacturer starts on primary FTP with the Settings view and device counting off.
		/// </summary>
		private static void DefaultManufacturerSettings(ApplicationSettings currentSettings)
		{
			currentSettings.NetworkSettings = BuildConfig.PrimaryFTPSettings.StrongTypedClone();
			currentSettings.SelectedContentView = ContentViews.Settings;
			currentSettings.DeviceSettings = new ApplicationSettings.DeviceInfo();
			
			currentSettings.DeviceSettings.DeviceCountType = DeviceCountType.Off;
		}
		/// <summary>
		/// Unlike the Manufacturer and TB defaults, Consumer starts on production HTTP with
		/// Download counting.
		/// </summary>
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

		/// <summary>
		/// Also called a second time from ApplySettingsToBuild when the view is Input. It keeps the
		/// existing DeviceSettings, so that object must be non-null.
		/// </summary>
		internal static void ForceConsumerSettings(ApplicationSettings currentSettings)
		{
			currentSettings.NetworkSettings = BuildConfig.ProductionHTTPSettings.StrongTypedClone();
			currentSettings.DeviceSettings.DeviceCountType = DeviceCountType.Download;
			currentSettings.DeviceSettings.SelectedApplicationId = 0;
			currentSettings.IsBetaActivated = false;
		}

		/// <summary>
		/// Keeps any SFTP network the user chose; a null network or another protocol falls back to
		/// primary FTP. An id of 0 takes the first licensed id, or stays 0 through FirstOrDefault
		/// when the set is empty.
		/// </summary>
		private static void ForceManufacturerSettings(ApplicationSettings currentSettings, HashSet<int> licensedApplicationIds)
		{
			if (currentSettings.NetworkSettings == null || currentSettings.NetworkSettings.Protocol != Common.Net.NetworkCommunicationProtocol.SFTP)
				currentSettings.NetworkSettings = BuildConfig.PrimaryFTPSettings.StrongTypedClone();


			currentSettings.DeviceSettings.DeviceCountType = DeviceCountType.Off;

			if (currentSettings.DeviceSettings.SelectedApplicationId == 0)
				currentSettings.DeviceSettings.SelectedApplicationId = licensedApplicationIds.FirstOrDefault();
		}

		/// <summary>
		/// Keeps any non-null network whatever its protocol; only device counting is forced off.
		/// </summary>
		private static void ForceTBSettings(ApplicationSettings currentSettings)
		{
			if (currentSettings.NetworkSettings == null)
				currentSettings.NetworkSettings = BuildConfig.PrimaryFTPSettings.StrongTypedClone();

			currentSettings.DeviceSettings.DeviceCountType = DeviceCountType.Off;
		}
		#endregion [  Private Functions  ]

		/// <summary>
		/// The lock makes concurrent first calls load the licence once; later calls do nothing,
		/// since nothing in this file resets oLicense.
		/// </summary>
		public static void InitLicense()
		{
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

		/// <summary>
		/// Answers by delegating to BuildLicenseMap, for callers that hold only an
		/// ISecurityProvider.
		/// </summary>
		public class BuildLicenseSecurityProvider : ISecurityProvider
		{
			public bool IsExternalFlashAvailable()
			{
				return BuildLicenseMap.IsExternalFlashAvailable(BuildLicenseMap.License);
			}
		}
	}
}
