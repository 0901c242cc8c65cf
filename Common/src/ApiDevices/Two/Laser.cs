/*
 * Describes the Laser headset to the second-generation adapter base. The constructor sets its ids,
 * controller and USB kinds, capability flags, an erase delay and a button map, and
 * DefaultManifestName returns its settings manifest. Because there is no OnGenerateOriginalAssets
 * override here, the inherited one applies.
 */
namespace Common.ApiDevices.Two
{
    using Common.ApiDevices;
    using System.Linq;

    /// <summary>
    /// Laser Adapter.  Derives from GenTwoAdapter.
    /// </summary>
    public class Laser : GenTwoAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Laser"/> class.
        /// </summary>
        public Laser()
        {
            this.applicationId = 8546;
            this.bootloaderId = 8545;
            this.mcuType = Common.McuType.PIC32;
            this.usbType = USBType.HID;
            this.productString = "Laser";
            this.releaseDeviceNameString = "Laser";
            this.deviceClass = CommonDeviceClass.Headset;
            // EEPROM is declared present while the defaults check is switched off, whereas PMDT
            // sets both to true.
            this.hasEEProm = true;
            this.hasDeviceDefaultsCheck = false;
            // 5000 ms, or five seconds, for the MCU flash erase.
            this.eraseMcuFlashDelayMs = 5000;
            this.buttonImageName = "Laser.png";
            // Seven hotspots, one for each of bits 1 through 7 under the same first argument 0x02.
            // They sit on Laser.png as x, y, width and height between 0 and 1, and each is 0.1
            // wide and 0.05 high.
            this.buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_1, new System.Windows.Rect(0.4, 0.3, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_2, new System.Windows.Rect(0.2, 0.5, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_3, new System.Windows.Rect(0.6, 0.5, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_4, new System.Windows.Rect(0.01, 0.3, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_5, new System.Windows.Rect(0.8, 0.15, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_6, new System.Windows.Rect(0.4, 0.95, 0.1, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_7, new System.Windows.Rect(0.6, 0.02, 0.1, 0.05))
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
                return "LASERproductionsettings.manifest";
            }
        }

        #endregion
    }
}
