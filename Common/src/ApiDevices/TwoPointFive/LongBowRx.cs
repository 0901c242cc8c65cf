/*
 * Sets up a PIC32 HID headset entry whose groupedDeviceIds names 8576, the application id of
 * LongBowTx, while LongBowTx lists this entry's 8578 in return, so each side refers to the other.
 */
using System;

namespace Common.ApiDevices.TwoPointFive
{
    public class LongBowRx : GenTwoPointFiveAdapter
    {
        public LongBowRx()
            : base()
        {

            applicationId = 8578;
            bootloaderId = 8577;
            mcuType = Common.McuType.PIC32;
            usbType = USBType.HID;
            productString = "LongBowRx";
            releaseDeviceNameString = "LongBow Headset";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Red;
            // hasCNX is not assigned here, unlike in Jetta, so it keeps whatever the base
            // constructors left.
            hasEEProm = false;
            hasBluetooth = false;
            // Wireless availability is set on its own; hasBluetooth just above is false, so the
            // two flags are not tied together in this entry.
            isWirelessConnecAvailable = true;
            estimatedBootTimeMillis = 2000;

            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;

            requireNewAppVersion = true;
            buttonImageName = "LongbowRx8578.png";

            // Nine buttons on byte 2, bits 1 to 9, with exactly the coordinates S700GPv2_Tx uses;
            // Bit_9 at (0.78, 0.71) spans x 0.78 to 0.88 and y 0.71 to 0.76.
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
            groupedDeviceIds = new Int32[] { 8576 };
        }
        public override string DefaultManifestName { get { return @"LONGBOW_RXproductionsettings.manifest"; } }
    }
}
