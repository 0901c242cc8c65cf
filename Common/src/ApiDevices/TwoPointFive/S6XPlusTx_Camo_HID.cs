/*
 * Configures a GARDAVEX transmitter over HID; like the other GARDAVEX entries it uses a 15000
 * erase delay and sets no hasDeviceDefaultsCheck, leaving that inherited.
 */
using System;

namespace Common.ApiDevices.TwoPointFive
{
    public class S6XPlusTx_Camo_HID : GenTwoPointFiveAdapter
    {
        public S6XPlusTx_Camo_HID()
            : base()
        {

            // The application id 71 is far from the bootloader id 8705, so the one-below pairing
            // every PIC32 entry here keeps does not hold.
            applicationId = 71;
            bootloaderId = 8705;
            mcuType = Common.McuType.GARDAVEX;
            usbType = USBType.HID;
            productString = "S6XPlusTx_Camo_HID";
            releaseDeviceNameString = "S6XPlusTx_Camo_HID - Stealth 600 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Green;
            hasCNX = false;
            hasEEProm = false;
            eraseMcuFlashDelayMs = 15000;

            // Same mi string as Peach_USB and Red_HID; it differs from the MI_00 used by the PIC32
            // transmitters.
            mi = "MI_03&COL01";
            // Groups with id 70, one below the application id 71.
            groupedDeviceIds = new Int32[] { 70 };
            

            buttons = new CommonDeviceButton[]{
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(.2, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(.2, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(.4, .6, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(.4, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(.4, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(.2, .6, .1, .05)),
                };
        }
        public override string DefaultManifestName { get { return @"S6XPlusTx_Camo_HIDproductionsettings.manifest"; } }
    }
}
