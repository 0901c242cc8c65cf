namespace Common.ApiDevices.Two
{
    using Common.ApiDevices;
    using Common.ApiDevices.Two.Patches;
    using System.Linq;

    /// <summary>
    /// Elite 820 Rx Class.  Derives from Elite 800 Rx Class.
    /// </summary>
    public class Elite820Rx : Elite800Rx
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Elite820Rx"/> class.
        /// </summary>
        public Elite820Rx()
        {
            // 8517 is 0x2145, which Elite820Tx lists as its grouped id.
            this.applicationId = 8517;
            this.bootloaderId = 8516;
            this.productString = "Elite 800X Rx";
            // 8514 is 0x2142, the Elite820Tx application id, so the two models group with each
            // other.
            this.groupedDeviceIds = new int[] { 8514 };
            this.lgColor = LogoColor.Green;
            this.releaseDeviceNameString = "Elite 820 Headset";
            // This model uses only the 820 headset EEPROM patch.
            this.eePromPatches = new IApiEEPromPatchAdapter[] { new Elite820RxEEPromPatch() };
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
                return "E820XRXproductionsettings.manifest";
            }
        }

        #endregion
    }
}
