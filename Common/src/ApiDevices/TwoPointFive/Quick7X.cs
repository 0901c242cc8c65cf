/*
 * Configures a headset model that sets hasTiny true, the only class here that does, and never
 * assigns groupedDeviceIds. Its settings address, erase delay, boot time, external flash sector
 * and six-button layout match Quick7PRx.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class Quick7X : GenTwoPointFiveAdapter
    {
        public Quick7X()
        {
            applicationId = 8607;
            // 8606 is applicationId minus one.
            bootloaderId = 8606;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "Quick7X";
            // The release name is just the product string, with none of the descriptive suffix the
            // other models carry.
            releaseDeviceNameString = "Quick7X";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Green;
            hasCNX = false;
            hasEEProm = false;
            hasBluetoothCYW = true;
            hasSettings = true;
            hasTiny = true;
            settingAddress = 0x9D03F800;
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;
            estimatedBootTimeMillis = 6000;
            buttonImageName = "Quick7X.png";

            signExternalFlash = true;
            externalFlashType = DiagHelper.EraseFlashSubCommand.SectorEraseAll;
            externalFlashSectors = new[]
            {
                new CommonDeviceSector()
                {
                    StartAddress = 0,
                    EraseTimeInMillis = 3000,
                }
            };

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
                // The manifest name carries an _RX part although productString has none.
                return "QUICK7X_RXproductionsettings.manifest";
            }
        }
    }
}
