/*
 * Wraps USB peripherals found by the underlying DeviceManager in CommonDevice objects, each backed
 * by a model-specific adapter that supplies its ids, API level and command routing.
 * CommonDeviceManager installs CreateDevice as the manager's device factory. CreateDevice uses
 * CommonDeviceAdapterFactory to find an adapter whose vendor and product ids match a plugged
 * device. CommonDevice then builds DiagHelper packets for EEPROM access, preset names and firmware
 * queries, picking the packet format from the adapter's Api value. When an AVR bootloader
 * attaches, the manager reads the application id back from high flash before forwarding the
 * connection event. The remaining classes hold button layouts, preset address layouts and flash
 * sector descriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EliteUSB;
using Common.ApiDevices;
using Common.ApiDevices.Two;
using Common.ApiDevices.OnePointFive;
using Common.ApiDevices.One;
using Common.ApiDevices.TwoPointFive;
using Common.ApiDevices.Cnx;
using Common.ApiDevices.ThirdParty;
using Common.ApiDevices.Avr;
using System.Text.RegularExpressions;
using System.IO;
using System.Threading;
using System.Drawing;
using System.Windows;

namespace Common {
    /// <summary>
    /// A Device whose identity and behaviour come from an ICommonDeviceAdapter. All reads and
    /// writes go through the base WriteBytes/ReadBytes pair, so every command here is one written
    /// packet followed by at most one read reply.
    /// </summary>
    public class CommonDevice : Device {
		private static ICommonResourceFactory oResourceFactory;
		/// <summary>
		/// The factory is created on first use while the field is null. The field is private and
		/// the getter is the only assignment shown, so calls through Resources get the placeholder
		/// EmptyResourceFactory.
		/// </summary>
		protected static ICommonResourceFactory Resources { get { return oResourceFactory ?? (oResourceFactory = new EmptyResourceFactory()); } }

		/// <summary>
		/// Read length used by ReadPresetName when the adapter's Api is 1 or lower.
		/// </summary>
		public const byte EEPROM_MSG_SIZE = 64;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommonDevice" /> class.
		/// </summary>
		/// <param name="_propertyContainer">The _property container.</param>
		public CommonDevice(ICommonDeviceAdapter _propertyContainer)
			: base(_propertyContainer.VendorId, _propertyContainer.IsBootloader ? _propertyContainer.BootloaderId : _propertyContainer.ApplicationId, Common.ApiDevices.ApiDeviceAdapter.WINUSB_INTERFACE_ID, FromCommonDeviceTypeToEliteDeviceType(_propertyContainer.UsbType, _propertyContainer.IsBootloader), _propertyContainer.ProductString + (_propertyContainer.IsBootloader ? " BL" : ""), _propertyContainer.MI, _propertyContainer.IsBootloader) {
			// The base constructor has already been given the bootloader or application product id
			// and a name with " BL" appended for bootloaders. FinalizeInitialization runs only
			// after the adapter is stored, so code that reads PropertyContainer can see it.
			propertyContainer = _propertyContainer;
			propertyContainer.FinalizeInitialization();
		}

		/// <summary>
		/// Converts the common device type to elite device type.
		/// </summary>
		/// <param name="type">The type.</param>
		public static Type FromCommonDeviceTypeToEliteDeviceType(USBType type, bool isBootloader) {
			// Only WinUsb depends on the bootloader flag: bootloaders map to Type.WinUSB and
			// applications to Type.CustomWinUSB. Both HID kinds map straight across.
			switch (type) {
				case USBType.WinUsb:
					if (isBootloader) {
						return Type.WinUSB;
					}
					else {
						return Type.CustomWinUSB;
					}
				case USBType.HidFeature:
					return Type.HIDFeature;
				case USBType.HidSetOutputGetInput:
					return Type.HIDSetOutputGetInput;
			}
			// Any USBType not listed above falls back to plain WinUSB.
			return Type.WinUSB;
		}
		/// <summary>
		/// Gets the property container.
		/// </summary>
		public ICommonDeviceAdapter PropertyContainer { get { return propertyContainer; } }
		private ICommonDeviceAdapter propertyContainer;

		/// <summary>
		/// Gets the button image stream.
		/// </summary>
		public System.IO.Stream GetButtonImageStream() {
			// The adapter supplies only an image name. The resource factory turns that name into a
			// stream.
			return Resources.GetButtonImage(PropertyContainer.ButtonImageName);
		}

		/// <summary>
		/// Gets the audio sample file name.
		/// </summary>
		public string GetAudioSampleFileName() {
			return Resources.GetAudioSampleFileName(PropertyContainer.SampleAudioFileName);
		}

		/// <summary>
		/// Reads the EE prom.
		/// </summary>
		/// <param name="startAddress">The start address.</param>
		/// <param name="length">The length.</param>
		public byte[] ReadEEProm(UInt16 startAddress, byte length) {
			// Stays null if the write fails or no reply arrives, so callers such as ReadPresetName
			// must check for null.
			byte[] readBytes = null;
			// Adapters above EEPROM_LEGACY_THRESHOLD use diagex packets addressed with the
			// adapter's CommandDestination and CommandSource. Older ones use the bare legacy read
			// command.
			if (PropertyContainer.Api > ApiDeviceAdapter.EEPROM_LEGACY_THRESHOLD) {
				// A diagex read is one request packet followed by one reply. ReadBytes(0) is
				// called here exactly as in the other reads in this class.
				if (base.WriteBytes(DiagHelper.CreateDiagexReadEepromPacket(startAddress, length, PropertyContainer.CommandDestination, PropertyContainer.CommandSource))) {
					byte[] result = base.ReadBytes(0);
					if (result != null) {
						readBytes = new byte[length];
						// The diagex reply carries a 7-byte header before the data. For a request
						// of 4 bytes, reply bytes 7 to 10 become the result.
						Array.Copy(result, 7, readBytes, 0, length);
					}
				}
			}
			else {
				if (base.WriteBytes(DiagHelper.CreateReadEepromCommandPacket(startAddress, length))) {
					byte[] result = base.ReadBytes(0);
					// Legacy replies are cut down to the requested length. A reply shorter than or
					// equal to the request is returned as is and may be shorter than length; a
					// missing reply gives null, as in the diagex branch.
					if (result != null && result.Length > length) {
						readBytes = new byte[length];
						Array.Copy(result, 0, readBytes, 0, length);
					}
					else {
						readBytes = result;
					}
					// A 3 ms pause follows every legacy read before the next command is sent.
					Thread.Sleep(3);
				}
			}
			return readBytes;
		}

		/// <summary>
		/// Writes the EE prom.
		/// </summary>
		/// <param name="startAddress">The start address.</param>
		/// <param name="bytesToWrite">The bytes to write.</param>
		public bool WriteEEProm(UInt16 startAddress, byte[] bytesToWrite) {
			// The result is true only if every write (and, on the diagex path, the reply)
			// succeeds. The first failure stops the remaining steps.
			bool result = true;
			
			// The diagex path sends address, data and routing in one packet and treats any
			// non-null reply as confirmation.
			if (PropertyContainer.Api > ApiDeviceAdapter.EEPROM_LEGACY_THRESHOLD) {
				result = base.WriteBytes(DiagHelper.CreateDiagexWriteEepromPacket(startAddress, bytesToWrite, PropertyContainer.CommandDestination, PropertyContainer.CommandSource));
				if (result) {
					result = base.ReadBytes(0) != null;
				}
			}
			else {
				// The legacy path is two writes: a command holding the address and byte count,
				// then the raw data bytes. No reply is read, and the 3 ms pause comes after the
				// data.
				result = base.WriteBytes(DiagHelper.CreateWriteEepromCommandPacket(startAddress, (byte)bytesToWrite.Length));
				if (result) {
					result = base.WriteBytes(bytesToWrite);
					Thread.Sleep(3);
				}
			}

			return result;
		}

		/// <summary>
		/// Reads the name of the preset.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <param name="itemInGroup">The item in group.</param>
		public string ReadPresetName(CommonDeviceAssetGroup group, CommonDeviceAssetItem itemInGroup) {
			// Adapters with Api above 1 return the name as a plain 32-byte field. Older ones
			// return a 64-byte block from which ReadPresetName takes bytes 2 to 33 as the name.
			byte readLength = (PropertyContainer.Api > 1) ? (byte)32 : EEPROM_MSG_SIZE;
			// The name is stored at the preset's own start address plus the group's metadata
			// offset. For example, StartAddress 0x1000 with MetaAddressOffset 0x0100 reads from
			// 0x1100. The sum is cast to ushort, so it wraps above 0xFFFF.
			byte[] readBytes = ReadEEProm((ushort)(itemInGroup.StartAddress + group.MetaAddressOffset), readLength);
			if (readBytes != null) {
				String formattedName = "";
				if (PropertyContainer.Api > 1) {
					formattedName = Encoding.ASCII.GetString(readBytes, 0, readLength);
				}
				else {
					formattedName = Encoding.ASCII.GetString(readBytes, 2, 32);
				}
				// Padding of NUL or '?' characters is removed from both ends first, then
				// whitespace.
				string result = formattedName.Trim(new char[] { '\0', '?' }).Trim();

				// Drops a bracketed prefix and the whitespace after it. For example, "[A1]  Rush"
				// becomes "Rush". Text without a bracketed prefix is returned unchanged.
				string pattern = @"^\[.+\]\s+(.+)$";
				Match m = Regex.Match(result, pattern);
				if (m.Success) {
					result = m.Groups[1].Value;
				}

				return result;
			}
			return null;
		}

		/// <summary>
		/// Reads the firmware version.
		/// </summary>
		/// <param name="majorVersion">The major version.</param>
		/// <param name="minorVersion">The minor version.</param>
		/// <param name="releaseVersion">The release version.</param>
		public bool ReadFirmwareVersion(out int majorVersion, out int minorVersion, out int releaseVersion) {
			majorVersion = 0;
			minorVersion = 0;
			releaseVersion = 0;
			// The first byte of this command is also the marker the reply loop looks for.
			byte[] queryVersionCommand = DiagHelper.queryVersion();

			// A ViperXPC adapter waits one second before the version query is sent.
			if (this.propertyContainer is ViperXPC)
				Thread.Sleep(1000);
            
			if (!WriteBytes(queryVersionCommand)) {
				return false;
			}

			byte[] bytes;
			//Since we have no idea what is actually in the buffer, consume the messages until we get the correct one
			do {
				// Replies whose first byte differs from the command's are discarded. A missing
				// reply, or a first byte of 255, ends the query with false and the versions stay
				// 0.
				bytes = ReadBytes((byte)0);
				if (bytes == null) {
					return false;
				}
				if (bytes[0] == 255) {
					return false;
				}
			} while (bytes[0] != queryVersionCommand[0]);

			// Next-gen firmware sends binary fields. Major and minor are single bytes and release
			// is a big-endian 16-bit value: bytes 4 and 5 of 0x01 and 0x2C give release 300.
			if (PropertyContainer.HasNextGenVersioning) {
				majorVersion = bytes[2];
				minorVersion = bytes[3];
				releaseVersion = bytes[4] << 8 | bytes[5];
			} else {
				// Older firmware sends ASCII digits, and subtracting 48 turns '3' (51) into 3.
				// Adapters with Api above 1 put the digits at bytes 2 to 4; the rest put them at
				// bytes 29 to 31.
				if (1f < PropertyContainer.Api) {
					majorVersion = (byte)(bytes[2] - 48);
					minorVersion = (byte)(bytes[3] - 48);
					releaseVersion = (byte)(bytes[4] - 48);
				} else {
					majorVersion = (byte)(bytes[29] - 48);
					minorVersion = (byte)(bytes[30] - 48);
					releaseVersion = (byte)(bytes[31] - 48);
				}
			}
			return true;
		}


		/// <summary>
		/// Placeholder factory that always gives a valid image stream and an empty audio file name,
		/// so callers receive a stream rather than null.
		/// </summary>
		protected class EmptyResourceFactory : ICommonResourceFactory {
			/// <summary>
			/// Gets the button image.
			/// </summary>
			/// <param name="buttonImageName">Name of the button image.</param>
			public Stream GetButtonImage(string buttonImageName) {
				// A 2x2 bitmap saved as JPEG produces a small but decodable image.
				Bitmap bitmap = new Bitmap(2, 2);
				MemoryStream imageStream = new MemoryStream();
				bitmap.Save(imageStream, System.Drawing.Imaging.ImageFormat.Jpeg);
				// The stream is rewound after saving so that readers start at the image header
				// rather than at the end.
				imageStream.Position = 0;
				return imageStream;
			}
			/// <summary>
			/// Gets the name of the audio sample file.
			/// </summary>
			public string GetAudioSampleFileName(string audioFileName) {
				return string.Empty;
			}
		}
	}

	/// <summary>
	/// Describes one button for testing. Digital buttons are located by a packet index and bit
	/// location. Analog buttons are located by a packet index plus an expected value range with
	/// tolerances, and they track the extremes seen so far in the detected properties.
	/// </summary>
	public class CommonDeviceButton {
		public CommonButtonType ButtonType { get; protected set; }
		public byte UsbPacketIndex { get; protected set; }
		public CommonButtonBitLocation BitLocation { get; protected set; }
		public byte MaxAnalogValueDetected { get; set; }
		public byte MinAnalogValueDetected { get; set; }
		public byte MaxAnalogValue { get; protected set; }
		public byte MaxAnalogValueOffsetTolerance { get; protected set; }
		public byte MinAnalogValue { get; protected set; }
		public byte MinAnalogValueOffsetTolerance { get; protected set; }

		public Rect ImageLocation { get; internal set; }

		/// <summary>
		/// Digital constructor: the analog range fields stay at 0.
		/// </summary>
		public CommonDeviceButton(byte usbPacketIndex, CommonButtonBitLocation bitLocation, Rect imageLocation) {
			this.ButtonType = CommonButtonType.Digital;
			this.UsbPacketIndex = usbPacketIndex;
			this.BitLocation = bitLocation;
			this.ImageLocation = imageLocation;
		}
		/// <summary>
		/// Analog constructor: BitLocation is left at its default, and the detected extremes are
		/// initialised through ResetTestState.
		/// </summary>
		public CommonDeviceButton(byte usbPacketIndex, byte maxAnalogValue, byte maxAnalogValueOffsetTolerance, byte minAnalogValue, byte minAnalogValueOffsetTolerance, Rect imageLocation) {
			this.ButtonType = CommonButtonType.Analog;
			this.UsbPacketIndex = usbPacketIndex;
			this.MaxAnalogValue = maxAnalogValue;
			this.MaxAnalogValueOffsetTolerance = maxAnalogValueOffsetTolerance;
			this.MinAnalogValue = minAnalogValue;
			this.MinAnalogValueOffsetTolerance = minAnalogValueOffsetTolerance;
			this.ImageLocation = imageLocation;

			this.ResetTestState();
		}

		/// <summary>
		/// Starts the detected extremes at the opposite ends of the expected range. With
		/// MinAnalogValue 10 and MaxAnalogValue 240, MaxAnalogValueDetected becomes 10 and
		/// MinAnalogValueDetected becomes 240.
		/// </summary>
		public void ResetTestState() {
			this.MaxAnalogValueDetected = this.MinAnalogValue;
			this.MinAnalogValueDetected = this.MaxAnalogValue;
		}
	}

	/// <summary>
	/// Creates <see cref="CommonDevice"/> device adapters.
	/// </summary>
	public static class CommonDeviceAdapterFactory {
		/// <summary>
		/// Vendor ids accepted as this family's devices. The field is public and not readonly, so
		/// other code can replace the list.
		/// </summary>
		public static IEnumerable<Int32> COMMON_DEVICE_VENDOR_IDS = new Int32[] { 4341, 5901 };

		/// <summary>
		/// Maps every supported adapter id to the adapter class that CreateAdapter instantiates. An
		/// id without an entry here can never be matched by CreateDevice. TinyFlash and
		/// PerformanceRx share the same class.
		/// </summary>
		private static readonly Dictionary<CommonDeviceAdapterIds, Type> oFactoryMap =
			new Dictionary<CommonDeviceAdapterIds, Type>() {
				{ CommonDeviceAdapterIds.Elite800_Rx, typeof(Elite800Rx) },
				{ CommonDeviceAdapterIds.Elite800_Tx, typeof(Elite800Tx) },
				{ CommonDeviceAdapterIds.Elite820_Rx, typeof(Elite820Rx) },
				{ CommonDeviceAdapterIds.Elite820_Tx, typeof(Elite820Tx) },
				{ CommonDeviceAdapterIds.i30_Rx, typeof(i30_Rx) },
				{ CommonDeviceAdapterIds.i60_Rx, typeof(i60_Rx) },
				{ CommonDeviceAdapterIds.i60_Tx, typeof(i60_Tx) },
				{ CommonDeviceAdapterIds.Phantom_Rx, typeof(PhantomRx) },
				{ CommonDeviceAdapterIds.PX51_Rx, typeof(PX51Rx) },
				{ CommonDeviceAdapterIds.Stealth420X_Tx, typeof(Stealth420XTx) },
				{ CommonDeviceAdapterIds.Stealth500X_Rx, typeof(Stealth500Rx) },
				{ CommonDeviceAdapterIds.Stealth500X_Tx, typeof(Stealth500Tx) },
				{ CommonDeviceAdapterIds.Tac_Tx, typeof(TacTx) },
				{ CommonDeviceAdapterIds.Hypersound1000_Tx, typeof(Hypersound1000) },
				{ CommonDeviceAdapterIds.Boomstick, typeof(Boomstick) },
				{ CommonDeviceAdapterIds.Laser, typeof(Laser) },
				{ CommonDeviceAdapterIds.Jetta, typeof(Jetta) },
				{ CommonDeviceAdapterIds.Reight, typeof(Reight) },
				{ CommonDeviceAdapterIds.Raptor, typeof(Raptor) },
				{ CommonDeviceAdapterIds.Raptor_Tx, typeof(RaptorTx) },
				{ CommonDeviceAdapterIds.LugerX, typeof(LugerX) },
				{ CommonDeviceAdapterIds.PMDT, typeof(PMDT) },
				{ CommonDeviceAdapterIds.SquirtGun, typeof(SquirtGun) },
				{ CommonDeviceAdapterIds.XP510_Rx, typeof(XP510Rx) },
				{ CommonDeviceAdapterIds.Z300_Rx, typeof(ApiDevices.OnePointTwoFive.Z300Rx) },
				{ CommonDeviceAdapterIds.Z300_Tx, typeof(Z300Tx) },
				{ CommonDeviceAdapterIds.Fiat_Tx, typeof(FiatTx) },
				{ CommonDeviceAdapterIds.GlockATx, typeof(GlockATx) },
				{ CommonDeviceAdapterIds.Stealth420X_Rx, typeof(Stealth420XRx) },
				{ CommonDeviceAdapterIds.Stealth520_Rx, typeof(Stealth520Rx) },
				{ CommonDeviceAdapterIds.Gto_Rx, typeof(GtoRx) },
				{ CommonDeviceAdapterIds.Gto_Tx, typeof(GtoTx) },
				{ CommonDeviceAdapterIds.Jaguar_Rx, typeof(JaguarRx) },
				{ CommonDeviceAdapterIds.Jaguar_Tx, typeof(JaguarTx) },
				{ CommonDeviceAdapterIds.ViperX, typeof(ViperX) },
				{ CommonDeviceAdapterIds.ViperXPC, typeof(ViperXPC) },
				{ CommonDeviceAdapterIds.ViperP, typeof(ViperP) },
				{ CommonDeviceAdapterIds.LongBowTx, typeof(LongBowTx) },
				{ CommonDeviceAdapterIds.LongBowRx, typeof(LongBowRx) },
				{ CommonDeviceAdapterIds.CA300Rx, typeof(CA300Rx) },
				{ CommonDeviceAdapterIds.CA300Tx, typeof(CA300Tx) },
				{ CommonDeviceAdapterIds.Dagger, typeof(Dagger) },
				{ CommonDeviceAdapterIds.S600Xv2, typeof(S600Xv2) },
				{ CommonDeviceAdapterIds.S700Xv2, typeof(S700Xv2) },
				{ CommonDeviceAdapterIds.ReS600Xv2, typeof(ReS600Xv2) },
				{ CommonDeviceAdapterIds.ReS600Pv2_Rx, typeof(ReS600Pv2Rx) },
				{ CommonDeviceAdapterIds.S6PMinus_Rx, typeof(S6PMinusRx) },
				{ CommonDeviceAdapterIds.S6PMinus_Tx, typeof(S6PMinusTx) },
				{ CommonDeviceAdapterIds.S6PPlusRx, typeof(S6PPlusRx) },
				{ CommonDeviceAdapterIds.S6PPlusTx_PS, typeof(S6PPlusTx_PS) },
				{ CommonDeviceAdapterIds.S6PPlusTx_HID, typeof(S6PPlusTx_HID) },
				{ CommonDeviceAdapterIds.S700Pv2_Tx, typeof(S700Pv2Tx) },
				{ CommonDeviceAdapterIds.S700Pv2_Rx, typeof(S700Pv2Rx) },
				{ CommonDeviceAdapterIds.S700Bootloader, typeof(S700Bootloader) },
				{ CommonDeviceAdapterIds.S600Pv2_Rx, typeof(S600Pv2Rx) },
				{ CommonDeviceAdapterIds.S600Pv2_Tx, typeof(S600Pv2Tx) },
				{ CommonDeviceAdapterIds.S600DDPv2_Rx, typeof(S600DDPv2Rx) },
				{ CommonDeviceAdapterIds.S600GPv2_Tx, typeof(S600GPv2Tx) },
				{ CommonDeviceAdapterIds.S700GPv2_Tx, typeof(S700GPv2_Tx) },
				{ CommonDeviceAdapterIds.Quick7P_Rx, typeof(Quick7PRx) },
				{ CommonDeviceAdapterIds.Quick7X, typeof(Quick7X) },
				{ CommonDeviceAdapterIds.Quick7MXPRx, typeof(Quick7MXPRx) },
				{ CommonDeviceAdapterIds.Quick7MXPWorksBlue, typeof(Quick7MXPWorksBlue) },
				{ CommonDeviceAdapterIds.Quick7MXPWorks, typeof(Quick7MXPWorks) },
				{ CommonDeviceAdapterIds.Quick7MXPTx, typeof(Quick7MXPTx) },
				{ CommonDeviceAdapterIds.Quick7MXPTx_GIP, typeof(Quick7MXPTx_GIP) },
				{ CommonDeviceAdapterIds.Quick7MPPTx_PS, typeof(Quick7MPPTx_PS) },
				{ CommonDeviceAdapterIds.Quick7MPPRx, typeof(Quick7MPPRx) },
				{ CommonDeviceAdapterIds.Quick7MXPRx_Blue, typeof(Quick7MXPRx_Blue) },
				{ CommonDeviceAdapterIds.Quick7MXPTx_Blue_GIP, typeof(Quick7MXPTx_Blue_GIP) },
				{ CommonDeviceAdapterIds.Quick7MXPTx_Blue_HID, typeof(Quick7MXPTx_Blue_HID) },
				{ CommonDeviceAdapterIds.S600DDXv2, typeof(S600DDXv2) },
				{ CommonDeviceAdapterIds.S6XPlusRx, typeof(S6XPlusRx) },
				{ CommonDeviceAdapterIds.S6XPlusTx, typeof(S6XPlusTx) },
				{ CommonDeviceAdapterIds.S6XPlusTx_GIP, typeof(S6XPlusTx_GIP) },
				{ CommonDeviceAdapterIds.S6XMinusTx_HID, typeof(S6XMinusTx_HID) },
				{ CommonDeviceAdapterIds.S6XMinusTx_GIP, typeof(S6XMinusTx_GIP) },
				{ CommonDeviceAdapterIds.S6XMinusRx, typeof(S6XMinusRx) },
				{ CommonDeviceAdapterIds.S6XMinusRx_White, typeof(S6XMinusRx_White) },
				{ CommonDeviceAdapterIds.S6XMinusTx_White_GIP, typeof(S6XMinusTx_White_GIP) },
				{ CommonDeviceAdapterIds.S6XMinusTx_White_HID, typeof(S6XMinusTx_White_HID) },
				{ CommonDeviceAdapterIds.S6XPlusRx_Teal, typeof(S6XPlusRx_Teal) },
				{ CommonDeviceAdapterIds.S6XPlusRx_Peach, typeof(S6XPlusRx_Peach) },
				{ CommonDeviceAdapterIds.S6XPlusTx_Teal_GIP, typeof(S6XPlusTx_Teal_GIP) },
				{ CommonDeviceAdapterIds.S6XPlusTx_Teal_USB, typeof(S6XPlusTx_Teal_USB) },
				{ CommonDeviceAdapterIds.S6XPlusTx_Peach_GIP, typeof(S6XPlusTx_Peach_GIP) },
				{ CommonDeviceAdapterIds.S6XPlusTx_Peach_USB, typeof(S6XPlusTx_Peach_USB) },
				{ CommonDeviceAdapterIds.S6XPlusRx_Camo, typeof(S6XPlusRx_Camo) },
				{ CommonDeviceAdapterIds.S6XPlusTx_Camo_GIP, typeof(S6XPlusTx_Camo_GIP) },
				{ CommonDeviceAdapterIds.S6XPlusTx_Camo_HID, typeof(S6XPlusTx_Camo_HID) },
				{ CommonDeviceAdapterIds.S6XPlusRx_Red, typeof(S6XPlusRx_Red) },
				{ CommonDeviceAdapterIds.S6XPlusTx_Red_GIP, typeof(S6XPlusTx_Red_GIP) },
				{ CommonDeviceAdapterIds.S6XPlusTx_Red_HID, typeof(S6XPlusTx_Red_HID) },
				{ CommonDeviceAdapterIds.PerformanceRx, typeof(PerformanceRx) },
				{ CommonDeviceAdapterIds.PerformanceTx, typeof(PerformanceTx) },
				{ CommonDeviceAdapterIds.FlagshipRx, typeof(FlagshipRx) },
				{ CommonDeviceAdapterIds.FlagshipTx, typeof(FlagshipTx) },
				{ CommonDeviceAdapterIds.TinyFlash, typeof(PerformanceRx) },
				{ CommonDeviceAdapterIds.HaloPRx, typeof(HaloPRx) },
				{ CommonDeviceAdapterIds.HaloPTx, typeof(HaloPTx) },
				{ CommonDeviceAdapterIds.HaloXRx, typeof(HaloXRx) },
				{ CommonDeviceAdapterIds.HaloXTx, typeof(HaloXTx) },
				{ CommonDeviceAdapterIds.EvvezoTorch, typeof(EvvezoTorch) },
				{ CommonDeviceAdapterIds.Quick7MPPTx, typeof(QUICK7MPP_Tx) },

			};
		/// <summary>
		/// USB product ids rejected before any adapter lookup, even if an adapter would match them.
		/// </summary>
		private static readonly HashSet<int> oExplicitlyNotSupportedList = new HashSet<int>() {
			544,
			560,
			563,
			564,
			565,
			561,
			562,
			576,
			577,
			578,
			579,
			580,
			592,
			593,
			594,
			595,
			596,
			768,
			646,
			663,
			640,
			645,
			647,
			656,
			657,
			658,
			659,
			660,
			661,
			662,
			664,
			665,
			6535,
			60,
			6536,
			61,
			6537,
			62,
			6546,
			6488,
			6545,
			6487,
			6534,
			8210,
			8489,
			8490
		};

		/// <summary>
		/// Creates the adapter.
		/// </summary>
		/// <param name="adapterId">The adapter id.</param>
		/// <param name="generateBootloader">if set to <c>true</c> [generate bootloader].</param>
		public static ICommonDeviceAdapter CreateAdapter(CommonDeviceAdapterIds adapterId, bool generateBootloader) {
			// Returns null when the id has no entry in oFactoryMap.
			ICommonDeviceAdapter adapter = null;
			Type adapterType = null;
			if (oFactoryMap.TryGetValue(adapterId, out adapterType)) {
				// Each call builds a fresh adapter through its parameterless constructor.
				// IsBootloader and AdapterId are set only after construction, so a constructor
				// cannot depend on them.
				adapter = (ICommonDeviceAdapter)Activator.CreateInstance(adapterType);
				adapter.IsBootloader = generateBootloader;
				adapter.AdapterId = adapterId;
			}
			return adapter;
		}

		/// <summary>
		/// Looks up product ids only. The vendor id is not considered.
		/// </summary>
		public static bool IsDeviceExplicitlyNotSupported(int usbProductId) {
			return oExplicitlyNotSupportedList.Contains(usbProductId);
		}
	}

	/// <summary>
	/// Location of one preset in device memory. A new item starts writable at address 0.
	/// </summary>
	public class CommonDeviceAssetItem {
		/// <summary>
		/// Gets the start address in memory.
		/// </summary>
		public UInt16 StartAddress { get; internal set; }
		/// <summary>
		/// Gets a value indicating whether this instance is read only.
		/// </summary>
		public Boolean IsReadOnly { get; internal set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="CommonDeviceAssetItem"/> class.
		/// </summary>
		public CommonDeviceAssetItem() {
			this.IsReadOnly = false;
			this.StartAddress = 0;
		}
	}

	/// <summary>
	/// Describes how the presets of one kind are laid out. Each preset spans MetaAddressOffset plus
	/// MetaDataLength bytes, and its name sits at the metadata offset.
	/// </summary>
	public class CommonDeviceAssetGroup {
		/// <summary>
		/// Gets the type of the asset.
		/// </summary>
		public DeviceAssetType AssetType { get; internal set; }
		/// <summary>
		/// Gets or sets the offset to the start of metadata
		/// </summary>
		public UInt16 MetaAddressOffset { get; set; }
		/// <summary>
		/// Gets or sets the length of the metadata segment
		/// </summary>
		public UInt16 MetaDataLength { get; set; }
		/// <summary>
		/// The total number of bytes used to store the preset on the device
		/// </summary>
		public int TotalPresetLength { get { return this.MetaAddressOffset + this.MetaDataLength; } }
		/// <summary>
		/// Gets the type of the preset.
		/// </summary>
		public PresetAssetType PresetType { get; internal set; }
		/// <summary>
		/// Gets all presets in the group.
		/// </summary>
		public IEnumerable<CommonDeviceAssetItem> Presets { get; internal set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="CommonDeviceAssetGroup"/> class.
		/// </summary>
		public CommonDeviceAssetGroup() {
			// The defaults give a 256-byte preset whose metadata starts at offset 0. Setting
			// MetaAddressOffset to 0x200 makes TotalPresetLength 512 + 256 = 768.
			this.MetaAddressOffset = 0;
			this.MetaDataLength = 256;
			this.AssetType = DeviceAssetType.Preset;
			this.PresetType = PresetAssetType.Unknown;
			this.Presets = new CommonDeviceAssetItem[0];
		}
	}

	/// <summary>
	/// Bridges the underlying DeviceManager and this library. DefaultManager stays null until
	/// InitDefaultManager has run.
	/// </summary>
	public class CommonDeviceManager {
		/// <summary>
		/// Guards both creating and clearing the singleton, together with the event wiring to
		/// DeviceManager.
		/// </summary>
		private static readonly Object oSyncLock = new object();
		public static CommonDeviceManager DefaultManager {
			get { return oSingleton; }
		}
		private static CommonDeviceManager oSingleton;

		/// <summary>
		/// The singleton is created only once. Every call still adds the handler and sets the
		/// device factory, so the underlying manager builds CommonDevices from then on.
		/// </summary>
		public static void InitDefaultManager() {
			lock (oSyncLock) {
				if (oSingleton == null)
					oSingleton = new CommonDeviceManager();
				DeviceManager.DefaultManager.DeviceConnectionChanged += oSingleton.CommonDeviceChangedEventHandler;
				DeviceManager.DefaultManager.DeviceFactory = CreateDevice;
			}
		}

		/// <summary>
		/// Discovery: the device manager calls this for each plugged USB device. The first adapter with the
		/// device's vendor id and application (or bootloader) product id gives the CommonDevice; null means the
		/// device is none of ours or its product id is listed as not supported.
		/// </summary>
		private static Device CreateDevice(int vendorId, int productId, bool isBootloader) {
			// Excluded product ids are rejected before any adapter objects are created.
			if (CommonDeviceAdapterFactory.IsDeviceExplicitlyNotSupported(productId)) return null;
			// Adapters are tried in enum order, and one adapter object is created per id until a
			// match is found. The first match wins, so ids that share vendor and product ids
			// resolve to the lower enum value.
			foreach (CommonDeviceAdapterIds adapterId in Enum.GetValues(typeof(CommonDeviceAdapterIds))) {
				ICommonDeviceAdapter adapter = CommonDeviceAdapterFactory.CreateAdapter(adapterId, isBootloader);
				if (adapter != null && adapter.VendorId == vendorId && (isBootloader ? adapter.BootloaderId : adapter.ApplicationId) == productId) {
					return new CommonDevice(adapter);
				}
			}
			return null;
		}

		public static void DisposeDefaultManager() {
			lock (oSyncLock) {
				// Detaches from DeviceManager and clears the singleton. The device factory set
				// during initialisation is left in place.
				DeviceManager.DefaultManager.DeviceConnectionChanged -= oSingleton.CommonDeviceChangedEventHandler;
				oSingleton = null;
			}
		}

		public event DeviceChangedEventHandler CommonDeviceConnectionChanged;

		/// <summary>
		/// Runs for every connection change from DeviceManager and re-raises it as
		/// CommonDeviceConnectionChanged. The high-flash read happens first, so subscribers already
		/// see ApplicationIdInHighFlash on the device.
		/// </summary>
		private void CommonDeviceChangedEventHandler(object sender, DeviceChangedEventArgs args) {
			CommonDevice commonDevice = args.Device as CommonDevice;
			// The read happens only for newly attached AVR bootloaders whose application is not
			// currently being reset by ResetDeviceProcess.
			if (commonDevice != null && commonDevice.PropertyContainer.IsBootloader && commonDevice.PropertyContainer.McuType == McuType.AVR && !Common.Workflow.Nodes.ResetDeviceProcess.IsDeviceBeingReset(commonDevice.PropertyContainer.ApplicationId) && args.Action ==  DeviceChangedAction.Attached) {
				commonDevice.PropertyContainer.ApplicationIdInHighFlash = ReadAVRBootloaderHighFlash(commonDevice);
			}
			// The handler is copied to a local before the null check, so an unsubscribe between
			// the check and the call cannot null it.
			DeviceChangedEventHandler handler = CommonDeviceConnectionChanged;
			if (handler != null) {
				handler(sender, args);
			}
		}

		/// <summary>
		/// Runs the AVR bootloader sequence in order: chip id handshake, flash setup, block-read
		/// setup for the last flash sector, then one read. Any write failure, missing reply or
		/// unexpected value returns 0, and success returns the product id stored there.
		/// </summary>
		private int ReadAVRBootloaderHighFlash(CommonDevice device) {
			byte[] getChipIDCommand = DiagHelper.bootloaderAvrGetChipID();
			byte chipType = 0;

			if (!device.WriteBytes(getChipIDCommand)) {
				return 0;
			}

			//handshake response. If !ERR response we're in flash set up mode
			byte[] resp = device.ReadBytes(0);
			if (resp == null) {
				return 0;
			}

			// The handshake reply signals an error with 1 in byte 1. In that case the flash is not
			// read.
			if (resp[1] == 1) {
				return 0;
			}

			// Byte 11 of the handshake reply is the chip type. Only 12 and 13 continue, and the
			// type selects the setup and read commands that follow.
			chipType = resp[11];
			if (12 != chipType && 13 != chipType) {
				return 0;
			}

			List<byte[]> setupCommands = DiagHelper.bootloaderAvrFlashSetupCommands(chipType);

			foreach (byte[] setupCmd in setupCommands) {
				if (!device.WriteBytes(setupCmd)) {
					return 0;
				}
			}

			uint address;
			// Transmitters and receivers keep their stored ids in different last-sector addresses.
			if (device.PropertyContainer.DeviceClass == CommonDeviceClass.Transmitter) {
				address = AvrApiDeviceAdapter.AVR_TX_FLASH_LAST_SECTOR_ADDRESS;
			}
			else {
				address = AvrApiDeviceAdapter.AVR_RX_FLASH_LAST_SECTOR_ADDRESS;
			}

			List<byte[]> blockReadCommandList = DiagHelper.bootloaderAvrFlashReadBlockSetup(address, chipType);

			foreach (byte[] blockReadCommand in blockReadCommandList) {

				if (!device.WriteBytes(blockReadCommand)) {
					return 0;
				}
			}

			byte[] readCommand = DiagHelper.bootloaderAvrReadFlashCommand(0x0, chipType);
			if (!device.WriteBytes(readCommand)) {
				return 0;
			}
			// Waits 2 ms before reading the flash reply.
			Thread.Sleep(2);
			resp = device.ReadBytes(0);
			if (resp == null) {
				return 0;
			}

			byte[] vidPidInHighFlashBytes = new byte[16]; //we dont have to read all 512 bytes we only care about the first four bytes of the chip
			for (int i = 0; i < 16; i++) {
				// Flash data starts at byte 11 of the reply.
				vidPidInHighFlashBytes[i] = resp[11 + i];
			}

			//ApplicationId in High flash
			uint vid = 0;
			uint pid = 0;
			
			// Each id is little-endian: bytes 0x34 and 0x12 give 0x1234. If either byte is 0xFF,
			// that id stays 0.
			if (0xFF != vidPidInHighFlashBytes[0] && 0xFF != vidPidInHighFlashBytes[1]) {
                vid = vidPidInHighFlashBytes[0] + ((uint)vidPidInHighFlashBytes[1] << 8);
			}
			if (0xFF != vidPidInHighFlashBytes[2] && 0xFF != vidPidInHighFlashBytes[3]) {
                pid = vidPidInHighFlashBytes[2] + ((uint)vidPidInHighFlashBytes[3] << 8);
			}

			// Only a product id stored alongside this library's VENDOR_ID is returned.
			if (ApiDeviceAdapter.VENDOR_ID == vid) {
				return (int)pid;
			}
			return 0;
		}
	}

	/// <summary>
	/// Describes one flash sector: its start address, content length, erase time and tags.
	/// </summary>
	public class CommonDeviceSector {
		public UInt32 StartAddress { get; set; }
		public UInt32 ContentLength { get; set; }
		public int EraseTimeInMillis { get; set; }
		public String GroupTag { get; set; }
		public String IndividualTag { get; set; }

		public CommonDeviceSector() {

		}
	}
}
