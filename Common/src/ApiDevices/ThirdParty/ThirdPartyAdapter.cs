namespace Common.ApiDevices.ThirdParty
{
    /// <summary>
    /// Provides common properties for third party devices, which have no GEN api value
    /// </summary>
    public class ThirdPartyAdapter : ApiDeviceAdapter
    {
        /// <summary>
        /// Default constructor for devices with an API number
        /// </summary>
        public ThirdPartyAdapter()
        {
            // float.MinValue stands for "no GEN API value", as in the CNX base. Comparisons
            // against real API numbers always rank it lowest.
            apiId = float.MinValue;
            mcuType = McuType.THIRDPARTY;
        }
    }
}
