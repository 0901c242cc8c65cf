namespace Common.ApiDevices.Two
{
    using Common.ApiDevices;
    using Common.ApiDevices.Two.Patches;
    using System.Linq;

    /// <summary>
    /// Elite 820 Tx Class.  Derives from Elite 800 Tx Class.
    /// </summary>
    public class Elite820Tx : Elite800Tx
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Elite820Tx"/> class.
        /// </summary>
        public Elite820Tx()
        {
            // 0x2142 and 0x2141 are 8514 and 8513.
            this.applicationId = 0x2142;
            this.bootloaderId = 0x2141;
            this.mcuType = Common.McuType.PIC32;
            // This model uses a PIC32 and WinUsb, which replace the values inherited from
            // Elite800Tx.
            this.usbType = USBType.WinUsb;
            this.lgColor = LogoColor.Green;
            this.productString = "Elite 800X Tx";
            // 0x2145 (8517) is the Elite820Rx application id, so the transmitter and headset are
            // grouped together.
            this.groupedDeviceIds = new int[] { 0x2145 };
            // An empty array clears the 8483 invalid port inherited from Elite800Tx.
            this.invalidPortIds = new int[0];
            this.releaseDeviceNameString = "Elite 820 Trasmitter";
            // This replaces any EEPROM patches from the base class with the 820 transmitter patch
            // only.
            this.eePromPatches = new IApiEEPromPatchAdapter[] { new Elite820TxEEPromPatch() };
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
                return "E820XTXproductionsettings.manifest";
            }
        }
        #endregion
    }
}
