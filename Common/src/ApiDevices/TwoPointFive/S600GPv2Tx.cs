/*
 * A transmitter model that, unlike the other transmitters here, sets no settings address, turns
 * the device-defaults check on, uses a 5000 ms erase delay instead of 15000 and lists nine
 * buttons. Its groupedDeviceIds, 8583, 8593 and 8611, are the applicationIds of S600Pv2Rx,
 * ReS600Pv2Rx and S600DDPv2Rx, and each of those three lists 8613 back.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class S600GPv2Tx : GenTwoPointFiveAdapter
    {
        public S600GPv2Tx()
        {
            applicationId = 8613;
            bootloaderId = 8612;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            productString = "S600GPv2Tx";
            releaseDeviceNameString = "S600GPv2Tx - Stealth 600 Gen 2 for Playstation Transmitter";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Blue;
            hasEEProm = false;
            hasBluetooth = false;
            estimatedBootTimeMillis = 2000;
            mi = "MI_00";
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;
            // requireNewAppVersion is set here and in EvvezoTorch, by no other class in this
            // document.
            requireNewAppVersion = true;
            buttonImageName = "S600GPv2Tx.png";
            // Nine buttons, Bit_1 to Bit_9, all with first argument 2 and a 0.1 by 0.05 Rect; only
            // x and y vary, for example Bit_8 at (0.64, 0.77).
            buttons = new[]
            {
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(0.38, 0.67, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(0.6, 0.55, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(0.3, 0.55, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(0.27, 0.35, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(0.25, 0.47, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(0.29, 0.2, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_7, new System.Windows.Rect(0.26, 0.31, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_8, new System.Windows.Rect(0.64, 0.77, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_9, new System.Windows.Rect(0.78, 0.71, 0.1, 0.05)),
            };
            groupedDeviceIds = new[] { 8583, 8593, 8611 };
        }

        public override string DefaultManifestName
        {
            get
            {
                return "S600GPv2_TXproductionsettings.manifest";
            }
        }
    }
}
