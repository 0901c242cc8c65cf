/*
 * Describes the Xbox variant of the Luger headset and mic to the second-generation adapter base.
 * It shares bootloader id 8524, the button image and the manifest name with LugerH and LugerM. It
 * differs from them by using WinUsb instead of HID, turning on the defaults check and listing the
 * other two variants' application ids as invalid ports.
 */
namespace Common.ApiDevices.Two
{
    using Common.ApiDevices;
    using Common.ApiDevices.Two.Patches;
    using System.Windows;

    /// <summary>
    /// Luger X Device Adapter.
    /// </summary>
    public class LugerX : GenTwoAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LugerX"/> class.
        /// </summary>
        public LugerX()
        {
            this.applicationId = 8525;
            this.bootloaderId = 8524;
            this.mcuType = Common.McuType.PIC32;
            this.usbType = USBType.WinUsb;
            this.productString = "Luger XBox Headset and Mic";
            this.releaseDeviceNameString = "Luger XBox Headset and Mic";
            this.deviceClass = CommonDeviceClass.Microphone;
            this.lgColor = LogoColor.Green;

            this.hasCNX = false;
            this.hasDeviceDefaultsCheck = true;
            
            this.buttonImageName = "Luger.png";
            // 8526 and 8527 are the applicationIds of LugerH and LugerM, and the next assignment
            // tags this case as WrongModeSwitch.
            this.invalidPortIds = new int[] { 8526, 8527 };

            this.invalidPortType = Common.InvalidPortType.WrongModeSwitch;
            // The first three hotspots match those of LugerH and LugerM exactly, and bits 4 and 5
            // add a second row at y 0.4.
            this.buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(0.4, 0.3, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(0.6, 0.3, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(0.8, 0.3, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(0.4, 0.4, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(0.6, 0.4, 0.1, 0.05)),
            };
        }

        #region IDeviceAdapter Members

        /// <summary>
        /// Gets the default name of the manifest.
        /// </summary>
        /// <value>
        /// The default name of the manifest.
        /// </value>
        public override string DefaultManifestName
        {
            get
            {
                return "LUGERproductionsettings.manifest";
            }
        }
        #endregion
    }
}
