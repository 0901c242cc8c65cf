/*
 * List kinds; Unknown is 0, so it is the default for an unset value.
 */
namespace Common.DTO
{
	public enum ListType
	{
		Unknown,
		Device,
		Crash,
		Installer,
		TBv2Installer,
		NewInstaller,
		MerlinInstaller,
		WavesDriverInstaller,
		Storage,
		Preset,
		VoicePrompt,
		Notification,
		AppVersion
	}
}
