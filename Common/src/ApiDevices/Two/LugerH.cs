namespace Common.ApiDevices.Two
{
    using Common.ApiDevices;
    using Common.ApiDevices.Two.Patches;

    /// <summary>
    /// Luger Headset and Mic Device Adapter.
    /// </summary>
    public class LugerH : GenTwoAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LugerH"/> class.
        /// </summary>
        public LugerH()
        {
            // LugerH, LugerM and LugerX all share bootloader id 8524. Only the application id
            // (8526, 8527, 8525) tells the three Luger modes apart.
            this.applicationId = 8526;
            this.bootloaderId = 8524;
            this.mcuType = Common.McuType.PIC32;
            this.usbType = USBType.HID;
            this.productString = "Luger Headset and Mic";
            this.releaseDeviceNameString = "Luger Headset and Mic";
            // This headset-and-mic model still uses the Microphone device class, the same as the
            // other Luger models.
            this.deviceClass = CommonDeviceClass.Microphone;
            this.hasCNX = false;
            this.buttonImageName = "Luger.png";
            // These three buttons are in a row at y 0.3 on Luger.png and use bits 1 to 3 of byte
            // 0x02.
            this.buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(0.4, 0.3, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(0.6, 0.3, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(0.8, 0.3, 0.1, 0.05)),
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
                // All three Luger models point to the same production settings manifest.
                return "LUGERproductionsettings.manifest";
            }
        }

        #endregion
    }
}
