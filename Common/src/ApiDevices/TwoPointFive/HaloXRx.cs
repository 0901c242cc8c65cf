/*
 * Describes the HaloX headset with constants written to inherited fields after the
 * GenTwoPointFiveAdapter constructor, which therefore override base defaults. It declares one
 * external flash sector and nine buttons placed with WPF Rect, and the static DiagHelper import
 * lets its static and nested members be named without qualification. It differs from HaloPRx
 * mainly in its ids, logo colour, a longer erase delay and the pairing flag.
 */
using static Common.DiagHelper;

using System.Windows;

namespace Common.ApiDevices.TwoPointFive
{
    /// <summary>
    /// Halo Rx device adapater
    /// </summary>
    public class HaloXRx : GenTwoPointFiveAdapter
    {
        /// <summary>
        /// See base
        /// </summary>
        public HaloXRx() : base()
        {
            applicationId = 0x2197;
            // Bootloader id 0x219B is application id 0x2197 plus 4, the same step the other Halo
            // classes take.
            bootloaderId = 0x219B;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "HaloXRx";
            releaseDeviceNameString = "HaloXRx - Stealth Pro for Xbox Headset";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Green;
            hasEEProm = false;
            hasBluetoothCYW = true;
            hasNextGenVersioning = true;
            estimatedBootTimeMillis = 12000;
            // 7000 ms, compared with the 5000 ms used by HaloPRx and HaloPTx.
            eraseMcuFlashDelayMs = 7000;
            unsupportDevice = true;
            buttonImageName = "HaloXRX.png";
            // The two HaloX classes set pairAfterFirmwareUpdate, while the HaloP classes do not.
            pairAfterFirmwareUpdate = true;
            signExternalFlash = true;
            externalFlashType = EraseFlashSubCommand.SectorEraseAll;
            // 0x2199 is the applicationId of HaloXTx, which lists 0x2197 back.
            groupedDeviceIds = new int[] { 0x2199 };
            // A single sector at 0x0 with a 4000 ms erase time, like every Halo class.
            externalFlashSectors = new CommonDeviceSector[] {
                new CommonDeviceSector()
                {
                    StartAddress = 0x0,
                    EraseTimeInMillis = 4000
                }
            };
            // The same nine rectangles as HaloPRx and CA300Rx: first argument 0x02, bits 1 to 9,
            // each 0.1 by 0.05.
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
        override public string DefaultManifestName { get { return "HALOX_RXproductionsettings.manifest"; } }
    }
}
