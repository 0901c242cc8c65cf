/*
 * Holds a log level and exposes a shared static instance through CurrentConfiguration; FILENAME
 * names the JSON file associated with it.
 */
using Common;

namespace BravoLio.Bridge.Model
{
    public class LogConfig
    {
        #region Fields
        public const string FILENAME = "LogConfig.json";
        private static LogConfig oLogConfig;
        #endregion
        #region Member Class Methods
        public static LogConfig CurrentConfiguration
        { 
            get
            {
                return oLogConfig; 
            }
        }
        #endregion
        #region Properties
        public LogLevel Level { get; set; }     
        #endregion
    }
}
