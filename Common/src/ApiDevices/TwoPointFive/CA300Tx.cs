
/*
 * Describes the CA300 transmitter by assigning constants to inherited fields after the
 * GenTwoPointFiveAdapter constructor runs, and declares an empty button array.
 */
namespace Common.ApiDevices.TwoPointFive
{
    /// <summary>
    /// CA300 Tx Device Adapter
    /// </summary>
    public class CA300Tx : GenTwoPointFiveAdapter
    {
        /// <summary>
        /// See Base
        /// </summary>
        public CA300Tx() : base()
        {
            applicationId = 0x3A37;
            // Bootloader id 0x3A36 is one below application id 0x3A37.
            bootloaderId = 0x3A36;
            vendorId = 0x1E7D;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "CA300Tx";
            releaseDeviceNameString = "CA300 Trasnmitter";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Red;
            hasEEProm = false;
            hasBluetooth = false;
            estimatedBootTimeMillis = 2000;
            // mi is assigned in CA300Tx and not in CA300Rx.
            mi = "MI_00";
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;
            // Points at CA300Rx (0x3A39), which points back at 0x3A37.
            groupedDeviceIds = new int[] { 0x3A39 };
            buttonImageName = "LongbowTx.png";
            buttons = new CommonDeviceButton[] { };
        }

        /// <summary>
        /// See Base
        /// </summary>
        override public string DefaultManifestName { get { return "CA300_Txproductionsettings.manifest"; } }
    }
}
