/*
 * Describes the HaloX transmitter with constants written to inherited fields after the
 * GenTwoPointFiveAdapter constructor, so each value here replaces any base default. It declares
 * one external flash sector and nine buttons placed with WPF Rect, and the static DiagHelper
 * import lets its static and nested members be named without qualification. Its boot and erase
 * timings are the longest in the Halo classes.
 */
using static Common.DiagHelper;

using System.Windows;

namespace Common.ApiDevices.TwoPointFive
{
    /// <summary>
    /// Halo Tx device adapater
    /// </summary>
    public class HaloXTx : GenTwoPointFiveAdapter
    {
        /// <summary>
        /// See base
        /// </summary>
        public HaloXTx() : base()
        {
            applicationId = 0x2199;
            // Bootloader id 0x219D is application id 0x2199 plus 4.
            bootloaderId = 0x219D;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "HaloXTx";
            releaseDeviceNameString = "HaloXTx - Stealth Pro for Xbox Transmitter";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Green;
            hasEEProm = false;
            hasNextGenVersioning = true;
            // At 20000 ms this is the longest estimated boot time among the classes here; the
            // other Halo classes use 12000.
            estimatedBootTimeMillis = 20000;
            // 10000 ms, double the 5000 ms of the HaloP classes.
            eraseMcuFlashDelayMs = 10000;
            unsupportDevice = true;
            buttonImageName = "HaloPRx.png";
            mi = "MI_00";
            // Set to true, as in HaloXRx.
            pairAfterFirmwareUpdate = true;
            signExternalFlash = true;
            externalFlashType = EraseFlashSubCommand.SectorEraseAll;
            // 0x2197 is the applicationId of HaloXRx, which lists 0x2199 back, pairing the two.
            groupedDeviceIds = new int[] { 0x2197 };
            // A single sector at 0x0 with a 4000 ms erase time.
            externalFlashSectors = new CommonDeviceSector[] {
                new CommonDeviceSector()
                {
                    StartAddress = 0x0,
                    EraseTimeInMillis = 4000
                }
            };
            // Same nine-rectangle layout as the other Halo classes, each rectangle 0.1 by 0.05
            // with first argument 0x02.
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
        override public string DefaultManifestName { get { return "HaloX_TXproductionsettings.manifest"; } }
    }
}
