/*
 * Describes the Flagship headset. The constructor overwrites inherited fields after the
 * GenTwoPointFiveAdapter constructor has run, including one external flash sector and six buttons
 * placed with WPF Rect. The static import of DiagHelper brings its static and nested members into
 * scope without qualification.
 */
using static Common.DiagHelper;

using System.Windows;

namespace Common.ApiDevices.TwoPointFive
{
    /// <summary>
    /// Flagship Rx Device Adapter
    /// </summary>
    public class FlagshipRx : GenTwoPointFiveAdapter
    {
        /// <summary>
        /// See Base
        /// </summary>
        public FlagshipRx() : base()
        {
            applicationId = 0x3A41;
            // Bootloader id 0x3A40 is one below application id 0x3A41.
            bootloaderId = 0x3A40;
            vendorId = 0x1E7D;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "FlagshipRx";
            releaseDeviceNameString = "Flagship Headset";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Blue;
            hasCNX = false;
            hasEEProm = false;
            hasBluetoothCYW = true;
            hasSettings = true;
            hasTiny = true;
            // PerformanceRx uses the same settingAddress. The transmitter classes use 0x9D07F000
            // instead.
            settingAddress = 0x9D03F800;
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;
            estimatedBootTimeMillis = 6000;
            buttonImageName = "FlagshipRx.png";
            // PerformanceRx lists the same grouped id, 0x2186.
            groupedDeviceIds = new int[] { 0x2186 };
            signExternalFlash = true;
            externalFlashType = EraseFlashSubCommand.SectorEraseAll;
            // A single sector starting at address 0x0 with a 3000 ms erase time, used with the
            // SectorEraseAll type set just above.
            externalFlashSectors = new CommonDeviceSector[] {
                new CommonDeviceSector()
                {
                    StartAddress = 0x0,
                    EraseTimeInMillis = 3000
                }
            };
            // Six buttons, all with first argument 0x02 and bits 1 through 6, each 0.1 by 0.05.
            // PerformanceRx uses the identical layout.
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_1, new Rect(0.2,0.4, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_2, new Rect(0.2,0.2, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_3, new Rect(0.4,0.6, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_4, new Rect(0.4,0.2, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_5, new Rect(0.4,0.4, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_6, new Rect(0.2,0.6, 0.1, 0.05))
            };
        }

        /// <summary>
        /// See Base
        /// </summary>
        override public string DefaultManifestName { get { return "Flagship_Rxproductionsettings.manifest"; } }
    }
}
