/*
 * Holds a voice prompt's device ID, scheme ID, display name and storage path.
 */
namespace Common.DTO
{
    public class VoicePromptInfo
    {
        public int DeviceID { get; set; }

        public byte SchemeID { get; set; }

        public string DisplayName { get; set; }

        public string StoragePath { get; set; }
    }
}
