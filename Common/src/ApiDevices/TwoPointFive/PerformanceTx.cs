
/*
 * Describes the Performance transmitter with constants assigned to inherited fields after the
 * GenTwoPointFiveAdapter constructor. It has no buttons and, unlike FlagshipTx, declares no
 * external flash sectors.
 */
namespace Common.ApiDevices.TwoPointFive
{
    /// <summary>
    /// Performance Tx device adapater
    /// </summary>
    public class PerformanceTx : GenTwoPointFiveAdapter
    {
        /// <summary>
        /// See base
        /// </summary>
        public PerformanceTx() : base()
        {
            applicationId = 0x3A3B;
            // Bootloader id 0x3A3A is one below application id 0x3A3B.
            bootloaderId = 0x3A3A;
            vendorId = 0x1E7D;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "PerformanceTx";
            releaseDeviceNameString = "Performance Transmitter";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Blue;
            hasEEProm = false;
            hasSettings = true;
            // FlagshipTx and both Quick7 classes use the same settingAddress.
            settingAddress = 0x9D07F000;
            hasBluetooth = false;
            estimatedBootTimeMillis = 2000;
            mi = "MI_00";
            hasDeviceDefaultsCheck = false;
            eraseMcuFlashDelayMs = 15000;
            // FlagshipTx uses the same grouped id, 0x2187.
            groupedDeviceIds = new int[] { 0x2187 };
            buttonImageName = "PerformanceTx.png";
            buttons = new CommonDeviceButton[] { };
        }

        /// <summary>
        /// See base
        /// </summary>
        override public string DefaultManifestName { get { return "Performance_Txproductionsettings.manifest"; } }
    }
}
