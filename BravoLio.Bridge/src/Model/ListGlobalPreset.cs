using System.Collections.Generic;

namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// Content of a global preset file: the app version that wrote it and one preset list per
    /// device id.
    /// </summary>
    public class ListGlobalPreset
    {
        public string AppVersion { get; set; }

        public List<DeviceGlobalPreset> ListDeviceConnected { get; set; }

        public ListGlobalPreset()
        {
            ListDeviceConnected = new List<DeviceGlobalPreset>();
        }
    }
}
