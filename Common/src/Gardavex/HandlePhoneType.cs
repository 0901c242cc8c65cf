/*
 * Call action: accept (0), reject (1) or end (2).
 */
namespace Common.Gardavex
{
    public enum HandlePhoneType
    {
        ACCEPT = 0,
        REJECT = 1,
        END = 2
    }
}
