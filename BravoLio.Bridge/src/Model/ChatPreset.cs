namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// A chat preset: the chat column of its ten EQ bands is what the chat EQ uses.
    /// </summary>
    public class ChatPreset : CommonPreset
    {
        public Band band { get; set; }

        public ChatPreset() { }

        public ChatPreset(int _key, string _presetName, bool _isNew, bool isEditing, Band _band) :
            base(_key, _presetName, _isNew, isEditing)
        {
            this.band = _band;
        }
    }
}
