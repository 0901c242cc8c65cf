/*
 * A headset model is described by inherited fields set in the constructor: a settings address, a
 * device-defaults check, one external flash sector, six buttons and a fixed manifest name. Its
 * groupedDeviceIds, 8690 and 8700, equal the applicationId of Quick7MXPTx and of Quick7MXPTx_GIP,
 * and both of those classes list 8692, this class's applicationId, in turn.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class Quick7MXPRx : GenTwoPointFiveAdapter
    {
        public Quick7MXPRx()
        {
            applicationId = 8692;
            // 8691 is applicationId minus one, the pattern most models here follow.
            bootloaderId = 8691;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "Quick7MXPRx";
            releaseDeviceNameString = "Quick7MXPRx - Stealth 700 Gen 2 for XBox";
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
            buttonImageName = "Quick7PRx.png";
            groupedDeviceIds = new[] { 8690, 8700 };

            signExternalFlash = true;
            externalFlashType = DiagHelper.EraseFlashSubCommand.SectorEraseAll;
            // One sector is listed, starting at 0 with EraseTimeInMillis 3000, alongside the
            // SectorEraseAll type and signExternalFlash set just above.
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
                return "QUICK7MXP_RXproductionsettings.manifest";
            }
        }
    }
}
