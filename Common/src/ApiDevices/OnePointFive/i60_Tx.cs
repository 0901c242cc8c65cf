/*
 * Describes the i60 transmitter by overwriting inherited fields after the iSeriesAdapter
 * constructor sets apiId to 1.5, and uses WPF Rect to place its buttons on the base image.
 */
using System.Windows;

namespace Common.ApiDevices.OnePointFive
{
    /// <summary>
    /// Defines properties and characteristics of device i60 transmitter
    /// </summary>
    public class i60_Tx : iSeriesAdapter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public i60_Tx() : base()
        {
            applicationId = 8450;
            bootloaderId = 8449;
            productString = "i60 Tx";
            deviceClass = CommonDeviceClass.Transmitter;
            // 8454 is the applicationId of i60_Rx, which lists 8450, this class's id, in return.
            groupedDeviceIds = new int[] { 8454 };
            estimatedBootTimeMillis = 4000;
            buttonImageName = "i60BaseImage.png";
            // The first three entries use the bit-location overload. The two bumper entries use a
            // second overload that takes five numbers before the Rect. Every rectangle here is
            // 0.03 wide and 0.03 tall.
            buttons = new CommonDeviceButton[] {
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_1, new Rect(0.779, 0.163, 0.03, 0.03)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_2, new Rect(0.496, 0.37, 0.03, 0.03)),
                new CommonDeviceButton(0x02, CommonButtonBitLocation.Bit_3, new Rect(0.779, 0.775, 0.03, 0.03)),
                new CommonDeviceButton(0x06, 0x64, 5, 0, 5, new Rect(0.425, 0.37, 0.03, 0.03)), //Left Bumper
                new CommonDeviceButton(0x08, 0x64, 5, 0, 5, new Rect(0.567, 0.37, 0.03, 0.03))  //Right Bumper
            };
            releaseDeviceNameString = "i60 Transmitter";
            isDeprecatedDevice = true;
        }

        /// <summary>
        /// Default production settings manifest name for yimport
        /// </summary>
        override public string DefaultManifestName { get { return "i60 Xmitterproductionsettings.manifest"; } }
    }
}
