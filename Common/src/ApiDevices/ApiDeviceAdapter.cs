using Common.ApiDevices.Two;
using Common.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Common.ApiDevices
{
    /// <summary>
    /// Base description of one device model. The constructor sets defaults, and subclasses
    /// overwrite the protected fields in their own constructors. Call FinalizeInitialization after
    /// construction: it reads the virtual DeviceClass and Api, which hold the subclass values only
    /// once the subclass constructor has finished.
    /// </summary>
    public class ApiDeviceAdapter : ICommonDeviceAdapter
    {
        public const float INIT_REQUIRED_THRESHOLD = 2.0f;
        /// <summary>
        /// These thresholds are compared as floats against Api. The base default Api is 1, and
        /// GenTwoAdapter uses 2.
        /// </summary>
        public const float LEGACY_MESSAGE_FORMATS_THRESHOLD = 1;
        public const float EEPROM_LEGACY_THRESHOLD = 1.5f;
        public const float EEPROM_INDEX_UPDATE_THRESHOLD = 1.5f;
        /// <summary>
        /// EEPromDataSize becomes 32 when Api is above EEPROM_LEGACY_THRESHOLD, and 64 otherwise.
        /// </summary>
        public const byte EEPROM_DATA_SIZE = 32;
        public const byte EEPROM_DATA_SIZE_LEGACY = 64;

        /// <summary>
        /// 0x10f5 is 4341 in decimal.
        /// </summary>
        public const int VENDOR_ID = 0x10f5; //Vendor id for all products
        public const int ROOT_WIN_USB_DEVICE_ID = 0x2137;
        public readonly static Guid WINUSB_INTERFACE_ID = Guid.Parse("58d07210-27c1-11dd-bd0b-0800200c9a66"); //WinUSB driver id
        public readonly static Guid DEFAULT_INTERFACE_ID = Guid.Empty;

        public ApiDeviceAdapter()
        {
            vendorId = VENDOR_ID;
            applicationIdInHighFlash = 0;
            mcuType = McuType.PIC18;
            usbType = USBType.HID;
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Blue;
            hasVoicePrompts = false;
            hasBluetooth = false;
            hasBluetoothEepromUpdate = false;
            hasBluetoothCYW = false;
            hasCNX = false;
            hasTiny = false;
            hasLightXU = false;
            hasAirroha = false;
            hasNextGenVersioning = false;
            isFirmwareUpdateAllowed = true;
            isResetAllowed = true;
            groupedDeviceIds = new int[] { };
            invalidPortIds = new int[] { };
            invalidPortType = InvalidPortType.WrongPort;
            eePromPatches = new IApiEEPromPatchAdapter[] { };
            // OnGenerateOriginalAssets is virtual and runs from this base constructor. A subclass
            // override therefore runs before the subclass constructor body and sees only base
            // defaults and field initializers.
            publicAssets = OnGenerateOriginalAssets();
            buttons = new CommonDeviceButton[] { };
            externalFlashSectors = new CommonDeviceSector[] { };
            externalFlashType = DiagHelper.EraseFlashSubCommand.Sector32k;
            signExternalFlash = false;
            secondFlashSectors = new CommonDeviceSector[] { };
            apiId = 1;
            estimatedBootTimeMillis = 2000;
            runsChecksumAfterFlash = false;
            recordTimeMillis = 3000;
            sampleAudioFileName = "default.mp3";
            // In bytes. 32768 is 32 KiB.
            eePromTotalLength = 32768;
            hasEEProm = true;
            hasSettings = false;
            settingAddress = 0;
            skipsFirmwareUpdate = false;
            pairAfterFirmwareUpdate = false;
            hasDeviceDefaultsCheck = false;
            eraseMcuFlashDelayMs = 300;
            requireNewAppVersion = false;
            releaseDeviceNameString = "Unknown Device";
            isDeprecatedDevice = false;
            unsupportDevice = false;
        }

        protected string releaseDeviceNameString;       //Official name used for calculator
        protected int recordTimeMillis;
        protected string sampleAudioFileName;//wav file used for recording microphone
        protected bool runsChecksumAfterFlash;
        protected bool signExternalFlash;

        protected bool hasEEProm;
        protected bool isDeprecatedDevice;
        protected bool hasSettings;                     //indicates if the device supports settings saved to the eeprom
        protected UInt32 settingAddress;                //if it has setting were are they indicated in thier eeprom?
        protected bool skipsFirmwareUpdate;             //is this a device that will update firmware through its reconnect scripts - like the mozz's for instance
        protected bool pairAfterFirmwareUpdate;         //does this device need to send a pair command to the transmitter to be usable?
        protected bool hasDeviceDefaultsCheck;          //does this device want to check for device defaults? (currently just VEVO13 but could be nice for legacy headsets)
        protected int eraseMcuFlashDelayMs;             //how long to delay after erase (for devices with problems)
        protected int eePromTotalLength;
        protected string buttonImageName;               //string used to get image in VevoManager with which to display device buttons
        protected int estimatedBootTimeMillis;          //the estimated boot time from calling get device version to an expected return


        protected DiagHelper.EraseFlashSubCommand externalFlashType;//flag to tell us which type of external flash chip this device uses when getting a firmware image layout
        protected IEnumerable<CommonDeviceSector> externalFlashSectors;//because we have different external flash sector sizes


        protected IEnumerable<CommonDeviceSector> secondFlashSectors;//because GTX devices dont have enough memory for primary regions - we have secondary flash space


        IEnumerable<CommonDeviceAssetGroup> publicAssets; //NOT PROTECTED (internal use only) assets that we edit in public
        /// <summary>
        /// Picks the patch with the highest StartingVersion that is at or below the given version.
        /// The original assets are rebuilt on every call and the patch is applied to that fresh
        /// copy, so patches never stack across calls. With no patches, or none old enough, the
        /// original assets are used.
        /// </summary>
        public void SetPublicAssetsByVersion(VersionInfo version)
        {
            var patches = EEPromPatches;
            IApiEEPromPatchAdapter patch = null;
            if (patches != null && patches.Count() > 0)
            {
                    patch = patches.Where(p => p.StartingVersion <= version).OrderByDescending(p => p.StartingVersion).FirstOrDefault();
            
            }
            if (patch == null)
            {
                publicAssets = OnGenerateOriginalAssets();
            }
            else
            {
                publicAssets = patch.OnGenerateModifiedAssetGroup(OnGenerateOriginalAssets());
            }
        }
        protected virtual IEnumerable<CommonDeviceAssetGroup> OnGenerateOriginalAssets()
        {
            return new CommonDeviceAssetGroup[] { };
        }

        /// <summary>
        /// The int is concatenated in decimal, so ApplicationId 8535 gives
        /// "8535productionsettings.manifest".
        /// </summary>
        public virtual string DefaultManifestName { get { return ApplicationId + "productionsettings.manifest"; } }
        protected IEnumerable<CommonDeviceButton> buttons;                  //This is for any Vevo UI - maybe it should not be of this type

        protected McuType mcuType;                                          //MCU type
        protected USBType usbType;                                          //USB type

        protected string mi;                                                //Microcontroller interface if greater than 1



        protected bool requirePowerUp;                                      //Used to set heartbeat, some devices need a power up message
        protected bool requireNewAppVersion;                                //Bit mask for devices that need new app version


        protected bool unsupportDevice;                                     //Disable a device in the PID list for certain devices still in dev/testing

        public virtual bool IsBootloader { get; set; }
        public CommonDeviceAdapterIds AdapterId { set; get; }

        protected int applicationId;                                        //Product PID
        protected int realDeviceId;                                         //Real device ID, 
        protected int bootloaderId;                                         //Bootloader PID, if the bootloader mode is used
        protected int vendorId;                                             //VID, should be 0x10F5
        protected int applicationIdInHighFlash;                                  //The PID of the alternate main firmware in HighFlash
                                                                            //This is set to zero if the PID is the same as the main firmware
        protected string productString;                                     //USB Product string
        protected LogoColor lgColor;                                        //LED color for the headset logo
        protected CommonDeviceClass deviceClass;                            //Device Class to select the right UI

        protected bool hasI2CCnxUpdate;                                     //Used to flag if the device can update the CNX with the I2C port

        protected bool hasVoicePrompts;                                     //Used to flag if the device has the CNX Voice prompt feature

        protected bool hasBluetooth;                                        //Used to flag if the device has a Bluetooth module
        protected bool hasBluetoothEepromUpdate;                            //Used to flag if the device can update EEPROM of a module
        protected bool hasBluetoothCYW; //bluetooth for beifong/esp shore
        protected bool hasBluetoothFlashUpdate;                             //Used to flag if the device can update the flash of its Bluetooth module
        protected bool isWirelessConnecAvailable;                           //Used to flag if the device connects to its partner wirelessly


        protected bool hasCNX;                                              //Used to flag if the device has the Wolfson CNX audio codec

        protected bool hasLightXU;                                          //Used to flag if this console has LightXU
        protected bool hasAirroha;                                          //Used to flag if this console should use the Gardavex branch of the developer (bluetooth enabled)
        protected bool hasNextGenVersioning;                                //Used to flag if the console uses the "Next Gen" method of signing the application  rather than checking a map. (Pre-requisite for FW5)
        protected bool hasTiny;                                             //used to flag if the device is the new "tiny" consoles


        protected bool isFirmwareUpdateAllowed;                             //Atrian and other products may have devices we don't want to be able to update in the field
        protected bool isResetAllowed;                                      //Fugaku DFU... this is a hack, but we need to now for the Wolfson reset issue

        protected IEnumerable<int> groupedDeviceIds;                        //Indincates if the device is part of a PID group ex. 1540-> TFX_WIN, TFX_XB1

        protected IEnumerable<int> invalidPortIds;
        protected InvalidPortType invalidPortType;

        protected IEnumerable<IApiEEPromPatchAdapter> eePromPatches;
        protected float apiId;



        /// <summary>
        /// Stays 0 until FinalizeInitialization runs.
        /// </summary>
        protected byte eEPromDataSize;//for non 65k EEPROMS I.E. Ramsey v2

        /// <summary>
        /// True for Transmitter, Amplifier and Microphone. Every other class uses the headset
        /// ports.
        /// </summary>
        public virtual bool UsesTransmitterInterface() { return DeviceClass == CommonDeviceClass.Transmitter || DeviceClass == CommonDeviceClass.Amplifier || DeviceClass == CommonDeviceClass.Microphone; }
        /// <summary>
        /// Set the source port of our communications bus, based on if it is a transmitter:
        ///     UsbBase if it is
        ///     Headset in most cases and Dongle for transmitter free cases
        /// </summary>
        public DiagHelper.DiagExSrc CommandSource { get { return commandSource;  } }
        protected DiagHelper.DiagExSrc commandSource;

        /// <summary>
        /// Set the destination port, its always the same opposite of the source for our non hostable messages
        /// </summary>
        public DiagHelper.DiagExDst CommandDestination { get { return commandDestination; } }
        protected DiagHelper.DiagExDst commandDestination;

        /// <summary>
        /// Based on the API we are using, set the command ports we are using:
        ///     PIC based devices use UsbBase and Headset
        ///     M5/M7 Headsets use UsbHeadset and Dongle/Headset
        /// </summary>
        public virtual void FinalizeInitialization()
        {
            // This sets both ports together; the destination is always the counterpart of the
            // source.
            if (UsesTransmitterInterface())
            {
                commandDestination = DiagHelper.DiagExDst.Base;
                commandSource = DiagHelper.DiagExSrc.UsbBase;
            }
            else
            {
                commandDestination = DiagHelper.DiagExDst.Headset;
                commandSource = DiagHelper.DiagExSrc.UsbHeadset;
            }

            // The comparison is strict, so Api exactly 1.5 still gets the legacy 64-byte size. Api
            // 1 gives 64 and Api 2 gives 32.
            if (EEPROM_LEGACY_THRESHOLD < Api)/*api>1.5*/
            {
                eEPromDataSize = EEPROM_DATA_SIZE;
            }
            else
            {
                eEPromDataSize = EEPROM_DATA_SIZE_LEGACY;
            }
        }

        public string DisplayName { get; set;}
        public virtual string ReleaseDeviceNameString => releaseDeviceNameString;//Official name used for calculator
        public virtual int RecordTimeMillis => recordTimeMillis;
        public virtual string SampleAudioFileName => sampleAudioFileName;//wav file used for recording microphone
        public virtual bool RunsChecksumAfterFlash => runsChecksumAfterFlash;
        public virtual bool SignExternalFlash => signExternalFlash;
        public virtual bool HasEEProm => hasEEProm;
        public virtual bool IsDeprecatedDevice => isDeprecatedDevice;
        public virtual bool HasSettings => hasSettings;                     //indicates if the device supports settings saved to the eeprom
        public virtual uint SettingAddress => settingAddress;                //if it has settings were are they indicated in their eeprom?
        public virtual bool SkipsFirmwareUpdate => skipsFirmwareUpdate;             //is this a device that will update firmware through its reconnect scripts - like the mozz's for instance
        /// <summary>
        /// Writable at runtime, unlike most flags here. A value set here replaces the one from the
        /// constructor.
        /// </summary>
        public virtual bool PairAfterFirmwareUpdate { set { pairAfterFirmwareUpdate = value; } get { return pairAfterFirmwareUpdate; } }         //does this device need to send a pair command to the transmitter to be usable?
        public virtual bool HasDeviceDefaultsCheck => hasDeviceDefaultsCheck;          //does this device want to check for device defaults? (currently just VEVO13 but could be nice for legacy headsets)
        public virtual int EraseMcuFlashDelayMs => eraseMcuFlashDelayMs;             //how long to delay after erase (for devices with problems)
        public virtual int EEPromTotalLength => eePromTotalLength;
        public virtual string ButtonImageName => buttonImageName;               //string used to get image in VevoManager with which to display device buttons
        public virtual int EstimatedBootTimeMillis => estimatedBootTimeMillis;          //the estimated boot time from calling get device version to an expected return
        public virtual DiagHelper.EraseFlashSubCommand ExternalFlashType => externalFlashType;//flag to tell us which type of external flash chip this device uses when getting a firmware image layout
        public virtual IEnumerable<CommonDeviceSector> ExternalFlashSectors => externalFlashSectors;//because we have different external flash sector sizes
        public virtual IEnumerable<CommonDeviceSector> SecondFlashSectors => secondFlashSectors;//because GTX devices dont have enough memory for primary regions - we have secondary flash space
        public virtual IEnumerable<CommonDeviceAssetGroup> PublicAssets => publicAssets;//assets that we edit in public
        public virtual IEnumerable<CommonDeviceButton> Buttons => buttons;                  //This is for any Vevo UI - maybe it should not be of this type
        public virtual McuType McuType => mcuType;                                          //MCU type
        public virtual USBType UsbType => usbType;                                          //USB type
        public virtual string MI => mi;                                                     //Microcontroller interface if greater than 1
        /// <summary>
        /// The constructor never assigns this, so it is false unless a subclass or caller sets it.
        /// </summary>
        public virtual bool RequirePowerUp
        {
            get { return requirePowerUp; }
            set { requirePowerUp = value; }
        }                                      //Used to set heartbeat, some devices need a power up message
        public virtual bool RequireNewAppVersion => requireNewAppVersion;                               //Bit mask for devices that need new app version
        public virtual bool UnsupportDevice => unsupportDevice;                                        //Disable a device in the PID list for certain devices still in dev/testing

        /// <summary>
        /// Product PID
        /// </summary>
        public virtual int ApplicationId =>  applicationIdInHighFlash == 0 ? applicationId : applicationIdInHighFlash;
        /// <summary>
        /// Real device ID, 
        /// </summary>
        public virtual int RealDeviceId
        {
            get { return realDeviceId; }
            set {
                    realDeviceId = value;
            }
        }
       public virtual int BootloaderId => bootloaderId;                                        //Bootloader PID, if the bootloader mode is used
        /// <summary>
        /// VID, should be 0x10F5
        /// </summary>
        public virtual int VendorId => vendorId;                                            //VID, should be 0x10F5


        /// <summary>
        /// The PID of the alternate main firmware in HighFlash
        /// </summary>
        public virtual int ApplicationIdInHighFlash
        {
            get { return applicationIdInHighFlash; }
            // Setting this back to 0 makes ApplicationId return applicationId again.
            set { applicationIdInHighFlash = value; } }
        /// <summary>
        /// USB Product string
        /// </summary>
        public virtual string ProductString => productString;                                     //USB Product string

        /// <summary>
        /// LED color for the headset logo
        /// </summary>
        public virtual LogoColor LgColor => lgColor;                                        //LED color for the headset logo

        /// <summary>
        /// Device Class to select the right UI
        /// </summary>
        public virtual CommonDeviceClass DeviceClass => deviceClass;                            //Device Class to select the right UI

        public virtual bool HasI2CCnxUpdate => hasI2CCnxUpdate;                                     //Used to flag if the device can update the CNX with the I2C port

        public virtual bool HasVoicePrompts => hasVoicePrompts;                                     //Used to flag if the device has the CNX Voice prompt feature

        public virtual bool HasBluetooth => hasBluetooth;                                        //Used to flag if the device has a Bluetooth module

        public virtual bool HasBluetoothEepromUpdate => hasBluetoothEepromUpdate;                            //Used to flag if the device can update EEPROM of a module

        public virtual bool HasBluetoothcyw => hasBluetoothCYW;

        public virtual bool HasBluetoothFlashUpdate => hasBluetoothFlashUpdate;

        public virtual bool IsWirelessConnecAvailable => isWirelessConnecAvailable;

        public virtual bool HasCNX => hasCNX;                                              //Used to flag if the device has the Wolfson CNX audio codec

        public virtual bool HasLightXU => hasLightXU;                                          //Used to flag if this console has LightXU

        public virtual bool HasAirroha => hasAirroha;                                      //Used to flag if this console should use the Gardavex branch of the developer (bluetooth enabled)

        public virtual bool HasNextGenVersioning => hasNextGenVersioning;                                //Used to flag if the console uses the "Next Gen" method of signing the application  rather than checking a map. (Pre-requisite for FW5)
        public virtual bool HasTiny => hasTiny;                                             //used to flag if the device is the new "tiny" consoles


        public virtual bool IsFirmwareUpdateAllowed => isFirmwareUpdateAllowed;                                      //Atrian and other products may have devices we don't want to be able to update in the field
        public virtual bool IsResetAllowed => isResetAllowed;                                      //Atrian and other products may have devices we don't want to be able to reset in the field
        public virtual IEnumerable<int> GroupedDeviceIds => groupedDeviceIds;                        //Indicates if the device is part of a PID group ex. 1540-> TFX_WIN, TFX_XB1

        public virtual IEnumerable<int> InvalidPortIds => invalidPortIds;

        public virtual InvalidPortType InvalidPortType => invalidPortType;
        public virtual IEnumerable<IApiEEPromPatchAdapter> EEPromPatches => eePromPatches;

        public virtual float Api => apiId;

        /// <summary>
        /// For non 64k EEPROMS I.E. Ramsey v2
        /// </summary>
        public virtual byte EEPromDataSize => eEPromDataSize;//for non 65k EEPROMS I.E. Ramsey v2

    }
}
