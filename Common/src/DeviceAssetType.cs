/*
 * Asset kinds; Presets and Voices are aliases of Preset (1) and VoicePrompt (0).
 */
namespace Common
{
	public enum DeviceAssetType
	{
		VoicePrompt,
		Preset,
		DriverInstallerCab,
		Presets = Preset,
		Voices = VoicePrompt
	}
}
