
namespace Common.ApiDevices.Cnx
{
    /// <summary>
    /// Defines properties and characteristics of device Z300 transmitter
    /// </summary>
    public class Z300Tx : CnxAdapter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Z300Tx() : base()
        {
            // Z300 transmitter application ID, with no bootloader ID (zero).
            applicationId = 0x2110;
            bootloaderId = 0x0000;
            isResetAllowed = false;
            productString = "Z300 Tx";
            deviceClass = CommonDeviceClass.Transmitter;
            hasEEProm = false;
            // Grouped with device 8466.
            groupedDeviceIds = new int[] { 8466 };
            releaseDeviceNameString = "Z300 Transmitter";
        }

        /// <summary>
        /// Default production settings manifest name for yimport
        /// </summary>
        override public string DefaultManifestName
        {
            // Lower-case "z300" with a space. Must match the manifest file name as stored.
            get { return "z300 TXHeadsetproductionsettings.manifest"; }
        }
    }
}
