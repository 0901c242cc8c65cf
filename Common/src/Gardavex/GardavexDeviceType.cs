namespace Common.Gardavex
{
    /// <summary>
    /// Values match GardavexFotaPackageType one to one, so a cast between them keeps meaning.
    /// </summary>
    public enum GardavexDeviceType
    {
        UNKNOWN = -1,
        HEADSET = 0,
        EARBUDS = 1,
        DONGLE = 2
    }
}
