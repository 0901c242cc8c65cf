/*
 * Holds firmware state as static properties shared process-wide: technology, validity of sets zero
 * and one, current and next set, app activity, and progress text.
 */
using System;

namespace SkyUpdater
{
    public static class FwInfoStore
    {
        //fields
        public static byte FwTech { get; set; } = 0;

        public static Boolean SetZeroValid { get; set; } = false;

        public static Boolean SetOneValid { get; set; } = false;

        public static byte CurrentFWSet { get; set; } = 0;

        public static byte NextFWSet { get; set; } = 0;

        public static Boolean AppActive { get; set; } = false;

        public static string progress { get; set; } = "0";
    }
}
