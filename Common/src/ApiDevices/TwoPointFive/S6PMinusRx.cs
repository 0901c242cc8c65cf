/*
 * A headset model with the same settings address, timings, flags and six-button layout as
 * ReS600Pv2Rx and S600DDPv2Rx, but with its own ids, strings and image. It lists a single grouped
 * id, 8717, and its manifest name uses SIXPMIN_RX rather than the class name.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class S6PMinusRx : GenTwoPointFiveAdapter
    {
        public S6PMinusRx()
        {
            applicationId = 8719;
            // 8718 is applicationId minus one, and the grouped id 8717 is one less again.
            bootloaderId = 8718;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "S6PMinusRx";
            releaseDeviceNameString = "S6PMinusRx - Stealth 600 Gen 2 for Playstation Headset";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Blue;
            hasCNX = false;
            hasEEProm = false;
            hasSettings = true;
            settingAddress = 0x9D03F800;
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;
            estimatedBootTimeMillis = 6000;
            buttonImageName = "S6PMinusRx.png";
            // One id only, where the other Pv2 headsets list two transmitter ids.
            groupedDeviceIds = new[] { 8717 };
            buttons = new[]
            {
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(0.2, 0.4, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(0.2, 0.2, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(0.4, 0.6, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(0.4, 0.2, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(0.4, 0.4, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(0.2, 0.6, 0.1, 0.05)),
            };
        }

        public override string DefaultManifestName
        {
            get
            {
                return "SIXPMIN_RXproductionsettings.manifest";
            }
        }
    }
}
