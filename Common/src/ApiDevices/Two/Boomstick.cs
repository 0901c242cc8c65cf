/*
 * Configures the Boomstick, a Gen Two amplifier, on top of defaults that run first in the base
 * constructors. It sets the application and bootloader IDs, the product and release names, the
 * device class, the EEPROM flags and the button layout.
 */
using Common.DTO;
using Common.ApiDevices.Two;
using System.Windows;

namespace Common.ApiDevices.Two
{
    public class Boomstick : GenTwoAdapter
    {
        #region Constructors
        public Boomstick():base()
        {

            applicationId = 8535;
            bootloaderId = 8534;

            mcuType = McuType.PIC18;
            usbType = USBType.HID;

            productString = "Boomstick";
            releaseDeviceNameString = "Boomstick";
            // Amplifier makes UsesTransmitterInterface return true, so FinalizeInitialization
            // picks the Base destination and UsbBase source. Because GenTwoAdapter sets Api to 2,
            // which is above 1.5, it also picks the 32-byte EEPROM data size.
            deviceClass = CommonDeviceClass.Amplifier;
            hasEEProm = true;
            hasDeviceDefaultsCheck = true;

            buttonImageName = "Boomstick.png"; // 2/16/2017

            buttons = new CommonDeviceButton[]
            {
                // Boomstick - Power button
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_1, new Rect(0.40, 0.30, 0.10, 0.05)),

                // Boomstick - Feature buttons
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_2, new Rect(0.20, 0.50, 0.10, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_3, new Rect(0.60, 0.50, 0.10, 0.05)),

                // Transmitter - Boost/On buttons
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_4, new Rect(0.01, 0.30, 0.10, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_5, new Rect(0.80, 0.15, 0.10, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_6, new Rect(0.40, 0.95, 0.10, 0.05)),
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_7, new Rect(0.60, 0.02, 0.10, 0.05))
            };
        }
        #endregion

        #region Browser and or ApiExtensions - If we add devices we need to set stuff

        /// <summary>
        /// Replaces the base name, which would otherwise be built from ApplicationId as
        /// "8535productionsettings.manifest", since no high-flash ID is set.
        /// </summary>
        public override string DefaultManifestName => "BOOMSTICKproductionsettings.manifest";


        #endregion
    }
}
