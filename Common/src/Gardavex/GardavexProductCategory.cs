/*
 * Product categories numbered from 0, where UNKNOWN is 6 rather than the -1 used by the other
 * Gardavex enums.
 */
namespace Common.Gardavex
{
    public enum GardavexProductCategory
    {
        AB1565_ULL_DONGLE = 0,
        HEADSET = 1,
        AB1565_LEA_DONGLE = 2,
        AB1565_DUAL_DONGLE = 3,
        AB1568_dual_chip = 4,
        AB1565_dual_chip = 5,
        UNKNOWN = 6
    }
}
