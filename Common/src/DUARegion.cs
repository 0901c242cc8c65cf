namespace Common
{
    /// <summary>
    /// Region numbers the update nodes take: the voice-prompt profile (the scheme id written after
    /// the prompts) and the EEPROM preset region (EEReset: the whole EEPROM as a factory reset).
    /// </summary>
    public class DUARegion
    {
        public enum Profile : byte
        {
            PrimaryVoice = 1
        }

        public enum Preset
        {
            EEReset = -1
        }
    }
}
