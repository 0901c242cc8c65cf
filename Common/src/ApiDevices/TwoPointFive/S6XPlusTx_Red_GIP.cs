/*
 * Configures a GARDAVEX transmitter with a red logo color; it shares bootloader 8710 and grouped
 * id 77 with Red_HID and differs in application id (79 here, 78 there) and in setting no mi.
 */
using System;

namespace Common.ApiDevices.TwoPointFive
{
    public class S6XPlusTx_Red_GIP : GenTwoPointFiveAdapter
    {
        public S6XPlusTx_Red_GIP()
            : base()
        {

            // 79 is unrelated to the bootloader id 8710 but two above the grouped id 77.
            applicationId = 79;
            bootloaderId = 8710;
            mcuType = Common.McuType.GARDAVEX;
            usbType = USBType.HID;
            productString = "S6XPlusTx_Red_GIP";
            releaseDeviceNameString = "S6XPlusTx_Red_GIP - Stealth 600 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Transmitter;
            // Red is set here and in Red_HID; the other GARDAVEX entries use green.
            lgColor = LogoColor.Red;
            hasCNX = false;
            hasEEProm = false;
            eraseMcuFlashDelayMs = 15000;

            groupedDeviceIds = new Int32[] { 77 };

            // Jetta-style six boxes; Bit_4 at (0.4, 0.2) spans x 0.4 to 0.5 and y 0.2 to 0.25.
            buttons = new CommonDeviceButton[]{
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(.2, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(.2, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(.4, .6, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(.4, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(.4, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(.2, .6, .1, .05)),
                };
        }
        public override string DefaultManifestName { get { return @"S6XPlusTx_Red_GIPproductionsettings.manifest"; } }
    }
}
