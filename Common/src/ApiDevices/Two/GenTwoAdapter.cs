/*
 * Base adapter for Gen Two devices; it only replaces the default API level 1 with 2.
 */
using Common.DTO;
using System.Windows;

namespace Common.ApiDevices.Two
{
    public class GenTwoAdapter : ApiDeviceAdapter
    {
        #region Constructors
        public GenTwoAdapter() : base()
        {
            apiId = 2;
        }
        #endregion
      
    }
}
