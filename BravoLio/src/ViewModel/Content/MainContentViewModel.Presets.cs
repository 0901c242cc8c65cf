/*
 * Exposes feature-enable flags for the view, loads a global preset's values into the view model
 * and can push them to the device, and maintains the game, chat, mic and global preset lists.
 * LoadPreset fills the lists from the preset managers and selects the key-0 entries.
 * LoadConfigurationValueFromFile copies a global preset into backing fields, picks the matching
 * sub-selections, and then either sends every setting or loads the game preset without sending.
 * Macro key presses flip single features between 0 and 1 when their controls are enabled, while
 * master mute is routed through the parent event. Creating or changing presets rebuilds the shared
 * lists' state and marks the selected global preset as edited when its contents change.
 */
namespace BravoLio.ViewModel.Content
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Bridge.Model;
    using Bridge.Resources.Constants;
    using static Bridge.Resources.Constants.Enumeration;
    using Common.ApiDevices.Cnx;
    using Common.ApiDevices.TwoPointFive;
    using static Common.DTO.DeviceSettingsInfo;
    using EliteUSB;
    using Helper;
    using Manager;
    using Microsoft.Win32;
    using Model;
    using BravoLio.ViewModel.Content.Shared;
    using TBWinAudioWrapper;
    public partial class MainContentViewModel : ConsumerToolViewModel
    {
        /// <summary>
        /// Like the other enable flags below, the setter raises PropertyChanged only when the value
        /// actually changes, so assigning the same value twice does not refresh bindings again.
        /// </summary>
        public bool IsGameStereoEnabled
        {
            get { return this._isGameStereoEnabled; }
            set
            {
                if (this._isGameStereoEnabled != value)
                {
                    this._isGameStereoEnabled = value;
                    this.OnPropertyChanged("IsGameStereoEnabled");
                }
            }
        }
        public bool IsGameStereoLevelEnabled
        {
            get { return this._isGameStereoLevelEnabled; }
            set
            {
                if (this._isGameStereoLevelEnabled != value)
                {
                    this._isGameStereoLevelEnabled = value;
                    this.OnPropertyChanged("IsGameStereoLevelEnabled");
                }
            }
        }
        public bool IsGameDialogBoostEnabled
        {
            get { return this._isGameDialogBoostEnabled; }
            set
            {
                if (this._isGameDialogBoostEnabled != value)
                {
                    this._isGameDialogBoostEnabled = value;
                    this.OnPropertyChanged("IsGameDialogBoostEnabled");
                }
            }
        }
        public bool IsGameDialogBoostLevelEnabled
        {
            get { return this._isGameDialogBoostLevelEnabled; }
            set
            {
                if (this._isGameDialogBoostLevelEnabled != value)
                {
                    this._isGameDialogBoostLevelEnabled = value;
                    this.OnPropertyChanged("IsGameDialogBoostLevelEnabled");
                }
            }
        }
        public bool IsGameTrebleBoostEnabled
        {
            get { return this._isGameTrebleBoostEnabled; }
            set
            {
                if (this._isGameTrebleBoostEnabled != value)
                {
                    this._isGameTrebleBoostEnabled = value;
                    this.OnPropertyChanged("IsGameTrebleBoostEnabled");
                }
            }
        }
        public bool IsGameTrebleBoostLevelEnabled
        {
            get { return this._isGameTrebleBoostLevelEnabled; }
            set
            {
                if (this._isGameTrebleBoostLevelEnabled != value)
                {
                    this._isGameTrebleBoostLevelEnabled = value;
                    this.OnPropertyChanged("IsGameTrebleBoostLevelEnabled");
                }
            }
        }
        public bool IsGameBassBoostEnabled
        {
            get { return this._isGameBassBoostEnabled; }
            set
            {
                if (this._isGameBassBoostEnabled != value)
                {
                    this._isGameBassBoostEnabled = value;
                    this.OnPropertyChanged("IsGameBassBoostEnabled");
                }
            }
        }
        public bool IsGameBassBoostLevelEnabled
        {
            get { return this._isGameBassBoostLevelEnabled; }
            set
            {
                if (this._isGameBassBoostLevelEnabled != value)
                {
                    this._isGameBassBoostLevelEnabled = value;
                    this.OnPropertyChanged("IsGameBassBoostLevelEnabled");
                }
            }
        }
        /// <summary>
        /// Unlike the plain enable flags, a change here is also written into the selected global
        /// preset (marking it as edited) and forwarded to the parent as a HoverExplained event.
        /// </summary>
        public bool IsHoverExplained
        {
            get { return this._isHoverExplained; }
            set
            {
                if (this._isHoverExplained != value)
                {
                    this._isHoverExplained = value;

                    // With no selected global preset, the value still changes and the parent is
                    // still notified; only the write-back and the editing flag are skipped.
                    if (this._selectedGlobalPreset != null)
                    {
                        this._selectedGlobalPreset.preset.isHoverExplained = this.IsHoverExplained;
                        this.SetGlobalPresetEditingFlag(true);
                    }

                    this.ParentEventChanged?.Invoke(this, new ParentEventArgs(EventType.HoverExplained, this.IsHoverExplained));
                    this.OnPropertyChanged("IsHoverExplained");
                }
            }
        }

        /// <summary>
        /// Decides which controls are usable from the first entry in Devices. Every feature flag is
        /// cleared first, and they are turned back on only when that device's property container is
        /// a LongBowRx, LongBowTx or Dagger; any other container leaves them all off.
        /// </summary>
        private void EnableControls()
        {
            // With a null or empty Devices collection the method returns without touching any
            // flag.
            if (this.Devices != null && this.Devices.Count > 0)
            {
                this.IsRequireConnection = this.Devices.First().Value.Device.PropertyContainer.IsWirelessConnecAvailable;

                // disable all controls before we determine the device type.
                this.IsGameChatMixEnabled = false;
                this.IsMicrophoneBoostEnabled = false;
                this.IsMicrophoneBoostLevelEnabled = false;
                this.IsNoiseGateLevelEnabled = false;
                this.IsNoiseGateEnabled = false;
                this.IsMicMonitorEnabled = false;
                this.IsChatBoostEnabled = false;
                this.IsSSHEnabled = false;
                this.IsMicMonitorLevelEnabled = false;
                this.IsVolumnLevelEnabled = false;
                this.IsSurroundEnabled = false;
                this.IsSHHVolumeEnabled = false;
                this.IsGameStereoEnabled = false;
                this.IsGameDialogBoostEnabled = false;
                this.IsGameTrebleBoostEnabled = false;
                this.IsGameBassBoostEnabled = false;

                // The 'as' casts yield null for other container types, so this branch is taken
                // only for the three listed types.
                if ((this.Devices.First().Value.Device.PropertyContainer as LongBowRx) != null
                    || (this.Devices.First().Value.Device.PropertyContainer as LongBowTx) != null
                    || (this.Devices.First().Value.Device.PropertyContainer as Dagger) != null)
                {
                    this.IsGameChatMixEnabled = true;
                    this.IsMicrophoneBoostEnabled = true;
                    this.IsMicrophoneBoostLevelEnabled = true;
                    this.IsNoiseGateLevelEnabled = true;
                    this.IsNoiseGateEnabled = true;
                    this.IsMicMonitorEnabled = true;
                    this.IsChatBoostEnabled = true;
                    this.IsSSHEnabled = true;
                    this.IsMicMonitorLevelEnabled = true;
                    this.IsVolumnLevelEnabled = true;
                    this.IsSurroundEnabled = true;
                    this.IsGameStereoEnabled = true;
                    this.IsGameDialogBoostEnabled = true;
                    this.IsGameTrebleBoostEnabled = true;
                    this.IsGameBassBoostEnabled = true;

                    // if mic monitor is off, disable the level.
                    if (this._micMonitor == 0)
                    {
                        this.IsMicMonitorLevelEnabled = false;
                    }

                    // if microphone boost is off, disable the level.
                    if (this._microphoneBoost == 0)
                    {
                        this.IsMicrophoneBoostLevelEnabled = false;
                    }
                }

                // These values are different for LongBow RX/TX and Dagger
                if ((this.Devices.First().Value.Device.PropertyContainer as LongBowRx) != null
                    || (this.Devices.First().Value.Device.PropertyContainer as LongBowTx) != null
                    || (this.Devices.First().Value.Device.PropertyContainer as Dagger) != null)
                {
                    // These maxima are set only for the same three container types; for any other
                    // device the existing GameChatMixMax and GameBassBoostMax values are kept.
                    this.GameChatMixMax = 10;
                    this.GameBassBoostMax = 50;
                }
            }
        }

        /// <summary>
        /// Setting the value pushes the mute state to playback, mutes or unmutes the microphone
        /// through TBWinAudio using the connected device's vendor and product IDs, and saves or
        /// restores the microphone boost level around the mute.
        /// </summary>
        public bool IsMasterMuted
        {
            get { return this._isMasterMuted; }
            set
            {
                if (this._isMasterMuted != value)
                {
                    this._isMasterMuted = value;
                    // While the sound handler reports its window is open, the mute change is
                    // queued through AddData; otherwise the playback mute is applied directly with
                    // TBWinAudio.
                    if (this.soundHandler != null)
                    {
                        if (!this.soundHandler.IsWindowsClosed())
                        {
                            this.soundHandler.AddData(this.soundHandler.CreateDictForSendingSoundData(Setting.Mute, value));
                        }
                        else
                        {
                            TBWinAudio.SetPlaybackMuted((ushort)EliteUSB.DeviceManager.DefaultManager.ConnectedDevice().VendorId, (ushort)EliteUSB.DeviceManager.DefaultManager.ConnectedDevice().ProductId, value);
                        }

                    }

                    if (this._isMasterMuted)
                    {
                        // The current boost level is saved before muting so the unmute branch can
                        // restore it; for example a boost of 1 is stored here and assigned back to
                        // MicrophoneBoost on unmute.
                        this._micTemp = this._microphoneBoost;
                        TBWinAudio.SetMicMuted((ushort)EliteUSB.DeviceManager.DefaultManager.ConnectedDevice().VendorId, (ushort)EliteUSB.DeviceManager.DefaultManager.ConnectedDevice().ProductId, true);
                    }
                    else
                    {
                        // The saved value is assigned through the MicrophoneBoost property rather
                        // than the field, so its setter runs on unmute.
                        TBWinAudio.SetMicMuted((ushort)EliteUSB.DeviceManager.DefaultManager.ConnectedDevice().VendorId, (ushort)EliteUSB.DeviceManager.DefaultManager.ConnectedDevice().ProductId, false);
                        this.MicrophoneBoost = this._micTemp;
                    }

                    this.OnPropertyChanged("IsMasterMuted");
                }
            }
        }

        /// <summary>
        /// The mic monitor response is 1 only when the slider is assigned to the advanced key
        /// function (the sidetone volume). Every other slider choice sends 0.
        /// </summary>
        private void EnableMicmonitor(string selectedSlider)
        {
            // The comparison is against the enum member's name as a string, so slider keys must
            // match Setting member names exactly for the response to be 1.
            if (selectedSlider == Setting.SIDETONE_VOLUME.ToString())
            {
                this.SendDeviceSettingCommand(Setting.MicMonitorResponse, 1);
            }
            else
            {
                this.SendDeviceSettingCommand(Setting.MicMonitorResponse, 0);
            }
        }

        /// <summary>
        /// Copies a global preset into the view model. A null preset is ignored. When isSendCommand
        /// is true the game preset becomes the selection and all settings are sent for the
        /// currently selected global preset; otherwise the game preset is loaded with its send flag
        /// false.
        /// </summary>
        private void LoadConfigurationValueFromFile(GlobalPreset globalPreset, bool isSendCommand)
        {
            if (globalPreset == null)
            {
                return;
            }

            GamePreset selectedGamePreset;
            // The game preset is looked up by key in GamePresets, falling back to the key-0 entry;
            // if neither exists the result is null. A global preset with no game preset uses the
            // manager's master-muted default instead.
            if (globalPreset.preset.gamePreset != null)
            {
                selectedGamePreset = this.GamePresets.FirstOrDefault(p => p.key == globalPreset.preset.gamePreset.key) ??
                                     this.GamePresets.FirstOrDefault(x => x.key == 0);
            }
            else
            {
                selectedGamePreset = GamePresetManager.Shared.DefaultGamePresetForMasterMuted;
            }

            // These values go straight into backing fields, so their property setters do not run;
            // the OnPropertyChanged calls further down refresh the bindings instead.
            this._gameChatMix = globalPreset.preset.gameChatMix;
            this._noiseGateVolume = globalPreset.preset.noiseGateVolume;
            this._noiseGate = globalPreset.preset.noiseGate;
            this._chatBoost = globalPreset.preset.chatBoost;
            this._superHumanHearing = globalPreset.preset.superHumanHearing;
            this._surround = globalPreset.preset.surround;
            this._gameStereoWidener = globalPreset.preset.gameStereoWidener;

            // A stored sub-preset ID of 0 counts as unset and is replaced by a default selector.
            // If no list item has the chosen key, FirstOrDefault leaves the selection null.
            SUB_PRESET_ID subChatBoost = globalPreset.preset.chatBoostSelected != 0 ? globalPreset.preset.chatBoostSelected : SUB_PRESET_ID.SELECTOR_CH_SSH_SIMPLE;
            this.SelectedChatBoostItem = this.ChatBoostItemList.FirstOrDefault(s => s.Key == subChatBoost);

            SUB_PRESET_ID sshPresetSelected = globalPreset.preset.superHumanHearingSelected != 0 ? globalPreset.preset.superHumanHearingSelected : SUB_PRESET_ID.SELECTOR_CH_SSH_BAL;
            this.SelectedSSHItem = this.SSHItemList.FirstOrDefault(s => s.Key == sshPresetSelected);

            SUB_PRESET_ID surroundAudioSelected = globalPreset.preset.surroundSelected != 0 ? globalPreset.preset.surroundSelected : SUB_PRESET_ID.SELECTOR_GM_SR_LEFT;
            this.SelectedNXItem = this.NXItemList.FirstOrDefault(s => s.Key == surroundAudioSelected);

            // A null key falls back to master mute for the button and to the advanced key function
            // (the sidetone volume) for the slider.
            string buttonFunction = globalPreset.preset.selectedButtonFunction.Key ?? Setting.MASTER_MUTE.ToString();
            this.SelectedButtonFunction = this.ButtonFunctionList.FirstOrDefault(s => s.Key == buttonFunction);

            string sliderFunction = globalPreset.preset.selectedSliderFunction.Key ?? Setting.SIDETONE_VOLUME.ToString();
            this.SelectedSliderFunction = this.SliderFunctionList.FirstOrDefault(s => s.Key == sliderFunction);

            // Each level control is enabled only when its feature value is nonzero; for example a
            // noise gate of 0 disables its level slider, while 1 enables it.
            this.IsNoiseGateLevelEnabled = this._noiseGate != 0;
            this.IsSurroundLevelEnabled = this._surround != 0;
            this.IsGameStereoLevelEnabled = this._gameStereoWidener != 0;
            this.IsSSHLevelEnabled = this._superHumanHearing != 0;
            this.IsChatBoostLevelEnabled = this._chatBoost != 0;

            this.SSHVolumne = globalPreset.preset.sSHVolumne;
            // This goes through the property, so a changed value also runs its setter, which
            // writes back to the selected global preset, sets the editing flag and notifies the
            // parent.
            this.IsHoverExplained = globalPreset.preset.isHoverExplained;

            double headCircumference = Convert.ToDouble(globalPreset.preset.headCircumference ?? 55.ToString());
            double headInterAuralArc = Convert.ToDouble(globalPreset.preset.headInterAuralArc ?? 25.ToString());
            // Both measurements are applied to the chat endpoint as the first SSH profile's two
            // parameters.
            this.waveAPI.SetParameter(Setting.SSHProfile1Param1, headCircumference, Endpoint.Chat);
            this.waveAPI.SetParameter(Setting.SSHProfile1Param2, headInterAuralArc, Endpoint.Chat);

            this.OnPropertyChanged("GameChatMix");
            this.OnPropertyChanged("NoiseGateVolume");
            this.OnPropertyChanged("NoiseGate");
            this.OnPropertyChanged("ChatBoost");
            this.OnPropertyChanged("SuperHumanHearing");
            this.OnPropertyChanged("Surround");
            this.OnPropertyChanged("SSHVolumne");
            this.OnPropertyChanged("GameStereoWidener");

            // The send path assigns SelectedGamePreset through its property; the other path hands
            // the game preset to LoadConfigurationFromSelectedGamePreset with false so nothing is
            // sent.
            if (isSendCommand)
            {
                this.SelectedGamePreset = selectedGamePreset;
                this.SendAllSettingCommands(this._selectedGlobalPreset);
            }
            else
            {
                this.LoadConfigurationFromSelectedGamePreset(selectedGamePreset, false);
            }
        }

        /// <summary>
        /// Handles a device macro key. Each feature case flips its value only while the matching
        /// control is enabled: a value of 1 becomes 0 and anything else becomes 1, so 0 and 2 both
        /// become 1. Unknown functions are ignored.
        /// </summary>
        public void MacroKeyPressedHandler(ID_FUNCTION function)
        {
            switch (function)
            {
                case ID_FUNCTION.CHATBOOST:
                {
                    if (this.IsChatBoostEnabled)
                    {
                        this.ChatBoost = this.ChatBoost == 1 ? (byte)0 : (byte)1;
                    }

                    break;
                }

                case ID_FUNCTION.MASTER_MUTE:
                    // Master mute does not set IsMasterMuted directly; it asks the parent to apply
                    // the opposite of the current state.
                    this.HandleEventOnParent(EventType.MasterMute, !this.IsMasterMuted);
                    break;

                case ID_FUNCTION.GAME_STEREO_WIDENER:
                {
                    if (this.IsGameStereoEnabled)
                    {
                        this.GameStereoWidener = this.GameStereoWidener == 1 ? (byte)0 : (byte)1;
                    }

                    break;
                }

                case ID_FUNCTION.MICROPHONE_BOOST:
                {
                    if (this.IsMicrophoneBoostEnabled)
                    {
                        this.MicrophoneBoost = this.MicrophoneBoost == 1 ? (byte)0 : (byte)1;
                    }

                    break;
                }

                case ID_FUNCTION.MICROPHONE_MONITOR:
                {
                    if (this.IsMicMonitorEnabled)
                    {
                        this.MicMonitor = this.MicMonitor == 1 ? (byte)0 : (byte)1;
                    }

                    break;
                }

                case ID_FUNCTION.NOISE_GATE:
                {
                    if (this.IsNoiseGateEnabled)
                    {
                        this.NoiseGate = this.NoiseGate == 1 ? (byte)0 : (byte)1;
                    }

                    break;
                }

                case ID_FUNCTION.SUPERHUMAN_HEARING:
                {
                    if (this.IsSSHEnabled)
                    {
                        this.SuperHumanHearing = this.SuperHumanHearing == 1 ? (byte)0 : (byte)1;
                    }

                    break;
                }

                case ID_FUNCTION.SURROUND_MUSIC:
                {
                    if (this.IsSurroundEnabled)
                    {
                        this.Surround = this.Surround == 1 ? (byte)0 : (byte)1;
                    }

                    break;
                }

                case ID_FUNCTION.GAME_DIALOG_BOOST:
                {
                    if (this.IsGameDialogBoostEnabled)
                    {
                        this.GameDialogBoost = this.GameDialogBoost == 1 ? (byte)0 : (byte)1;
                    }

                    break;
                }

                case ID_FUNCTION.GAME_TREBLE_BOOST:
                {
                    if (this.IsGameTrebleBoostEnabled)
                    {
                        this.GameTrebleBoost = this.GameTrebleBoost == 1 ? (byte)0 : (byte)1;
                    }

                    break;
                }

                case ID_FUNCTION.GAME_BASS_BOOST:
                {
                    if (this.IsGameBassBoostEnabled)
                    {
                        this.GameBassBoost = this.GameBassBoost == 1 ? (byte)0 : (byte)1;
                    }

                    break;
                }

                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the game preset list state. If the selected global preset refers to a different
        /// game preset than the current selection, the reference is updated and the global preset
        /// is marked as edited.
        /// </summary>
        private void ChangeGamePreset()
        {
            this.GamePresets = GamePresetManager.Shared.ResetStateGamePreset(this._gamePresets);
            if (this._selectedGlobalPreset != null && this._selectedGlobalPreset.preset != null && this._selectedGlobalPreset.preset.gamePreset != this._selectedGamePreset)
            {
                this._selectedGlobalPreset.preset.gamePreset = this._selectedGamePreset;
                this.SetGlobalPresetEditingFlag(true);
            }
        }

        private void ChangeChatPreset()
        {
            this.ChatPresets = ChatPresetManager.Shared.ResetStateChatPreset(this._chatPresets);
        }

        private void ChangeMicPreset()
        {
            this.MicPresets = MicPresetManager.Shared.ResetStateMicPreset(this._micPresets);
        }

        /// <summary>
        /// Loads all four preset lists while a device is connected. Without a device only the
        /// selected global preset field is cleared, and no PropertyChanged is raised for it.
        /// </summary>
        private void LoadPreset()
        {
            if (DeviceManager.DefaultManager.ConnectedDevice() != null)
            {
                this.ChatPresets = ChatPresetManager.Shared.GetListChatPresets();
                // A chat preset is selected only when the list holds more than two entries; with
                // two or fewer the existing selection is left as is.
                if (this.ChatPresets.Count > 2)
                {
                    this.SelectedChatPreset = this.ChatPresets.FirstOrDefault(x => x.key == 0);
                }

                this.GamePresets = GamePresetManager.Shared.GetListGamePresets();

                this.MicPresets = MicPresetManager.Shared.GetListMicPresets();
                this.SelectedMicPreset = this.MicPresets.FirstOrDefault(x => x.key == 0);

                this.GlobalPresets = GlobalPresetManager.Shared.GetGlobalPresets();
                // For an empty global list no selection is made; otherwise FirstOrDefault may
                // still yield null when no entry has key 0.
                if (this.GlobalPresets.Any())
                {
                    this.SelectedGlobalPreset = this.GlobalPresets.FirstOrDefault(x => x.key == 0);
                }

                this.SetEnableForCreateButton();
            }
            else
            {
                this._selectedGlobalPreset = null;
            }
        }

        /// <summary>
        /// Creation stays allowed only below each list's limit: 8 game, 5 global, 8 chat and 5 mic
        /// presets. For example 7 game presets allow another, while 8 do not; a null list also
        /// disables creation.
        /// </summary>
        private void SetEnableForCreateButton()
        {
            this.CanCreateGamePreset = this.GamePresets != null && this.GamePresets.Count < 8;
            this.CanCreateGlobalPreset = this.GlobalPresets != null && this.GlobalPresets.Count < 5;
            this.CanCreateChatPreset = this.ChatPresets != null && this.ChatPresets.Count < 8;
            this.CanCreateMicPreset = this.MicPresets != null && this.MicPresets.Count < 5;
        }

        private void ChangeGlobalPreset()
        {
            this.GlobalPresets = GlobalPresetManager.Shared.ResetStateGlobalPreset(this._globalPresets);
        }

        /// <summary>
        /// Reloads the control values without sending anything to the device: the master-muted
        /// default global preset is used while muted, otherwise the selected one.
        /// isGlobalPresetLoading is true only for the duration of that load.
        /// </summary>
        private void ToggleDisabledControls()
        {
            this.isGlobalPresetLoading = true;

            var preset = this.IsMasterMuted ? GlobalPresetManager.Shared.DefaultGlobalPresetForMasterMuted : this.SelectedGlobalPreset;
            this.LoadConfigurationValueFromFile(preset, false);

            this.isGlobalPresetLoading = false;
        }

        /// <summary>
        /// Band values are copied only while the game EQ is active, but all ten band notifications
        /// are raised whenever the preset has a band, so the view re-reads whatever the fields
        /// currently hold.
        /// </summary>
        private void BindGameBand(GamePreset preset)
        {
            if (preset != null && preset.band != null)
            {
                var band = preset.band;
                if (this.IsGameEQ)
                {
                    this._band1 = band.band1.game;
                    this._band2 = band.band2.game;
                    this._band3 = band.band3.game;
                    this._band4 = band.band4.game;
                    this._band5 = band.band5.game;
                    this._band6 = band.band6.game;
                    this._band7 = band.band7.game;
                    this._band8 = band.band8.game;
                    this._band9 = band.band9.game;
                    this._band10 = band.band10.game;
                }

                this.OnPropertyChanged("Band1");
                this.OnPropertyChanged("Band2");
                this.OnPropertyChanged("Band3");
                this.OnPropertyChanged("Band4");
                this.OnPropertyChanged("Band5");
                this.OnPropertyChanged("Band6");
                this.OnPropertyChanged("Band7");
                this.OnPropertyChanged("Band8");
                this.OnPropertyChanged("Band9");
                this.OnPropertyChanged("Band10");
            }
        }

        /// <summary>
        /// Same pattern as BindGameBand, taking the chat values of each band and gated on IsChatEQ.
        /// </summary>
        private void BindChatBand(ChatPreset preset)
        {
            if (preset != null && preset.band != null)
            {
                var band = preset.band;
                if (this.IsChatEQ)
                {
                    this._band1 = band.band1.chat;
                    this._band2 = band.band2.chat;
                    this._band3 = band.band3.chat;
                    this._band4 = band.band4.chat;
                    this._band5 = band.band5.chat;
                    this._band6 = band.band6.chat;
                    this._band7 = band.band7.chat;
                    this._band8 = band.band8.chat;
                    this._band9 = band.band9.chat;
                    this._band10 = band.band10.chat;
                }

                this.OnPropertyChanged("Band1");
                this.OnPropertyChanged("Band2");
                this.OnPropertyChanged("Band3");
                this.OnPropertyChanged("Band4");
                this.OnPropertyChanged("Band5");
                this.OnPropertyChanged("Band6");
                this.OnPropertyChanged("Band7");
                this.OnPropertyChanged("Band8");
                this.OnPropertyChanged("Band9");
                this.OnPropertyChanged("Band10");
            }
        }

        /// <summary>
        /// Same pattern as BindGameBand, taking the mic values of each band and gated on
        /// IsMicrophoneEQ.
        /// </summary>
        private void BindMicBand(MicPreset preset)
        {
            if (preset != null && preset.band != null)
            {
                var band = preset.band;
                if (this.IsMicrophoneEQ)
                {
                    this._band1 = band.band1.mic;
                    this._band2 = band.band2.mic;
                    this._band3 = band.band3.mic;
                    this._band4 = band.band4.mic;
                    this._band5 = band.band5.mic;
                    this._band6 = band.band6.mic;
                    this._band7 = band.band7.mic;
                    this._band8 = band.band8.mic;
                    this._band9 = band.band9.mic;
                    this._band10 = band.band10.mic;
                }

                this.OnPropertyChanged("Band1");
                this.OnPropertyChanged("Band2");
                this.OnPropertyChanged("Band3");
                this.OnPropertyChanged("Band4");
                this.OnPropertyChanged("Band5");
                this.OnPropertyChanged("Band6");
                this.OnPropertyChanged("Band7");
                this.OnPropertyChanged("Band8");
                this.OnPropertyChanged("Band9");
                this.OnPropertyChanged("Band10");
            }
        }

        // Add new Game preset
        private bool CreateNewGamePreset(Band band, PresetInGame preset)
        {
            bool isAllow = GamePresetManager.Shared.IsAllowToCreateGamePreset(this._gamePresets);
            if (isAllow)
            {
                // The new preset is inserted at index FACTORY_COUNT, directly after the factory
                // presets, so user presets start right behind them with the newest first.
                this._gamePresets.Insert(GamePresetManager.FACTORY_COUNT, GamePresetManager.Shared.GetNewGamePreset(band, preset));

                // The number of presets is changed so we need to reset the state
                this.GamePresets = GamePresetManager.Shared.ResetStateGamePreset(this._gamePresets);
            }
            else
            {
                Utilities.ShowErrorDialog(Bridge.Model.LocalizableStrings.Titles.DialogGamePreset, Bridge.Model.LocalizableStrings.Messages.DialogMessageAddPresetNotAllow);
            }

            return isAllow;
        }

        // Add new global preset
        private bool CreateNewGlobalPreset()
        {
            bool isAllow = GlobalPresetManager.Shared.IsAllowToCreateGlobalPreset(this._globalPresets);
            if (isAllow)
            {
                this._globalPresets.Insert(1, GlobalPresetManager.Shared.GetNewGlobalPreset(this._globalPresets, this._selectedGlobalPreset.preset));

                // The number of presets is changed so we need to reset the state
                this.GlobalPresets = GlobalPresetManager.Shared.ResetStateGlobalPreset(this._globalPresets);

                this.SetEnableForCreateButton();
            }
            else
            {
                Utilities.ShowErrorDialog(Bridge.Model.LocalizableStrings.Titles.DialogGlobalPreset, Bridge.Model.LocalizableStrings.Messages.DialogMessageAddPresetNotAllow);
            }

            return isAllow;
        }
    }
}
