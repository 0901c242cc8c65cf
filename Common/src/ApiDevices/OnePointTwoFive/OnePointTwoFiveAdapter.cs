/*
 * Base class for API 1.25 devices; it sets only apiId.
 */
namespace Common.ApiDevices.OnePointTwoFive {
    public class OnePointTwoFiveAdapter : ApiDeviceAdapter {
        public OnePointTwoFiveAdapter() {
            apiId = 1.25f;
        }
    }
}
