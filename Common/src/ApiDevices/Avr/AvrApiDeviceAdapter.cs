/*
 * Describes a family of USB devices as adapter objects. Each class constructor fills in inherited
 * fields such as IDs, MCU and USB type, display strings, pairing, grouping and button layouts, and
 * each class overrides the default manifest file name. The base adapter sets AVR defaults first. A
 * base constructor runs before the derived one, so any field a subclass assigns replaces that
 * default, as the LIGHTXU classes do for mcuType. The VendorId override swaps in one shared vendor
 * ID whenever the adapter reports IsBootloader.
 */
namespace Common.ApiDevices.Avr
{
    /// <summary>
    /// Shared base for every class below; it adds the bootloader ID and flash address constants and
    /// the VendorId override.
    /// </summary>
    public class AvrApiDeviceAdapter : ApiDeviceAdapter
    {
        public AvrApiDeviceAdapter()
        {
            // apiId starts at float.MinValue, the smallest float value, and no class in this file
            // assigns it.
            apiId = float.MinValue;
            // mcuType and usbType are only defaults here; the LIGHTXU classes below reassign
            // mcuType after this constructor has run.
            mcuType = McuType.AVR;
            usbType = USBType.HidFeature;
            hasEEProm = false;
            // Boot wait defaults to 1000 ms, and no class in this file changes it.
            estimatedBootTimeMillis = 1000;
        }

        #region bootloader VID/PID override
        public const int AVR_BOOTLOADER_VENDOR_ID = 0x171D;// unchangable and common to RX and TX.
        /// <summary>
        /// The receiver and transmitter bootloaders differ only in product ID; GtoTx and
        /// Stealth420XRx take their bootloaderId from these constants.
        /// </summary>
        public const int AVR_BOOTLOADER_PRODUCT_ID_RX = 0x0101;// unchangable
        public const int AVR_BOOTLOADER_PRODUCT_ID_TX = 0x0100;// unchangable
        public const uint AVR_RX_FLASH_LAST_SECTOR_ADDRESS = 0x7F000;// unchangable
        public const uint AVR_TX_FLASH_LAST_SECTOR_ADDRESS = 0x1F000;// unchangable

        /// <summary>
        /// In bootloader mode this returns 0x171D no matter which subclass is active; otherwise it
        /// defers to the inherited vendor ID.
        /// </summary>
        public override int VendorId
        {
            get
            {
                if (IsBootloader) return AvrApiDeviceAdapter.AVR_BOOTLOADER_VENDOR_ID;
                else return base.VendorId;
            }
        }

        #endregion bootloader VID/PID override
    }


    /// <summary>
    /// Receiver half of a pair: groupedDeviceIds names 8497, the applicationId of GtoTx, and GtoTx
    /// names 8498 back.
    /// </summary>
    public class GtoRx : AvrApiDeviceAdapter
    {
        public GtoRx()
        {
            applicationId = 8498;
            // bootloaderId is 0 here, while the paired GtoTx uses the AVR TX bootloader product
            // ID.
            bootloaderId = 0;
            productString = "Gto Rx";
            deviceClass = CommonDeviceClass.Headset;
            pairAfterFirmwareUpdate = true;
            groupedDeviceIds = new int[] { 8497 };
            buttonImageName = "Stealth420XTxButtonMap.png";
            // Two button entries whose Rect arguments are x, y, width and height; the same two
            // entries recur in each class of this file that defines buttons.
            buttons = new CommonDeviceButton[] {
            	new CommonDeviceButton(0x0C, 0x1F, 5, 0, 5, new System.Windows.Rect(0.035, 0.27, 0.029, 0.056)),//TRG
                new CommonDeviceButton(0x0B, 0x1F, 5, 0, 5, new System.Windows.Rect(0.18, 0.56, 0.029, 0.056))//VOL DOWN
            };
            releaseDeviceNameString = "GtoRx";
        }

