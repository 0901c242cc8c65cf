/*
 * Describes the i60 headset as a fixed set of values that the constructor writes into fields
 * inherited from the adapter hierarchy, after the iSeriesAdapter constructor has set apiId to 1.5.
 * Because base() runs first, every assignment here replaces whatever the base classes chose. The
 * WPF Rect type imported here places each button on the image named by buttonImageName.
 */
using System.Windows;

namespace Common.ApiDevices.OnePointFive
{
    /// <summary>
    /// Defines properties and characteristics of device i60 headset
    /// </summary>
    public class i60_Rx : iSeriesAdapter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public i60_Rx() : base()
        {
            applicationId = 8454;
            // The bootloader id is one below the application id (8453 against 8454), the same
            // pattern i60_Tx follows with 8449 and 8450.
            bootloaderId = 8453;
            productString = "i60 Rx";
            isDeprecatedDevice = true;
            hasVoicePrompts = false;
            hasBluetooth = true;
            // 8450 is the applicationId of i60_Tx, whose own groupedDeviceIds lists 8454, so the
            // headset and transmitter each point at the other.
            groupedDeviceIds = new int[] { 8450 };
            buttonImageName = "i60ButtonMap.png";
            // Each of the eleven entries pairs a first argument of 0x02 or 0x03 with a bit
            // location and a Rect given as x, y, width and height. Eight use 0x02 with bits 1 to
            // 8, and three use 0x03 with bits 1, 5 and 8.
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_1, new Rect(0.164, 0.508, 0.05, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_2, new Rect(0.253, 0.765, 0.05, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_4, new Rect(0.194, 0.575, 0.05, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_3, new Rect(0.236, 0.702, 0.05, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_5, new Rect(0.788, 0.518, 0.05, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_6, new Rect(0.698, 0.765, 0.05, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_7, new Rect(0.726, 0.702, 0.05, 0.05)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_8, new Rect(0.768, 0.575, 0.05, 0.05)),
                new CommonDeviceButton(0x03, CommonButtonBitLocation.Bit_1, new Rect(0.304, 0.29, 0.085, 0.041)),
                new CommonDeviceButton(0x03, CommonButtonBitLocation.Bit_5, new Rect(0.534, 0.29, 0.085, 0.041)),
                new CommonDeviceButton(0x03, CommonButtonBitLocation.Bit_8, new Rect(0.312, 0.943, 0.05, 0.05))
            };
            releaseDeviceNameString = "i60 Headset";
        }

        /// <summary>
        /// Default production settings manifest name for yimport
        /// </summary>
        override public string DefaultManifestName
        {
            get { return "i60 Headsetproductionsettings.manifest"; }
        }
    }
}
