using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BravoLio.Bridge.Model;
using BravoLio.ViewModel.Content;
using Common;
using Newtonsoft.Json;

namespace BravoLio.Manager
{
    /// <summary>
    /// Game presets: the four factory presets (keys 0 to 3) and at most four of the user's (at most
    /// eight in all). Export and import move one preset as an XML file.
    /// </summary>
    public class GamePresetManager : PresetManager<GamePreset>
    {
        public const int FACTORY_COUNT = 4;
        private const int MAX_PRESETS = 8;

        private static GamePresetManager shared;

        public static GamePresetManager Shared
        {
            get
            {
                if (shared == null)
                {
                    shared = new GamePresetManager();
                }

                return shared;
            }
        }

        protected override string FileName
        {
            get { return "GamePreset.json"; }
        }

        protected override List<string> FactoryNames()
        {
            return LocalizableStrings.Labels.GamePresetList();
        }

        protected override GamePreset CreatePreset(int key, string presetName, bool isNew, Band band)
        {
            return new GamePreset(key, presetName, isNew, false, band);
        }

        protected override void OnCanceled(bool isNewPreset)
        {
            if (isNewPreset)
                MainContentViewModel.Shared.isAddEditGamePreset = false;
            else
                MainContentViewModel.Shared.isRenameGamePreset = false;
        }

        public GamePreset FactoryGamePreset
        {
            get { return CreatePreset(0, FactoryNames()[0], false, new Band()); }
        }

        /// <summary>
        /// Key -1 and an empty name, like GlobalPresetManager.DefaultGlobalPresetForMasterMuted;
        /// its bands are flat.
        /// </summary>
        public GamePreset DefaultGamePresetForMasterMuted
        {
            get { return CreatePreset(-1, "", false, new Band()); }
        }

        public ObservableCollection<GamePreset> GetListGamePresets()
        {
            return GetListPresets();
        }

        public ObservableCollection<GamePreset> ResetStateGamePreset(ObservableCollection<GamePreset> gamePresets)
        {
            return ResetState(gamePresets);
        }

        public bool IsAllowToCreateGamePreset(ObservableCollection<GamePreset> gamePresets)
        {
            return gamePresets.Count < MAX_PRESETS;
        }

        public void SaveGamePresets(IEnumerable<GamePreset> gamePresets)
        {
            SavePresets(gamePresets, FACTORY_COUNT);
        }

        /// <summary>
        /// A new preset, still waiting for its name, with a copy of the given bands.
        /// </summary>
        public GamePreset GetNewGamePreset(Band band, PresetInGame preset)
        {
            var newBand = band == null ? new Band() : JsonConvert.DeserializeObject<Band>(JsonConvert.SerializeObject(band));
            return CreatePreset(GetNewKey(FACTORY_COUNT), LocalizableStrings.Labels.DefaultPresetName, true, newBand);
        }

        /// <summary>
        /// Makes sure the game preset carried by an imported global preset is among the stored
        /// ones. A factory preset is always there. A stored preset with the same name is replaced
        /// and lends its key; otherwise the preset gets the next free key, while there is room.
        /// </summary>
        public bool ImportGamePresetFromGlobalPreset(GamePreset gamePreset)
        {
            if (gamePreset.key >= 0 && gamePreset.key < FACTORY_COUNT)
            {
                return true;
            }

            var stored = GetStoredPresets();
            var existing = stored.FirstOrDefault(p => p.presetName == gamePreset.presetName);
            if (existing != null)
            {
                gamePreset.key = existing.key;
                stored[stored.IndexOf(existing)] = gamePreset;
            }
            else if (FACTORY_COUNT + stored.Count < MAX_PRESETS)
            {
                gamePreset.key = GetNewKey(FACTORY_COUNT);
                stored.Add(gamePreset);
            }
            else
            {
                return false;
            }

            gamePreset.isNew = false;
            gamePreset.IsEditing = false;
            SaveGamePresets(stored);
            return true;
        }

        /// <summary>
        /// Reads one game preset from an XML file and stores it.
        /// </summary>
        public bool ImportGamePresetFromFile(string fileName)
        {
            var gamePreset = Util.CreateObject(fileName, new GamePreset()) as GamePreset;
            return gamePreset != null && ImportGamePresetFromGlobalPreset(gamePreset);
        }

        public void ExportGamePresetToFile(GamePreset gamePreset, string fileName)
        {
            File.WriteAllText(fileName, Util.CreateXML(gamePreset));
        }

        /// <summary>
        /// Asks for an XML file and imports the game preset in it. Returns the new list, the
        /// unchanged list when the dialog is dismissed, or null when the import failed.
        /// </summary>
        public List<GamePreset> ImportGamePresetFromFile()
        {
            try
            {
                var openFileDialog = Util.CreateOpenFileDialog("XML|*.xml", "xml", "Import");
                if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return GetListGamePresets().ToList();
                }

                if (ImportGamePresetFromFile(openFileDialog.FileName))
                {
                    Helper.Utilities.ShowSuccessDialog(LocalizableStrings.Titles.DialogGamePreset,
                        LocalizableStrings.Messages.DialogMessageImportPresetSuccess);
                }
                else
                {
                    Helper.Utilities.ShowErrorDialog(LocalizableStrings.Titles.DialogGamePreset,
                        LocalizableStrings.Messages.DialogMessageAddPresetNotAllow);
                }

                return GetListGamePresets().ToList();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                Helper.Utilities.ShowErrorDialog(LocalizableStrings.Titles.DialogGamePreset,
                    LocalizableStrings.Messages.DialogMessageImportPresetFailed);
                return null;
            }
        }

        /// <summary>
        /// Asks for a file name and exports the selected game preset to it as XML.
        /// </summary>
        public void ExportGamePresetToFile()
        {
            try
            {
                var gamePreset = MainContentViewModel.Shared.SelectedGamePreset;
                if (gamePreset == null)
                {
                    Helper.Utilities.ShowErrorDialog(LocalizableStrings.Titles.DialogGamePreset,
                        LocalizableStrings.Messages.DialogMessageExportPresetFailed);
                    return;
                }

                var saveFileDialog = Util.CreateSaveFileDialog("XML|*.xml", "xml", "Export");
                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                ExportGamePresetToFile(gamePreset, saveFileDialog.FileName);
                Helper.Utilities.ShowSuccessDialog(LocalizableStrings.Titles.DialogGamePreset,
                    LocalizableStrings.Messages.DialogMessageExportPresetSuccess);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                Helper.Utilities.ShowErrorDialog(LocalizableStrings.Titles.DialogGamePreset,
                    LocalizableStrings.Messages.DialogMessageExportPresetFailed);
            }
        }
    }
}
