/*
 * Notification module ids; the battery and AWS ids are offsets from NOTIFY_CUSTOMER_BASE.
 */
namespace Common.Gardavex
{
    public enum GardavexNotifyModuleId
    {
        NOTIFY_ANC_STATUS = 5,
        NOTIFY_CUSTOMER_BASE = 100,
        /// <summary>
        /// NOTIFY_CUSTOMER_BASE + 1 gives 101; the partner battery, box battery and AWS ids follow
        /// as 102-104.
        /// </summary>
        NOTIFY_AGENT_BATTERY = (NOTIFY_CUSTOMER_BASE + 1),
        NOTIFY_PARTNER_BATTERY = (NOTIFY_CUSTOMER_BASE + 2),
        NOTIFY_BOX_BATTERY = (NOTIFY_CUSTOMER_BASE + 3),
        NOTIFY_AWS_STATE = (NOTIFY_CUSTOMER_BASE + 4),
        NOTIFY_TOUCH_STATE = 200,
        NOTIFY_SIDETONE_LEVEL = 206,
        NOTIFY_MMI_STATE = 301,
        NOTIFY_RHO = 401
    }
}
