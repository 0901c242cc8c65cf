/*
 * Holds a message ID, a status code and text content as plain public fields.
 */
namespace Common.Gardavex
{
    public class BaseMessage
    {
        public MessageID MsgID;
        public StatusCode StatusCode;
        public string MsgContent;
    }
}
