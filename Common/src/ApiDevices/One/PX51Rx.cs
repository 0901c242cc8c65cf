/*
 * Configures a GenOneAdapter receiver with its USB application and bootloader ids, display
 * strings, a button image with six buttons and a fixed default manifest name. The API id, the
 * voice prompt and Bluetooth flags and the Chat and Game preset layout come unchanged from
 * GenOneAdapter.
 */
using System.Windows;

namespace Common.ApiDevices.One {
    public class PX51Rx : GenOneAdapter {

        public PX51Rx() {
            applicationId = 0x1978; //6520
            bootloaderId = 0x2005; //8197

            productString = "PX51 Rx";
            buttonImageName = "PX51ButtonMap.png";

            // Ids 0x22 to 0x25 all use Bit_1 in the bit-location form, and ids 0x16 and 0x14 use
            // the six-argument form. Each Rect is x, y, width, height, and every value is below 1.
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x22, CommonButtonBitLocation.Bit_1, new Rect(0.71, 0.37, 0.038, 0.075)),
                new CommonDeviceButton(0x23, CommonButtonBitLocation.Bit_1, new Rect(0.84, 0.35, 0.038, 0.075)),
                new CommonDeviceButton(0x24, CommonButtonBitLocation.Bit_1, new Rect(0.8, 0.51, 0.038, 0.075)),
                new CommonDeviceButton(0x25, CommonButtonBitLocation.Bit_1, new Rect(0.69, 0.21, 0.038, 0.075)),
                new CommonDeviceButton(0x16, 0xFF, 0x05, 0x00, 0x05, new Rect(0.542, 0.234, 0.038, 0.075)),
                new CommonDeviceButton(0x14, 0xFF, 0x05, 0x00, 0x05, new Rect(0.72, 0.74, 0.038, 0.075)),
            };

            releaseDeviceNameString = "PX51 Headset";
        }

        public override string DefaultManifestName {
            get { return "PX51productionsettings.manifest"; }
        }
    }
}