        /// <summary>
        /// Returns an empty array, so this adapter supplies no original assets; the LIGHTXU classes
        /// further down do not override this method.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<CommonDeviceAssetGroup> OnGenerateOriginalAssets()
        {
            return new CommonDeviceAssetGroup[0];
        }
        public override string DefaultManifestName { get { return "GtoRXproductionsettings.manifest"; } }
    }


    /// <summary>
    /// Transmitter half of the Gto pair; unlike the receiver it sets no buttons or button image.
    /// </summary>
    public class GtoTx : AvrApiDeviceAdapter
    {
        public GtoTx()
        {
            applicationId = 8497;
            // Uses the AVR TX bootloader product ID 0x0100.
            bootloaderId = AVR_BOOTLOADER_PRODUCT_ID_TX;
            productString = "Gto Tx";
            deviceClass = CommonDeviceClass.Transmitter;
            pairAfterFirmwareUpdate = true;
            groupedDeviceIds = new int[] { 8498 };
            releaseDeviceNameString = "Gto Tx";
        }

        protected override System.Collections.Generic.IEnumerable<CommonDeviceAssetGroup> OnGenerateOriginalAssets()
        {
            return new CommonDeviceAssetGroup[0];
        }
        public override string DefaultManifestName { get { return "GtoTXproductionsettings.manifest"; } }
    }


