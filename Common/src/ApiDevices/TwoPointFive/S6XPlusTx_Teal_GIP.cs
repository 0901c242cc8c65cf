/*
 * GARDAVEX transmitter sharing bootloader 8738 and grouped id 8737 with Teal_USB; the pair mirrors
 * the Peach pair, each id here being the Peach value plus 6 (8732 + 6 = 8738).
 */
using System;

namespace Common.ApiDevices.TwoPointFive
{
    public class S6XPlusTx_Teal_GIP : GenTwoPointFiveAdapter
    {
        public S6XPlusTx_Teal_GIP()
            : base()
        {

            // 8740 is two above the shared bootloader id, as 8734 is for Peach_GIP.
            applicationId = 8740;
            bootloaderId = 8738;
            mcuType = Common.McuType.GARDAVEX;
            usbType = USBType.HID;
            productString = "S6XPlusTx_Teal_GIP";
            releaseDeviceNameString = "S6XPlusTx_Teal_GIP - Stealth 600 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Green;
            hasCNX = false;
            hasEEProm = false;
            eraseMcuFlashDelayMs = 15000;

            // One below the bootloader id, matching Teal_USB's grouped id.
            groupedDeviceIds = new Int32[] { 8737 };

            // Jetta-style six-button layout; Bit_2 at (0.2, 0.2) spans x 0.2 to 0.3 and y 0.2 to
            // 0.25.
            buttons = new CommonDeviceButton[]{
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(.2, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(.2, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(.4, .6, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(.4, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(.4, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(.2, .6, .1, .05)),
                };
        }
        public override string DefaultManifestName { get { return @"S6XPlusTx_Teal_GIPproductionsettings.manifest"; } }
    }
}
