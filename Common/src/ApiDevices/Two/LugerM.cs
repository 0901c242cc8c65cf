namespace Common.ApiDevices.Two
{
    using Common.ApiDevices;
    using Common.ApiDevices.Two.Patches;

    /// <summary>
    /// Luger Mic Only Device Adapter.
    /// </summary>
    public class LugerM : GenTwoAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LugerM"/> class.
        /// </summary>
        public LugerM()
        {
            // 8527 is the mic-only application id. The bootloader id 8524 is shared with LugerH
            // and LugerX.
            this.applicationId = 8527;
            this.bootloaderId = 8524;
            this.mcuType = Common.McuType.PIC32;
            this.usbType = USBType.HID;
            this.productString = "Luger Mic Only";
            this.releaseDeviceNameString = "Luger Mic Only";
            this.deviceClass = CommonDeviceClass.Microphone;
            // hasCNX is turned off for every Luger model.
            this.hasCNX = false;
            this.buttonImageName = "Luger.png";
            // The button layout is the same as LugerH, so both can share the Luger.png picture.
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
                // This is the same manifest name as the other Luger models, so changing it affects
                // all three.
                return "LUGERproductionsettings.manifest";
            }
        }

        #endregion
    }
}
