/*
 * Describes the Tac amplifier to the second-generation adapter base through constructor field
 * settings and two overrides. The constructor sets ids, flags, two invalid port ids and a button
 * map that mixes single-bit buttons with five-argument entries. OnGenerateOriginalAssets gives
 * each of four modes its own 0x1000 address range of presets. DefaultManifestName returns a
 * manifest named with the same PX7P prefix as the button image.
 */
namespace Common.ApiDevices.Two
{
    using Common.ApiDevices;
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// TacTx Device Adapter.
    /// </summary>
    public class TacTx : GenTwoAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TacTx"/> class.
        /// </summary>
        public TacTx()
        {
            // In hex, the application id 0x213C (8508) and the bootloader id 0x213B (8507) are one
            // apart.
            this.applicationId = 0x213C;
            this.bootloaderId = 0x213B;
            this.productString = "Tac";
            this.releaseDeviceNameString = "Tac";
            this.hasCNX = true;
            this.hasDeviceDefaultsCheck = true;
            this.deviceClass = CommonDeviceClass.Amplifier;
            this.buttonImageName = "PX7PButtonMap.png";
            // 0x213F (8511) and 0x213D (8509) are listed as invalid; unlike LugerX, no
            // invalidPortType is set here.
            this.invalidPortIds = new int[] { 0x213F, 0x213D };
            // Three groups appear. There are four bit buttons under 0x02 and seven under 0x03,
            // where Bit_4 is left out. Five entries then use the five-number overload: the first
            // argument steps by two from 0x06 to 0x0E, and the other four are 0xFF, 0x05, 0x00,
            // 0x05 in every entry. The four at 0x06 to 0x0C sit in a row at y 0.18659 and share a
            // height of 0.427536.
            this.buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_1, new Rect(0.066, 0.067, 0.0597, 0.05979)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_2, new Rect(0.22, 0.067, 0.0597, 0.05979)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_3, new Rect(0.03912, 0.8895, 0.0392, 0.0725)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_4, new Rect(0.1469, 0.7826, 0.0392, 0.0725)),

                new CommonDeviceButton(0x03, CommonButtonBitLocation.Bit_1, new Rect(0.48776, 0.72645, 0.08, 0.1232)),
                new CommonDeviceButton(0x03, CommonButtonBitLocation.Bit_2, new Rect(0.67581, 0.72645, 0.08, 0.1232)),
                new CommonDeviceButton(0x03, CommonButtonBitLocation.Bit_3, new Rect(0.584721, 0.2, 0.03623, 0.06884)),
                new CommonDeviceButton(0x03, CommonButtonBitLocation.Bit_5, new Rect(0.67091, 0.369565, 0.03623, 0.06884)),
                new CommonDeviceButton(0x03, CommonButtonBitLocation.Bit_6, new Rect(0.498531, 0.369565, 0.03623, 0.06884)),
                new CommonDeviceButton(0x03, CommonButtonBitLocation.Bit_7, new Rect(0.584721, 0.369565, 0.03623, 0.06884)),
                new CommonDeviceButton(0x03, CommonButtonBitLocation.Bit_8, new Rect(0.68266, 0.65398551, 0.07052, 0.043478)),

                new CommonDeviceButton(0x06, 0xFF, 0x05, 0x00, 0x05, new Rect(0.03624, 0.18659, 0.0391773, 0.427536)),
                new CommonDeviceButton(0x08, 0xFF, 0x05, 0x00, 0x05, new Rect(0.1136, 0.18659, 0.0391773, 0.427536)),
                new CommonDeviceButton(0x0A, 0xFF, 0x05, 0x00, 0x05, new Rect(0.1929, 0.18659, 0.0391773, 0.427536)),
                new CommonDeviceButton(0x0C, 0xFF, 0x05, 0x00, 0x05, new Rect(0.270323, 0.18659, 0.0391773, 0.427536)),

                new CommonDeviceButton(0x0E, 0xFF, 0x05, 0x00, 0x05, new Rect(0.153771, 0.6395, 0.04505, 0.07971))
            };
        }

        /// <summary>
        /// Each mode owns a 0x1000 range, with Mode1 at 0x40, Mode2 at 0x1040, Mode3 at 0x2040 and
        /// Mode4 at 0x3040. Within a range the four items step by 0x400; for Mode2 these are
        /// 0x1040, 0x1440, 0x1840 and 0x1C40. All groups share MetaAddressOffset 0x300.
        /// </summary>
        protected override IEnumerable<CommonDeviceAssetGroup> OnGenerateOriginalAssets()
        {
            return new CommonDeviceAssetGroup[] {
                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Mode1,
                    MetaAddressOffset = 0x300,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() {
                            // Unlike Elite800Tx, each mode has its own read-only first item rather
                            // than one shared address, so each group holds one fixed preset and
                            // three writable ones.
                            StartAddress = 0x40,
                            IsReadOnly = true,
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x440,
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x840,
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0xC40,
                        }
                    }
                },

                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Mode2,
                    MetaAddressOffset = 0x300,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() {
                            // These are Mode1's addresses plus 0x1000.
                            StartAddress = 0x1040,
                            IsReadOnly = true,
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x1440,
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x1840,
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x1C40,
                        }
                    }
                },

                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Mode3,
                    MetaAddressOffset = 0x300,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() {
                            // These are Mode1's addresses plus 0x2000.
                            StartAddress = 0x2040,
                            IsReadOnly = true,
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x2440,
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x2840,
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x2C40,
                        }
                    }
                },

                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Mode4,
                    MetaAddressOffset = 0x300,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() {
                            // These are Mode1's addresses plus 0x3000, ending at 0x3C40, the
                            // highest preset address.
                            StartAddress = 0x3040,
                            IsReadOnly = true,
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x3440,
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x3840,
                        },
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x3C40,
                        }
                    }
                },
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
            // The same fixed name is returned on every read.
            get { return "PX7Pproductionsettings.manifest"; }
        }
        #endregion
    }
}
