namespace Common.DTO
{
    /// <summary>
    /// One setting to write, or a read of all settings, as the settings node for this device takes it.
    /// </summary>
    public class JaguarSettingInfo
    {
        public enum Setting
        {
            PROMPTS_LEVEL
        }

        public Setting setting { set; get; }

        public int parameter { set; get; }
    }
}
