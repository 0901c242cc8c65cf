/*
 * Configures a PIC32 HID transmitter that, unlike the other two transmitters on MI_00, declares
 * nine buttons, using the exact coordinates of LongBowRx; it also shares its grouped ids with
 * S700Pv2Tx.
 */
using System;

namespace Common.ApiDevices.TwoPointFive
{
    public class S700GPv2_Tx : GenTwoPointFiveAdapter
    {
        public S700GPv2_Tx()
            : base()
        {

            // Application id 8621 and bootloader 8620 keep the one-below pairing.
            applicationId = 8621;
            bootloaderId = 8620;
            mcuType = Common.McuType.PIC32;
            usbType = USBType.HID;
            productString = "S700GPv2Tx";
            releaseDeviceNameString = "S700GPv2Tx - Stealth 700 Gen 2 for Playstation Transmitter";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Blue;
            hasEEProm = false;
            hasBluetooth = false;
            // Boot estimate 2000, with a 5000 erase delay below where S700Pv2Tx uses 15000.
            estimatedBootTimeMillis = 2000;

            // "MI_00" selects the first interface, unlike the "MI_03&COL01" of the Gardavex HID
            // entries.
            mi = "MI_00";
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;

            // requireNewAppVersion is set to true here as in both LongBow entries.
            requireNewAppVersion = true;
            buttonImageName = "S700GPv2Tx.png";

            // Nine buttons on byte 2, bits 1 to 9; Bit_8 at (0.64, 0.77) covers x 0.64 to 0.74 and
            // y 0.77 to 0.82, and the list is identical to LongBowRx's.
            buttons = new CommonDeviceButton[]{
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(.38, .67, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(.6,  .55, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(.3,  .55, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(.27, .35, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(.25, .47, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(.29, .2,  .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_7, new System.Windows.Rect(.26, .31, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_8, new System.Windows.Rect(.64, .77, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_9, new System.Windows.Rect(.78, .71,  .1, .05)),
                };
            // Three grouped ids, the same list S700Pv2Tx holds; none of them is this entry's own
            // application id.
            groupedDeviceIds = new Int32[] { 8590, 8609, 1318 };
        }
        public override string DefaultManifestName { get { return @"S700GPv2_TXproductionsettings.manifest"; } }
    }
}
