/*
 * Control modes numbered implicitly from LOCAL (0) to REMOTE_DUAL (6), so reordering members
 * changes their values.
 */
namespace Common.Gardavex
{
    public enum GardavexDeviceControlEnum
    {
        LOCAL,
        REMOTE,
        LOCAL_RELAY_TO_PARTNER,
        REMOTE_RELAY_TO_PARTNER,
        DUAL,
        TWS,
        REMOTE_DUAL
    }
}
