/*
 * Sets up a GenOneAdapter receiver by filling in only its ids, names, buttons and manifest name.
 * The base class supplies the API id, the voice prompt and Bluetooth flags and the eight-slot Chat
 * and Game preset layouts.
 */
using System.Windows;

namespace Common.ApiDevices.One {
    public class PhantomRx : GenOneAdapter {

        public PhantomRx() {
            applicationId = 0x2113; //8467
            bootloaderId = 0x2114; //8468

            productString = "Phantom Rx";
            buttonImageName = "PhantomButtonMap.png";

            // The ids and argument forms match PX51Rx and XP510Rx, and only the Rect positions
            // differ; every size stays 0.038 by 0.075.
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x22, CommonButtonBitLocation.Bit_1, new Rect(0.76, 0.39, 0.038, 0.075)),
                new CommonDeviceButton(0x23, CommonButtonBitLocation.Bit_1, new Rect(0.88, 0.38, 0.038, 0.075)),
                new CommonDeviceButton(0x24, CommonButtonBitLocation.Bit_1, new Rect(0.85, 0.52, 0.038, 0.075)),
                new CommonDeviceButton(0x25, CommonButtonBitLocation.Bit_1, new Rect(0.73, 0.21, 0.038, 0.075)),
                new CommonDeviceButton(0x16, 0xFF, 0x05, 0x00, 0x05, new Rect(0.542, 0.27, 0.038, 0.075)),
                new CommonDeviceButton(0x14, 0xFF, 0x05, 0x00, 0x05, new Rect(0.77, 0.77, 0.038, 0.075)),
            };

            // Unlike PX51Rx and XP510Rx, the release name here equals productString.
            releaseDeviceNameString = "Phantom Rx";
        }

        public override string DefaultManifestName {
            get { return "xp510 COD-Phantomproductionsettings.manifest"; }
        }
    }
}
