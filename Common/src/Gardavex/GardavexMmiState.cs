/*
 * MMI states with explicit values: 0-10 are contiguous, with gaps before WIRED_MUSIC_PLAY (16) and
 * A2DP_PLAYING (24).
 */
namespace Common.Gardavex
{
    public enum GardavexMmiState
    {
        BT_OFF = 0,
        DISCONNECTED = 1,
        CONNECTABLE = 2,
        CONNECTED = 3,
        HFP_INCOMING = 4,
        HFP_OUTGOING = 5,
        HFP_CALLACTIVE = 6,
        HFP_CALLACTIVE_WITHOUT_SCO = 7,
        HFP_TWC_INCOMING = 8,
        HFP_TWC_OUTGOING = 9,
        HFP_MULTITPART_CALL = 10,
        WIRED_MUSIC_PLAY = 16,
        A2DP_PLAYING = 24,
        STATE_HELD_ACTIVE = 25,
        STATE_FIND_ME = 26,
        STATE_VA = 27,
        ULTRA_LOW_LATENCY_PLAYING = 28,
        STATE_RESERVED5 = 29,
        STATE_RESERVED6 = 30,
        STATE_RESERVED7 = 31,
        /// <summary>
        /// The value 32 is one past STATE_RESERVED7 (31), so it bounds the range 0-31 instead of
        /// naming a state.
        /// </summary>
        TOTAL_STATE_NO = 32,
    }
}
