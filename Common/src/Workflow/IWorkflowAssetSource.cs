/*
 * Supplies one workflow's assets as a raw byte array for each kind, together with the firmware
 * version, support info, and preset and voice prompt metadata.
 */
using System.Collections.Generic;
using Common.DTO;

namespace Common.Workflow
{
	public interface IWorkflowAssetSource
	{
		string AssetSourceProviderKey { get; }

		IEnumerable<byte[]> ExternalFlashFiles { get; }

		byte[] Firmware { get; }

		byte[] EEProm { get; }

		byte[] VoicePrompt { get; }

		byte[] Image { get; }

		byte[] Preset { get; }

		byte[] BluetoothFirmware { get; }

		byte[] BluetoothEEProm { get; }

		byte[] BluetoothVPR { get; }

		byte[] CNXBootloader { get; }

		byte[] CNXFirmware { get; }

		byte[] TinyFirmware { get; }

		byte[] SkyworkData { get; }
		byte[] SkyworkParameter { get; }

		byte[] SkyworkFirmware { get; }

		VersionInfo FirmwareVersion { get; }

		DeviceSupportInfo SupportInfo { get; }

		/// <summary>
		/// Presets are grouped by PresetType, with each key mapping to its list of PresetInfo.
		/// </summary>
		Dictionary<PresetType, IEnumerable<PresetInfo>> PresetInfoList { get; }

		IEnumerable<VoicePromptInfo> VoicePromptInfoList { get; }

		/// <summary>
		/// A single VoicePromptInfo, separate from the VoicePromptInfoList sequence above.
		/// </summary>
		VoicePromptInfo VoicePromptInfo { get; }
	}
}
