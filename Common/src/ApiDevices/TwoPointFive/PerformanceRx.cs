/*
 * Describes the Performance headset as constants written to inherited fields after the
 * GenTwoPointFiveAdapter constructor, so these values override base defaults. Apart from its ids,
 * names and image, it matches FlagshipRx, except that hasBluetoothCYW is not set here. The static
 * DiagHelper import lets its static and nested members be named without qualification.
 */
using static Common.DiagHelper;

using System.Windows;

namespace Common.ApiDevices.TwoPointFive
{
    /// <summary>
    /// Performnace Rx device adapter
    /// </summary>
    public class PerformanceRx : GenTwoPointFiveAdapter
    {
        /// <summary>
        /// See base
        /// </summary>
        public PerformanceRx() : base()
        {
            applicationId = 0x3A3D;
            // Bootloader id 0x3A3C is one below application id 0x3A3D.
            bootloaderId = 0x3A3C;
            vendorId = 0x1E7D;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "PerformanceRx";
            releaseDeviceNameString = "Performance Headset";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Blue;
            hasCNX = false;
            hasEEProm = false;
            hasSettings = true;
            hasTiny = true;
            // The same settingAddress as FlagshipRx.
            settingAddress = 0x9D03F800;
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;
            estimatedBootTimeMillis = 6000;
            buttonImageName = "PerformanceRx.png";
            // FlagshipRx lists the same grouped id, so 0x2186 is not unique to one headset.
            groupedDeviceIds = new int[] { 0x2186 };
            signExternalFlash = true;
            externalFlashType = EraseFlashSubCommand.SectorEraseAll;
            // One sector at 0x0 with a 3000 ms erase time, erased with SectorEraseAll.
            externalFlashSectors = new CommonDeviceSector[] {
                new CommonDeviceSector()
                {
                    StartAddress = 0x0,
                    EraseTimeInMillis = 3000
                }
            };
            // Six buttons with the same rectangles as FlagshipRx: first argument 0x02, bits 1 to
            // 6, each 0.1 by 0.05.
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
        /// See base
        /// </summary>
        override public string DefaultManifestName { get { return "Performance_Rxproductionsettings.manifest"; } }
    }
}
