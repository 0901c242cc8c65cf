namespace Common.DTO
{
    /// <summary>
    /// The settings the settings node for this device writes or reads.
    /// </summary>
    public class S600Xv2SettingsInfo
    {
        public enum Setting
        {
            MicMonitor,
            Tones,
            GetDeviceSettings,
            FastBlink,
            RestartLed
        }
    }
}
