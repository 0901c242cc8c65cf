/*
 * A transmitter model with settings at 0x9D07F000 rather than the headsets' address, no buttons
 * and a fixed manifest name. Its groupedDeviceIds hold 8692, the applicationId of Quick7MXPRx,
 * plus 8741 and 1318.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class Quick7MXPTx : GenTwoPointFiveAdapter
    {
        public Quick7MXPTx()
        {
            applicationId = 8690;
            bootloaderId = 8689;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "Quick7MXPTx";
            releaseDeviceNameString = "Quick7MXPTx - Stealth 700 Gen 2 for XBox";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Green;
            hasEEProm = false;
            hasSettings = true;
            settingAddress = 0x9D07F000;
            hasBluetooth = false;
            estimatedBootTimeMillis = 2000;
            mi = "MI_00";
            hasDeviceDefaultsCheck = false;
            eraseMcuFlashDelayMs = 15000;
            groupedDeviceIds = new[] { 8692, 8741, 1318 };
            buttonImageName = "S700Pv2Tx.png";
            // An empty array rather than null, so this model exposes zero buttons.
            buttons = new CommonDeviceButton[] { };
        }

        public override string DefaultManifestName
        {
            get
            {
                return "QUICK7MXP_TXproductionsettings.manifest";
            }
        }
    }
}
