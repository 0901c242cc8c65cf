namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// A game preset: the game column of its ten EQ bands is what the game EQ uses.
    /// </summary>
    public class GamePreset : CommonPreset
    {
        public Band band { get; set; }

        public GamePreset() { }

        public GamePreset(int _key, string _presetName, bool _isNew, bool isEditing, Band _band) :
            base(_key, _presetName, _isNew, isEditing)
        {
            this.band = _band;
        }
    }
}
