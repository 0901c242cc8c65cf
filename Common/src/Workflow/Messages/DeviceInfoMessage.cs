/*
 * Bundles firmware, Bluetooth and CNX versions, presets grouped by asset type, and an untyped
 * custom payload into one workflow message. Presets stays null until AddPreset first runs, so
 * readers must allow for a null dictionary. OnClone rebuilds FirmwareVersion from its four
 * numbers, but the copy gets the same Presets dictionary and CustomDeviceInfo object.
 */
using Common.DTO;
using System;
using System.Collections.Generic;

namespace Common.Workflow.Messages
{
    public class DeviceInfoMessage : WorkflowMessage
    {
        public VersionInfo FirmwareVersion { get; set; }
        public string BluetoothVersion { get; set; }
        public VersionInfo CNXVersion { get; set; }
        public Dictionary<PresetAssetType, LinkedList<PresetInfo>> Presets { get; set; }
        public object CustomDeviceInfo { get; set; }

        public DeviceInfoMessage() : this(0, 0, 0, 0) { }

        public DeviceInfoMessage(int _majorVersion, int _minorVersion, int _releaseVersion, int _optionalVersion)
        {
            FirmwareVersion = new VersionInfo()
            {
                MajorVersion = _majorVersion,
                MinorVersion = _minorVersion,
                ReleaseVersion = _releaseVersion,
                OptionalVersion = _optionalVersion
            };
            BluetoothVersion = string.Empty;
            CNXVersion = new VersionInfo();
            Presets = null;
        }

        protected override WorkflowMessage OnClone()
        {
            DeviceInfoMessage info = new DeviceInfoMessage(FirmwareVersion.MajorVersion,
                                                            FirmwareVersion.MinorVersion,
                                                            FirmwareVersion.ReleaseVersion,
                                                            FirmwareVersion.OptionalVersion);
            info.BluetoothVersion = this.BluetoothVersion;
            info.CNXVersion = this.CNXVersion;
            // The dictionary is shared, not copied, so AddPreset on either the clone or the source
            // changes the presets both of them see.
            info.Presets = this.Presets;
            info.CustomDeviceInfo = this.CustomDeviceInfo;
            return info;
        }

        public void AddPreset(PresetAssetType presetType, string name, bool isReadOnly)
        {
            if (Presets == null)
            {
                Presets = new Dictionary<PresetAssetType, LinkedList<PresetInfo>>();
            }

            LinkedList<PresetInfo> presetInfos = null;
            if (!Presets.TryGetValue(presetType, out presetInfos))
            {
                presetInfos = new LinkedList<PresetInfo>();
                Presets.Add(presetType, presetInfos);
            }

            // Index is one-based and counted per asset type, so the first preset of a type gets 1
            // and the third gets 3. Names are not checked, so adding the same name twice makes two
            // entries.
            presetInfos.AddLast(new PresetInfo() { DisplayName = name, StorageName = "", Index = presetInfos.Count + 1, IsReadOnly = isReadOnly });
        }
    }
}
