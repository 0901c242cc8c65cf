/*
 * The HID form of the Blue transmitter, sharing settings address, timings, grouped ids and
 * manifest name with Quick7MXPTx_Blue_GIP, but with mi set and its own button image.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class Quick7MXPTx_Blue_HID : GenTwoPointFiveAdapter
    {
        public Quick7MXPTx_Blue_HID()
        {
            applicationId = 8721;
            bootloaderId = 8720;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "Quick7MXPTx_Blue_HID";
            releaseDeviceNameString = "Quick7MXPTx_Blue_HID - Stealth 700 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Green;
            hasEEProm = false;
            hasSettings = true;
            settingAddress = 0x9D07F000;
            hasBluetooth = false;
            estimatedBootTimeMillis = 2000;
            // mi is set to MI_00 on every HID transmitter in this document and left unset on the
            // two WinUsb ones.
            mi = "MI_00";
            hasDeviceDefaultsCheck = false;
            eraseMcuFlashDelayMs = 15000;
            groupedDeviceIds = new[] { 8724, 8743, 1318 };
            buttonImageName = "Quick7MXPTx_Blue_HID.png";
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
