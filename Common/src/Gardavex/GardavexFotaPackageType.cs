namespace Common.Gardavex
{
    /// <summary>
    /// Indicate current dfu device type.  The left/right sides is checked by FW.
    /// </summary>
    public enum GardavexFotaPackageType
    {
        /// <summary>
        /// Kept numerically equal to GardavexDeviceType.
        /// </summary>
        UNKNOWN = -1,
        HEADSET = 0,
        EARBUDS = 1,
        DONGLE = 2

    }
}
