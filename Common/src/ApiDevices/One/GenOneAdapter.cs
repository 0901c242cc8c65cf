using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Common.ApiDevices.One {
    /// <summary>
    /// WARNING:  This seems to be a sensitive API.  It doesn't seem to like radical changes which means that
    ///           certain commands/records need to be sent certain times in order to read from certain locations.
    ///           Be careful of absolutly required EEPROM reads when quick reading products like the headset profiles
    ///           and voice prompt information.  
    /// </summary>
    public class GenOneAdapter : ApiDeviceAdapter {

        public GenOneAdapter() {
            // Every GenOne model inherits voice prompts, Bluetooth and this layout unless it
            // overrides them.
            apiId = 1.0f;
            hasVoicePrompts = true;
            hasBluetooth = true;
        }

        /// <summary>
        /// Eight writable slots per group. Chat slots step 0x540 from 0x4CC0 with metadata at
        /// 0x0440. Game slots step 0x440 from 0x0040 with metadata at 0x0340.
        /// </summary>
        protected override IEnumerable<CommonDeviceAssetGroup> OnGenerateOriginalAssets() {
            return new CommonDeviceAssetGroup[] {
                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.VoicePrompt,
                    PresetType = PresetAssetType.Unknown,
                },
                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Chat,
                    MetaAddressOffset = 0x0440,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() { StartAddress = 0x4CC0, },
                        new CommonDeviceAssetItem() { StartAddress = 0x5200, },
                        new CommonDeviceAssetItem() { StartAddress = 0x5740, },
                        new CommonDeviceAssetItem() { StartAddress = 0x5C80, },
                        new CommonDeviceAssetItem() { StartAddress = 0x61C0, },
                        new CommonDeviceAssetItem() { StartAddress = 0x6700, },
                        new CommonDeviceAssetItem() { StartAddress = 0x6C40, },
                        new CommonDeviceAssetItem() { StartAddress = 0x7180, },
                    },
                },
                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Game,
                    MetaAddressOffset = 0x0340,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() { StartAddress = 0x0040, },
                        new CommonDeviceAssetItem() { StartAddress = 0x0480, },
                        new CommonDeviceAssetItem() { StartAddress = 0x08C0, },
                        new CommonDeviceAssetItem() { StartAddress = 0x0D00, },
                        new CommonDeviceAssetItem() { StartAddress = 0x1140, },
                        new CommonDeviceAssetItem() { StartAddress = 0x1580, },
                        new CommonDeviceAssetItem() { StartAddress = 0x19C0, },
                        new CommonDeviceAssetItem() { StartAddress = 0x1E00, },
                    },
                }
            };
        }
    }
}
