/*
 * ANC filter selections: 0 is off, 1-3 and 7 are ANC, and 4-6 are pass-through.
 */
namespace Common.Gardavex
{
    public enum AncFilter
    {
        OFF = 0,
        ANC1 = 1,
        ANC2 = 2,
        ANC3 = 3,
        PassThrough1 = 4,
        PassThrough2 = 5,
        PassThrough3 = 6,
        ANC4 = 7
    }
}
