
namespace Common.ApiDevices.Cnx
{
    /// <summary>
    /// Defines properties and characteristics of device Fiat transmitter
    /// </summary>
    public class FiatTx : CnxAdapter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FiatTx() : base()
        {
            // Fiat transmitter application ID. 8544 below names its grouped partner.
            applicationId = 0x2159;
            bootloaderId = 0x0000;
            usbType = USBType.HidSetOutputGetInput;
            // Reset is not allowed here, unlike RaptorTx.
            this.isResetAllowed = false;
            productString = "Fiat Tx";
            deviceClass = CommonDeviceClass.Transmitter;
            hasEEProm = false;
            // Pairing is redone after a firmware update, with a 3000 ms boot estimate.
            pairAfterFirmwareUpdate = true;
            estimatedBootTimeMillis = 3000;
            groupedDeviceIds = new int[] { 8544 };
            releaseDeviceNameString = "Fiat Tx";
        }

        /// <summary>
        /// Default production settings manifest name for yimport
        /// </summary>
        override public string DefaultManifestName
        {
            get { return "FiatTXHeadsetproductionsettings.manifest"; }
        }
    }
}
