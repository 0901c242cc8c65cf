/*
 * Left and right are 0 and 1, so a plain cast from AudioChannel would map STEREO_LEFT (1) to
 * RIGHT.
 */
namespace Common.Gardavex
{
    public enum GardavexAudioChannel
    {
        UNKNOWN = -1,
        LEFT = 0,
        RIGHT = 1
    }
}
