/*
 * Single object kinds; Unknown has value 0, so it is the default value.
 */
namespace Common.DTO
{
	public enum ObjectType
	{
		Unknown,
		VoicePrompt,
		AppVersion,
		Support,
		FirmwareVersion,
		Authorization,
		ReleaseNote,
        Notification,
        DriverVersion
	}
}
