using System.Collections.Generic;
using System.Collections.ObjectModel;
using BravoLio.Bridge.Model;
using BravoLio.ViewModel.Content;

namespace BravoLio.Manager
{
    /// <summary>
    /// Mic presets: the factory preset (key 0) and the user's, at most five in all.
    /// </summary>
    public class MicPresetManager : PresetManager<MicPreset>
    {
        /// <summary>
        /// Passed to GetNewKey and SavePresets as the count of factory presets, which hold only key
        /// 0.
        /// </summary>
        public const int FACTORY_COUNT = 1;

        private static MicPresetManager shared;

        public static MicPresetManager Shared
        {
            get
            {
                // Created lazily on first access, without locking.
                if (shared == null)
                {
                    shared = new MicPresetManager();
                }

                return shared;
            }
        }

        protected override string FileName
        {
            get { return "MicPreset.json"; }
        }

        protected override List<string> FactoryNames()
        {
            return LocalizableStrings.Labels.MicPresetList();
        }

        protected override MicPreset CreatePreset(int key, string presetName, bool isNew, Band band)
        {
            return new MicPreset(key, presetName, isNew, false, band);
        }

        /// <summary>
        /// Clears only the flag for the mode being cancelled: a new preset clears add/edit, an
        /// existing one clears rename.
        /// </summary>
        protected override void OnCanceled(bool isNewPreset)
        {
            if (isNewPreset)
                MainContentViewModel.Shared.isAddEditMicPreset = false;
            else
                MainContentViewModel.Shared.isRenameMicPreset = false;
        }

        public ObservableCollection<MicPreset> GetListMicPresets()
        {
            return GetListPresets();
        }

        public ObservableCollection<MicPreset> ResetStateMicPreset(ObservableCollection<MicPreset> micPresets)
        {
            return ResetState(micPresets);
        }

        public void SaveMicPresets(IEnumerable<MicPreset> micPresets)
        {
            SavePresets(micPresets, FACTORY_COUNT);
        }

        /// <summary>
        /// A new preset, still waiting for its name, with flat bands.
        /// </summary>
        public MicPreset GetNewMicPreset()
        {
            // The key comes from GetNewKey with the factory count. The name is the default label,
            // and isNew is true until the user names the preset.
            return CreatePreset(GetNewKey(FACTORY_COUNT), LocalizableStrings.Labels.DefaultPresetName, true, new Band());
        }
    }
}
