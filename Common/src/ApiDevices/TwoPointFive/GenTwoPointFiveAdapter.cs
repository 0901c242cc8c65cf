/*
 * Every subclass inherits apiId 2.5, set here before the subclass constructor body runs.
 */
namespace Common.ApiDevices.TwoPointFive
{
    public class GenTwoPointFiveAdapter : ApiDeviceAdapter
    {
        public GenTwoPointFiveAdapter():base()
        {
            apiId = 2.5f;
        }

    }
}
