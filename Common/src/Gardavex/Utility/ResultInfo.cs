using Common;

namespace Common.Gardavex.Utility
{
    /// <summary>
    /// Result Pattern Class
    /// </summary>
    public class ResultInfo
    {
        /// <summary>
        /// 狀態碼
        /// </summary>
        public StatusCode statusCode;
        
        /// <summary>
        /// 錯誤訊息代碼
        /// </summary>
        public MessageID msgID;

        /// <summary>
        /// 額外資料1 Parameter
        /// </summary>
        public double data1;

        /// <summary>
        /// 額外資料2 Parameter
        /// </summary>
        public double data2;

        /// <summary>
        /// 額外資料3 Parameter
        /// </summary>
        public string data3;

        /// <summary>
        /// Result Initial Method
        /// </summary>
        public ResultInfo()
        {

        }
    }
}
