/*
 * Storage categories numbered implicitly, so inserting a member shifts every later value; Unknown
 * (0) is the default.
 */
namespace Common.DTO
{
	public enum StorageType
	{
		Unknown,
		EEProm,
		Firmware,
		Icon,
		Driver,
		Preset,
		VoicePrompt,
		External,
		Manifest,
		Installer,
		TBv2Installer,
		NewInstaller,
		MerlinInstaller,
		WavesDriverInstaller,
		Second,
		BluetoothFirmware,
		BluetoothEEProm,
		BluetoothVPR,
		CNXFirmware,
		CNXBootloader,
		Outsourced,
		Notification,
		AppVersion,
		TinyFirmware,
		Data,
		AppVersions
	}
}
