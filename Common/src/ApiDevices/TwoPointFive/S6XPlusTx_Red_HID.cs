/*
 * GARDAVEX transmitter sibling of Red_GIP: same bootloader 8710, grouped id 77 and red logo, plus
 * the compound mi string that Red_GIP leaves unset.
 */
using System;

namespace Common.ApiDevices.TwoPointFive
{
    public class S6XPlusTx_Red_HID : GenTwoPointFiveAdapter
    {
        public S6XPlusTx_Red_HID()
            : base()
        {

            // Application id 78 sits between the grouped id 77 and Red_GIP's 79.
            applicationId = 78;
            bootloaderId = 8710;
            mcuType = Common.McuType.GARDAVEX;
            usbType = USBType.HID;
            productString = "S6XPlusTx_Red_HID";
            releaseDeviceNameString = "S6XS6XPlusTx_Red_HIDPlusTx - Stealth 600 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Red;
            hasCNX = false;
            hasEEProm = false;
            eraseMcuFlashDelayMs = 15000;

            // Same mi as Camo_HID and Peach_USB.
            mi = "MI_03&COL01";
            // Same grouped id as Red_GIP, so both red entries refer to 77.
            groupedDeviceIds = new Int32[] { 77 };

            // Six buttons on byte 2 in the Jetta layout; Bit_5 at (0.4, 0.4) covers x 0.4 to 0.5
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
        public override string DefaultManifestName { get { return @"S6XPlusTx_Red_HIDproductionsettings.manifest"; } }
    }
}
