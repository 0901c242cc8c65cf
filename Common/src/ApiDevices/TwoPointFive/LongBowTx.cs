/*
 * Transmitter counterpart of LongBowRx: it lists 8578 as grouped, LongBowRx lists this entry's
 * 8576, and it declares no buttons.
 */
using System;

namespace Common.ApiDevices.TwoPointFive
{
    public class LongBowTx : GenTwoPointFiveAdapter
    {
        public LongBowTx()
            : base()
        {

            applicationId = 8576;
            bootloaderId = 8575;
            mcuType = Common.McuType.PIC32;
            usbType = USBType.HID;
            productString = "LongBowTx";
            releaseDeviceNameString = "LongBow Transmitter";
            deviceClass = CommonDeviceClass.Transmitter;
            lgColor = LogoColor.Red;
            hasEEProm = false;
            hasBluetooth = false;
            isWirelessConnecAvailable = true;
            estimatedBootTimeMillis = 2000;

            // mi is set to MI_00 here, matching S700GPv2_Tx and S700Pv2Tx, while LongBowRx leaves
            // it unassigned.
            mi = "MI_00";
            hasDeviceDefaultsCheck = true;
            eraseMcuFlashDelayMs = 5000;

            requireNewAppVersion = true;
            groupedDeviceIds = new Int32[] { 8578 };
            buttonImageName = "LongbowTx.png";

            // An empty array rather than null, so code iterating the buttons sees zero entries.
            buttons = new CommonDeviceButton[]{};
        }
        public override string DefaultManifestName { get { return @"LONGBOW_TXproductionsettings.manifest"; } }
    }
}
