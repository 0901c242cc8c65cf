
/*
 * Describes a Quick7 transmitter as constants assigned to inherited fields after the
 * GenTwoPointFiveAdapter constructor. It has no buttons and no external flash sectors, and apart
 * from its application id, names and manifest it matches Quick7MPPTx_PS.
 */
namespace Common.ApiDevices.TwoPointFive
{
    /// <summary>
    /// Defines properties and characteristics of device Quick 7 MP Tx transmintter
    /// </summary>
    public class QUICK7MPP_Tx : GenTwoPointFiveAdapter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public QUICK7MPP_Tx() : base()
        {
            applicationId = 0x21B1;
            // Bootloader id 0x21B3 is shared with Quick7MPPTx_PS, whose application id is 0x21B2
            // rather than 0x21B1.
            bootloaderId = 0x21B3;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "QUICK7MPP_Tx";
            releaseDeviceNameString = "QUICK7MPP_Tx - Stealth 700 Gen 2 for Playstation";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Blue;
            hasEEProm = false;
            hasSettings = true;
            // The same settingAddress as Quick7MPPTx_PS, FlagshipTx and PerformanceTx.
            settingAddress = 0x9D07F000;
            hasBluetooth = false;
            estimatedBootTimeMillis = 2000;
            mi = "MI_00";
            hasDeviceDefaultsCheck = false;
            eraseMcuFlashDelayMs = 15000;
            // Two grouped ids, the same pair that Quick7MPPTx_PS lists.
            groupedDeviceIds = new int[] { 0x21FB, 0x0526 };
            buttonImageName = "QUICK7MPP_Tx.png";
            buttons = new CommonDeviceButton[] { };
        }

        /// <summary>
        /// Default production settings manifest name for yimport
        /// </summary>
        override public string DefaultManifestName { get { return "QUICK7MPP_TXproductionsettings.manifest"; } }
    }
}
