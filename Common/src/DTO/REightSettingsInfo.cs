namespace Common.DTO
{
    /// <summary>
    /// One setting to write, or a read of all settings, as the settings node for this device takes it.
    /// </summary>
    public class REightSettingsInfo
    {
        public enum Setting
        {
            MicMonitor,
            Tones,
            VoicePrompt,
            GamePreset,
            ChatBoost,
            NoiseGate,
            GetDeviceSettings
        }

        public Setting setting { set; get; }

        public int parameter { set; get; }

        public bool isReadAll { set; get; }

        public bool isPareToConsole { set; get; }
    }
}
