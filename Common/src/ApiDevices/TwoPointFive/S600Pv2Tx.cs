/*
 * A transmitter model with settings at the transmitter address the Quick7MXP transmitters also
 * use, no buttons and a fixed manifest name; its groupedDeviceIds are the same three headset ids
 * that S600GPv2Tx lists.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class S600Pv2Tx : GenTwoPointFiveAdapter
    {
        public S600Pv2Tx()
        {
            applicationId = 8582;
            // 256 is the lowest of the consecutive bootloader ids 256 to 258 used by the Pv2
            // models.
            bootloaderId = 256;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "S600Pv2Tx";
            releaseDeviceNameString = "S600Pv2Tx - Stealth 600 Gen 2 for Playstation Transmitter";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Blue;
            hasEEProm = false;
            hasSettings = true;
            settingAddress = 0x9D07F000;
            hasBluetooth = false;
            estimatedBootTimeMillis = 2000;
            mi = "MI_00";
            hasDeviceDefaultsCheck = false;
            eraseMcuFlashDelayMs = 15000;
            groupedDeviceIds = new[] { 8583, 8593, 8611 };
            buttonImageName = "S600Pv2Tx.png";
            buttons = new CommonDeviceButton[] { };
        }

        public override string DefaultManifestName
        {
            get
            {
                return "S600Pv2_TXproductionsettings.manifest";
            }
        }
    }
}
