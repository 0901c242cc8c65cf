/*
 * Describes a PIC32 headset reached over HID by assigning inherited fields; because base() runs
 * first, apiId is already 2.5 and these assignments override any defaults from the base
 * constructors.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class Jetta : GenTwoPointFiveAdapter
    {
        public Jetta()
            : base()
        {

            // The bootloader id is one below the application id (8553 - 1 = 8552), the same
            // pairing most entries in this folder use.
            applicationId = 8553;
            bootloaderId = 8552;
            mcuType = Common.McuType.PIC32;
            usbType = USBType.HID;
            productString = "Jetta Headset";
            releaseDeviceNameString = "Jetta Headset";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Green;
            hasCNX = false;
            hasEEProm = true;
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;

            buttonImageName = "JettaRx.png";

            // Six buttons share byte 2 and take bits 1 to 6; each Rect is x, y, width, height, so
            // Bit_1 spans x 0.2 to 0.3 and y 0.4 to 0.45, and the six boxes fill a two-by-three
            // grid at x 0.2 and 0.4.
            buttons = new CommonDeviceButton[]{
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(.2, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(.2, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(.4, .6, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(.4, .2, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(.4, .4, .1, .05)),
                    new CommonDeviceButton((byte)2, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(.2, .6, .1, .05)),
                };
        }
        public override string DefaultManifestName { get { return @"JETTAproductionsettings.manifest"; } }
    }
}
