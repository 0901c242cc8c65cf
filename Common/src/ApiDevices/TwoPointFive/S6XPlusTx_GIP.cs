/*
 * Configures a GARDAVEX transmitter entry that sets no mi, unlike the Camo_HID and Red_HID
 * variants, so the inherited value applies.
 */
using System;

namespace Common.ApiDevices.TwoPointFive
{
    public class S6XPlusTx_GIP : GenTwoPointFiveAdapter
    {
        public S6XPlusTx_GIP()
            : base()
        {

            // Application id 65 with bootloader 8693; the two are unrelated numbers, and the
            // grouped id 66 sits one above the application id.
            applicationId = 65;
            bootloaderId = 8693;
            mcuType = Common.McuType.GARDAVEX;
            usbType = USBType.HID;
            // productString drops the suffix the class name carries, while each sibling S6XPlusTx
            // class repeats its full class name here.
            productString = "S6XPlusTx";
            releaseDeviceNameString = "S6XPlusTx - Stealth 600 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Green;
            hasCNX = false;
            hasEEProm = false;
            eraseMcuFlashDelayMs = 15000;

            groupedDeviceIds = new Int32[] { 66 };
            

            // Six buttons on byte 2 in the Jetta layout, with bits 1 to 6 at x 0.2 or 0.4 and y
            // from 0.2 to 0.6.
            buttons = new CommonDeviceButton[]{
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(.2, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(.2, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(.4, .6, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(.4, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(.4, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(.2, .6, .1, .05)),
                };
        }
        public override string DefaultManifestName { get { return @"S6XPlusTx_GIPproductionsettings.manifest"; } }
    }
}