    /// <summary>
    /// Pairs with JaguarTx through 8561 and 8560, the same way GtoRx and GtoTx pair.
    /// </summary>
    public class JaguarRx : AvrApiDeviceAdapter
    {
        public JaguarRx()
        {
            applicationId = 8561;
            bootloaderId = 0;
            productString = "Jaguar Rx";
            deviceClass = CommonDeviceClass.Headset;
            pairAfterFirmwareUpdate = true;
            groupedDeviceIds = new int[] { 8560 };
            // Reuses the Stealth420X button map image name, as GtoRx and Stealth520Rx do.
            buttonImageName = "Stealth420XTxButtonMap.png";
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x0C, 0x1F, 5, 0, 5, new System.Windows.Rect(0.035, 0.27, 0.029, 0.056)),//TRG
                new CommonDeviceButton(0x0B, 0x1F, 5, 0, 5, new System.Windows.Rect(0.18, 0.56, 0.029, 0.056))//VOL DOWN
            };
            releaseDeviceNameString = "Stealth 600 for PS4 Headset";
        }

        protected override System.Collections.Generic.IEnumerable<CommonDeviceAssetGroup> OnGenerateOriginalAssets()
        {
            return new CommonDeviceAssetGroup[0];
        }

        public override string DefaultManifestName { get { return "JaguarRXproductionsettings.manifest"; } }
    }


    /// <summary>
    /// Transmitter of the Jaguar pair; its group list points back at JaguarRx's 8561.
    /// </summary>
    public class JaguarTx : AvrApiDeviceAdapter
    {
        public JaguarTx()
        {
            applicationId = 8560;
            bootloaderId = 0;
            productString = "Jaguar Tx";
            deviceClass = CommonDeviceClass.Transmitter;
            pairAfterFirmwareUpdate = true;
            groupedDeviceIds = new int[] { 8561 };
            releaseDeviceNameString = "Stealth 600 for PS4 Transmitter";
        }

        protected override System.Collections.Generic.IEnumerable<CommonDeviceAssetGroup> OnGenerateOriginalAssets()
        {
            return new CommonDeviceAssetGroup[0];
        }
        public override string DefaultManifestName { get { return "JaguarTXproductionsettings.manifest"; } }
    }


    /// <summary>
    /// Replaces the AVR defaults with LIGHTXU and a nonzero bootloaderId of 8698. Its productString
    /// and releaseDeviceNameString match S700Pv2Rx exactly, so only the IDs tell the two apart.
    /// </summary>
    public class Quick7MPPRx : AvrApiDeviceAdapter
    {
		public Quick7MPPRx()
        {
            applicationId = 8699;
			bootloaderId = 8698;
            mcuType = McuType.LIGHTXU;
            usbType = USBType.HidFeature;
			lgColor = LogoColor.Blue;
            productString = "S700Pv2Rx";
            deviceClass = CommonDeviceClass.Headset;
            pairAfterFirmwareUpdate = false;
            hasLightXU = true;
            // 8625 and 8626 also appear in S700Bootloader's groupedDeviceIds.
            groupedDeviceIds = new int[] { 8625, 8626 };
            // mi holds "COL02" in each LIGHTXU class in this file.
            mi = "COL02";
            // requirePowerUp is set in each LIGHTXU class, S700Xv2 included.
            requirePowerUp = true;
            buttons = new CommonDeviceButton[] {
            	new CommonDeviceButton(0x0C, 0x1F, 5, 0, 5, new System.Windows.Rect(0.035, 0.27, 0.029, 0.056)),//TRG
                new CommonDeviceButton(0x0B, 0x1F, 5, 0, 5, new System.Windows.Rect(0.18, 0.56, 0.029, 0.056))//VOL DOWN
            };
            releaseDeviceNameString = "Stealth 700 Gen 2 for PS4 Headset";
        }

        /// <summary>
        /// This class has no OnGenerateOriginalAssets override, unlike the AVR-only classes above,
        /// so the inherited behavior applies.
        /// </summary>
        public override string DefaultManifestName { get { return "Quick7MPPRxproductionsettings.manifest"; } }
    }


    /// <summary>
    /// LIGHTXU headset with application ID 8741 and bootloader ID 8742, and a green logo.
    /// </summary>
    public class Quick7MXPWorks : AvrApiDeviceAdapter
    {
		public Quick7MXPWorks()
        {
            applicationId = 8741;
			bootloaderId = 8742;
            mcuType = McuType.LIGHTXU;
            usbType = USBType.HidFeature;
			lgColor = LogoColor.Green;
            productString = "Quick7MXPWorks";
            // This first release name is replaced by the assignment at the end of the constructor,
            // so the value kept is "Stealth 700 G2 USB".
            releaseDeviceNameString = "Quick7MXPWorks - Stealth 700 G2 USB";
            deviceClass = CommonDeviceClass.Headset;
            pairAfterFirmwareUpdate = false;
            hasLightXU = true;
            // Of these two IDs, only 8690 appears in S700Bootloader's group list.
            groupedDeviceIds = new int[] { 8690, 8700 };
            mi = "COL02";
            requirePowerUp = true;
            buttons = new CommonDeviceButton[] {
            	new CommonDeviceButton(0x0C, 0x1F, 5, 0, 5, new System.Windows.Rect(0.035, 0.27, 0.029, 0.056)),//TRG
                new CommonDeviceButton(0x0B, 0x1F, 5, 0, 5, new System.Windows.Rect(0.18, 0.56, 0.029, 0.056))//VOL DOWN
            };
            releaseDeviceNameString = "Stealth 700 G2 USB";
        }

        public override string DefaultManifestName { get { return "Quick7MXPWorksproductionsettings.manifest"; } }
    }
    /// <summary>
    /// Like Quick7MXPWorks, but with its own IDs, productString, group list and first release name.
    /// </summary>
    public class Quick7MXPWorksBlue : AvrApiDeviceAdapter
    {
		public Quick7MXPWorksBlue()
        {
            applicationId = 8743;
			bootloaderId = 8744;
            mcuType = McuType.LIGHTXU;
            usbType = USBType.HidFeature;
			// lgColor is Green here, as in Quick7MXPWorks.
			lgColor = LogoColor.Green;
            productString = "Quick7MXPWorksBlue";
            releaseDeviceNameString = "Quick7MXPWorksBlue - Stealth 700 G2 USB";
            deviceClass = CommonDeviceClass.Headset;
            pairAfterFirmwareUpdate = false;
            hasLightXU = true;
            groupedDeviceIds = new int[] { 8721, 8722 };
            mi = "COL02";
            requirePowerUp = true;
            buttons = new CommonDeviceButton[] {
            	new CommonDeviceButton(0x0C, 0x1F, 5, 0, 5, new System.Windows.Rect(0.035, 0.27, 0.029, 0.056)),//TRG
                new CommonDeviceButton(0x0B, 0x1F, 5, 0, 5, new System.Windows.Rect(0.18, 0.56, 0.029, 0.056))//VOL DOWN
            };
            // Overwrites the release name set earlier in this constructor.
            releaseDeviceNameString = "Stealth 700 G2 USB";
        }
        
        public override string DefaultManifestName { get { return "Quick7MXPWorksBlueproductionsettings.manifest"; } }
    }


    /// <summary>
    /// Describes the shared LIGHTXU bootloader rather than an application, with applicationId 1318
    /// and bootloaderId 0. Its group list gathers the IDs grouped by S700Pv2Rx, Quick7MPPRx and
    /// Quick7MXPWorksBlue, plus 8690.
    /// </summary>
    public class S700Bootloader : AvrApiDeviceAdapter
    {
        public S700Bootloader()
        {
            applicationId = 1318;
            bootloaderId = 0;
            // Unlike the other classes, this one sets vendorId directly to the shared bootloader
            // vendor ID and sets realDeviceId to 0.
            vendorId = AvrApiDeviceAdapter.AVR_BOOTLOADER_VENDOR_ID;
            realDeviceId = 0;
            mcuType = McuType.LIGHTXU;
            usbType = USBType.HidFeature;
            productString = "S700AvneraBootloader";
            deviceClass = CommonDeviceClass.Headset;
            pairAfterFirmwareUpdate = false;
            hasLightXU = true;
            mi = "COL02";
            requirePowerUp = true;
            groupedDeviceIds = new int[] { 8588, 8621, 8625, 8626, 8690, 8721, 8722 };
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x0C, 0x1F, 5, 0, 5, new System.Windows.Rect(0.035, 0.27, 0.029, 0.056)),//TRG
                new CommonDeviceButton(0x0B, 0x1F, 5, 0, 5, new System.Windows.Rect(0.18, 0.56, 0.029, 0.056))//VOL DOWN
            };
            releaseDeviceNameString = "S700 Avnera Bootloader";
        }
        /// <summary>
        /// Returns the S700Pv2Rx manifest name.
        /// </summary>
        public override string DefaultManifestName { get { return "S700Pv2Rxproductionsettings.manifest"; } }
    }


    /// <summary>
    /// Uses the AVR RX bootloader product ID 0x0101 and turns off pairing after an update, unlike
    /// the Gto and Jaguar receivers.
    /// </summary>
    public class Stealth420XRx : AvrApiDeviceAdapter
    {
        public Stealth420XRx()
        {
            applicationId = 8530;
            bootloaderId = AVR_BOOTLOADER_PRODUCT_ID_RX;
            productString = "S420X Rx";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Green;
            pairAfterFirmwareUpdate = false;
            groupedDeviceIds = new int[] { 8519 };
			buttonImageName = "Stealth420XTxButtonMap.png";
			buttons = new CommonDeviceButton[] {
				new CommonDeviceButton(0x0C, 0x1F, 5, 0, 5, new System.Windows.Rect(0.035, 0.27, 0.029, 0.056)),//TRG
				new CommonDeviceButton(0x0B, 0x1F, 5, 0, 5, new System.Windows.Rect(0.18, 0.56, 0.029, 0.056))//VOL DOWN
			};
            releaseDeviceNameString = "Stealth 420 Headset for XBox";
        }

        protected override System.Collections.Generic.IEnumerable<CommonDeviceAssetGroup> OnGenerateOriginalAssets()
        {
            return new CommonDeviceAssetGroup[0];
        }

        /// <summary>
        /// Returns the S520XRX manifest name.
        /// </summary>
        public override string DefaultManifestName { get { return "S520XRXproductionsettings.manifest"; } }
    }


    /// <summary>
    /// bootloaderId is 0 and the group list names 8537.
    /// </summary>
    public class Stealth520Rx : AvrApiDeviceAdapter
    {
        public Stealth520Rx()
        {
            applicationId = 8544;
            bootloaderId = 0;
            productString = "S520 Rx";
            deviceClass = CommonDeviceClass.Headset;
            pairAfterFirmwareUpdate = true;
            groupedDeviceIds = new int[] { 8537 };
            buttonImageName = "Stealth420XTxButtonMap.png";
            buttons = new CommonDeviceButton[] {
            	new CommonDeviceButton(0x0C, 0x1F, 5, 0, 5, new System.Windows.Rect(0.035, 0.27, 0.029, 0.056)),//TRG
                new CommonDeviceButton(0x0B, 0x1F, 5, 0, 5, new System.Windows.Rect(0.18, 0.56, 0.029, 0.056))//VOL DOWN
            };
            releaseDeviceNameString = "Stealth 520 Headset for XBox";
        }

        protected override System.Collections.Generic.IEnumerable<CommonDeviceAssetGroup> OnGenerateOriginalAssets()
        {
            return new CommonDeviceAssetGroup[0];
        }
        /// <summary>
        /// Returns "no_manifest.manifest" rather than a product-named manifest.
        /// </summary>
        public override string DefaultManifestName { get { return "no_manifest.manifest"; } }
    }


    /// <summary>
    /// Blue-logo LIGHTXU receiver; its group IDs 8588 and 8621 are also listed by S700Bootloader.
    /// </summary>
    public class S700Pv2Rx : AvrApiDeviceAdapter
    {
        public S700Pv2Rx()
        {
            applicationId = 8590;
            bootloaderId = 8589;
            mcuType = McuType.LIGHTXU;
            usbType = USBType.HidFeature;
            lgColor = LogoColor.Blue;
            productString = "S700Pv2Rx";
            deviceClass = CommonDeviceClass.Headset;
            pairAfterFirmwareUpdate = false;
            hasLightXU = true;
            groupedDeviceIds = new int[] { 8588, 8621 };
            mi = "COL02";
            requirePowerUp = true;
            buttons = new CommonDeviceButton[] {
            	new CommonDeviceButton(0x0C, 0x1F, 5, 0, 5, new System.Windows.Rect(0.035, 0.27, 0.029, 0.056)),//TRG
                new CommonDeviceButton(0x0B, 0x1F, 5, 0, 5, new System.Windows.Rect(0.18, 0.56, 0.029, 0.056))//VOL DOWN
            };
            releaseDeviceNameString = "Stealth 700 Gen 2 for PS4 Headset";
        }

        public override string DefaultManifestName { get { return "S700Pv2Rxproductionsettings.manifest"; } }
    }


    /// <summary>
    /// Sets no groupedDeviceIds, buttons or pairAfterFirmwareUpdate, so those keep whatever the
    /// base classes give them.
    /// </summary>
    public class S700Xv2 : AvrApiDeviceAdapter
    {
        public S700Xv2()
        {
            applicationId = 8585;
            bootloaderId = 8584;
            mcuType = McuType.LIGHTXU;
            usbType = USBType.HidFeature;
            productString = "S700X v2";
            hasLightXU = true;
            deviceClass = CommonDeviceClass.Headset;
			lgColor = LogoColor.Green;
            mi = "COL02";
            requirePowerUp = true;
            releaseDeviceNameString = "Stealth 700 Gen 2 for XBox";
        }

        public override string DefaultManifestName { get { return "S700Xv2productionsettings.manifest"; } }
    }
}
