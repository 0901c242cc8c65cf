namespace Common.ApiDevices.ThirdParty
{
    /// <summary>
    /// Defines properties and characteristics of device Glock A transmitter
    /// </summary>
    public class GlockATx : ThirdPartyAdapter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GlockATx() : base()
        {
            // The application ID is given in hex here, unlike the decimal i60 entries.
            applicationId = 0x300;
            // A zero bootloader ID is used here, as for the CNX transmitters.
            bootloaderId = 0x0000;
            productString = "Glock A Tx";
            deviceClass = CommonDeviceClass.Transmitter;
            // No EEPROM on this model, so EEPROM handling is turned off.
            hasEEProm = false;
            releaseDeviceNameString = "Glock A Tx";
        }

        /// <summary>
        /// Default production settings manifest name for yimport
        /// </summary>
        override public string DefaultManifestName
        {
            get { return "GlockA TXHeadsetproductionsettings.manifest"; }
        }
    }
}
