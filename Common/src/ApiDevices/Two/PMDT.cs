namespace Common.ApiDevices.Two
{
    using Common.ApiDevices;

    /// <summary>
    /// PMDT Class
    /// </summary>
    public class PMDT : GenTwoAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PMDT"/> class.
        /// </summary>
        public PMDT()
        {
            // 8529 and 8528 are 0x2151 and 0x2150.
            this.applicationId = 8529;
            this.bootloaderId = 8528;
            this.productString = "PMDT";
            this.releaseDeviceNameString = "PMDT";
            // This is a PIC18 controller, like SquirtGun. Most other models here use PIC32.
            this.mcuType = Common.McuType.PIC18;
            this.usbType = USBType.HID;
            this.deviceClass = CommonDeviceClass.Amplifier;
            this.hasEEProm = true;
            // There is no button image or button list, so this model has no button picture to
            // draw.
            this.hasDeviceDefaultsCheck = true;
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
                return "PMDTproductionsettings.manifest";
            }
        }

        #endregion
    }
}
