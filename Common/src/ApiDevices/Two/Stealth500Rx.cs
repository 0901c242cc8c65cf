/*
 * Defines the receiver half of a pair with Stealth500Tx, and each lists the other's application id
 * in groupedDeviceIds: ROOT_WIN_USB_DEVICE_ID here and 0x2139 there. It sets its ids, names, a
 * green logo color, a button map and a manifest name. It keeps GenTwoAdapter's asset layout
 * because it has no override.
 */
using System.Windows;

namespace Common.ApiDevices.Two {
    public class Stealth500Rx : GenTwoAdapter {

        public Stealth500Rx() {
            applicationId = 0x2139; //8505
            bootloaderId = 0x2138; //8504 

            productString = "Stealth 500X Rx";

            // This constant is Stealth500Tx's applicationId, which links the two devices.
            groupedDeviceIds = new int[] { ROOT_WIN_USB_DEVICE_ID };

            lgColor = LogoColor.Green;

            buttonImageName = "XO400RxButtonMap.png";

            releaseDeviceNameString = "Stealth 500 Headset";

            // Id 0x2 uses Bit_1 to Bit_7, id 0x3 adds Bit_8, and ids 0x6 and 0x8 use the
            // six-argument form. All ten buttons share a size of 0.029 by 0.056.
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_1, new Rect(0.783, 0.593, 0.029, 0.056)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_2, new Rect(0.898, 0.593, 0.029, 0.056)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_3, new Rect(0.783, 0.332, 0.029, 0.056)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_6, new Rect(0.083, 0.550, 0.029, 0.056)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_7, new Rect(0.129, 0.698, 0.029, 0.056)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_4, new Rect(0.161, 0.297, 0.029, 0.056)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_5, new Rect(0.235, 0.349, 0.029, 0.056)),

                new CommonDeviceButton(0x3, CommonButtonBitLocation.Bit_8, new Rect(0.622, 0.873, 0.029, 0.056)),
                new CommonDeviceButton(0x6, 0xFF, 0x05, 0x00, 0x05, new Rect(0.737, 0.908, 0.029, 0.056)),

                new CommonDeviceButton(0x8, 0xFF, 0x05, 0x00, 0x05, new Rect(0.571, 0.366, 0.029, 0.056))
            };
        } // end of constructor


        public override string DefaultManifestName {
            get { return "XO400RXproductionsettings.manifest"; }
        }
    }
}
