/*
 * Describes two modes of one PIC32 headset amp: ViperXPC, with application ID 8572, HID and
 * interface "MI_00", and ViperX, with 8571 and WinUsb. Both share bootloader 8570, the button map,
 * EEPROM and Bluetooth flags, and the timings. Each lists the other's application ID in
 * invalidPortIds with InvalidPortType.WrongModeUpdateHelp.
 */
using System.Windows;

namespace Common.ApiDevices.TwoPointFive
{
    public class ViperXPC : GenTwoPointFiveAdapter
	{
		public ViperXPC()
        {
            applicationId = 8572;
			bootloaderId = 8570;
            mcuType = McuType.PIC32;
            usbType = USBType.HID;
            
			productString = "ViperXPC";
            releaseDeviceNameString = "ViperXPC - Elite Super Amp for PC";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Green;
            hasEEProm = true;
            hasBluetooth = true;
            
            // The 2000 ms boot estimate is twice the AVR base default.
            estimatedBootTimeMillis = 2000;
            mi = "MI_00";
            hasDeviceDefaultsCheck = true;

            // 5000 ms delay is given for erasing the MCU flash.
            eraseMcuFlashDelayMs = 5000;
            buttonImageName = "ViperX8571.png";
            // Marks 8571, the ViperX application ID, as an invalid port for this adapter.
            invalidPortIds = new int[] { 8571 };
            invalidPortType = InvalidPortType.WrongModeUpdateHelp;
            // Five buttons, all at index 2 with bit locations 1 to 5; each Rect is x, y, width and
            // height.
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_1, new Rect(0.78, 0.7, 0.1, 0.05)),//BAS_B1
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_2, new Rect(0.55, 0.15, 0.1, 0.05)),//BAS_B2
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_3, new Rect(0.35, 0.15, 0.1, 0.05)),//BAS_B3
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_4, new Rect(0.4, 0.87, 0.1, 0.05)),//MIC_B1
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_5, new Rect(0.55, 0.87, 0.1, 0.05))//MIC_B2
            };
        }

        public override string DefaultManifestName { get { return "VIPERXproductionsettings.manifest"; } }
    }


    public class ViperX : GenTwoPointFiveAdapter
	{
		public ViperX()
        {
            applicationId = 8571;
			bootloaderId = 8570;
            mcuType = McuType.PIC32;
            // WinUsb instead of HID, and no mi value, are the transport differences from ViperXPC.
            usbType = USBType.WinUsb;
            
            productString = "ViperX";
            releaseDeviceNameString = "ViperX - Elite Super Amp for XBox";
            deviceClass = CommonDeviceClass.Headset;
            lgColor = LogoColor.Green;
            hasEEProm = true;
            hasBluetooth = true;
            
            estimatedBootTimeMillis = 2000;
            hasDeviceDefaultsCheck = true;

            eraseMcuFlashDelayMs = 5000;
            buttonImageName = "ViperX8571.png";
            // Mirrors ViperXPC: 8572 is listed as invalid for this adapter.
            invalidPortIds = new int[] { 8572 };
            invalidPortType = InvalidPortType.WrongModeUpdateHelp;
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_1, new Rect(0.78, 0.7, 0.1, 0.05)),//BAS_B1
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_2, new Rect(0.55, 0.15, 0.1, 0.05)),//BAS_B2
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_3, new Rect(0.35, 0.15, 0.1, 0.05)),//BAS_B3
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_4, new Rect(0.4, 0.87, 0.1, 0.05)),//MIC_B1
                new CommonDeviceButton(2, CommonButtonBitLocation.Bit_5, new Rect(0.55, 0.87, 0.1, 0.05))//MIC_B2
            };
        }

        public override string DefaultManifestName { get { return "VIPERXproductionsettings.manifest"; } }
    }
}
