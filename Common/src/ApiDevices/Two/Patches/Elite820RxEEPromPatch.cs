using System.Collections.Generic;
using Common.DTO;

namespace Common.ApiDevices.Two.Patches {
    public class Elite820RxEEPromPatch : IApiEEPromPatchAdapter {

        #region IApiEEPromPatchAdapter Members

        /// <summary>
        /// 0x001A is much lower than the index addresses used by the two Tx patches, 0x6F5A and
        /// 0x725A.
        /// </summary>
        public ushort GetModifiedEEPromUpdateIndexAddress() {
            return 0x001A;
        }

        public ushort CalculateModifiedEEPromUpdateIndex(ushort valueRead) {
            // No adjustment is made, so a read of 0xFFFF comes back as 0xFFFF, while the Tx
            // patches replace it with 10000.
            return valueRead;
        }

        public bool OnWriteEEPromAddress(CommonDevice device, ushort eepromAddress, byte[] bytesWritten) {
            // Returns false for every address and never reads device or bytesWritten.
            return false;
        }

        #endregion

        #region IApiPatchAdapter Members

        public VersionInfo StartingVersion {
            get { return new VersionInfo() { MajorVersion = 2, MinorVersion = 0, ReleaseVersion = 3, OptionalVersion = 0 }; }
        }

        /// <summary>
        /// originalAssetGroups is ignored and a full replacement layout is returned. Compared with Elite800Rx,
        /// the metadata moves from 0x1040 to 0x1080. The presets step 0x1180 apart instead of
        /// 0x1140: 0x0040, 0x11C0, 0x2340, 0x34C0.
        /// </summary>
        public IEnumerable<CommonDeviceAssetGroup> OnGenerateModifiedAssetGroup(IEnumerable<CommonDeviceAssetGroup> originalAssetGroups) {
            // Only the preset addresses and the meta offset differ from Elite800Rx. The group
            // order, both types, the empty voice prompt group and IsReadOnly on all four presets
            // stay the same, and the 0x100 gap between stride and meta offset still holds (0x1180
            // − 0x1080).
            return new CommonDeviceAssetGroup[] {
                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.VoicePrompt,
                    PresetType = PresetAssetType.Unknown,
                },
                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Mic,
                    MetaAddressOffset = 0x1080,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() {
                            StartAddress = 0x0040,
                            IsReadOnly = true,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x11C0,
                            IsReadOnly = true,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x2340,
                            IsReadOnly = true,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x34C0,
                            IsReadOnly = true,
                        },		
                    },
                },
            };
        }
        #endregion
    }
}
