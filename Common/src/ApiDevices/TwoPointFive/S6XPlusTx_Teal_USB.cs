/*
 * GARDAVEX transmitter paired with Teal_GIP via bootloader 8738 and grouped id 8737; unlike
 * Peach_USB, which it otherwise parallels, it assigns no mi, so the inherited value is used.
 */
using System;

namespace Common.ApiDevices.TwoPointFive
{
    public class S6XPlusTx_Teal_USB : GenTwoPointFiveAdapter
    {
        public S6XPlusTx_Teal_USB()
            : base()
        {

            // 8739 is one above the bootloader id, while Teal_GIP takes 8740.
            applicationId = 8739;
            bootloaderId = 8738;
            mcuType = Common.McuType.GARDAVEX;
            usbType = USBType.HID;
            productString = "S6XPlusTx_Teal_USB";
            releaseDeviceNameString = "S6XPlusTx_Teal_USB - Stealth 600 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Green;
            hasCNX = false;
            hasEEProm = false;
            eraseMcuFlashDelayMs = 15000;

            // Same grouped id that Teal_GIP lists.
            groupedDeviceIds = new Int32[] { 8737 };

            // Six buttons on byte 2 in the Jetta layout; Bit_1 at (0.2, 0.4) spans x 0.2 to 0.3
            // and y 0.4 to 0.45.
            buttons = new CommonDeviceButton[]{
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(.2, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(.2, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(.4, .6, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(.4, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(.4, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(.2, .6, .1, .05)),
                };
        }
        public override string DefaultManifestName { get { return @"S6XPlusTx_Teal_USBproductionsettings.manifest"; } }
    }
}
