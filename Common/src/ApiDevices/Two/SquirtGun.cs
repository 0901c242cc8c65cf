namespace Common.ApiDevices.Two
{
    using Common.ApiDevices;

    /// <summary>
    /// SquirtGun Class
    /// </summary>
    public class SquirtGun : GenTwoAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SquirtGun"/> class.
        /// </summary>
        public SquirtGun()
        {
            // 8523 and 8522 are 0x214B and 0x214A.
            this.applicationId = 8523;
            this.bootloaderId = 8522;
            this.productString = "SquirtGun";
            this.releaseDeviceNameString = "SquirtGun";
            this.mcuType = Common.McuType.PIC18;
            this.usbType = USBType.HID;
            this.deviceClass = CommonDeviceClass.Transmitter;
            this.hasEEProm = true;
            // This model uses the Boomstick.png picture, not its own picture.
            this.buttonImageName = "Boomstick.png";
            // Two buttons are placed near the top and bottom edges of the picture, on bits 1 and 2
            // of byte 0x02.
            this.buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(0.4, 0.95, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(0.6, 0.02, 0.1, 0.05)),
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
                return "SQUIRTGUNproductionsettings.manifest";
            }
        }

        #endregion
    }
}
