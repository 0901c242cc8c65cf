/*
 * Configures a GenOneAdapter receiver with its ids, product and release names, a six-button map
 * and a fixed manifest name. The inherited asset layout is not overridden.
 */
using System.Windows;

namespace Common.ApiDevices.One {
    public class XP510Rx : GenOneAdapter {

        public XP510Rx() {
            applicationId = 0x1979; //6521
            bootloaderId = 0x2006; //8198

            productString = "XP510 Rx";
            buttonImageName = "XP510ButtonMap.png";

            // The ids and argument forms are the same as in PX51Rx. The last two Rects match
            // PX51Rx exactly, and the first four are shifted slightly.
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x22, CommonButtonBitLocation.Bit_1, new Rect(0.7, 0.38, 0.038, 0.075)),
                new CommonDeviceButton(0x23, CommonButtonBitLocation.Bit_1, new Rect(0.82, 0.35, 0.038, 0.075)),
                new CommonDeviceButton(0x24, CommonButtonBitLocation.Bit_1, new Rect(0.78, 0.51, 0.038, 0.075)),
                new CommonDeviceButton(0x25, CommonButtonBitLocation.Bit_1, new Rect(0.677, 0.22, 0.038, 0.075)),
                new CommonDeviceButton(0x16, 0xFF, 0x05, 0x00, 0x05, new Rect(0.542, 0.234, 0.038, 0.075)),
                new CommonDeviceButton(0x14, 0xFF, 0x05, 0x00, 0x05, new Rect(0.72, 0.74, 0.038, 0.075)),
            };

            releaseDeviceNameString = "XP510 Headset";
        }

        public override string DefaultManifestName {
            // A constant string that is built into no path here; the override returns the same
            // value on every get.
            get { return "XP510productionsettings.manifest"; }
        }
    }
}
