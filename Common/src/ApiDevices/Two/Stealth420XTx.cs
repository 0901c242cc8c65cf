namespace Common.ApiDevices.Two
{
    using Common.ApiDevices;
    using Common.ApiDevices.Two.Patches;
    using System.Collections.Generic;

    /// <summary>
    /// Stealth420XTx Class
    /// </summary>
    public class Stealth420XTx : Stealth500Tx
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Stealth420XTx"/> class.
        /// </summary>
        public Stealth420XTx()
        {
            // This class inherits from Stealth500Tx and only overrides the listed fields. Any
            // field not set here comes from the base class.
            this.applicationId = 8519;
            this.bootloaderId = 8518;
            this.productString = "Stealth 420X Tx";
            this.releaseDeviceNameString = "Stealth 420 for XBox Transmitter";
            // Pairing is skipped after a firmware update on this model.
            this.pairAfterFirmwareUpdate = false;
            this.estimatedBootTimeMillis = 1000;
            // This replaces the inherited sector list with a single sector at address 0 whose
            // erase time is zero.
            this.externalFlashSectors = new CommonDeviceSector[1] {
                new CommonDeviceSector() {
                    StartAddress = 0, 
                    EraseTimeInMillis = 0
                }
            };
            // 8530 is grouped with this transmitter.
            this.groupedDeviceIds = new int[] {
                8530
            };
            this.lgColor = LogoColor.Green;
            this.buttonImageName = "Stealth420XTxButtonMap.png";
        }

        
        #region IDeviceAdapter Members

        /// <summary>
        /// An empty list means no original preset assets are generated, even if the base class
        /// defines some.
        /// </summary>
        protected override IEnumerable<CommonDeviceAssetGroup> OnGenerateOriginalAssets()
        {
            return new CommonDeviceAssetGroup[0];
        }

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
                return "S520XTXproductionsettings.manifest";
            }
        }
        #endregion
    }
}
