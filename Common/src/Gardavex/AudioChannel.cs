/*
 * Stereo channel with left as 1 and right as 2, unlike GardavexAudioChannel, which uses 0 and 1.
 */
namespace Common.Gardavex
{
    public enum AudioChannel
    {
        UNKNOWN = -1,
        NONE_CHANNEL = 0,
        STEREO_LEFT = 1,
        STEREO_RIGHT = 2
    }
}
