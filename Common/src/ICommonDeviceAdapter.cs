/*
 * Describes one device model to the rest of the program: its MCU and USB transport, vendor,
 * application and bootloader ids, EEPROM layout and patches, flash sectors, assets, buttons and
 * feature flags. Most members are read-only. A few, such as RequirePowerUp, RealDeviceId,
 * DisplayName, IsBootloader and AdapterId, can be set after construction. SetPublicAssetsByVersion
 * and FinalizeInitialization are the only methods.
 */
using System;
using System.Collections.Generic;
using static Common.DiagHelper;
using System.Linq;
using Common.ApiDevices;
using Common.DTO;

namespace Common
{
	//Could be a base implementation
	public interface ICommonDeviceAdapter
	{
		#region ReadOnly Properties

		McuType McuType { get; }

		USBType UsbType { get; }

		InvalidPortType InvalidPortType { get; }

		string MI { get; }

		bool RequireNewAppVersion { get; }

		bool UnsupportDevice { get; }

		bool RequirePowerUp { get; set; }

		int ApplicationId { get; }

		int BootloaderId { get; }

		int VendorId { get; }

		int RealDeviceId { get; set; }

		int ApplicationIdInHighFlash { get; set; }
		bool RunsChecksumAfterFlash { get; }
		int EstimatedBootTimeMillis { get; }

        /// <summary>
        /// This is a byte, so it is at most 255, while EEPromTotalLength is an int.
        /// </summary>
        byte EEPromDataSize { get; }

        int EEPromTotalLength { get; }

        /// <summary>
        /// Each patch is an IApiEEPromPatchAdapter, whose StartingVersion comes from
        /// IApiPatchAdapter.
        /// </summary>
        IEnumerable<IApiEEPromPatchAdapter> EEPromPatches { get; }
        
        string ProductString { get; }
		
		string DefaultManifestName { get; }

		CommonDeviceClass DeviceClass { get;}

        LogoColor LgColor { get; }
        
		bool HasVoicePrompts { get; }

        bool HasBluetooth { get; }

        bool HasBluetoothEepromUpdate { get; }

        bool HasBluetoothFlashUpdate { get; }

        bool IsWirelessConnecAvailable { get; }

        /// <summary>
        /// Does the device support bluetooth.cyw? This makes sense because it only applies to
        /// bluetooth devices.
        /// </summary>
        bool HasBluetoothcyw { get; }

        bool HasI2CCnxUpdate { get; }

        bool HasCNX { get; }
        bool HasLightXU { get; }
        bool HasAirroha { get; }

        bool HasNextGenVersioning { get; }

        bool HasTiny { get; }


		bool IsFirmwareUpdateAllowed { get; }

		bool IsResetAllowed { get; }

		IEnumerable<int> GroupedDeviceIds { get; }

		IEnumerable<int> InvalidPortIds { get; }

		IEnumerable<CommonDeviceAssetGroup> PublicAssets { get; }

		IEnumerable<CommonDeviceButton> Buttons { get; }

		/// <summary>
		/// Takes the same VersionInfo type that patches use for StartingVersion.
		/// </summary>
		void SetPublicAssetsByVersion(VersionInfo version);

		IEnumerable<CommonDeviceSector> ExternalFlashSectors { get; }

		IEnumerable<CommonDeviceSector> SecondFlashSectors { get; }

		EraseFlashSubCommand ExternalFlashType { get; }

		bool SignExternalFlash { get; }

		#endregion ReadOnly Properties




		//Could be a adapter implementation
		#region IsBootloader-dependent readonly

		float Api { get; }

		string DisplayName { get; set; }

		string ReleaseDeviceNameString { get; }

		#endregion IsBootloader-dependent readonly




		//Could be derived from specific adapter implementation
		#region Settable Properties

		bool IsBootloader { get; set; }

		/// <summary>
		/// Settable, so the adapter identity can be reassigned after construction.
		/// </summary>
		CommonDeviceAdapterIds AdapterId { get; set; }
		
		DiagExSrc CommandSource { get; }

		DiagExDst CommandDestination { get; }
		
		string ButtonImageName { get; }

		bool HasEEProm { get; }

		bool HasSettings { get; }

		/// <summary>
		/// This is an unsigned 32-bit value, wider than the ushort addresses that EEPROM patches
		/// work with.
		/// </summary>
		uint SettingAddress { get; }

		bool SkipsFirmwareUpdate { get; }

		bool PairAfterFirmwareUpdate { get; set; }

		bool HasDeviceDefaultsCheck { get; }

		int EraseMcuFlashDelayMs { get; }

		bool IsDeprecatedDevice { get; }

		int RecordTimeMillis { get; }

		string SampleAudioFileName { get; }
        #endregion

        /// <summary>
        /// Performs the final initialization steps.
        /// </summary>
		void FinalizeInitialization();
	}
}
