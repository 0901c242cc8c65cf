/*
 * Configures a PIC32 HID headset with Bluetooth that, alone in this folder, lists invalidPortIds
 * with an invalidPortType, and leaves lgColor unassigned.
 */
using System;

namespace Common.ApiDevices.TwoPointFive
{
    public class ViperP : GenTwoPointFiveAdapter
    {
        public ViperP()
            : base()
        {

            // 8567 and 8566 keep the one-below pairing.
            applicationId = 8567;
            bootloaderId = 8566;
            mcuType = Common.McuType.PIC32;
            usbType = USBType.HID;
            productString = "ViperP";
            releaseDeviceNameString = "ViperP - Elite Super Amp for PS4";
            deviceClass = CommonDeviceClass.Headset;

            hasEEProm = true;
            hasBluetooth = true;
            estimatedBootTimeMillis = 2000;

            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;

            buttonImageName = "ViperP8567.png";
            // The two ids are the application id 8567 plus one and plus two.
            invalidPortIds = new Int32[] { 8568, 8569 };
            invalidPortType = InvalidPortType.WrongModeUpdateHelp;

            // Five buttons on byte 2, bits 1 to 5, placed apart from the grid layouts; Bit_1 at
            // (0.78, 0.7) spans x 0.78 to 0.88 and y 0.7 to 0.75.
            buttons = new CommonDeviceButton[]{
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(.78, .7, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(.55, .15, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(.35, .15, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(.4, .87, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(.55, .87, .1, .05)),
                };
        }
        public override string DefaultManifestName { get { return @"VIPERPproductionsettings.manifest"; } }
    }
}
