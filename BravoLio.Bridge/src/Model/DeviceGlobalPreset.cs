using System.Collections.ObjectModel;

namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// The global presets of one device id.
    /// </summary>
    public class DeviceGlobalPreset
    {
        public int DeviceId { get; set; }

        public ObservableCollection<GlobalPreset> GlobalPresets { get; set; }
    }
}
