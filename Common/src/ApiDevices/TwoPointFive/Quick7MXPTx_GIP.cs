/*
 * The WinUsb form of the Quick7MXP transmitter mirrors Quick7MXPTx in settings address, boot time
 * and erase delay, but sets no mi value and names its own manifest.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class Quick7MXPTx_GIP : GenTwoPointFiveAdapter
    {
        public Quick7MXPTx_GIP()
        {
            applicationId = 8700;
            bootloaderId = 204561;
            mcuType = McuType.PIC32;
            usbType = USBType.WinUsb;
            productString = "Quick7MXPTx_GIP";
            releaseDeviceNameString = "Quick7MXPTxe_GIP - Stealth 700 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Green;
            hasEEProm = false;
            hasSettings = true;
            settingAddress = 0x9D07F000;
            hasBluetooth = false;
            estimatedBootTimeMillis = 2000;
            hasDeviceDefaultsCheck = false;
            eraseMcuFlashDelayMs = 15000;
            // Only 8692, the applicationId of Quick7MXPRx, whereas Quick7MXPTx also lists 8741 and
            // 1318.
            groupedDeviceIds = new[] { 8692 };
            buttonImageName = "S700Pv2Tx.png";
            buttons = new CommonDeviceButton[] { };
        }

        public override string DefaultManifestName
        {
            get
            {
                return "Quick7MXPTx_GIPproductionsettings.manifest";
            }
        }
    }
}
