namespace Common.ApiDevices.Two
{
    using Common.ApiDevices;

    /// <summary>
    /// HHI1000 Class
    /// </summary>
    public class Hypersound1000 : GenTwoAdapter
    {
        /// <summary>
        /// The EEPROM address profile count
        /// </summary>
        public const byte EEPROM_ADDRESS_PROFILE_COUNT = 0x4A;

        /// <summary>
        /// The EEPROM address selected profile
        /// </summary>
        public const byte EEPROM_ADDRESS_SELECTED_PROFILE = 0x54;

        /// <summary>
        /// The EEPROM address tin lockout
        /// </summary>
        public const byte EEPROM_ADDRESS_TIN_LOCKOUT = 0x5C;

        /// <summary>
        /// The personal channel 1
        /// </summary>
        public const byte PERSONAL_CHANNEL_1 = 0x08;

        /// <summary>
        /// Command to retrieve device serial number
        /// </summary>
        public const byte COMMAND_READ_SERIAL = 0x53;

        /// <summary>
        /// The channel length
        /// </summary>
        public const int CHANNEL_LENGTH = 744;

        /// <summary>
        /// The channel buffer
        /// </summary>
        public const int CHANNEL_BUFFER = 536;

        /// <summary>
        /// The profile1 group tag
        /// </summary>
        public const string PROFILE1_GROUP_TAG = "P1";

        /// <summary>
        /// The profile2 group tag
        /// </summary>
        public const string PROFILE2_GROUP_TAG = "P2";

        /// <summary>
        /// The profile3 group tag
        /// </summary>
        public const string PROFILE3_GROUP_TAG = "TIN";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Hypersound1000"/> class.
        /// </summary>
        public Hypersound1000()
        {
            // 8521 and 8520 are the decimal forms of the USB product ids 0x2149 and 0x2148. The
            // application id is one above the bootloader id, as in most adapters here.
            this.applicationId = 8521;
            this.bootloaderId = 8520;
            this.mcuType = Common.McuType.PIC32;
            this.usbType = USBType.HID;
            this.productString = "Hypersound HHI1000";
            this.releaseDeviceNameString = "Hypersound HHI1000";
            this.deviceClass = CommonDeviceClass.Amplifier;
            this.signExternalFlash = true;
            this.runsChecksumAfterFlash = false;
            this.estimatedBootTimeMillis = 2000;
            // Each sector begins at a 64 KB boundary, which matches Sector64k below. For example,
            // 327680 is 5 × 65536 and 458752 is 7 × 65536, so the three profile sectors sit 64 KB
            // apart.
            this.externalFlashSectors = new CommonDeviceSector[5] { 
                new CommonDeviceSector() { 
                    // The first two sectors have no content length or group tag, so they are not
                    // tied to a profile. The second one starts at 131072, which is 2 × 65536.
                    StartAddress = 0, 
                    EraseTimeInMillis = 1500
                },
                new CommonDeviceSector() { 
                    StartAddress = 131072, 
                    EraseTimeInMillis = 2250
                },
                new CommonDeviceSector() { 
                    StartAddress = 327680, 
                    EraseTimeInMillis = 750,
                    ContentLength = 2024,
                    GroupTag = PROFILE1_GROUP_TAG
                },
                new CommonDeviceSector() { 
                    StartAddress = 393216, 
                    EraseTimeInMillis = 750,
                    ContentLength = 2024,
                    GroupTag = PROFILE2_GROUP_TAG
                },
                new CommonDeviceSector() { 
                    StartAddress = 458752, 
                    EraseTimeInMillis = 750,
                    ContentLength = 2024,
                    GroupTag = PROFILE3_GROUP_TAG
                }
            };
            // 0x80000 is 524288, which is 8 × 65536, directly after the last profile sector at
            // 458752. Its erase time of 60000 ms is far longer than the others.
            this.secondFlashSectors = new CommonDeviceSector[1]
            {
                new CommonDeviceSector()
                {
                    StartAddress = 0x80000,
                    EraseTimeInMillis = 60000
                }
            };
            // The sector start addresses above assume 64 KB erase units. If this type changes,
            // each StartAddress must be rechecked against the new erase size.
            this.externalFlashType = DiagHelper.EraseFlashSubCommand.Sector64k;
            // The button rectangles below are fractions of the picture's width and height, from 0
            // to 1, not pixels.
            this.buttonImageName = "HHI1000ButtonImage.png";
            // All of these buttons read byte 0x02. Bit_7 is not listed, so that bit is never drawn
            // for this model.
            this.buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(0.0200, 0.6500, 0.0300, 0.1500)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(0.1200, 0.1700, 0.0300, 0.1500)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(0.1200, 0.4000, 0.0300, 0.1500)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(0.1200, 0.6500, 0.0300, 0.1500)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(0.0700, 0.4000, 0.0300, 0.1500)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(0.1700, 0.4000, 0.0300, 0.1500)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_8, new System.Windows.Rect(0.8700, 0.5000, 0.0300, 0.1500))
            };
        }

        #region IDeviceAdapter Members

        /// <summary>
        /// Gets the default name of the manifest.
        /// </summary>
        /// <value>
        /// The default name of the manifest.
        /// </value>
        public override string DefaultManifestName
        {
            get
            {
                // The manifest name is looked up exactly as written, including its case.
                return "HHI1000productionsettings.manifest";
            }
        }
        #endregion
    }
}
