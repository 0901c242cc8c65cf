/*
 * Configures a GARDAVEX transmitter that shares bootloader id 8732 and grouped id 8731 with
 * S6XPlusTx_Peach_USB, so by number only the application id (8734 here, 8733 there) tells the two
 * entries apart.
 */
using System;

namespace Common.ApiDevices.TwoPointFive
{
    public class S6XPlusTx_Peach_GIP : GenTwoPointFiveAdapter
    {
        public S6XPlusTx_Peach_GIP()
            : base()
        {

            // 8734 is two above the bootloader id 8732; 8733 belongs to Peach_USB.
            applicationId = 8734;
            bootloaderId = 8732;
            mcuType = Common.McuType.GARDAVEX;
            usbType = USBType.HID;
            productString = "S6XPlusTx_Peach_GIP";
            releaseDeviceNameString = "S6XPlusTx_Peach_GIP - Stealth 600 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Green;
            hasCNX = false;
            hasEEProm = false;
            eraseMcuFlashDelayMs = 15000;

            // Same grouped id as Peach_USB, one below the shared bootloader id.
            groupedDeviceIds = new Int32[] { 8731 };

            // Jetta-style six-button layout; Bit_3 at (0.4, 0.6) covers x 0.4 to 0.5 and y 0.6 to
            // 0.65.
            buttons = new CommonDeviceButton[]{
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(.2, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(.2, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(.4, .6, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(.4, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(.4, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(.2, .6, .1, .05)),
                };
        }
        public override string DefaultManifestName { get { return @"S6XPlusTx_Peach_GIPproductionsettings.manifest"; } }
    }
}
