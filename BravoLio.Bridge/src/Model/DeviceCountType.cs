namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// How devices are counted or locked: not at all, one, a group, or by download.
    /// </summary>
    public enum DeviceCountType
    {
        Off,
        Single,
        Group,
        Download
    }
}
