/*
 * Describes one transmitter device to the shared second-generation adapter base by filling
 * inherited fields in the constructor and overriding two members. The constructor sets ids,
 * capability flags, linked and invalid device ids and one button hotspot. OnGenerateOriginalAssets
 * lays out four mode groups of preset slots at fixed addresses, and DefaultManifestName names the
 * settings manifest. Elite820Tx derives from this class, and its constructor runs after this one,
 * so every field it assigns replaces the value set here while it inherits this asset layout
 * unchanged.
 */
namespace Common.ApiDevices.Two
{
    using Common.ApiDevices;
    using Common.ApiDevices.Two.Patches;
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Elite 800 Tx Device Adapter.
    /// </summary>
    public class Elite800Tx : GenTwoAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Elite800Tx"/> class.
        /// </summary>
        public Elite800Tx()
        {
            // The application and bootloader ids are one apart (8482 and 8481); Elite820Tx
            // overwrites both with 0x2142 and 0x2141.
            this.applicationId = 8482;
            this.bootloaderId = 8481;
            this.productString = "Elite 800 Tx";
            this.releaseDeviceNameString = "Elite 800 Transmitter";
            this.deviceClass = CommonDeviceClass.Transmitter;
            this.hasCNX = true;
            // One linked id. In the Elite 820 pair, each side's groupedDeviceIds holds the other's
            // applicationId: Elite820Tx lists 0x2145 = 8517 and Elite820Rx lists 8514 = 0x2142.
            this.groupedDeviceIds = new int[] { 8485 };
            // Elite820Tx replaces this list with an empty array, so 8483 is listed as invalid for
            // this class only.
            this.invalidPortIds = new int[] { 8483 };
            this.buttonImageName = "PX8BaseButtonMap.png";
            // A single hotspot whose Rect gives x, y, width and height as values between 0 and 1.
            // Elite820Tx keeps this array and the image above because it does not reassign them.
            this.buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_1, new Rect(0.362, 0.375, 0.014, 0.083)),
            };
        }

        /// <summary>
        /// Builds four preset groups, Mode1 to Mode4, with six items each and a shared
        /// MetaAddressOffset of 0x3C0. The writable items form one unbroken run that starts at
        /// 0x500 and steps by 0x4C0 (1216), giving twenty slots. Any edited start address has to
        /// stay consistent with that spacing across all four groups.
        /// </summary>
        protected override IEnumerable<CommonDeviceAssetGroup> OnGenerateOriginalAssets()
        {
            return new CommonDeviceAssetGroup[] {
                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Mode1,
                    MetaAddressOffset = 0x3C0,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() {
                            // Address 0x40 is read-only and repeats as the first item of every
                            // group, so each mode lists the same fixed preset ahead of its five
                            // writable ones.
                            StartAddress = 0x40,
                            IsReadOnly = true
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x500
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x9C0
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0xE80
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x1340
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x1800
                        }
                    }
                },

                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Mode2,
                    MetaAddressOffset = 0x3C0,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() {
                            // Mode2 continues the run at 0x1CC0, which is Mode1's last slot 0x1800
                            // plus 0x4C0.
                            StartAddress = 0x40,
                            IsReadOnly = true
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x1CC0
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x2180
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x2640
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x2B00
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x2FC0
                        }
                    }
                },

                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Mode3,
                    MetaAddressOffset = 0x3C0,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() {
                            // Mode3 starts at 0x3480, which is 0x2FC0 plus 0x4C0.
                            StartAddress = 0x40,
                            IsReadOnly = true
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x3480
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x3940
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x3E00
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x42C0
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x4780
                        }
                    }
                },

                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Mode4,
                    MetaAddressOffset = 0x3C0,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() {
                            // Mode4 starts at 0x4C40, which is 0x4780 plus 0x4C0, and ends at
                            // 0x5F40, the highest address in the layout.
                            StartAddress = 0x40,
                            IsReadOnly = true
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x4C40
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x5100
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x55C0
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x5A80
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x5F40
                        }
                    }
                }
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
                // This fixed name is returned on every read; Elite820Tx overrides it with its own
                // manifest name.
                return "PX8_TXproductionsettings.manifest";
            }
        }
        #endregion
    }
}
