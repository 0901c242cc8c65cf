/*
 * Message ids are grouped by thousands: device info in the 1000s, EQ in the 3000s, gestures in the
 * 4000s, antenna, MMI and calls in the 5000s, game/chat balance in the 6000s, chip data in the
 * 9000s, DFU from 10000 and MCU update from 20000.
 */
namespace Common.Gardavex
{
    public enum MessageID
    {
        UNKNOWN = -1,
        /// <summary>
        /// The value 0 marks a notification from the device, distinct from UNKNOWN (-1).
        /// </summary>
        NOTIFY_FROM_DEVICE = 0,
        FW_VERSION = 1,
        DEVICE_NAME = 1002,
        ANC_STATUS = 1003,
        TWS_STATUS = 1009,
        DEVICE_INFO = 1012,
        BATTERY_STATUS = 1013,
        /// <summary>
        /// This is 1503, while GardavexNotifyModuleId.NOTIFY_SIDETONE_LEVEL is 206; the two enums
        /// number the same topics independently.
        /// </summary>
        SIDETONE_LEVEL = 1503,
        PEQ_INFO = 3001,
        RUNNING_PEQ_STATUS = 3002,
        SET_EQ_INDEX = 3003,
        REALTIME_UPDATE_EQ = 3004,
        SAVE_EQ_STATUS = 3005,
        GESTURE_INFO = 4001,
        SET_GESTURE_STATUS = 4002,
        ANTENNA_INFO = 5001,
        /// <summary>
        /// This is 5002, unlike GardavexNotifyModuleId.NOTIFY_MMI_STATE (301), so the two values
        /// are not interchangeable.
        /// </summary>
        MMI_STATE = 5002,
        HANDLE_PHONE_STATUS = 5003,
        GET_GAME_CHAT_BALANCE_SETTINGS = 6000,
        SET_GAME_CHAT_BALANCE_SETTINGS = 6001,
        GAME_CHAT_RATIO = 6002,
        GAME_MIC_VOLUME = 6003,
        CHIP_SETTING = 9001,
        DEVICE_TYPE = 9002,
        AGENT_CHANNEL = 9003,
        // DFU
        PROGRESS = 10000,
        NORMAL = 10001,
        TASK_TIMEOUT_RETRY = 10002,
        QUERY_SINGLE_FOTA_INFO = 10003,
        QUERY_DUAL_FOTA_INFO = 10004,
        DEVICE_CANCEL = 10005,
        DFU_PING = 10006,
        RECONNECT = 10007,
        CONNECT = 10008,
        COMMIT = 10009,
        FOTA_STATUS = 10010,
        INTEGRITY_CHECK_SUCCESS = 10011,
        DFU_SUCCESS = 10012,
        DFU_FAIL = 10013,
        DFU_USER_CANCEL = 10014,
        MCU_COMMIT = 20000,
        MCU_CHECK_INTEGRITY = 20001,
        MCU_STATE = 20002,
        MCU_UPDATE_SUCCESS = 20003
    }
}
