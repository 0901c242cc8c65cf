namespace Common.ApiDevices.OnePointFive
{
    /// <summary>
    /// Provides common properties for devices with an GEN api value of 1.5
    /// </summary>
    public class iSeriesAdapter : ApiDeviceAdapter
    {
        /// <summary>
        /// Default constructor for devices with an API number
        /// </summary>
        public iSeriesAdapter()
        {
            // Every 1.5-generation adapter reports API 1.5 through this single base assignment.
            apiId = 1.5f;
        }
    }
}
