/*
 * GARDAVEX transmitter paired with Peach_GIP through the shared bootloader 8732 and grouped id
 * 8731; unlike its GIP sibling it assigns an mi value.
 */
using System;

namespace Common.ApiDevices.TwoPointFive
{
    public class S6XPlusTx_Peach_USB : GenTwoPointFiveAdapter
    {
        public S6XPlusTx_Peach_USB()
            : base()
        {

            // 8733 is one above the bootloader id, while Peach_GIP takes 8734 on the same
            // bootloader.
            applicationId = 8733;
            bootloaderId = 8732;
            mcuType = Common.McuType.GARDAVEX;
            usbType = USBType.HID;
            productString = "S6XPlusTx_Peach_USB";
            releaseDeviceNameString = "S6XPlusTx_Peach_USB - Stealth 600 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Green;
            hasCNX = false;
            hasEEProm = false;
            eraseMcuFlashDelayMs = 15000;

            // Same compound mi string as Camo_HID and Red_HID.
            mi = "MI_03&COL01";
            // Grouped id 8731 is the one Peach_GIP lists too, so both entries point at the same
            // id.
            groupedDeviceIds = new Int32[] { 8731 };

            // Six buttons in the shared Jetta layout on byte 2; Bit_6 at (0.2, 0.6) spans x 0.2 to
            // 0.3 and y 0.6 to 0.65.
            buttons = new CommonDeviceButton[]{
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(.2, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(.2, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(.4, .6, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(.4, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(.4, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(.2, .6, .1, .05)),
                };
        }
        public override string DefaultManifestName { get { return @"S6XPlusTx_Peach_USBproductionsettings.manifest"; } }
    }
}
