namespace BravoLio.Bridge.Model
{
    /**
     *  This class extends the policy for CommonPreset. It
     *  defines an aggregation of all of the fields in the 
     *  Microphone configuration package.
     * 
     **/
    public class MicPreset : CommonPreset
    {
        public Band band { get; set; }

        public MicPreset(){}

        /// <summary>
        /// The base class receives the key, name and the two flags, and the band is kept here.
        /// </summary>
        public MicPreset(int _key, 
			             string _presetName,
                         bool _isNew, bool isEditing,
                         Band _band) :
                         base(_key, _presetName, _isNew, isEditing)          
        {
            this.band = _band;            
        }
    }
}
