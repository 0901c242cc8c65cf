/*
 * The WinUsb form of the Blue transmitter: unlike Quick7MXPTx_Blue_HID it sets usbType to WinUsb,
 * sets no mi value and has a bootloader id far from its applicationId, yet it returns the same
 * manifest name.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class Quick7MXPTx_Blue_GIP : GenTwoPointFiveAdapter
    {
        public Quick7MXPTx_Blue_GIP()
        {
            applicationId = 8722;
            bootloaderId = 205057;
            mcuType = McuType.PIC32;
            usbType = USBType.WinUsb;
            productString = "Quick7MXPTx_Blue_GIP";
            releaseDeviceNameString = "Quick7MXPTx_Blue_GIP - Stealth 700 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Green;
            hasEEProm = false;
            hasSettings = true;
            settingAddress = 0x9D07F000;
            hasBluetooth = false;
            estimatedBootTimeMillis = 2000;
            hasDeviceDefaultsCheck = false;
            eraseMcuFlashDelayMs = 15000;
            // Same list as Quick7MXPTx_Blue_HID; 8724 is the applicationId of Quick7MXPRx_Blue.
            groupedDeviceIds = new[] { 8724, 8743, 1318 };
            buttonImageName = "S700Pv2Tx.png";
            buttons = new CommonDeviceButton[] { };
        }

        public override string DefaultManifestName
        {
            get
            {
                return "QUICK7MXP_TX_BLUEproductionsettings.manifest";
            }
        }
    }
}
