/*
 * Apart from its ids, product strings and manifest name, this Blue headset variant sets the same
 * fields to the same values as Quick7MXPRx. Its groupedDeviceIds, 8721 and 8722, are the
 * applicationIds of Quick7MXPTx_Blue_HID and Quick7MXPTx_Blue_GIP, and both of those list 8724,
 * this class's applicationId, so the three name each other by id.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class Quick7MXPRx_Blue : GenTwoPointFiveAdapter
    {
        public Quick7MXPRx_Blue()
        {
            applicationId = 8724;
            bootloaderId = 8723;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "Quick7MXPRx_Blue";
            releaseDeviceNameString = "Quick7MXPRx_Blue - Stealth 700 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Green;
            hasCNX = false;
            hasEEProm = false;
            hasBluetoothCYW = true;
            hasSettings = true;
            hasTiny = false;
            settingAddress = 0x9D03F800;
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;
            estimatedBootTimeMillis = 6000;
            // Reuses Quick7PRx.png, the same image Quick7MXPRx and Quick7PRx name, rather than an
            // image of its own.
            buttonImageName = "Quick7PRx.png";
            groupedDeviceIds = new[] { 8721, 8722 };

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
                return "QUICK7MXP_RX_BLUEproductionsettings.manifest";
            }
        }
    }
}
