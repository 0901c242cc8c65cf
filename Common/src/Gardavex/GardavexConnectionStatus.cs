/*
 * Connection state with -1 for unknown, so the default value 0 means disconnected.
 */
namespace Common.Gardavex
{
    public enum GardavexConnectionStatus
    {
        UNKNOWN = -1,
        DISCONNECTED = 0,
        CONNECTED = 1
    }
}
