/*
 * Defines the transmitter half of the pair with Stealth500Rx on GenTwoAdapter, with a PIC32 MCU,
 * WinUsb transport, the Transmitter class, one EEPROM patch and three buttons.
 * OnGenerateOriginalAssets replaces the base layout with four preset groups, Mode1 to Mode4. Each
 * group holds a read-only preset at 0x0040 and three writable ones. Stealth500TxEEPromPatch passes
 * these groups through unchanged.
 */
using System.Collections.Generic;
using System.Windows;

namespace Common.ApiDevices.Two {
    public class Stealth500Tx : GenTwoAdapter {

        public Stealth500Tx() {
            // The application id is the shared ROOT_WIN_USB_DEVICE_ID constant rather than a
            // literal, and Stealth500Rx lists the same constant as its grouped id.
            applicationId = ROOT_WIN_USB_DEVICE_ID;
            bootloaderId = 0x2136; //8502 


            // Of the classes shown, only this one sets mcuType and usbType.
            mcuType = McuType.PIC32;
            usbType = USBType.WinUsb;

            productString = "Stealth 500X Tx";

            releaseDeviceNameString = "Stealth 500 Transmitter";
            deviceClass = CommonDeviceClass.Transmitter;

            lgColor = LogoColor.Green;

            // 0x2139 is Stealth500Rx's applicationId.
            groupedDeviceIds = new int[] { 0x2139 };

            buttonImageName = "XO400_TX_ButtonMap.png";

            eePromPatches = new IApiEEPromPatchAdapter[] {
                new Patches.Stealth500TxEEPromPatch()
            };

            // Three buttons on id 0x2 use Bit_3, Bit_2 and Bit_1, in that order by rising x
            // (0.236, 0.448, 0.622). Each has a larger 0.117 by 0.185 area.
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_3, new Rect(0.236, 0.384, 0.117, 0.185)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_2, new Rect(0.448, 0.384, 0.117, 0.185)),
                new CommonDeviceButton(0x2, CommonButtonBitLocation.Bit_1, new Rect(0.622, 0.384, 0.117, 0.185))
            };
        } // end of constructor


        protected override IEnumerable<CommonDeviceAssetGroup> OnGenerateOriginalAssets()
        {
            return new CommonDeviceAssetGroup[] {
                new CommonDeviceAssetGroup() {
                    // All four groups share MetaAddressOffset 0x03C0 and each lists the same
                    // read-only address, 0x0040, as its first preset.
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Mode1,
                    MetaAddressOffset = 0x03C0,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() {
                            // The writable presets step 0x4C0 apart, starting one step past
                            // 0x0040: 0x500, 0x9C0, 0xE80. 0x03C0 is 0x100 below that step, as in
                            // the other layouts.
                            StartAddress = 0x0040,
                            IsReadOnly = true,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x500,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x9C0,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0xE80,
                        },		
                    },
                },
                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Mode2,
                    MetaAddressOffset = 0x03C0,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() {
                            // Mode2 starts 0xE40, which is three strides, after Mode1's last
                            // preset: 0xE80 + 0xE40 = 0x1CC0, then 0x2180 and 0x2640.
                            StartAddress = 0x0040,
                            IsReadOnly = true,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x1CC0,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x2180,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x2640,
                        },		
                    },
                },
                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Mode3,
                    MetaAddressOffset = 0x03C0,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() {
                            // The same pattern continues: 0x2640 + 0xE40 = 0x3480, then 0x3940 and
                            // 0x3E00.
                            StartAddress = 0x0040,
                            IsReadOnly = true,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x3480,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x3940,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x3E00,
                        },		
                    },
                },
                new CommonDeviceAssetGroup() {
                    AssetType = DeviceAssetType.Preset,
                    PresetType = PresetAssetType.Mode4,
                    MetaAddressOffset = 0x03C0,
                    Presets = new CommonDeviceAssetItem[] {
                        new CommonDeviceAssetItem() {
                            // 0x3E00 + 0xE40 = 0x4C40, then 0x5100 and 0x55C0. Every writable
                            // address in the four groups lies on one 0x4C0 grid that starts at
                            // 0x0040.
                            StartAddress = 0x0040,
                            IsReadOnly = true,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x4C40,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x5100,
                        },
                         new CommonDeviceAssetItem() {
                            StartAddress = 0x55C0,
                        },		
                    },
                },
            };
        }

        public override string DefaultManifestName {
            get { return "XO400TXproductionsettings.manifest"; }
        }
    }
}
