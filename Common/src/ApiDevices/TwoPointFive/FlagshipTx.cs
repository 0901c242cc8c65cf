/*
 * Describes the Flagship transmitter by writing constants to inherited fields after the base
 * constructor runs. It has no buttons but declares one external flash sector, and the static
 * import lets DiagHelper's static and nested members be named without qualification.
 */
using static Common.DiagHelper;


namespace Common.ApiDevices.TwoPointFive
{
    /// <summary>
    /// Flagship Tx device adapter
    /// </summary>
    public class FlagshipTx : GenTwoPointFiveAdapter
    {
        /// <summary>
        /// See base
        /// </summary>
        public FlagshipTx() : base()
        {
            // Bootloader id 0x3A3E is one below application id 0x3A3F.
            applicationId = 0x3A3F;
            bootloaderId = 0x3A3E;
            vendorId = 0x1E7D;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "FlagshipTx";
            releaseDeviceNameString = "Flagship Transmitter";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Blue;
            hasEEProm = false;
            hasSettings = true;
            // PerformanceTx and both Quick7 transmitter classes use this same settingAddress.
            settingAddress = 0x9D07F000;
            hasBluetooth = false;
            estimatedBootTimeMillis = 2000;
            mi = "MI_00";
            hasDeviceDefaultsCheck = false;
            // This 15000 ms delay is three times the 5000 ms that FlagshipRx uses.
            eraseMcuFlashDelayMs = 15000;
            groupedDeviceIds = new int[] { 0x2187 };
            buttonImageName = "FlagshipTx.png";
            buttons = new CommonDeviceButton[] { };
            externalFlashType = EraseFlashSubCommand.SectorEraseAll;
            // One sector at 0x0 with a 3000 ms erase time. Unlike FlagshipRx, this class does not
            // set signExternalFlash.
            externalFlashSectors = new CommonDeviceSector[] {
                new CommonDeviceSector()
                {
                    StartAddress = 0x0,
                    EraseTimeInMillis = 3000
                }
            };
        }

        /// <summary>
        /// See base
        /// </summary>
        override public string DefaultManifestName { get { return "Flagship_Txproductionsettings.manifest"; } }
    }
}
