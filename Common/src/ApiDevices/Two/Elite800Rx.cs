/*
 * Defines a GenTwoAdapter receiver with voice prompts, Bluetooth, one grouped device id and nine
 * buttons. Through OnGenerateOriginalAssets it replaces the base asset layout with a voice prompt
 * group and four read-only Mic presets. Elite820RxEEPromPatch builds the same two groups again
 * with shifted addresses.
 */
using System.Collections.Generic;
using System.Windows;

namespace Common.ApiDevices.Two {
    public class Elite800Rx : GenTwoAdapter {
    
        public Elite800Rx() {
            applicationId = 0x2125; //8485
            bootloaderId = 0x2124; //8484
            productString = "Elite 800 Rx";
            releaseDeviceNameString = "Elite 800 Headset";
            hasVoicePrompts = true;
            hasBluetooth = true;
        
            groupedDeviceIds = new int[] { 0x2122 }; //8482

            buttonImageName = "PX8ButtonMap.png";
            // Id 0x2 covers Bit_1 to Bit_8 once each, though not in bit order, and id 0x3 adds
            // only Bit_8. Every area is 0.028 by 0.057.
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_1, new Rect(0.110, 0.47, 0.028, 0.057)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_7, new Rect(0.923, 0.47, 0.028, 0.057)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_2, new Rect(0.248, 0.114, 0.028, 0.057)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_3, new Rect(0.248, 0.812, 0.028, 0.057)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_8, new Rect(0.380, 0.47, 0.028, 0.057)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_4, new Rect(0.785, 0.128, 0.028, 0.057)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_5, new Rect(0.785, 0.826, 0.028, 0.057)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_6, new Rect(0.647, 0.47, 0.028, 0.057)),

                new CommonDeviceButton(0x3, CommonButtonBitLocation.Bit_8, new Rect(0.248, 0.883, 0.028, 0.057)),
            };

        } // end of constructor

        /// <summary>
        /// Each call builds new arrays and items, so no instance is shared between callers.
        /// </summary>
        protected override IEnumerable<CommonDeviceAssetGroup> OnGenerateOriginalAssets()
        {
            return new CommonDeviceAssetGroup[] {
                new CommonDeviceAssetGroup() {
                    // The voice prompt group sets only its two types, with no presets and no
                    // MetaAddressOffset.
                    AssetType = DeviceAssetType.VoicePrompt,
                    PresetType = PresetAssetType.Unknown,
                },
                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Mic,
                    MetaAddressOffset = 0x1040,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() {
                            // The presets step 0x1140 apart: 0x0040, 0x1180, 0x22C0, 0x3400.
                            // MetaAddressOffset 0x1040 is 0x100 below that step, the same gap seen
                            // in the GenOneAdapter and Stealth500Tx layouts.
                            StartAddress = 0x0040,
                            IsReadOnly = true,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x1180,
                            IsReadOnly = true,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x22C0,
                            IsReadOnly = true,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x3400,
                            IsReadOnly = true,
                        },		
                    },
                },
            };
        }

        public override string DefaultManifestName {
            get { return "PX8_RXproductionsettings.manifest"; }
        }
    }
}
