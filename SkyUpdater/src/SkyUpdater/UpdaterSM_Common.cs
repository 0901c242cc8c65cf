/*
 * Defines the vocabulary of the firmware-update state machine: its callback signatures, states,
 * actions and driving events. Each FwSmEvent packs a category flag in a high bit with the code
 * from its source enum in the low bits. This lets admin, status and command events share one
 * integer space without colliding. The firmware sections and app sets are also listed here.
 */
using System;

namespace SkyUpdater
{
	/// <summary>
	/// Unlike MgrAdminDelegate, this admin callback also receives a count and a pointer alongside
	/// the event.
	/// </summary>
	internal delegate void AdminDelegate (Accessory_XFace.AdminEvent evt, int count, IntPtr acc);
	internal delegate void PushDelegate (Accessory_XFace.Op act, string command, int count, IntPtr v, Accessory_XFace.Status stat);
	internal delegate void ResponseDelegate (string command, int count, IntPtr v, Accessory_XFace.Status stat);
	internal delegate void StatusDelegate (Accessory_XFace.StatusEvent evt, string str);

	public enum AppSet
	{
		AppSet0,
		AppSet1
	}

	/// <summary>
	/// Codes for events that come from commands rather than from the accessory; they fill the low
	/// bits of the CommandCategory events.
	/// </summary>
	public enum CommandEvent
	{
		CommandFwInfoReceived,
		CommandStartProgramming,
		CommandGetAccessoryInfo
	}

	/// <summary>
	/// There is one bit per category: Admin is 1073741824, Status 536870912 and Command 268435456.
	/// Codes ORed beneath them must stay under 268435456 so that no code sets a category bit.
	/// </summary>
	public enum EventCategory
	{
		AdminCategory = (1 << 30),
		StatusCategory = (1 << 29),
		CommandCategory = (1 << 28)
	}

	/// <summary>
	/// ActionNone is 0 and the rest count up; the blank lines split the actions into control steps,
	/// per-section programming, and progress or start steps.
	/// </summary>
	public enum FwSmAction
	{
		ActionNone = 0,
		ActionIgnore,
		ActionGetAccessoryStatus,
		ActionResetStateMachine,

		ActionProgramData,
		ActionProgramParameters,
		ActionProgramFirmware,

		ActionUpdateEraseProgress,
		ActionUpdateWriteProgress,
		ActionStartFirmware,
	};

	public enum FwSmEvent
	{
		/// <summary>
		/// For example, AdminCategory 1073741824 OR AccessoryReady 2 gives EventAccessoryReady
		/// 1073741826, and masking off the category bit yields the AdminEvent value again.
		/// </summary>
		EventAccessoryConnected = ((int)EventCategory.AdminCategory | (int)Accessory_XFace.AdminEvent.AccessoryConnected),
		EventAccessoryDisconnected = ((int)EventCategory.AdminCategory | (int)Accessory_XFace.AdminEvent.AccessoryDisconnected),
		EventAccessoryReady = ((int)EventCategory.AdminCategory | (int)Accessory_XFace.AdminEvent.AccessoryReady),
		EventAccessoryNotReady = ((int)EventCategory.AdminCategory | (int)Accessory_XFace.AdminEvent.AccessoryNotReady),
		EventAccessoryTimeout = ((int)EventCategory.AdminCategory | (int)Accessory_XFace.AdminEvent.TimeOut),
		/// <summary>
		/// Status events carry the StatusEvent code, so EventStatusCommitConfig is 536870912 OR 22,
		/// which is 536870934.
		/// </summary>
		EventStatusDeviceList = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.DeviceList,
		EventStatusEraseProgress = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.EraseProgress,
		EventStatusUpdateProgress = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.UpdateProgress,
		EventStatusPrepImageUpdate = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.PrepImageUpdate,
		EventStatusImageWritten = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.ImageWritten,
		EventStatusImageUpdateComplete = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.ImageUpdateComplete,
		EventStatusImageUpdateFinalize = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.ImageUpdateFinalize,
		EventStatusCyclePlugin = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.CyclePlugin,
		EventStatusMessage = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.Message,
		EventStatusPrepImageError = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.PrepImageError,
		EventStatusImageWriteError = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.ImageWriteError,
		EventStatusImageUpdateError = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.ImageUpdateError,
		EventStatusImageVerifyError = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.ImageVerifyError,
		EventStatusImageUpdatePreparing = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.ImageUpdatePreparing,
		EventStatusImageUpdateInterrupted = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.ImageUpdateInterrupted,
		EventStatusIncompleteImageUpdate = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.IncompleteImageUpdate,
		EventStatusInputError = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.InputError,
		EventStatusError = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.Error,
		EventStatusAbortActiveFWOverwrite = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.AbortActiveFWOverwrite,
		EventStatusInvalidImage = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.InvalidImage,
		EventStatusImageCommit = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.ImageCommit,
		EventStatusCommitConfig = (int)EventCategory.StatusCategory | (int)Accessory_XFace.StatusEvent.CommitConfig,
		/// <summary>
		/// EventStartProgramming is 268435456 OR CommandStartProgramming 1, which is 268435457.
		/// </summary>
		EventFwInfoReceived = (int)EventCategory.CommandCategory | (int)CommandEvent.CommandFwInfoReceived,
		EventStartProgramming = (int)EventCategory.CommandCategory | (int)CommandEvent.CommandStartProgramming,
		EventGetAccessoryInfo = (int)EventCategory.CommandCategory | (int)CommandEvent.CommandGetAccessoryInfo
	}

	/// <summary>
	/// StateNotReady is 0, so a default-initialised state value starts there.
	/// </summary>
	public enum FwSmState
	{
		StateNotReady = 0,				// where are we before things happen in reality
		StateAccessoryReady,			// the accessory has been found on USB or Bluetooth.  We query it (IDN & Status) to determine applications status
		StatePrepareToUpdate,           // this step exists only to support watchdog style updates that need to reboot the phone
		StateProgrammingFirmware,
		StateProgrammingParameters,
		StateProgrammingData,
		StateSwitchingAppset,		    // switch to alternate firmware
	}

	/// <summary>
	/// Parameters is 0, Firmware 1 and Data 2, the same order as the parameters, firmware and data
	/// groups in ImageMap.
	/// </summary>
	public enum Section
	{
		Parameters = 0,
		Firmware,
		Data
	}
}
