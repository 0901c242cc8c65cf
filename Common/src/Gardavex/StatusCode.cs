/*
 * Result codes where STATUS_SUCCESS is 0 and STATUS_DFU_SUCCESS is 1, so a nonzero value does not
 * always mean failure.
 */
namespace Common.Gardavex
{
    public enum StatusCode
    {
        STATUS_UNKNOWN = -1,
        STATUS_SUCCESS = 0,
        STATUS_DFU_SUCCESS = 1,
        STATUS_TIMEOUT = 2,
        STATUS_CANCEL = 3,
        STATUS_FAIL = 4,
        STATUS_REBOOT = 5,
        STATUS_RECONNECT = 6,
        STATUS_CONNECT = 7,
        STATUS_DISCONNECT = 8,
        STATUS_NOTIFY = 9
    }
}
