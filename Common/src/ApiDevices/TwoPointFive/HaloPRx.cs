/*
 * Describes the HaloP headset as constants written to inherited fields once the
 * GenTwoPointFiveAdapter constructor has finished, so these values override base defaults. It adds
 * one external flash sector and nine buttons placed with WPF Rect. The static import of DiagHelper
 * lets its static and nested members be named without qualification. Unlike the CA300, Flagship
 * and Performance classes, no vendorId is assigned here.
 */
using static Common.DiagHelper;

using System.Windows;

namespace Common.ApiDevices.TwoPointFive
{
    /// <summary>
    /// HaloPRx Device Adapter
    /// </summary>
    public class HaloPRx : GenTwoPointFiveAdapter
    {
        /// <summary>
        /// See Base
        /// </summary>
        public HaloPRx() : base()
        {
            applicationId = 0x2196;
            // Bootloader id 0x219A is application id 0x2196 plus 4. The other Halo classes follow
            // the same step: 0x2197 to 0x219B, 0x2198 to 0x219C, and 0x2199 to 0x219D.
            bootloaderId = 0x219A;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "HaloPRx";
            releaseDeviceNameString = "HaloPRx - Stealth Pro for Playstation Headset";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Blue;
            hasEEProm = false;
            hasBluetoothCYW = true;
            // hasNextGenVersioning is set to true in each of the four Halo classes.
            hasNextGenVersioning = true;
            estimatedBootTimeMillis = 12000;
            eraseMcuFlashDelayMs = 5000;
            // unsupportDevice is set to true in each of the four Halo classes.
            unsupportDevice = true;
            buttonImageName = "HaloPRx.png";
            signExternalFlash = true;
            externalFlashType = EraseFlashSubCommand.SectorEraseAll;
            // 0x2198 is the applicationId of HaloPTx, which lists 0x2196 back.
            groupedDeviceIds = new int[] { 0x2198 };
            // A single sector at 0x0. Its 4000 ms erase time is one second longer than the sectors
            // of FlagshipRx and PerformanceRx.
            externalFlashSectors = new CommonDeviceSector[] {
                new CommonDeviceSector()
                {
                    StartAddress = 0x0,
                    EraseTimeInMillis = 4000
                }
            };
            // The same nine rectangles as CA300Rx: first argument 0x02, bits 1 to 9, each 0.1 by
            // 0.05.
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_1, new Rect(0.38,0.67, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_2, new Rect(0.6,0.55, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_3, new Rect(0.3,0.55, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_4, new Rect(0.27,0.35, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_5, new Rect(0.25,0.47, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_6, new Rect(0.29,0.2, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_7, new Rect(0.26,0.31, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_8, new Rect(0.64,0.77, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_9, new Rect(0.78,0.71, 0.1, 0.05))
            };
        }

        /// <summary>
        /// See base
        /// </summary>
        override public string DefaultManifestName { get { return "HALOP_RXproductionsettings.manifest"; } }
    }
}
