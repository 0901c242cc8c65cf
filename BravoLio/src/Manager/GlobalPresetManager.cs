/*
 * Keeps each device's global presets in two shared JSON files: a stored main file and a working
 * temp copy. Each file holds an app version and one preset list per device id. Reads try the temp
 * copy first, then the main file, and create a one-preset default set when neither yields a list.
 * Reading either file also stamps it with the current app version when that version is newer. The
 * Save overloads build on each other: a single preset is merged into the device's list, the list
 * is merged into the file's device entry, and then the whole file is written. Import and export
 * move one preset through an XML file picked in a dialog, and import refuses new entries once the
 * device's stored list holds five.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BravoLio.Bridge.Model;
using BravoLio.Bridge.Resources.Constants;
using BravoLio.Helper;
using BravoLio.Properties;
using BravoLio.ViewModel.Content;
using static BravoLio.Bridge.Resources.Constants.Enumeration;
using Common;
using Common.DTO;

namespace BravoLio.Manager
{
    public class GlobalPresetManager
    {
        /// <summary>
        /// Backing field for Shared. It stays null until the first read of Shared and then holds
        /// the one instance for the rest of the process.
        /// </summary>
        private static GlobalPresetManager shared;

        /// <summary>
        /// Creates the manager on first access and returns that same instance on every later
        /// access.
        /// </summary>
        public static GlobalPresetManager Shared
        {
            get
            {
                if (shared == null)
                {
                    shared = new GlobalPresetManager();
                }

                return shared;
            }
        }

        /// <summary>
        /// Built fresh on every read, so callers can change the result without touching any shared
        /// object. Key 0 marks the default preset, and the factory game preset comes from
        /// GamePresetManager.
        /// </summary>
        public GlobalPreset FactoryGlobalPreset
        {
            get
            {
                return new GlobalPreset(
                    0,
                    LocalizableStrings.Labels.DefaultGlobalPreset,
                    false,
                    InitPreset(GamePresetManager.Shared.FactoryGamePreset),
                    false);
            }
        }

        /// <summary>
        /// Also built fresh on every read. It uses key -1, an empty name and no game preset, so it
        /// never matches a stored preset found by key, since stored keys come from 0 or from a
        /// maximum plus one.
        /// </summary>
        public GlobalPreset DefaultGlobalPresetForMasterMuted
        {
            get
            {
                return new GlobalPreset(
                    -1,
                    "",
                    false,
                    InitPreset(null),
                    false);
            }
        }

        /// <summary>
        /// Returns null, and leaves globalPresetList untouched, only when the main file is missing
        /// or cannot be parsed. Otherwise the result always contains an entry for deviceId, because
        /// a missing entry is created here.
        /// </summary>
        public ListGlobalPreset GetMainGlobalPresetData(ref ObservableCollection<GlobalPreset> globalPresetList, int deviceId)
        {
            var globalPresetData = this.ReadGlobalPresetFromFile(FileLocations.SharedGlobalPresetDataPath);

            if (globalPresetData != null)
            {
                // If the stored version string is older than the running app, the file is
                // rewritten with the new version before anything else. Later reads then skip this
                // step.
                var versionData = Helper.Utilities.GetAppVersionFromString(globalPresetData.AppVersion);
                var curVersion = Helper.Utilities.GetCurrentAppVersion();
                if (curVersion > versionData)
                {
                    globalPresetData.AppVersion = curVersion.ToString();
                    this.SaveGlobalPreset(globalPresetData);
                }

                // The ref parameter hands the caller the very collection stored in
                // globalPresetData. Changes made to it therefore show up in the data object that
                // is returned.
                globalPresetList = GetGlobalPresetByDevice(globalPresetData, deviceId);
                if(globalPresetList != null)
                {
                    return globalPresetData;
                }
                else
                {
                    // A device seen for the first time gets a single default preset with key 0.
                    // Later inserts go at index 1, so this default preset stays first.
                    globalPresetList = CreateNewGlobalPresets(0,
                        LocalizableStrings.Labels.DefaultGlobalPreset, false, InitPreset(GamePresetManager.Shared.FactoryGamePreset), false);

                    globalPresetData.ListDeviceConnected.Add(new DeviceGlobalPreset()
                    {
                        DeviceId = deviceId,
                        GlobalPresets = globalPresetList
                    });
                    
                    // Written straight away, so the new device entry is on disk before the caller
                    // uses it.
                    this.SaveGlobalPreset(globalPresetData);
                }
            }

            return globalPresetData;
        }

        /// <summary>
        /// Returns null in two cases: the temp file is missing or unreadable, or it has no entry
        /// for deviceId. Unlike GetMainGlobalPresetData, it never adds a device entry.
        /// </summary>
        public ListGlobalPreset GetTempGlobalPresetData(ref ObservableCollection<GlobalPreset> globalPresetList, int deviceId)
        {
            // Check version of temp file
            var globalPresetTempData = this.ReadGlobalPresetFromFile(FileLocations.SharedGlobalPresetTempDataPath);
            if (globalPresetTempData == null) // Return null if temp file is not exist
            {
                return null;
            }
            // Same version stamping as for the main file, but written back to the temp path only.
            var versionData = Helper.Utilities.GetAppVersionFromString(globalPresetTempData.AppVersion);
            var curVersion = Helper.Utilities.GetCurrentAppVersion();
            if (curVersion > versionData)
            {
                globalPresetTempData.AppVersion = curVersion.ToString();
                this.SaveGlobalPresetTemp(globalPresetTempData);
            }

            // get last state global presets
            globalPresetList = GetGlobalPresetByDevice(globalPresetTempData, deviceId);
            // At this point globalPresetList has already been set to null, so callers that fall
            // back to another source must set it again.
            if (globalPresetList == null) // Return null if this device global preset is not exist in temp file
            {
                return null;
            }

            return globalPresetTempData;
        }

        /// <summary>
        /// A missing file and a file that fails to parse both give null, so callers cannot tell the
        /// two apart. The exception from parsing is swallowed here.
        /// </summary>
        public ListGlobalPreset ReadGlobalPresetFromFile(string path)
        {
            ListGlobalPreset globalPresetData;
            if (File.Exists(path))
            {
                try
                {
                    globalPresetData = Util.ReadFromJsonFile<ListGlobalPreset>(path);
                }
                catch (Exception)
                {
                    globalPresetData = null;
                }
            }
            else
            {
                return null;
            }

            return globalPresetData;
        }

        public ObservableCollection<GlobalPreset> GetGlobalPresetByDevice(ListGlobalPreset globalPresetData, int deviceId)
        {
            // globalPresetData must not be null. Only the first entry with a matching DeviceId is
            // seen, so any later duplicate entry is ignored by every lookup in this class.
            var globalPresetOfDevice = globalPresetData.ListDeviceConnected.FirstOrDefault(x => x.DeviceId == deviceId);
            if(globalPresetOfDevice != null)
            {
                return globalPresetOfDevice.GlobalPresets;
            }

            return null;
        }

        public GlobalPreset GetGlobalPresetByPresetId(int presetId)
        {
            ObservableCollection<GlobalPreset> globalPresetList = null;
            GlobalPreset specialGlobalPreset = null;
            // A device id of -1 means no device is available; the method then skips the file read
            // and returns null.
            var devId = Helper.Utilities.GetConnectedDeviceIdForGettingPreset();
            if (devId != -1)
            {
                try
                {
                    // Only the main file is searched, so a preset that exists only in the temp
                    // copy is not found here. As a side effect, this call can also write the main
                    // file (version stamp or new device entry).
                    GetMainGlobalPresetData(ref globalPresetList, devId);
                    if (globalPresetList != null)
                    {
                        // Returns the first preset whose key matches, or null when the key is
                        // absent or no list was obtained.
                        specialGlobalPreset = globalPresetList.FirstOrDefault(x => x.key == presetId);
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return specialGlobalPreset;
        }

        /// <summary>
        /// Gives the stored (main file) list for the connected device, ignoring the temp copy. It
        /// returns null when no device is connected or the main file cannot be read.
        /// </summary>
        public ObservableCollection<GlobalPreset> GetGlobalPresetsFromLocalFile()
        {
            ObservableCollection<GlobalPreset> globalPresetList = null;
            var devId = Helper.Utilities.GetConnectedDeviceIdForGettingPreset();
            if (devId != -1)
            {
                try
                {
                    GetMainGlobalPresetData(ref globalPresetList, devId);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return globalPresetList;
        }

        /// <summary>
        /// Builds eleven macros, one for each ID_FUNCTION value from 0 to 10, all with key "Open".
        /// </summary>
        private List<Macro> InitMacroList()
        {
            var macroList = new List<Macro>();
            for (int i = 0; i < 11; i++)
            {
                macroList.Add(new Macro()
                {
                    key = "Open",
                    function = (ID_FUNCTION)i
                });
            }
            return macroList;
        }

        /// <summary>
        /// Default settings for a new preset: every effect level is 0, the sSH volume is 5, and
        /// head sizes are stored as text ("55" and "25") through ToString. The button and slider
        /// functions are chosen by key from the localized lists and are null if those keys are
        /// missing.
        /// </summary>
        private Preset InitPreset(GamePreset gamePreset)
        {
            return new Preset
            {
                macroList = InitMacroList(),
                gamePreset = gamePreset,
                isMacroEnabled = true,

                gameChatMix = 0,

                chatBoost = 0,
                chatBoostSelected = SUB_PRESET_ID.SUBTYPE_CHAT_BOOST_1,

                gameStereoWidener = 0,

                noiseGate = 0,
                noiseGateThreshold = 0,
                noiseGateVolume = 0,

                sSHVolumne = 5,

                superHumanHearing = 0,
                superHumanHearingSelected = SUB_PRESET_ID.SUBTYPE_SHH_LEGACY,

                surround = 0,
                surroundSelected = SUB_PRESET_ID.SUBTYPE_NX_GAME,

                headCircumference = 55d.ToString(),
                headInterAuralArc = 25d.ToString(),

                isInches = false,
                isHoverExplained = false,
                
                selectedButtonFunction = LocalizableStrings.Labels.ButtonFunctionList().FirstOrDefault(s => s.Key == DeviceSettingsInfo.Setting.SURROUND_SOUND.ToString()),
                selectedSliderFunction = LocalizableStrings.Labels.SliderFunctionList().FirstOrDefault(s => s.Key == DeviceSettingsInfo.Setting.CHAT_VOLUME.ToString())
            };
        }

        /// <summary>
        /// The limit is five presets per device. For example, a list with 4 entries gives true and
        /// one with 5 gives false.
        /// </summary>
        public bool IsAllowToCreateGlobalPreset(ObservableCollection<GlobalPreset> globalPresets)
        {
            if (globalPresets.Count() < 5)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Overwrites the whole main file with the given data, including the entries of every other
        /// device.
        /// </summary>
        public void SaveGlobalPreset(ListGlobalPreset currentListGlobalPreset)
        {
            Util.WriteToJsonFile<ListGlobalPreset>(FileLocations.SharedGlobalPresetDataPath, currentListGlobalPreset, false);
        }

        /// <summary>
        /// Same as SaveGlobalPreset(ListGlobalPreset), but targets the temp path.
        /// </summary>
        public void SaveGlobalPresetTemp(ListGlobalPreset currentListGlobalPreset)
        {
            Util.WriteToJsonFile<ListGlobalPreset>(FileLocations.SharedGlobalPresetTempDataPath, currentListGlobalPreset, false);
        }

        public ObservableCollection<GlobalPreset> CreateNewGlobalPresets(int key, string presetName, bool isNew, Preset currentPreset, bool isEditingGlobalPreset)
        {
            // A null preset is replaced by an empty Preset that only has the eleven default
            // macros, not the InitPreset defaults.
            if (currentPreset == null)
            {
                currentPreset = new Preset();
                currentPreset.macroList = InitMacroList();
            }

            return new ObservableCollection<GlobalPreset>
            {
                new GlobalPreset(key, presetName, isNew, currentPreset, isEditingGlobalPreset)
            };
        }

        /// <summary>
        /// Stamps the version and always appends a new device entry, even when productId already
        /// has one. Since lookups take the first match, an appended duplicate is not the one they
        /// find.
        /// </summary>
        public ListGlobalPreset UpdateListGlobalPreset(VersionInfo currentVersion, int productId, ObservableCollection<GlobalPreset> globalPreset, ListGlobalPreset globalPresetData)
        {
            if (globalPresetData == null)
            {
                globalPresetData = new ListGlobalPreset();
            }

            globalPresetData.AppVersion = currentVersion.ToString();
            globalPresetData.ListDeviceConnected.Add(new DeviceGlobalPreset
            {
                DeviceId = productId,
                GlobalPresets = globalPreset
            });
            
            return globalPresetData;
        }

        public GlobalPreset GetNewGlobalPreset(ObservableCollection<GlobalPreset> globalPresets, Preset preset)
        {
            // Keys 100 and 101 are left out of the maximum, so they never push the next key up.
            // For example, keys 0, 1, 2 and 100 give max 2 and a new key of 3. If no other key is
            // present, Max throws on the empty sequence.
            var key = globalPresets.Where(x => x.key != 101
                                          && x.key != 100)
                .Max(x => x.key) + 1;

            return new GlobalPreset(key, LocalizableStrings.Labels.DefaultPresetName, true,
                new Preset(preset),
                false);
        }

        /// <summary>
        /// Order of sources: temp copy, then main file, then a freshly created default. It returns
        /// null only when no device is connected.
        /// </summary>
        public ObservableCollection<GlobalPreset> GetGlobalPresets()
        {
            ListGlobalPreset globalPresetData = null;
            ObservableCollection<GlobalPreset> globalPresetList = null;

            var devId = Helper.Utilities.GetConnectedDeviceIdForGettingPreset();
            if (devId != -1)
            {
                try
                {
                    // Get temp global presets if exist
                    globalPresetData = GetTempGlobalPresetData(ref globalPresetList, devId);
                    // A non-null result means the temp file had this device's list, and
                    // globalPresetList was set by the call.
                    if(globalPresetData != null)
                    {
                        return globalPresetList;
                    }

                    // Load latest global presets & show it to current connected device
                    globalPresetData = GetMainGlobalPresetData(ref globalPresetList, devId);
                    // This is null only when the main file is missing or unreadable. For any
                    // readable main file, GetMainGlobalPresetData adds the device entry itself.
                    if (globalPresetData != null)
                    {
                        return globalPresetList;
                    }

                    // Neither file has this device, so both are created with one default preset.
                    // Writing the working copy too keeps the next call on the first branch. A
                    // stored file that exists but cannot be read is kept, not replaced.
                    globalPresetList = CreateNewGlobalPresets(0,
                        LocalizableStrings.Labels.DefaultGlobalPreset, false, InitPreset(GamePresetManager.Shared.FactoryGamePreset), false);
                    
                    // The new data holds only this device's entry, so the files written from it
                    // contain no other device.
                    globalPresetData = new ListGlobalPreset() { AppVersion = Helper.Utilities.GetCurrentAppVersion().ToString() };
                    globalPresetData.ListDeviceConnected.Add(new DeviceGlobalPreset()
                    {
                        DeviceId = devId,
                        GlobalPresets = globalPresetList
                    });

                    // Only a missing main file is written. An unreadable one is left alone, as the
                    // comment above notes.
                    if (!File.Exists(FileLocations.SharedGlobalPresetDataPath))
                    {
                        this.SaveGlobalPreset(globalPresetData);
                    }
                    this.SaveGlobalPresetTemp(globalPresetData);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return globalPresetList;
        }

        /// <summary>
        /// Rebuilds the list after an edit or add is cancelled, checking each preset against the
        /// stored main-file list by key. It needs a connected device with a readable main file,
        /// because a null stored list would throw on the lookup.
        /// </summary>
        public ObservableCollection<GlobalPreset> ResetStateGlobalPreset(ObservableCollection<GlobalPreset> globalPresets)
        {
            var globalPresetsUpdate = GetGlobalPresetsFromLocalFile();
            var globalPresetLists = new ObservableCollection<GlobalPreset>();

            foreach (var preset in globalPresets)
            {
                var globalPreset = globalPresetsUpdate.FirstOrDefault(x => x.key == preset.key);
                // A cancelled preset that was never saved is dropped from the result. The add/edit
                // flag is cleared, and the first preset waiting for reset is released.
                if (preset.IsCanceled && globalPreset == null)
                {
                    MainContentViewModel.Shared.isAddEditGlobalPreset = false;
                    var activeGlobalPreset = globalPresets.FirstOrDefault(x => x.IsWaitingForReset);
                    if (activeGlobalPreset != null)
                    {
                        activeGlobalPreset.IsWaitingForReset = false;
                    }
                }
                else if (preset.IsCanceled && globalPreset != null)
                {
                    // A cancelled preset that exists on disk is kept, with its stored name put
                    // back. This undoes a rename in progress, and the rename flag is cleared too.
                    preset.IsCanceled = false;
                    preset.presetName = globalPreset.presetName;
                    globalPresetLists.Add(preset);
                    MainContentViewModel.Shared.isRenameGlobalPreset = false;
                }
                else
                {
                    // Presets that were not cancelled pass through unchanged, and their order is
                    // kept.
                    globalPresetLists.Add(preset);
                }
            }

            return globalPresetLists;
        }

        /*
         * Save temp global preset file
         * Save normal state global preset list to share temp global preset file
         */
        public void SaveGlobalPresetTemp(ObservableCollection<GlobalPreset> currentGlobalPreset)
        {
            // Reads the temp copy and falls back to the main file, so a missing temp file is first
            // filled with all of the main file's devices. If neither file can be read, nothing is
            // saved.
            var connectedDeviceId = Helper.Utilities.GetConnectedDeviceIdForGettingPreset();
            var globalPresetData = this.ReadGlobalPresetFromFile(FileLocations.SharedGlobalPresetTempDataPath)
                                ?? this.ReadGlobalPresetFromFile(FileLocations.SharedGlobalPresetDataPath);

            if (globalPresetData == null)
            {
                return;
            }

            // The device's list is replaced wholesale by currentGlobalPreset, or added when the
            // device has no entry yet. Entries for other devices are left as read.
            var globalPresetOfDevice = globalPresetData.ListDeviceConnected.FirstOrDefault(x => x.DeviceId == connectedDeviceId);
            if(globalPresetOfDevice == null)
            {
                globalPresetOfDevice = new DeviceGlobalPreset
                {
                    DeviceId = connectedDeviceId,
                    GlobalPresets = currentGlobalPreset
                };

                globalPresetData.ListDeviceConnected.Add(globalPresetOfDevice);
            }
            else
            {
                globalPresetOfDevice.GlobalPresets = currentGlobalPreset;
            }

            this.SaveGlobalPresetTemp(globalPresetData);
        }

        /*
         * Save global preset file
         * Save normal state global preset list to share global preset file
         */
        public void SaveGlobalPreset(ObservableCollection<GlobalPreset> currentGlobalPreset)
        {
            // Works like the collection overload of SaveGlobalPresetTemp, but it reads and writes
            // only the main file and has no fallback. A missing or unreadable main file means
            // nothing is saved.
            var connectedDeviceId = Helper.Utilities.GetConnectedDeviceIdForGettingPreset();
            var globalPresetData = this.ReadGlobalPresetFromFile(FileLocations.SharedGlobalPresetDataPath);

            if (globalPresetData == null)
            {
                return;
            }

            var globalPresetOfDevice = globalPresetData.ListDeviceConnected.FirstOrDefault(x => x.DeviceId == connectedDeviceId);
            if (globalPresetOfDevice == null)
            {
                globalPresetOfDevice = new DeviceGlobalPreset
                {
                    DeviceId = connectedDeviceId,
                    GlobalPresets = currentGlobalPreset
                };

                globalPresetData.ListDeviceConnected.Add(globalPresetOfDevice);
            }
            else
            {
                globalPresetOfDevice.GlobalPresets = currentGlobalPreset;
            }

            this.SaveGlobalPreset(globalPresetData);
        }


        /// <summary>
        /// Removes the preset by key from the stored main-file list. Then the temp file gets
        /// globalPresetList exactly as passed, so the working copy holds whatever the caller's list
        /// contains.
        /// </summary>
        public void DeleteGlobalPreset(ObservableCollection<GlobalPreset> globalPresetList, GlobalPreset presetToDelete)
        {
            var connectedDeviceId = Helper.Utilities.GetConnectedDeviceIdForGettingPreset();
            var globalPresetData = this.ReadGlobalPresetFromFile(FileLocations.SharedGlobalPresetDataPath);

            if (globalPresetData == null)
            {
                return;
            }

            var globalPresetOfDevice = globalPresetData.ListDeviceConnected.FirstOrDefault(x => x.DeviceId == connectedDeviceId);
            if (globalPresetOfDevice == null)
            {
                return;
            }
            
            var globalPresets = globalPresetOfDevice.GlobalPresets;
            if (globalPresets == null)
            {
                return;
            }
            
            // If the key is not stored, FirstOrDefault gives null and Remove does nothing. The
            // main file is still rewritten.
            globalPresets.Remove(globalPresets.FirstOrDefault(x => x.key == presetToDelete.key));
            
            this.SaveGlobalPreset(globalPresetData);
            this.SaveGlobalPresetTemp(globalPresetList);
        }

        /// <summary>
        /// Returns a new collection holding the same preset objects. The only change is that the
        /// preset with the matching key gets isNew set to true; its name is not changed here.
        /// </summary>
        public ObservableCollection<GlobalPreset> RenameGlobalPreset(ObservableCollection<GlobalPreset> globalPresetList, GlobalPreset presetToRename)
        {
            ObservableCollection<GlobalPreset> newList = new ObservableCollection<GlobalPreset>();
            foreach (var preset in globalPresetList)
            {
                if (preset.key == presetToRename.key)
                {
                    preset.isNew = true;
                }
                newList.Add(preset);
            }

            return newList;
        }

        /// <summary>
        /// Returns the current list when the dialog is cancelled or the XML gives no preset. It
        /// returns null after any exception, once it has logged it and shown an error dialog.
        /// </summary>
        public List<GlobalPreset> ImportGlobalPresetFromFile()
        {
            bool result;
            List<GlobalPreset> globalPresetLists;
            try
            {
                result = false;
                globalPresetLists = GetGlobalPresets().ToList();

                // OpenFileDialog
                var openFileDialog = Util.CreateOpenFileDialog("XML|*.xml", "xml", "Import");
                // The list is loaded before the dialog opens, so the keys below come from what
                // GetGlobalPresets returned (temp copy first).
                if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return globalPresetLists;
                }

                // Create global preset object
                var globalPreset = Util.CreateObject(openFileDialog.FileName, new GlobalPreset()) as GlobalPreset;
                if (globalPreset == null)
                {
                    return globalPresetLists;
                }

                // The new key is one above the highest current key. For example, keys 0, 1 and 3
                // give 4. Max throws if the list is empty, and that exception is caught below.
                globalPreset.key = globalPresetLists.Max(x => x.key) + 1;

                // Check exist global preset
                var existingPreset =
                    globalPresetLists.FirstOrDefault(p => p.presetName.Equals(globalPreset.presetName));

                if (existingPreset != null)
                {
                    // Exist renamed global preset
                    if (existingPreset.key < 1)
                    {
                        // A name match on a preset with key below 1, such as the default preset
                        // with key 0, keeps the key computed above and adds "[Imported]" to the
                        // name. This way the default preset is never overwritten.
                        globalPreset.key = globalPresetLists.Max(x => x.key) + 1;
                        globalPreset.presetName += "[Imported]";
                    }
                    else
                    {
                        // A name match on any other preset reuses its key, so AddGlobalPreset
                        // replaces that preset instead of adding one.
                        globalPreset.key = existingPreset.key;
                    }

                }

                // The limit is checked against the main file before any key matching. So at five
                // stored presets, even an import that would replace an existing one is refused.
                if (!IsLimitNumberGlobalPreset())
                {
                    // Check case none import game preset
                    if (globalPreset.preset != null && globalPreset.preset.gamePreset != null)
                    {
                        // The embedded game preset is imported first. If that fails, the global
                        // preset is not added.
                        result = GamePresetManager.Shared.ImportGamePresetFromGlobalPreset(globalPreset.preset.gamePreset);
                    }
                    else
                    {
                        result = true;
                    }

                    // result is only false here when an embedded game preset failed to import, and
                    // adding is skipped then.
                    result = result && AddGlobalPreset(globalPreset);

                    if (result)
                    {
                        Helper.Utilities.ShowSuccessDialog(LocalizableStrings.Titles.DialogGlobalPreset,
                            LocalizableStrings.Messages.DialogMessageImportPresetSuccess);
                    }
                }
                else
                {
                    Helper.Utilities.ShowErrorDialog(LocalizableStrings.Titles.DialogGlobalPreset,
                        LocalizableStrings.Messages.DialogMessageAddPresetNotAllow);
                }

                // Reload global preset list
                globalPresetLists = GetGlobalPresets().ToList();

                // The list is reloaded, so the result shows what the files now hold, not the
                // in-memory object built above.
                return globalPresetLists;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                Helper.Utilities.ShowErrorDialog(LocalizableStrings.Titles.DialogGlobalPreset,
                    LocalizableStrings.Messages.DialogMessageImportPresetFailed);
                return null;
            }
        }

        /// <summary>
        /// Merges one preset into the device's list in the main file: it replaces the preset with
        /// the same key, or inserts it at index 1 after the default preset. It then mirrors the
        /// same change into the temp copy.
        /// </summary>
        private bool AddGlobalPreset(GlobalPreset globalPreset)
        {
            var connectedDeviceId = Helper.Utilities.GetConnectedDeviceIdForGettingPreset();

            try
            {
                // An unreadable or missing main file gives null, and the property access on the
                // next line then throws. That exception is logged and rethrown.
                var globalPresetData = this.ReadGlobalPresetFromFile(FileLocations.SharedGlobalPresetDataPath);
                var globalPresetOfDevice = globalPresetData.ListDeviceConnected.FirstOrDefault(x => x.DeviceId == connectedDeviceId);
                if (globalPresetOfDevice == null)
                {
                    return false;
                }

                var globalPresetList = globalPresetOfDevice.GlobalPresets;

                // An empty or null stored list is filled from GetGlobalPresets before the merge,
                // so the default preset is there to keep index 0.
                if (globalPresetList == null || globalPresetList.Count < 1)
                {
                    globalPresetList = new ObservableCollection<GlobalPreset>();
                    foreach (var preset in GetGlobalPresets())
                    {
                        globalPresetList.Add(preset);
                    }
                    globalPresetOfDevice.GlobalPresets = globalPresetList;
                }


                var p = globalPresetList.FirstOrDefault(x => x.key == globalPreset.key);
                if (p != null)
                {
                    var index = globalPresetList.IndexOf(p);
                    globalPresetList[index] = globalPreset;
                }
                else
                {
                    // Replacing a preset with an existing key is always allowed. Only a brand-new
                    // key is refused once five presets are stored.
                    if (globalPresetList.Count >= 5)
                    {
                        Helper.Utilities.ShowErrorDialog(LocalizableStrings.Titles.DialogGlobalPreset,
                            LocalizableStrings.Messages.DialogMessageAddPresetNotAllow);
                        return false;
                    }
                    
                    globalPresetList.Insert(1, globalPreset);
                }

                this.SaveGlobalPreset(globalPresetData);
                // The temp overload for a single preset does nothing when the temp file is missing
                // or has no entry for this device.
                this.SaveGlobalPresetTemp(globalPreset);
                return true;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                throw e;
            }
        }

        /// <summary>
        /// Returns true when the device's stored list has five or more presets. It returns false
        /// when the device has no entry or its list is null. A missing main file makes the lookup
        /// throw, and that exception is logged and rethrown.
        /// </summary>
        private bool IsLimitNumberGlobalPreset()
        {
            var connectedDeviceId = Helper.Utilities.GetConnectedDeviceIdForGettingPreset();

            try
            {
                var globalPresetData = this.ReadGlobalPresetFromFile(FileLocations.SharedGlobalPresetDataPath);
                var globalPresetOfDevice = globalPresetData.ListDeviceConnected.FirstOrDefault(x => x.DeviceId == connectedDeviceId);
                if (globalPresetOfDevice == null)
                {
                    return false;
                }

                var globalPresetList = globalPresetOfDevice.GlobalPresets;

                return globalPresetList != null && !(globalPresetList.Count < 5);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                throw e;
            }
        }

        /// <summary>
        /// Merges one preset into the temp copy's list for the connected device, by key or by
        /// inserting at index 1. It then saves through the collection overload, which reads the
        /// temp file again and replaces the device's list.
        /// </summary>
        public void SaveGlobalPresetTemp(GlobalPreset globalPreset)
        {
            var connectedDeviceId = Helper.Utilities.GetConnectedDeviceIdForGettingPreset();
            // Unlike the collection overload, this one has no fallback to the main file; without a
            // temp file nothing happens.
            var globalPresetData = this.ReadGlobalPresetFromFile(FileLocations.SharedGlobalPresetTempDataPath);
            if (globalPresetData == null)
            {
                return;
            }

            var globalPresetOfDevice = globalPresetData.ListDeviceConnected.FirstOrDefault(x => x.DeviceId == connectedDeviceId);
            if(globalPresetOfDevice == null)
            {
                return;
            }
            
            var globalPresetList = globalPresetOfDevice.GlobalPresets;

            var p = globalPresetList.FirstOrDefault(x => x.key == globalPreset.key);
            if (p != null)
            {
                var index = globalPresetList.IndexOf(p);
                globalPresetList[index] = globalPreset;
            }
            else
            {
                globalPresetList.Insert(1, globalPreset);
            }

            this.SaveGlobalPresetTemp(globalPresetList);
        }

        /// <summary>
        /// Writes a copy of the selected preset to a chosen XML file. Unlike import, it rethrows
        /// after logging the error and showing the dialog, so callers must handle the failure.
        /// </summary>
        public void ExportGlobalPresetToFile()
        {
            try
            {
                // Create GlobalPreset object to save
                var globalPresetToSave = new GlobalPreset(MainContentViewModel.Shared.SelectedGlobalPreset);

                // Save when current global preset state is 'New'
                if (globalPresetToSave.key < 1)
                {
                    // A preset with key below 1, such as the default one, can only be exported
                    // while it is being edited. Otherwise an error is shown and nothing is
                    // written.
                    if (!globalPresetToSave.IsEditing)
                    {
                        Helper.Utilities.ShowErrorDialog(LocalizableStrings.Titles.DialogGlobalPreset,
                            LocalizableStrings.Messages.DialogMessageExportPresetFailed);
                        return;
                    }

                    // The exported copy gets the fixed key 50 and an "[Imported]" suffix. On
                    // import, the key is then recomputed from the target list.
                    globalPresetToSave.key = 50;
                    globalPresetToSave.presetName = globalPresetToSave.presetName + "[Imported]";
                }

                // clear editing state
                if (globalPresetToSave.IsEditing)
                {
                    // The flag is cleared only on the copy, so the selected preset keeps its
                    // editing state.
                    globalPresetToSave.IsEditing = false;
                }

                // Save file dialog
                var saveFileDialog = Util.CreateSaveFileDialog("XML|*.xml", "xml", "Export");
                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                // Save to xml file global preset file
                var globalPresetXml = Util.CreateXML(globalPresetToSave);
                // Any existing file at the chosen path is overwritten.
                File.WriteAllText(saveFileDialog.FileName, globalPresetXml);
                Helper.Utilities.ShowSuccessDialog(LocalizableStrings.Titles.DialogGlobalPreset,
                    LocalizableStrings.Messages.DialogMessageExportPresetSuccess);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                Helper.Utilities.ShowErrorDialog(LocalizableStrings.Titles.DialogGlobalPreset,
                    LocalizableStrings.Messages.DialogMessageExportPresetFailed);
                throw;
            }
        }

        /// <summary>
        /// Save global preset file
        /// </summary>
        /// <param name="globalPreset"></param>
        public void SaveGlobalPreset(GlobalPreset globalPreset)
        {
            // Merges one preset into the device's list in the main file, by key or by inserting at
            // index 1. It then hands the list to the collection overload, which reads the main
            // file again and writes it. Without a readable main file or a device entry, nothing is
            // saved.
            var connectedDeviceId = Helper.Utilities.GetConnectedDeviceIdForGettingPreset();
            var globalPresetData = ReadGlobalPresetFromFile(FileLocations.SharedGlobalPresetDataPath);
            if (globalPresetData == null)
            {
                return;
            }
            
            var globalPresetOfDevice = globalPresetData.ListDeviceConnected.FirstOrDefault(x => x.DeviceId == connectedDeviceId);
            if(globalPresetOfDevice == null)
            {
                return;
            }

            var globalPresetList = globalPresetOfDevice.GlobalPresets;

            var p = globalPresetList.FirstOrDefault(x => x.key == globalPreset.key);
            if (p != null)
            {
                var index = globalPresetList.IndexOf(p);
                globalPresetList[index] = globalPreset;
            }
            else
            {
                globalPresetList.Insert(1, globalPreset);
            }

            SaveGlobalPreset(globalPresetList);
        }
    }
}
