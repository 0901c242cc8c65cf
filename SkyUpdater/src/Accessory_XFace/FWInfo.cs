using System;

namespace Accessory_XFace
{
    /// <summary>
    /// appActive is true when the application is running on the device, false when the bootloader
    /// is.
    /// </summary>
    public class FWInfo
    {
        private Boolean setZeroValid = false;
        private Boolean setOneValid = false;

        private byte currentFWSet = 0;
        private byte nextFWSet = 0;
        private Boolean appActive = false; //true - application is active in device, false - bootloader is active in device
    }
}
