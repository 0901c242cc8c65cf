using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// License containing meta data for MMT hub functionality.
    /// </summary>
    public class License
    {

        /// <summary>
        /// Password administrator required to make some global changes.
        /// </summary>
        public string AdminPassword
        {
            get; private set;

        }

        /// <summary>
        /// License key referring to this specific instance.
        /// </summary>
        public string LicenseKey
        {
            get; private set;
        }

        /// <summary>
        /// The level of access to give to this license.
        /// </summary>
        public LicenseLevel Level
        {
            get; private set;
        }

        /// <summary>
        /// Enumeration of adapters that can be applied to this specific license.
        /// </summary>
        public IEnumerable<CommonDeviceAdapterIds> AllowedDevices
        {
            get; private set;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public License(string licenseKey, LicenseLevel level, IEnumerable<CommonDeviceAdapterIds> allowedDevices, string password)
        {
            this.LicenseKey = licenseKey;
            this.Level = level;
            this.AllowedDevices = allowedDevices;
            this.AdminPassword = password;
        }
        
    }
}
