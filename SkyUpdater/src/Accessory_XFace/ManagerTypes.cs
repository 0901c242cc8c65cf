/*
 * Declares the data shapes and code lists used when talking to an accessory. AccInfo is a
 * per-accessory record holding its transport, connection flags, identity strings, firmware
 * technology and two image maps. The enums cover operations, parameter types, statuses and status
 * events. None of these types has behavior: other code fills them in and switches on their values.
 */
using System;
using System.Diagnostics;

namespace Accessory_XFace
{
	public struct AccInfo
	{
		public byte	accessoryId; // must be first member
		public Transport transport; // must be second member
		public byte	connected; // must be third member
		public byte	reConnected; // must be fourth member
		public byte	ready; // must be fifth member
		public string name;
		public string manufacturer;
		public string modelNumber;
		public string firmwareRev;
		public string hardwareRev;
		public string serialNumber;
		public string frameworkRev;
		public FWTech fwTech;
	
		/// <summary>
		/// Two image maps are kept per accessory, and fwTech just above records whether the
		/// firmware is Single or Dual.
		/// </summary>
		public ImageMap imageMap0;
		public ImageMap imageMap1;
	}

	public enum Act
	{
		Get = 1,
		Set = 2,
	};

	public enum AdminEvent
	{
		AccessoryConnected,
		AccessoryDisconnected,
		AccessoryReady,
		AccessoryNotReady,
		TimeOut
	};

	public enum ChipType
	{
		SDHM=0,
		AV345X
	};

	/// <summary>
	/// Both values are set explicitly, so Buffered stays 8 even if members are reordered.
	/// </summary>
	public enum CommandType
	{
		Direct = 0,
		Buffered = 8
	};

	public struct DATA_FORMAT
	{
		public int count;
		public IntPtr ptr;
	};

	public enum FWTech
	{
		Single				= 0,
		Dual				= 1,
	};

	public struct ImageMap
	{
		public int paramsAddress;
		public int paramsSize;
		public int paramsVersion;
		public int firmwareAddress;
		public int firmwareSize;
		public int firmwareVersion;
		public int dataAddress;
		public int dataSize;
		public int dataVersion;
	};

	public enum ImageType
	{
		None,
		Parameters,
		Firmware,
		Data,
		Persist
	};

	/// <summary>
	/// Describes one input value as its ParamType, a size and a pointer to the data; RespFmt below
	/// adds a name for responses.
	/// </summary>
	public struct InpFmt
	{
		public ParamType	id;
		public int			size;
		public IntPtr		value;
	};

	public enum Op
	{
		None,
		Get,
		Set,
		DirectSet,
		DirectGet,
	}

	/// <summary>
	/// Numbering is implicit from zero, so Int8 is 0, Bool is 6 and Data is 19, and inserting a
	/// member renumbers every member after it.
	/// </summary>
	public enum ParamType
	{
		Int8 = 0,
		Int16,
		Int32,
		UInt8,
		UInt16,
		UInt32,
		Bool,
		Byte,
		Byte2,
		Byte4,
		Byte8,
		Byte16,
		Byte32,
		Byte64,
		Byte96,
		Byte128,
		Float,
		Double,
		String,
		Data
	};

	public struct RespFmt
	{
		public ParamType id;
		public string name;
		public int size;
		public IntPtr value;
	};

	public enum Settings
	{
		AutoImageUpdate = 0,
		Show,
		ForceApp,
	};

	/// <summary>
	/// Success is 0 and the rest count up, so Aborted is 19; appending keeps existing values, while
	/// inserting shifts them.
	/// </summary>
	public enum Status
	{
		Success = 0,
		Failed,
		Pending,
		Queued,
		Submitted,
		Progress,
		Notification,
		TimeOut,
		Error,
		NotFound,
		NotSupported,
		InvalidAddress,
		InputError,
		AccessoryNotConnected,
		ImageUpdateFailed,
		ImageWEraseFailed,
		UnknownCommand,
		CyclePluginSuccess,
		CyclePluginFail,
		Aborted
	};

	/// <summary>
	/// These values are ORed into FwSmEvent, so they must stay below 1 &lt;&lt; 28 to keep clear of
	/// the category bits.
	/// </summary>
	public enum StatusEvent
	{
		DeviceList = 0,
		EraseProgress,
		UpdateProgress,
		PrepImageUpdate,
		ImageWritten,
		ImageUpdateComplete,
		ImageUpdateFinalize,
		CyclePlugin,
		Message,
		PrepImageError,
		ImageWriteError,
		ImageUpdateError,
		ImageVerifyError,
		ImageUpdatePreparing,
		ImageUpdateInterrupted,
		IncompleteImageUpdate,
		InputError,
		Error,
		AbortActiveFWOverwrite,
		InvalidImage,
		Debug,
		ImageCommit,
		CommitConfig
	};

	public enum Transport
	{
		Usb = 0,
		Bluetooth,
		Unknown
	};

}
