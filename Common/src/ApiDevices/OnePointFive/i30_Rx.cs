/*
 * Describes a deprecated receiver built on iSeriesAdapter. It sets its application and bootloader
 * ids, turns voice prompts off and Bluetooth on, and maps nine buttons onto an image. Its default
 * manifest name is a fixed string.
 */
using System.Windows;

namespace Common.ApiDevices.OnePointFive {
    public class i30_Rx : iSeriesAdapter {

        public i30_Rx() {
            applicationId = 0x210B;
            bootloaderId = 0x210A;

            productString = "i30 Rx";
            hasVoicePrompts = false;
            hasBluetooth = true;
            // Of the classes shown, only this one sets isDeprecatedDevice.
            isDeprecatedDevice = true;

            buttonImageName = "i30ButtonMap.png";
            // Eight buttons share id 0x2, one for each bit from Bit_1 to Bit_8 with each bit used
            // once, though Bit_4 is listed before Bit_3. The ninth button, id 0x3, uses the
            // six-argument form.
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_1, new Rect(0.164, 0.508, 0.05, 0.05)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_2, new Rect(0.253, 0.765, 0.05, 0.05)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_4, new Rect(0.194, 0.575, 0.05, 0.05)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_3, new Rect(0.236, 0.702, 0.05, 0.05)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_5, new Rect(0.788, 0.518, 0.05, 0.05)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_6, new Rect(0.698, 0.765, 0.05, 0.05)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_7, new Rect(0.726, 0.702, 0.05, 0.05)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_8, new Rect(0.768, 0.575, 0.05, 0.05)),
                new CommonDeviceButton(0x3, 0xFF, 0x05, 0x00, 0x05, new Rect(0.312, 0.943, 0.05, 0.05))
            };

            releaseDeviceNameString = "i30 Headset";
        }

        public override string DefaultManifestName {
            get { return "i30 Headsetproductionsettings.manifest"; }
        }
    }
}
