
/*
 * Describes a Quick7 transmitter as constants assigned to inherited fields after the
 * GenTwoPointFiveAdapter constructor. It has no buttons and no external flash sectors, and apart
 * from its application id, names and manifest it matches QUICK7MPP_Tx.
 */
namespace Common.ApiDevices.TwoPointFive
{
    /// <summary>
    /// Defines properties and characteristics of device Quick 7 MP Tx transmintter
    /// </summary>
    public class Quick7MPPTx_PS : GenTwoPointFiveAdapter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Quick7MPPTx_PS() : base()
        {
            applicationId = 0x21B2;
            // Bootloader id 0x21B3 is shared with QUICK7MPP_Tx, even though the application ids
            // differ (0x21B2 here, 0x21B1 there).
            bootloaderId = 0x21B3;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "Quick7MPPTx_PS";
            releaseDeviceNameString = "Quick7MPPTx_PS - Stealth 700 Gen 2 for Playstation";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Blue;
            hasEEProm = false;
            hasSettings = true;
            // The same settingAddress as QUICK7MPP_Tx, FlagshipTx and PerformanceTx.
            settingAddress = 0x9D07F000;
            hasBluetooth = false;
            estimatedBootTimeMillis = 2000;
            mi = "MI_00";
            hasDeviceDefaultsCheck = false;
            eraseMcuFlashDelayMs = 15000;
            // Two grouped ids, identical to those listed by QUICK7MPP_Tx.
            groupedDeviceIds = new int[] { 0x21FB, 0x0526 };
            buttonImageName = "QUICK7MPP_Tx.png";
            buttons = new CommonDeviceButton[] { };
        }

        /// <summary>
        /// Default production settings manifest name for yimport
        /// </summary>
        override public string DefaultManifestName { get { return "Quick7MPPTx_PSproductionsettings.manifest"; } }
    }
}
