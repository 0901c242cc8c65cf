namespace Common.DTO
{
    /// <summary>
    /// One setting to write, or a read of all settings, as the settings node for this device takes it.
    /// </summary>
    public class LugerSettingInfo
    {
        public enum Setting
        {
            SidetoneLevel,
            ClipMeterEnable,
            StealthModeEnable,
            ReverbLevel,
            VoiceEqSelect,
            CustomMicPattern,
            RealTimeModeEnable,
            NoiseGateEnable,
            GetDeviceSettings,
            SetMicLevel
        }

        public Setting setting { set; get; }

        public int parameter { set; get; }

        public bool isSingleSetting { set; get; }
    }
}
