namespace Common.Gardavex.Utility
{
    /// <summary>
    /// message Pattern Class
    /// </summary>
    public class MsgInfo
    {
        /// <summary>
        /// message status code
        /// </summary>
        public int statusCode;

        /// <summary>
        /// error message code
        /// </summary>
        public int msgID;

        /// <summary>
        /// message
        /// </summary>
        public string msg;

        /// <summary>
        /// MsgInfo Initial Method
        /// </summary>
        public MsgInfo()
        {

        }
    }
}
