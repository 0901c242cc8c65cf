/*
 * Describes the CA300 headset as constants that the constructor assigns to inherited fields once
 * the GenTwoPointFiveAdapter constructor has run, so each value here takes precedence over any
 * base default. WPF Rect from this using positions the nine button areas on the image named by
 * buttonImageName.
 */
using System.Windows;

namespace Common.ApiDevices.TwoPointFive
{
    /// <summary>
    /// CA300 Rx device adapter
    /// </summary>
    public class CA300Rx : GenTwoPointFiveAdapter
    {
        /// <summary>
        /// See base
        /// </summary>
        public CA300Rx() : base()
        {
            applicationId = 0x3A39;
            // As in CA300Tx, the bootloader id sits one below the application id: 0x3A38 against
            // 0x3A39.
            bootloaderId = 0x3A38;
            vendorId = 0x1E7D;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "CA300Rx";
            releaseDeviceNameString = "CA300 Headset";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Red;
            hasEEProm = false;
            hasBluetooth = false;
            estimatedBootTimeMillis = 2000;
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;
            buttonImageName = "LongbowRx8578.png";
            // Nine entries, all with first argument 0x02 and bits 1 through 9 in order, each
            // rectangle 0.1 wide and 0.05 tall. The same nine rectangles appear in all four Halo
            // classes.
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
            // 0x3A37 is the applicationId of CA300Tx, which lists 0x3A39 back, pairing the two.
            groupedDeviceIds = new int[] { 0x3A37 };
        }

        /// <summary>
        /// See base
        /// </summary>
        override public string DefaultManifestName { get { return "CA300_Rxproductionsettings.manifest"; } }
    }
}
