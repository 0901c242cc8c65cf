namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// A named set of all dashboard settings (see Preset). Stored as JSON per device and exported
    /// or imported as XML, so it keeps a parameterless constructor.
    /// </summary>
    public class GlobalPreset : CommonPreset
    {
        public Preset preset { get; set; }

        public GlobalPreset() { }

        public GlobalPreset(int _key, string _presetName, bool _isNew, Preset _preset, bool isEditing) :
            base(_key, _presetName, _isNew, isEditing)
        {
            this.preset = _preset;
        }

        /// <summary>
        /// A copy whose key, name and flags can change without touching the original; the settings
        /// are copied as well.
        /// </summary>
        public GlobalPreset(GlobalPreset globalPreset) :
            base(globalPreset.key, globalPreset.presetName, globalPreset.isNew, globalPreset.IsEditing)
        {
            this.preset = globalPreset.preset == null ? null : new Preset(globalPreset.preset);
        }
    }
}
