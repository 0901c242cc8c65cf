/*
 * Holds one process-wide settings object, built when the type is first used and reached through
 * Current, with the network entry, device options, beta flag and starting content view. Callers
 * read and write its properties directly.
 */
using Common.Net;

namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// The application's current settings: network, devices and the content view it opens on.
    /// </summary>
    public class ApplicationSettings
    {
        /// <summary>
        /// Created once by the static initializer, so every caller of Current shares and changes
        /// the same instance.
        /// </summary>
        private static readonly ApplicationSettings oCurrent = new ApplicationSettings();
        public static ApplicationSettings Current
        {
            get { return oCurrent; }
        }

        /// <summary>
        /// Stays null until a caller assigns it; the constructor only fills DeviceSettings.
        /// </summary>
        public NetworkInfo NetworkSettings { get; set; }
        public DeviceInfo DeviceSettings { get; set; }
        public bool IsBetaActivated { get; set; }
        public ContentViews SelectedContentView { get; set; }

        public ApplicationSettings()
        {
            DeviceSettings = new DeviceInfo();
        }

        public class NetworkInfo
        {
            public NetworkInfoIdentifier Identifier { get; set; }
            public string Name { get; set; }
            public NetworkCommunicationProtocol Protocol { get; set; }
            public string Uri { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }
            public int MaxConcurrentRequests { get; set; }

            public NetworkInfo(NetworkInfoIdentifier identifier, string name, NetworkCommunicationProtocol protocol, string uri, string userName, string password, int maxConcurrentRequests)
            {
                Identifier = identifier;
                Name = name;
                Protocol = protocol;
                Uri = uri;
                UserName = userName;
                Password = password;
                MaxConcurrentRequests = maxConcurrentRequests;
            }

            /// <summary>
            /// MemberwiseClone makes a shallow copy; since every member is a string, enum or int,
            /// setting a property on the copy leaves the original unchanged.
            /// </summary>
            public NetworkInfo StrongTypedClone()
            {
                return (NetworkInfo)MemberwiseClone();
            }
        }

        public class DeviceInfo
        {
            public DeviceCountType DeviceCountType { get; set; }
            public int SelectedApplicationId { get; set; }
            public bool OverrideManifest { get; set; }
            public string ManifestOverrideName { get; set; }
        }
    }
}
