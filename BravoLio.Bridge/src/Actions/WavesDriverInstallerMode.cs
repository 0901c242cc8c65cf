namespace BravoLio.Bridge.Actions
{
    /// <summary>
    /// Commands of the Waves driver installer library, passed to it as int.
    /// </summary>
    public enum WavesDriverInstallerMode
    {
        QueryInstallStatus = 5,
        QueryBlacklistStatus = 6
    }
}
