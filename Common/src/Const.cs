using System;

namespace Common
{
    /// <summary>
    /// Common button type
    /// </summary>
    [Serializable]
    public enum CommonButtonType
    {
        Digital,
        Analog
    }

    /// <summary>
    /// Common button bit location
    /// </summary>
    [Serializable]
    public enum CommonButtonBitLocation
    {
        /// <summary>
        /// Each member is a single bit from 0x1 to 0x100, so several can be OR-ed into one mask,
        /// e.g. Bit_1 | Bit_3 = 0x5.
        /// </summary>
        Bit_1= 0x1,
        Bit_2= 0x2,
        Bit_3= 0x4,
        Bit_4= 0x8,
        Bit_5= 0x10,
        Bit_6= 0x20,
        Bit_7= 0x40,
        Bit_8= 0x80,
        Bit_9= 0x100
    }
}
