/*
 * A headset model whose productString, S600Pv2Rx, is the same as that of the S600Pv2Rx class; ids,
 * release name, image, boot time and manifest name differ, and it does not set
 * pairAfterFirmwareUpdate. It groups with 8582 and 8613, the applicationIds of S600Pv2Tx and
 * S600GPv2Tx.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class ReS600Pv2Rx : GenTwoPointFiveAdapter
    {
        public ReS600Pv2Rx()
        {
            applicationId = 8593;
            // 258 follows S600Pv2Rx's 257 and S600Pv2Tx's 256 rather than sitting next to
            // applicationId.
            bootloaderId = 258;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "S600Pv2Rx";
            releaseDeviceNameString = "ReS600Pv2Rx - Stealth 600 Gen 2 for Playstation Headset";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Blue;
            hasCNX = false;
            hasEEProm = false;
            hasSettings = true;
            settingAddress = 0x9D03F800;
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;
            estimatedBootTimeMillis = 6000;
            buttonImageName = "ReS600Pv2Rx.png";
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
                return "reS600Pv2_Rxproductionsettings.manifest";
            }
        }
    }
}
