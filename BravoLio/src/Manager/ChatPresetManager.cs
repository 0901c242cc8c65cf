/*
 * Specialises the generic preset manager for chat presets: it supplies the file name, factory
 * names, the way a preset is built and the cancel handling, and exposes chat-named wrappers around
 * the base list, reset and save calls. One shared instance is created on first use of Shared.
 * FACTORY_COUNT is passed to the base when saving and when picking a new key.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BravoLio.Bridge.Model;
using BravoLio.ViewModel.Content;

namespace BravoLio.Manager
{
    /// <summary>
    /// Chat presets: the four factory presets (keys 0 to 3) and the user's, at most eight in all.
    /// </summary>
    public class ChatPresetManager : PresetManager<ChatPreset>
    {
        public const int FACTORY_COUNT = 4;

        private static ChatPresetManager shared;

        public static ChatPresetManager Shared
        {
            get
            {
                if (shared == null)
                {
                    shared = new ChatPresetManager();
                }

                return shared;
            }
        }

        protected override string FileName
        {
            get { return "ChatPreset.json"; }
        }

        protected override List<string> FactoryNames()
        {
            return LocalizableStrings.Labels.ChatPresetList();
        }

        protected override ChatPreset CreatePreset(int key, string presetName, bool isNew, Band band)
        {
            // Builds every chat preset with IsEditing false, whatever state the caller holds.
            return new ChatPreset(key, presetName, isNew, false, band);
        }

        /// <summary>
        /// A canceled new preset clears the add/edit flag on the shared main content view model; a
        /// canceled existing one clears the rename flag instead.
        /// </summary>
        protected override void OnCanceled(bool isNewPreset)
        {
            if (isNewPreset)
                MainContentViewModel.Shared.isAddEditChatPreset = false;
            else
                MainContentViewModel.Shared.isRenameChatPreset = false;
        }

        public ObservableCollection<ChatPreset> GetListChatPresets()
        {
            return GetListPresets();
        }

        public ObservableCollection<ChatPreset> ResetStateChatPreset(ObservableCollection<ChatPreset> chatPresets)
        {
            return ResetState(chatPresets);
        }

        public void SaveChatPresets(IEnumerable<ChatPreset> chatPresets)
        {
            SavePresets(chatPresets, FACTORY_COUNT);
        }

        /// <summary>
        /// A new preset, still waiting for its name, with flat bands.
        /// </summary>
        public ChatPreset GetNewChatPreset()
        {
            return CreatePreset(GetNewKey(FACTORY_COUNT), LocalizableStrings.Labels.DefaultPresetName, true, new Band());
        }
    }
}
