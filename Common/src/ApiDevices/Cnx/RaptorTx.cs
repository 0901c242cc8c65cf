
namespace Common.ApiDevices.Cnx
{
    /// <summary>
    /// Defines properties and characteristics of device Raptor transmitter
    /// </summary>
    public class RaptorTx : CnxAdapter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RaptorTx() : base()
        {
            applicationId = 0x2172;
            bootloaderId = 0x0000;
            usbType = USBType.HidSetOutputGetInput;
            // Reset is allowed here, unlike the Fiat and Z300 transmitters.
            isResetAllowed = true;
            productString = "Raptor Tx";
            deviceClass = CommonDeviceClass.Transmitter;
            hasEEProm = false;
            pairAfterFirmwareUpdate = true;
            estimatedBootTimeMillis = 3000;
            // CNX support is turned off even though this class derives from CnxAdapter.
            hasCNX = false;
            groupedDeviceIds = new int[] { 8558 };
            // The release name differs from the product string.
            releaseDeviceNameString = "Stealth 700 for PS4 Transmitter";
        }

        /// <summary>
        /// Default production settings manifest name for yimport
        /// </summary>
        override public string DefaultManifestName
        {
            get { return "RAPTORTXproductionsettings.manifest"; }
        }
    }
}
