namespace Common.ApiDevices.Cnx
{
    /// <summary>
    /// Defines properties and characteristics of device Dagger transmintter
    /// </summary>
    public class Dagger : CnxAdapter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Dagger() : base()
        {
            applicationId = 0x2183;
            // Repeats the CnxAdapter base value, so setting it here changes nothing.
            mcuType = McuType.CNX;
            usbType = USBType.HID;
            productString = "Dagger";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Red;
            hasEEProm = false;
            hasBluetooth = false;
            estimatedBootTimeMillis = 2000;
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;
            // skipsFirmwareUpdate is set, yet an erase delay and a new-app-version requirement are
            // also configured.
            skipsFirmwareUpdate = true;
            requireNewAppVersion = true;
            buttonImageName = "Dagger.png";
            // The button list is empty, not null, so code can walk it without a null check.
            buttons = new CommonDeviceButton[] { };
            releaseDeviceNameString = "Dagger - Elite Atlas Edge";
        }

        /// <summary>
        /// Default production settings manifest name for yimport
        /// </summary>
        override public string DefaultManifestName { get { return "DAGGERproductionsettings.manifest"; } }
    }
}
