namespace Common.DTO
{
    /// <summary>
    /// One setting to write, or a read of all settings, as the settings node for this device takes it.
    /// </summary>
    public class RaptorSettingsInfo
    {
        public enum Setting
        {
            MicMonitor,
            Tones,
            VoicePrompt,
            GamePreset,
            SurroundPreset,
            ChatBoost,
            NoiseGate,
            GetDeviceSettings
        }

        public Setting setting { set; get; }

        public int parameter { set; get; }

        public bool isReadAll { set; get; }

        public bool checkUpdate { set; get; }

        public bool isSingleSetting { set; get; }
    }
}
