/*
 * A headset model whose field values match ReS600Pv2Rx except for ids, product and release
 * strings, button image and manifest name, including groupedDeviceIds 8582 and 8613, the
 * applicationIds of S600Pv2Tx and S600GPv2Tx.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class S600DDPv2Rx : GenTwoPointFiveAdapter
    {
        public S600DDPv2Rx()
        {
            // 8611 appears in the groupedDeviceIds of both S600GPv2Tx and S600Pv2Tx.
            applicationId = 8611;
            // 8610 is applicationId minus one, unlike the 256 to 258 bootloader ids of the other
            // Pv2 models.
            bootloaderId = 8610;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "S600DDPv2Rx";
            releaseDeviceNameString = "S600DDPv2Rx - Stealth 600 Gen 2 for Playstation Headset";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Blue;
            hasCNX = false;
            hasEEProm = false;
            hasSettings = true;
            settingAddress = 0x9D03F800;
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;
            estimatedBootTimeMillis = 6000;
            buttonImageName = "S600DDPv2Rx.png";
            groupedDeviceIds = new[] { 8582, 8613 };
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
                return "S600DDPv2Rxproductionsettings.manifest";
            }
        }
    }
}
