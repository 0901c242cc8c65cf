/*
 * Configures a PIC32 HID headset with Bluetooth; it is the only entry in this folder that turns on
 * pairAfterFirmwareUpdate and hasBluetoothEepromUpdate, and it leaves lgColor unassigned so the
 * inherited value stands.
 */
using System;

namespace Common.ApiDevices.TwoPointFive
{
    public class Raptor : GenTwoPointFiveAdapter
    {
        public Raptor()
            : base()
        {

            applicationId = 8558;
            bootloaderId = 8557;
            mcuType = Common.McuType.PIC32;
            usbType = USBType.HID;
            productString = "Raptor";
            releaseDeviceNameString = "Stealth 700 for PS4 Headset";
            deviceClass = CommonDeviceClass.Headset;
            hasEEProm = true;
            hasBluetooth = true;
            estimatedBootTimeMillis = 2000;
            pairAfterFirmwareUpdate = true;
            hasBluetoothEepromUpdate = true;
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;

            // Reuses the Jetta image name, as Reight also does, so these three entries share one
            // picture while their button boxes differ.
            buttonImageName = "JettaRx.png";
            groupedDeviceIds = new Int32[] { 8562 };

            // Seven buttons on byte 2; the first six boxes match Reight's, and Bit_7 at (0.6, 0.6)
            // takes the spot Reight gives to Bit_8, covering x 0.6 to 0.7 and y 0.6 to 0.65.
            buttons = new CommonDeviceButton[]{
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(.2, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(.2, .6, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(.4, .6, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(.2, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(.4, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(.4, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_7, new System.Windows.Rect(.6, .6, .1, .05)),
                };
        }
        public override string DefaultManifestName { get { return @"RAPTORproductionsettings.manifest"; } }
    }
}
