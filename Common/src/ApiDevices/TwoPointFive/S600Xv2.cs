/*
 * Configures a PIC32 HID headset whose button layout is identical to Jetta's but whose erase delay
 * is three times as long.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class S600Xv2 : GenTwoPointFiveAdapter
    {
        public S600Xv2()
            : base()
        {

            // Application 8581 and bootloader 8580 follow the one-below pairing.
            applicationId = 8581;
            bootloaderId = 8580;
            mcuType = Common.McuType.PIC32;
            usbType = USBType.HID;
            productString = "S600Xv2";
            releaseDeviceNameString = "S600Xv2 - Stealth 600 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Green;
            hasCNX = false;
            hasEEProm = true;
            hasDeviceDefaultsCheck = true;
            // 15000 versus the 5000 Jetta uses on the same MCU type; S700Pv2Tx is the other PIC32
            // entry with 15000.
            eraseMcuFlashDelayMs = 15000;

            // Same six boxes as Jetta, in the same bit order; buttonImageName is not assigned, so
            // the inherited name is used with this layout.
            buttons = new CommonDeviceButton[]{
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(.2, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(.2, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(.4, .6, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(.4, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(.4, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(.2, .6, .1, .05)),
                };
        }
        public override string DefaultManifestName { get { return @"S600Xv2productionsettings.manifest"; } }
    }
}
