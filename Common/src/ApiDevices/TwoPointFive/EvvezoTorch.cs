/*
 * Fills fields inherited from GenTwoPointFiveAdapter in the constructor and returns a fixed
 * manifest file name, so one device model is described by data alone; nothing here talks to
 * hardware, and how each field is used rests with the base class and its callers.
 */
namespace Common.ApiDevices.TwoPointFive
{
    /// <summary>
    /// Microphone on a EVVEZO controller; it sets no settings address, erase delay or boot time,
    /// so those keep base defaults.
    /// </summary>
    public class EvvezoTorch : GenTwoPointFiveAdapter
    {
        public EvvezoTorch()
        {
            applicationId = 14934;
            // The bootloader id is applicationId plus one (14934 + 1 = 14935), while most other
            // models in this document use applicationId minus one.
            bootloaderId = 14935;
            mcuType = McuType.EVVEZO;
            usbType = USBType.HID;
            productString = "EvvezoTorch";
            releaseDeviceNameString = "Evvezo Torch Microphone";
            deviceClass = CommonDeviceClass.Microphone;
            lgColor = LogoColor.Green;
            hasCNX = false;
            hasEEProm = false;
            hasSettings = true;
            buttonImageName = "EvvezoTorch.png";
            // All six buttons pass the same first argument, 2, and differ only in bit (Bit_1 to
            // Bit_6) and in the position of a 0.1 by 0.05 Rect; several headset classes below
            // repeat this exact layout.
            buttons = new[]
            {
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(0.2, 0.4, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(0.2, 0.2, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(0.4, 0.6, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(0.4, 0.2, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(0.4, 0.4, 0.1, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(0.2, 0.6, 0.1, 0.05)),
            };

            requireNewAppVersion = true;
        }

        public override string DefaultManifestName
        {
            get
            {
                return "EvvezoTorchproductionsettings.manifest";
            }
        }
    }
}
