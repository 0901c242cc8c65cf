/*
 * Describes the HaloP transmitter as constants written to inherited fields after the
 * GenTwoPointFiveAdapter constructor, so they override base defaults. It declares one external
 * flash sector and the same nine buttons as HaloPRx, placed with WPF Rect. The static import of
 * DiagHelper lets its static and nested members be named without qualification, and like the other
 * Halo classes it assigns no vendorId.
 */
using static Common.DiagHelper;

using System.Windows;

namespace Common.ApiDevices.TwoPointFive
{
    /// <summary>
    /// Halo Tx device adapter
    /// </summary>
    public class HaloPTx : GenTwoPointFiveAdapter
    {
        /// <summary>
        /// See base
        /// </summary>
        public HaloPTx() : base()
        {
            applicationId = 0x2198;
            // Bootloader id 0x219C is application id 0x2198 plus 4, the same step HaloPRx takes
            // from 0x2196 to 0x219A.
            bootloaderId = 0x219C;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "HaloPTx";
            releaseDeviceNameString = "HaloPTx - Stealth Pro for Playstation Transmitter";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Blue;
            hasEEProm = false;
            // hasNextGenVersioning and unsupportDevice are both true here, as in the other Halo
            // classes.
            hasNextGenVersioning = true;
            estimatedBootTimeMillis = 12000;
            eraseMcuFlashDelayMs = 5000;
            unsupportDevice = true;
            buttonImageName = "HaloPTx.png";
            // mi is set here but not in HaloPRx.
            mi = "MI_00";
            signExternalFlash = true;
            externalFlashType = EraseFlashSubCommand.SectorEraseAll;
            // 0x2196 is the applicationId of HaloPRx, which lists 0x2198 back, pairing the two.
            groupedDeviceIds = new int[] { 0x2196 };
            // A single sector at 0x0 with a 4000 ms erase time, matching HaloPRx.
            externalFlashSectors = new CommonDeviceSector[] {
                new CommonDeviceSector()
                {
                    StartAddress = 0x0,
                    EraseTimeInMillis = 4000
                }
            };
            // Identical to the HaloPRx layout: first argument 0x02, bits 1 to 9, each rectangle
            // 0.1 by 0.05.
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
        override public string DefaultManifestName { get { return "HALOP_TXproductionsettings.manifest"; } }
    }
}
