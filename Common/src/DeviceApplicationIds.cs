namespace Common
{
    /// <summary>
    /// Application ids (USB product ids in application mode) that code refers to by name.
    /// </summary>
    public enum DeviceApplicationIds
    {
        ViperX = 8571
    }
}
