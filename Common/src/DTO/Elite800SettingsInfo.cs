namespace Common.DTO
{
    /// <summary>
    /// One setting to write, or a read of all settings, as the settings node for this device takes it.
    /// </summary>
    public class Elite800SettingsInfo
    {
        public enum Setting
        {
            MicMonitor,
            VoicePrompt,
            GetDeviceSettings
        }

        public Setting setting { set; get; }

        public int parameter { set; get; }
    }
}
