namespace Common.DTO
{
    /// <summary>
    /// The settings the settings node for this device writes or reads.
    /// </summary>
    public class S600Pv2SettingsInfo
    {
        public enum Setting
        {
            Tones,
            GetDeviceSettings,
            FastBlink,
            RestartLed
        }
    }
}
