/*
 * A headset model that sets hasEEProm true and assigns no hasSettings, settingAddress,
 * buttonImageName or groupedDeviceIds, the same field set as S600DDXv2 except for the image.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class ReS600Xv2 : GenTwoPointFiveAdapter
    {
        public ReS600Xv2()
        {
            applicationId = 8592;
            bootloaderId = 8591;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            // productString drops the Re prefix that the class name and release name carry.
            productString = "S600Xv2";
            releaseDeviceNameString = "ReS600Xv2 - Stealth 600 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Green;
            hasCNX = false;
            hasEEProm = true;
            hasDeviceDefaultsCheck = true;
            // 15000 ms, three times the 5000 ms used by the headsets here that set a
            // settingAddress.
            eraseMcuFlashDelayMs = 15000;
            estimatedBootTimeMillis = 6000;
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
                return "reS600Xv2productionsettings.manifest";
            }
        }
    }
}
