using System;

namespace TBTestServiceActiveXInterface.Model
{
    /// <summary>
    /// this class using create DataAnalysis Job
    /// </summary>
    public class DataAnalysisJob
    {
        /// <summary>
        /// Get or Set Product ID
        /// </summary>
        public string ProductID { set; get; }
         /// <summary>
         /// Get or Set Manufacturer
         /// </summary>
        public string Manufacturer { set; get; }

        /// <summary>
        /// Get or Set Test Station
        /// </summary>
        public string TestStation { set; get; }
        /// <summary>
        /// Get or Set Test Time
        /// </summary>
        public DateTime TimeTest { set; get; }
        /// <summary>
        /// Get or Set Test Status
        /// </summary>
        public bool Status { set; get; }
    }
}
