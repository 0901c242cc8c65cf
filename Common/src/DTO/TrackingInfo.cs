/*
 * Builds the key/value details for one analytics event. Each public constructor chains to the
 * internal one, sets its own fields, then calls PopulateTrackingInfo. That method reads the app
 * version, then switches on the event ID to one populate method, which adds a fixed set of keys
 * named by the constants. The details are filled once, during construction, so later changes to
 * the settable properties do not reach TrackingDetails.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Reflection;

namespace Common.DTO
{
    public class TrackingInfo
    {
        #region Enums
        /// <summary>
        /// Mirrors backend enum table in the trackingeventtype table
        /// </summary>
        public enum Platform
        {
            Invalid = -1,
            Azure = 1,
            /// <summary>
            /// Implicitly 2, after Azure's 1, with the members after it counting on to 6, so
            /// inserting or reordering members shifts their numbers.
            /// </summary>
            Windows,
            OSX,
            iOS,
            Android,
            MacEFAH
        }

        /// <summary>
        /// Mirrors backend enum table in the trackingeventtype table
        /// </summary>
        public enum TrackingEventID
        {
            /// <summary>
            /// The numbers start at 11, and each of the five events is produced by one of the
            /// public constructors.
            /// </summary>
            AppOpened = 11,
            DeviceConnected = 12,
            PresetTransferred = 13,
            FirmwareUpdated = 14,
            SettingChanged = 15
        }
        #endregion

        #region Properties
        /// <summary>
        /// Which of these get filled depends on the event; for AppOpened, DeviceApplicationId stays
        /// 0 and AssetName stays null.
        /// </summary>
        public string AssetName { get; protected set; }
        public int DeviceApplicationId { get; protected set; }
        /// <summary>
        /// These have public setters, but changing them after construction does not update
        /// TrackingDetails, which is already built.
        /// </summary>
        public int SettingType { get; set; }
        public string SettingValue { get; set; }
        public VersionInfo TrackedVersion { get; protected set; }
        public VersionInfo AppVersionInfo { get; protected set; }
        /// <summary>
        /// Filled once by a populate method; calling PopulateTrackingInfo again on the same
        /// instance would throw, since Dictionary.Add rejects a key that is already present.
        /// </summary>
        public Dictionary<string, string> TrackingDetails { get; protected set; }

        public TrackingEventID TrackingEventId { get; protected set; }
        #endregion

        #region Constants
        /// <summary>
        /// DO NOT CHANGE ANY OF THESE
        /// </summary>
        protected const string UserIdentifier = "deviceguid";
        protected const string UserPlatform = "platform";
        protected const string UserPlatformVersion = "deviceosversion";
        protected const string UserDeviceModel = "devicemodel";
        protected const string AppVersion = "appversion";
        protected const string HeadsetProductID = "headsetmodel";
        protected const string HeadsetFirmwareVersion = "headsetfirmwareversion";
        protected const string PresetName = "presetname";
        protected const string ProductSettingType = "productsettingtype";
        protected const string ProductSettingValue = "productsettingvalue";
        #endregion

        #region Constructors
        /// <summary>
        /// Shared first step for every public constructor: it records the event and creates the
        /// empty dictionary that the populate methods add to.
        /// </summary>
        internal TrackingInfo(TrackingEventID trackingEventId)
        {
            TrackingEventId = trackingEventId;
            TrackingDetails = new Dictionary<string, string>();
        }

        /// <summary>
        /// Constructor for tracking of PresetTransferred event
        /// </summary>
        /// <param name="deviceApplicationId"></param>
        /// <param name="presetName"></param>
        public TrackingInfo(int deviceApplicationId, string presetName)
            : this(TrackingEventID.PresetTransferred)
        {
            DeviceApplicationId = deviceApplicationId;
            AssetName = presetName;

            PopulateTrackingInfo();
        }

        /// <summary>
        /// Constructor for tracking of DeviceConnected and FirmwareUpdated events
        /// </summary>
        /// <param name="deviceApplicationId"></param>
        /// <param name="deviceVersion"></param>
        public TrackingInfo(int deviceApplicationId, VersionInfo deviceVersion, bool isDeviceConnectedEvent)
            : this(isDeviceConnectedEvent ? TrackingEventID.DeviceConnected : TrackingEventID.FirmwareUpdated)
        {
            DeviceApplicationId = deviceApplicationId;
            TrackedVersion = deviceVersion;

            // With a null version, no details are added and AppVersionInfo stays null, because
            // both populate methods for these events format fields of TrackedVersion.
            if (TrackedVersion != null)
            {
                PopulateTrackingInfo();
            }
        }

        /// <summary>
        /// Constructor for tracking of AppOpened event
        /// </summary>
        /// <param name="appVersion"></param>
        public TrackingInfo(VersionInfo appVersion)
            : this(TrackingEventID.AppOpened)
        {
            TrackedVersion = appVersion;

            PopulateTrackingInfo();
        }

        /// <summary>
        /// Constructor for tracking of SettingChanged
        /// </summary>
        /// <param name="deviceApplicationId"></param>
        /// <param name="deviceVersion"></param>
        /// <param name="settingType"></param>
        /// <param name="settingValue"></param>
        public TrackingInfo(int deviceApplicationId, VersionInfo deviceVersion, int settingType, string settingValue)
            : this(TrackingEventID.SettingChanged)
        {
            DeviceApplicationId = deviceApplicationId;
            TrackedVersion = deviceVersion;
            SettingType = settingType;
            SettingValue = settingValue;

            PopulateTrackingInfo();
        }
        #endregion

        #region Private and Internal Methods

        protected void PopulateTrackingInfo()
        {
            var appVersion = Assembly.GetEntryAssembly().GetName().Version;
            AppVersionInfo = new VersionInfo()
            {
                MajorVersion = appVersion.Major,
                MinorVersion = appVersion.Minor,
                ReleaseVersion = appVersion.Build
            };

            // Each of the five event IDs has its own case; an ID without a case would leave
            // TrackingDetails empty.
            switch (TrackingEventId)
            {
                case TrackingEventID.AppOpened:
                    {
                        PopulateAppOpenedTrackingValues();
                        break;
                    }
                case TrackingEventID.DeviceConnected:
                    {
                        PopulateDeviceConnectedTrackingValues();
                        break;
                    }
                case TrackingEventID.FirmwareUpdated:
                    {
                        PopulateFirmwareUpdatedTrackingValues();
                        break;
                    }
                case TrackingEventID.PresetTransferred:
                    {
                        PopulatePresetTransferredTrackingValues();
                        break;
                    }
                case TrackingEventID.SettingChanged:
                    {
                        Populate2017ProductSettingChanged();
                        break;
                    }
            }
        }

        /// <summary>
        /// Five keys; this is the only event that reports the computer's model and the only one
        /// without a device ID or firmware version.
        /// </summary>
        protected void PopulateAppOpenedTrackingValues()
        {
            // Get the device specific ID
            TrackingDetails.Add(UserIdentifier, GetUniqueIdentifier());
            TrackingDetails.Add(UserDeviceModel, GetDeviceModel());
            // ToString on the enum gives the member name "Windows", not its number 2.
            TrackingDetails.Add(UserPlatform, Platform.Windows.ToString());
            TrackingDetails.Add(UserPlatformVersion, Environment.OSVersion.VersionString);
            // Formatted as major.minor.release; for example, version 3.4.5 gives "3.4.5".
            TrackingDetails.Add(AppVersion, string.Format("{0}.{1}.{2}", AppVersionInfo.MajorVersion, AppVersionInfo.MinorVersion, AppVersionInfo.ReleaseVersion));
        }

        /// <summary>
        /// Six keys: machine ID, platform, OS version, device ID, device firmware version and app
        /// version.
        /// </summary>
        protected void PopulateDeviceConnectedTrackingValues()
        {
            // Get the device specific ID
            TrackingDetails.Add(UserIdentifier, GetUniqueIdentifier());
            TrackingDetails.Add(UserPlatform, Platform.Windows.ToString());
            TrackingDetails.Add(UserPlatformVersion, Environment.OSVersion.VersionString);
            TrackingDetails.Add(HeadsetProductID, DeviceApplicationId.ToString());
            // The device version is formatted the same way as the app version, so 1.2.3 gives
            // "1.2.3".
            TrackingDetails.Add(HeadsetFirmwareVersion, string.Format("{0}.{1}.{2}", TrackedVersion.MajorVersion, TrackedVersion.MinorVersion, TrackedVersion.ReleaseVersion));
            TrackingDetails.Add(AppVersion, string.Format("{0}.{1}.{2}", AppVersionInfo.MajorVersion, AppVersionInfo.MinorVersion, AppVersionInfo.ReleaseVersion));
        }

        protected void PopulatePresetTransferredTrackingValues()
        {
            // Get the device specific ID
            TrackingDetails.Add(UserIdentifier, GetUniqueIdentifier());
            TrackingDetails.Add(UserPlatform, Platform.Windows.ToString());
            TrackingDetails.Add(UserPlatformVersion, Environment.OSVersion.VersionString);
            TrackingDetails.Add(HeadsetProductID, DeviceApplicationId.ToString());
            TrackingDetails.Add(PresetName, AssetName);
            TrackingDetails.Add(AppVersion, string.Format("{0}.{1}.{2}", AppVersionInfo.MajorVersion, AppVersionInfo.MinorVersion, AppVersionInfo.ReleaseVersion));
        }

        /// <summary>
        /// The same six keys as DeviceConnected, only added in a different order.
        /// </summary>
        protected void PopulateFirmwareUpdatedTrackingValues()
        {
            // Get the device specific ID
            TrackingDetails.Add(UserIdentifier, GetUniqueIdentifier());
            TrackingDetails.Add(UserPlatformVersion, Environment.OSVersion.VersionString);
            TrackingDetails.Add(HeadsetProductID, DeviceApplicationId.ToString());
            TrackingDetails.Add(HeadsetFirmwareVersion, string.Format("{0}.{1}.{2}", TrackedVersion.MajorVersion, TrackedVersion.MinorVersion, TrackedVersion.ReleaseVersion));
            TrackingDetails.Add(UserPlatform, Platform.Windows.ToString());
            TrackingDetails.Add(AppVersion, string.Format("{0}.{1}.{2}", AppVersionInfo.MajorVersion, AppVersionInfo.MinorVersion, AppVersionInfo.ReleaseVersion));
        }

        /// <summary>
        /// The six firmware-event keys plus the setting type as a decimal string and the raw
        /// setting value, which may be null.
        /// </summary>
        protected void Populate2017ProductSettingChanged()
        {
            // Get the device specific ID
            TrackingDetails.Add(UserIdentifier, GetUniqueIdentifier());
            TrackingDetails.Add(UserPlatformVersion, Environment.OSVersion.VersionString);
            TrackingDetails.Add(HeadsetProductID, DeviceApplicationId.ToString());
            TrackingDetails.Add(HeadsetFirmwareVersion, string.Format("{0}.{1}.{2}", TrackedVersion.MajorVersion, TrackedVersion.MinorVersion, TrackedVersion.ReleaseVersion));
            TrackingDetails.Add(ProductSettingType, SettingType.ToString());
            TrackingDetails.Add(ProductSettingValue, SettingValue);
            TrackingDetails.Add(UserPlatform, Platform.Windows.ToString());
            TrackingDetails.Add(AppVersion, string.Format("{0}.{1}.{2}", AppVersionInfo.MajorVersion, AppVersionInfo.MinorVersion, AppVersionInfo.ReleaseVersion));
        }

        /// <summary>
        /// Asks WMI for the Win32_ComputerSystem row and joins its manufacturer and model with a
        /// space. It returns an empty string when the query yields no rows.
        /// </summary>
        private string GetDeviceModel()
        {
            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem");
            using (var items = searcher.Get())
            {
                foreach (System.Management.ManagementObject item in items)
                {
                    // Only the first row is used; the method returns from inside the loop.
                    return string.Format("{0} {1}",item["manufacturer"].ToString(), item["model"].ToString());
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Picks the hardware address of the fastest adapter whose address string has at least 12
        /// characters, for example a network card reporting 1,000,000,000 over one reporting
        /// 100,000,000. A strict greater-than keeps the first adapter found on equal speeds.
        /// Starting at -1 lets an adapter reporting speed 0 still qualify. The result is empty when
        /// no adapter qualifies.
        /// </summary>
        private string GetUniqueIdentifier()
        {
            string identifier = string.Empty;
            long speed = -1;
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                // PhysicalAddress.ToString gives hex digits without separators, so a 6-byte
                // address yields 12 characters, while an adapter with no address yields an empty
                // string.
                string mac = nic.GetPhysicalAddress().ToString();
               
                if (nic.Speed > speed && !string.IsNullOrEmpty(mac) && mac.Length >= 12)
                {
                    speed = nic.Speed;
                    identifier = mac;
                }
            }
            return identifier;
        }
        #endregion
    }
}
