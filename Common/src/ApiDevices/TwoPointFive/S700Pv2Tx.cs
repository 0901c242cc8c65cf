/*
 * PIC32 HID transmitter and the only entry here that turns on hasSettings and gives a
 * settingAddress; it declares no buttons.
 */
using System;

namespace Common.ApiDevices.TwoPointFive
{
    public class S700Pv2Tx : GenTwoPointFiveAdapter
    {
        public S700Pv2Tx()
            : base()
        {

            applicationId = 8588;
            bootloaderId = 8587;
            mcuType = Common.McuType.PIC32;
            usbType = USBType.HID;
            productString = "S700Pv2Tx";
            releaseDeviceNameString = "S700Pv2Tx - Stealth 700 Gen 2 for Playstation";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Blue;
            hasEEProm = false;
            hasSettings = true;
            // The literal exceeds int.MaxValue (2147483647), so C# types it as uint and the field
            // must accept that type.
            settingAddress = 2634543104;
            hasBluetooth = false;
            estimatedBootTimeMillis = 2000;

            mi = "MI_00";
            // Explicitly false, while every other PIC32 entry here sets true.
            hasDeviceDefaultsCheck = false;
            eraseMcuFlashDelayMs = 15000;

            groupedDeviceIds = new Int32[] { 8590, 8609, 1318 };
            buttonImageName = "S700Pv2Tx.png";

            // Empty, not null, so iteration yields no buttons.
            buttons = new CommonDeviceButton[]{};
        }
        public override string DefaultManifestName { get { return @"S700Pv2_Txproductionsettings.manifest"; } }
    }
}
