/*
 * Configures a PIC32 HID headset with Bluetooth and EEPROM; unlike Raptor it sets no grouped ids
 * and no post-update pairing, so those fields keep their inherited values.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class Reight : GenTwoPointFiveAdapter
    {
        public Reight()
            : base()
        {

            applicationId = 8556;
            bootloaderId = 8555;
            mcuType = Common.McuType.PIC32;
            usbType = USBType.HID;
            productString = "Reight";
            releaseDeviceNameString = "Stealth 700 for XBox";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Green;
            hasEEProm = true;
            hasBluetooth = true;

            // Same 2000 boot-time estimate as Raptor, ViperP and the LongBow and S700 entries;
            // Jetta does not set one.
            estimatedBootTimeMillis = 2000;
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;

            buttonImageName = "JettaRx.png";

            // Eight buttons on byte 2 forming a three-column grid at x 0.2, 0.4 and 0.6 with rows
            // at y 0.2, 0.4 and 0.6; the x 0.6 column holds only Bit_7 at y 0.4 and Bit_8 at y
            // 0.6.
            buttons = new CommonDeviceButton[]{
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(.2, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(.2, .6, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(.4, .6, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(.2, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(.4, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(.4, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_7, new System.Windows.Rect(.6, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_8, new System.Windows.Rect(.6, .6, .1, .05)),
                };
        }
        public override string DefaultManifestName { get { return @"REIGHTproductionsettings.manifest"; } }
    }
}
