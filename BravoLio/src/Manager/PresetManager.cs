using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BravoLio.Bridge.Model;
using Common;

namespace BravoLio.Manager
{
    /// <summary>
    /// What the game, chat and mic preset managers share: a list made of the factory presets
    /// (keys 0 up to the number of factory names) followed by the user's presets, which are kept in
    /// a JSON file under FileLocations.SharedDataPath.
    /// </summary>
    public abstract class PresetManager<T> where T : CommonPreset
    {
        protected abstract string FileName { get; }

        /// <summary>
        /// Names of the factory presets, in key order.
        /// </summary>
        protected abstract List<string> FactoryNames();

        protected abstract T CreatePreset(int key, string presetName, bool isNew, Band band);

        /// <summary>
        /// Called when a canceled preset is dropped (a new one) or gets its stored name back (a
        /// renamed one), so the view model can leave its add or rename state.
        /// </summary>
        protected abstract void OnCanceled(bool isNewPreset);

        private string FilePath
        {
            get { return Path.Combine(FileLocations.SharedDataPath, FileName); }
        }

        /// <summary>
        /// The user's presets as last saved; empty when nothing was saved yet.
        /// </summary>
        public List<T> GetStoredPresets()
        {
            return File.Exists(FilePath) ? Util.ReadFromJsonFile<List<T>>(FilePath) : new List<T>();
        }

        /// <summary>
        /// Saves the presets that belong to the user (keys above the factory ones) and are not
        /// still waiting for a name.
        /// </summary>
        public void SavePresets(IEnumerable<T> presets, int factoryCount)
        {
            Util.WriteToJsonFile(FilePath, presets.Where(p => p.key >= factoryCount && !p.isNew).ToList());
        }

        protected ObservableCollection<T> GetListPresets()
        {
            var names = FactoryNames();
            var presets = new ObservableCollection<T>();
            for (int i = 0; i < names.Count; i++)
            {
                presets.Add(CreatePreset(i, names[i], false, new Band()));
            }

            foreach (var preset in GetStoredPresets())
            {
                presets.Add(preset);
            }

            return presets;
        }

        /// <summary>
        /// Same rule as GlobalPresetManager.ResetStateGlobalPreset: a canceled preset that was never
        /// saved is dropped, a canceled saved one gets its stored name back, the rest stay.
        /// </summary>
        protected ObservableCollection<T> ResetState(ObservableCollection<T> presets)
        {
            var stored = GetStoredPresets();
            var result = new ObservableCollection<T>();
            foreach (var preset in presets)
            {
                var storedPreset = stored.FirstOrDefault(x => x.key == preset.key);
                if (preset.IsCanceled && storedPreset == null)
                {
                    OnCanceled(true);
                }
                else if (preset.IsCanceled)
                {
                    preset.IsCanceled = false;
                    preset.presetName = storedPreset.presetName;
                    result.Add(preset);
                    OnCanceled(false);
                }
                else
                {
                    result.Add(preset);
                }
            }

            return result;
        }

        /// <summary>
        /// The next free key: one above the highest stored key, and never a factory key.
        /// </summary>
        protected int GetNewKey(int factoryCount)
        {
            var stored = GetStoredPresets();
            return stored.Any() ? System.Math.Max(stored.Max(x => x.key) + 1, factoryCount) : factoryCount;
        }
    }
}
