namespace Common.ApiDevices.Cnx
{
    /// <summary>
    /// Provides common properties for CNX devices, which have no GEN api value
    /// </summary>
    public class CnxAdapter : ApiDeviceAdapter
    {
        /// <summary>
        /// Default constructor for devices with an API number
        /// </summary>
        public CnxAdapter()
        {
            // float.MinValue marks CNX devices as having no GEN API value.
            apiId = float.MinValue;
            mcuType = McuType.CNX;
        }
    }
}
