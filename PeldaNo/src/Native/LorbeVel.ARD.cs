/*
 * Defines named integer codes that run consecutively from 0x00 through 0x22 with no gaps, for use
 * within the native layer.
 */
namespace PeldaNo.Native
{
    /// <summary>
    /// Internal, so the codes are visible only inside this assembly; the underlying type defaults
    /// to int, and because every value is explicit, reordering members leaves each code unchanged.
    /// </summary>
    internal enum LorbeVel_ARD
    {
        ARD_CURRENT_SHARED_MEMORY_VERSION = 0x00,
        ARD_SHARED_MEMORY_SIZE = 0x01,
        ARD_SHARED_MEMORY_VERSION = 0x02,
        ARD_APO_VERSION = 0x03,
        ARD_APO_BYPASS_STATE = 0x04,
        ARD_APO_IS_IN_MEMORY = 0x05,
        ARD_APO_TYPE = 0x06,
        ARD_RENDER_OR_CAPTURE = 0x07,
        ARD_IS_PROCESSING = 0x08,
        ARD_IS_EC_SOURCE = 0x09,
        ARD_STREAM_INDEX = 0x0A,
        ARD_PROCESSING_MODE = 0x0B,
        ARD_ACTIVE_EFFECTS = 0x0C,
        ARD_APO_PATH = 0x0D,
        ARD_ENDPOINT_GUID = 0x0E,
        ARD_ENDPOINT_FRIENDLY_NAME = 0x0F,
        ARD_LOOPBACK_EC_ENDPOINT = 0x10,
        ARD_IS_DISCOVERY_MODE = 0x11, 
        ARD_IS_RENDER_MONO = 0x12,
        ARD_SESSIONS_NUM = 0x13,
        ARD_CAPTURE_SESSIONS_NUM = 0x14,
        ARD_AUDIO_CLASS = 0x15,
        ARD_LAST_PROCESSING_TICK = 0x16,
        ARD_IS_RENDER_LOWFI = 0x17,
        ARD_IS_INPUT_STREAM_ACTIVATED = 0x18,
        ARD_FX_TYPE = 0x19,
        ARD_CHANNEL_COUNT = 0x1A,
        ARD_MAPPED_OUTPUT_MODE = 0x1B,
        ARD_MAPPED_SOUND_MODE = 0x1C,
        ARD_OFFLOAD_STATE = 0x1D,
        ARD_MAX_CHANNEL_COUNT = 0x1E,
        ARD_APO_COUNT_IN_MEMORY = 0x1F,
        ARD_IS_BIG_BUFFER = 0x20,
        ARD_SIGNAL_EVENT = 0x21,
        /// <summary>
        /// At 0x22 this is the highest code, giving 35 members counted from 0x00.
        /// </summary>
        ARD_NX_DRA_STATE = 0x22,
    }
}
