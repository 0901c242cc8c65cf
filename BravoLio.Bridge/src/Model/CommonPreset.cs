namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// The fields every preset (game, chat, mic, global) shares. Stored as JSON and XML.
    /// </summary>
    public class CommonPreset
    {
        public int key { get; set; }
        public string presetName { get; set; }
        public bool isNew { get; set; }
        public bool IsEditing { get; set; }
        public bool IsCanceled { get; set; }
        public bool IsWaitingForReset { get; set; }

        public CommonPreset() { }

        public CommonPreset(int _key, string _presetName, bool _isNew, bool isEditing)
        {
            key = _key;
            presetName = _presetName;
            isNew = _isNew;
            IsEditing = isEditing;
        }
    }
}
