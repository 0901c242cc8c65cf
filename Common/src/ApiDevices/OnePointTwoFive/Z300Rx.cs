/*
 * Defines a receiver on the 1.25 adapter. That adapter sets only apiId, so this class sets the
 * Bluetooth and voice prompt flags itself, along with its ids, names, buttons and manifest name.
 */
using System.Windows;

namespace Common.ApiDevices.OnePointTwoFive {
    public class Z300Rx : OnePointTwoFiveAdapter {

        public Z300Rx() {
            applicationId = 0x2112; //8466
            bootloaderId = 0x2111; //8465

            productString = "Z300 Rx";

            hasBluetooth = true;
            hasVoicePrompts = true;
            // Lists one other device id, 0x2110, just below this receiver's own bootloader and
            // application ids, 0x2111 and 0x2112.
            groupedDeviceIds = new int[] { 0x2110 };
            buttonImageName = "Z300Image.png";
            // Id 0x2 with bits 1 to 3 and id 0x3 with Bit_1 use the bit-location form. Ids 0x7 and
            // 0x5 use the six-argument form.
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_1, new Rect(0.758, 0.436, 0.038, 0.075)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_2, new Rect(0.75, 0.218, 0.038, 0.075)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_3, new Rect(0.877, 0.53, 0.038, 0.075)),
                new CommonDeviceButton(0x3, CommonButtonBitLocation.Bit_1, new Rect(0.542, 0.748, 0.038, 0.075)),
                new CommonDeviceButton(0x7, 0xFF, 0x05, 0x00, 0x05, new Rect(0.542, 0.234, 0.038, 0.075)),
                new CommonDeviceButton(0x5, 0xFF, 0x05, 0x00, 0x05, new Rect(0.654, 0.888, 0.038, 0.075)),
            };

            releaseDeviceNameString = "Z300 Headset";
        }

        public override string DefaultManifestName {
            get { return "z300 Headsetproductionsettings.manifest"; }
        }
    }
}
