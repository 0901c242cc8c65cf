using static Common.Workflow.Nodes.AssetDownloader;

namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// The workflow factory's names for the AssetDownloader.ProductAssetMask bits it combines.
    /// </summary>
    public enum AggregateDownloadID
    {
        FirmwareMask = (int)ProductAssetMask.Firmware,
        EEPromMask = (int)ProductAssetMask.EEProm,
        VoiceMask = (int)ProductAssetMask.VoicePrompt,
        CNXMask = (int)ProductAssetMask.ExternalFlash,
        BTFlashMask = (int)ProductAssetMask.BluetoothFirmware,
        BTEepromMask = (int)ProductAssetMask.BluetoothEEProm,
        /// <summary>
        /// The support info, which holds the driver links the driver downloader reads.
        /// </summary>
        Driver = (int)ProductAssetMask.SupportInfo
    }
}
