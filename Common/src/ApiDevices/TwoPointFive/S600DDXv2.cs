/*
 * A headset model set up like ReS600Xv2, with hasEEProm true and no settings address, but with its
 * own ids, strings and a button image.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class S600DDXv2 : GenTwoPointFiveAdapter
    {
        public S600DDXv2()
        {
            applicationId = 8615;
            bootloaderId = 8614;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "S600DDXv2";
            releaseDeviceNameString = "S600DDXv2 - Stealth 600 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Green;
            buttonImageName = "S600DDXv2.png";
            hasCNX = false;
            // hasEEProm true comes with no hasSettings or settingAddress here, while every headset
            // in this document that sets a settingAddress sets hasEEProm false.
            hasEEProm = true;
            hasDeviceDefaultsCheck = true;
            // 15000 ms, the same as ReS600Xv2 and three times the 5000 ms of the settings-based
            // headsets.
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
                return "S600DDXv2productionsettings.manifest";
            }
        }
    }
}
