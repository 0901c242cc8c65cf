/*
 * A headset model with the same settings address, timings, external flash sector, button image and
 * six-button layout as Quick7MXPRx, differing in ids, names, logo colour and manifest name.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class Quick7PRx : GenTwoPointFiveAdapter
    {
        public Quick7PRx()
        {
            applicationId = 8609;
            // 8608 is applicationId minus one.
            bootloaderId = 8608;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "Quick7PRx";
            releaseDeviceNameString = "Quick7PRx - Stealth 700 Gen 2 for PS4 Headset";
            deviceClass = CommonDeviceClass.Headset;
            // Blue here, where the Quick7MXP headsets and Quick7X use Green.
            lgColor = LogoColor.Blue;
            hasCNX = false;
            hasEEProm = false;
            hasBluetoothCYW = true;
            hasSettings = true;
            // hasTiny stays false here, while Quick7X, whose flash and settings fields otherwise
            // match, sets it true.
            hasTiny = false;
            settingAddress = 0x9D03F800;
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;
            estimatedBootTimeMillis = 6000;
            buttonImageName = "Quick7PRx.png";
            groupedDeviceIds = new[] { 8588, 8621 };

            signExternalFlash = true;
            externalFlashType = DiagHelper.EraseFlashSubCommand.SectorEraseAll;
            // A single sector at StartAddress 0 with a 3000 ms erase time, identical to the
            // Quick7MXP headsets.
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
                return "QUICK7P_RXproductionsettings.manifest";
            }
        }
    }
}
