/*
 * A headset model that sets pairAfterFirmwareUpdate true, which no other class here does, and
 * leaves estimatedBootTimeMillis unassigned where the other settings-based headsets use 6000. It
 * groups with 8582 and 8613, the applicationIds of S600Pv2Tx and S600GPv2Tx.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class S600Pv2Rx : GenTwoPointFiveAdapter
    {
        public S600Pv2Rx()
        {
            applicationId = 8583;
            // 257 lies between S600Pv2Tx's 256 and ReS600Pv2Rx's 258.
            bootloaderId = 257;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "S600Pv2Rx";
            releaseDeviceNameString = "S600Pv2Rx - Stealth 600 Gen 2 for Playstation Headset";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Blue;
            hasCNX = false;
            hasEEProm = false;
            hasSettings = true;
            settingAddress = 0x9D03F800;
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;
            pairAfterFirmwareUpdate = true;
            // JettaRx.png, rather than an image named after the class as most models here use.
            buttonImageName = "JettaRx.png";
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
                return "S600Pv2_Rxproductionsettings.manifest";
            }
        }
    }
}
