using System;
using System.Collections.Generic;
using System.IO;
using Common.DTO;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// Loads an EEPROM image from a file and offers it to the later nodes as the workflow's asset
    /// source (its EEProm). A .eeprom file holds the image as hex text, as EEPromReaderProcess
    /// writes it; any other file is the raw image.
    /// </summary>
    public class EEPromFileLoader : WorkflowNode, IWorkflowAssetSource
    {
        private readonly string filePath;
        private readonly WorkflowMessage progressMessage = new WorkflowMessage();

        public EEPromFileLoader(string _filePath)
        {
            filePath = _filePath;
        }

        /// <summary>
        /// A source over an image already in memory (DeviceDefaultsCheckProcess hands on its
        /// adjusted defaults this way); it is never started.
        /// </summary>
        internal EEPromFileLoader(byte[] eeprom)
        {
            EEProm = eeprom;
        }

        protected override void OnStart()
        {
            try
            {
                byte[] bytes = File.ReadAllBytes(filePath);
                EEProm = string.Equals(Path.GetExtension(filePath), ".eeprom", StringComparison.OrdinalIgnoreCase) ? bytes.HexToBinary() : bytes;
                OnWorkflowNodeChanged(WorkflowEventType.Finished, progressMessage, 1f);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                progressMessage.Exception = ex;
                OnWorkflowNodeChanged(WorkflowEventType.Errored, progressMessage, 0f);
            }
        }

        protected override void OnCancel()
        {
        }

        #region IWorkflowAssetSource implementation

        public string AssetSourceProviderKey { get { return AssetSourceKey; } }
        public byte[] EEProm { get; private set; }
        public IEnumerable<byte[]> ExternalFlashFiles { get { return null; } }
        public byte[] Firmware { get { return null; } }
        public byte[] VoicePrompt { get { return null; } }
        public byte[] Image { get { return null; } }
        public byte[] Preset { get { return null; } }
        public byte[] BluetoothFirmware { get { return null; } }
        public byte[] BluetoothEEProm { get { return null; } }
        public byte[] BluetoothVPR { get { return null; } }
        public byte[] CNXBootloader { get { return null; } }
        public byte[] CNXFirmware { get { return null; } }
        public byte[] TinyFirmware { get { return null; } }
        public byte[] SkyworkData { get { return null; } }
        public byte[] SkyworkParameter { get { return null; } }
        public byte[] SkyworkFirmware { get { return null; } }
        public VersionInfo FirmwareVersion { get { return null; } }
        public DeviceSupportInfo SupportInfo { get { return null; } }
        public Dictionary<PresetType, IEnumerable<PresetInfo>> PresetInfoList { get { return null; } }
        public IEnumerable<VoicePromptInfo> VoicePromptInfoList { get { return null; } }
        public VoicePromptInfo VoicePromptInfo { get { return null; } }

        #endregion
    }
}
