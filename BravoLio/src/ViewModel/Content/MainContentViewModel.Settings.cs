namespace BravoLio.ViewModel.Content
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using Bridge.Model;
    using Common;
    using Common.DTO;
    using Common.WPF;
    using Common.Workflow;
    using Common.Workflow.Messages;
    using EliteUSB;
    using Helper;
    using Helper.LoopbackOn;
    using Manager;
    using MaxxAudioTB_API;
    using BravoLio.Bridge.ViewModel;
    using BravoLio.ViewModel.Content.Shared;
    using static Bridge.Resources.Constants.Enumeration;
    using static Common.DTO.DeviceSettingsInfo;

    /// <summary>
    /// The part of the dashboard view model that the other two files call into: the bound
    /// properties, the commands, the timers, device connection handling and the sending of
    /// settings to the device (through the device settings workflow) and to Waves.
    /// </summary>
    public partial class MainContentViewModel : ConsumerToolViewModel
    {
        /// <summary>
        /// Connection state the headset reports once it is paired with its base (same threshold as
        /// the device settings nodes).
        /// </summary>
        private const byte CONNECTED_STATE = 5;

        /// <summary>
        /// Backgrounds of the EQ selector and loopback buttons, as hex RGB strings: the active
        /// button and the others.
        /// </summary>
        private const string ACTIVE_BUTTON_COLOR = "#3db54a";
        private const string INACTIVE_BUTTON_COLOR = "#636466";

        #region Bound properties

        /// <summary>
        /// Setters raise a change only for a new value. Lists compare by reference, so a new
        /// instance is needed to refresh a binding.
        /// </summary>
        public List<KeyValuePair<String, String>> ButtonFunctionList
        {
            get { return this._buttonFunctionList; }
            set
            {
                if (this._buttonFunctionList != value)
                {
                    this._buttonFunctionList = value;
                    this.OnPropertyChanged("ButtonFunctionList");
                }
            }
        }

        public List<KeyValuePair<String, String>> SliderFunctionList
        {
            get { return this._sliderFunctionList; }
            set
            {
                if (this._sliderFunctionList != value)
                {
                    this._sliderFunctionList = value;
                    this.OnPropertyChanged("SliderFunctionList");
                }
            }
        }

        public List<KeyValuePair<SUB_PRESET_ID, string>> SSHItemList
        {
            get { return this._sshItemList; }
            set
            {
                if (this._sshItemList != value)
                {
                    this._sshItemList = value;
                    this.OnPropertyChanged("SSHItemList");
                }
            }
        }

        public List<KeyValuePair<SUB_PRESET_ID, string>> NXItemList
        {
            get { return this._nxItemList; }
            set
            {
                if (this._nxItemList != value)
                {
                    this._nxItemList = value;
                    this.OnPropertyChanged("NXItemList");
                }
            }
        }

        public List<KeyValuePair<SUB_PRESET_ID, string>> ChatBoostItemList
        {
            get { return this._chatBoostItemList; }
            set
            {
                if (this._chatBoostItemList != value)
                {
                    this._chatBoostItemList = value;
                    this.OnPropertyChanged("ChatBoostItemList");
                }
            }
        }

        public ObservableCollection<GamePreset> GamePresets
        {
            get { return this._gamePresets; }
            set
            {
                if (this._gamePresets != value)
                {
                    this._gamePresets = value;
                    this.OnPropertyChanged("GamePresets");
                }
            }
        }

        public ObservableCollection<ChatPreset> ChatPresets
        {
            get { return this._chatPresets; }
            set
            {
                if (this._chatPresets != value)
                {
                    this._chatPresets = value;
                    this.OnPropertyChanged("ChatPresets");
                }
            }
        }

        public ObservableCollection<MicPreset> MicPresets
        {
            get { return this._micPresets; }
            set
            {
                if (this._micPresets != value)
                {
                    this._micPresets = value;
                    this.OnPropertyChanged("MicPresets");
                }
            }
        }

        public ObservableCollection<GlobalPreset> GlobalPresets
        {
            get { return this._globalPresets; }
            set
            {
                if (this._globalPresets != value)
                {
                    this._globalPresets = value;
                    this.OnPropertyChanged("GlobalPresets");
                }
            }
        }

        public bool IsEditingGlobalPreset
        {
            get { return this._isEditingGlobalPreset; }
            set
            {
                if (this._isEditingGlobalPreset != value)
                {
                    this._isEditingGlobalPreset = value;
                    this.OnPropertyChanged("IsEditingGlobalPreset");
                }
            }
        }

        public bool CanCreateGlobalPreset
        {
            get { return this._canCreateGlobalPreset; }
            set
            {
                if (this._canCreateGlobalPreset != value)
                {
                    this._canCreateGlobalPreset = value;
                    this.OnPropertyChanged("CanCreateGlobalPreset");
                }
            }
        }

        public bool CanCreateGamePreset
        {
            get { return this._canCreateGamePreset; }
            set
            {
                if (this._canCreateGamePreset != value)
                {
                    this._canCreateGamePreset = value;
                    this.OnPropertyChanged("CanCreateGamePreset");
                }
            }
        }

        public bool CanCreateChatPreset
        {
            get { return this._canCreateChatPreset; }
            set
            {
                if (this._canCreateChatPreset != value)
                {
                    this._canCreateChatPreset = value;
                    this.OnPropertyChanged("CanCreateChatPreset");
                }
            }
        }

        public bool CanCreateMicPreset
        {
            get { return this._canCreateMicPreset; }
            set
            {
                if (this._canCreateMicPreset != value)
                {
                    this._canCreateMicPreset = value;
                    this.OnPropertyChanged("CanCreateMicPreset");
                }
            }
        }

        public bool IsTenBandActive
        {
            get { return this._isTenBandActive; }
            set
            {
                if (this._isTenBandActive != value)
                {
                    this._isTenBandActive = value;
                    this.OnPropertyChanged("IsTenBandActive");
                }
            }
        }

        public bool IsTenBandSlidersActive
        {
            get { return this._isTenBandSlidersActive; }
            set
            {
                if (this._isTenBandSlidersActive != value)
                {
                    this._isTenBandSlidersActive = value;
                    this.OnPropertyChanged("IsTenBandSlidersActive");
                }
            }
        }

        public double GameChatMixMax
        {
            get { return this._gameChatMixMax; }
            set
            {
                if (this._gameChatMixMax != value)
                {
                    this._gameChatMixMax = value;
                    this.OnPropertyChanged("GameChatMixMax");
                }
            }
        }

        public int GameBassBoostMax
        {
            get { return this._gameBassBoostMax; }
            set
            {
                if (this._gameBassBoostMax != value)
                {
                    this._gameBassBoostMax = value;
                    this.OnPropertyChanged("GameBassBoostMax");
                }
            }
        }

        public bool IsRequireConnection
        {
            get { return this._isRequireConnection; }
            set
            {
                if (this._isRequireConnection != value)
                {
                    this._isRequireConnection = value;
                    this.OnPropertyChanged("IsRequireConnection");
                }
            }
        }

        public string ButtonLoopbackLabel
        {
            get { return this._buttonLoopbackLabel; }
            set
            {
                if (this._buttonLoopbackLabel != value)
                {
                    this._buttonLoopbackLabel = value;
                    this.OnPropertyChanged("ButtonLoopbackLabel");
                }
            }
        }

        public string ButtonGameEQBgColor
        {
            get { return this._buttonGameEQBgColor; }
            set
            {
                if (this._buttonGameEQBgColor != value)
                {
                    this._buttonGameEQBgColor = value;
                    this.OnPropertyChanged("ButtonGameEQBgColor");
                }
            }
        }

        public string ButtonChatEQBgColor
        {
            get { return this._buttonChatEQBgColor; }
            set
            {
                if (this._buttonChatEQBgColor != value)
                {
                    this._buttonChatEQBgColor = value;
                    this.OnPropertyChanged("ButtonChatEQBgColor");
                }
            }
        }

        public string ButtonMicEQBgColor
        {
            get { return this._buttonMicEQBgColor; }
            set
            {
                if (this._buttonMicEQBgColor != value)
                {
                    this._buttonMicEQBgColor = value;
                    this.OnPropertyChanged("ButtonMicEQBgColor");
                }
            }
        }

        public string ButtonLoopBackEQBgColor
        {
            get { return this._buttonLoopBackEQBgColor; }
            set
            {
                if (this._buttonLoopBackEQBgColor != value)
                {
                    this._buttonLoopBackEQBgColor = value;
                    this.OnPropertyChanged("ButtonLoopBackEQBgColor");
                }
            }
        }

        public string ButtonResetEQBgColor
        {
            get { return this._buttonResetEQBgColor; }
            set
            {
                if (this._buttonResetEQBgColor != value)
                {
                    this._buttonResetEQBgColor = value;
                    this.OnPropertyChanged("ButtonResetEQBgColor");
                }
            }
        }

        public bool IsGameEQ
        {
            get { return this._isGameEQ; }
            set
            {
                if (this._isGameEQ != value)
                {
                    this._isGameEQ = value;
                    this.OnPropertyChanged("IsGameEQ");
                }
            }
        }

        public bool IsChatEQ
        {
            get { return this._isChatEQ; }
            set
            {
                if (this._isChatEQ != value)
                {
                    this._isChatEQ = value;
                    this.OnPropertyChanged("IsChatEQ");
                }
            }
        }

        public bool IsMicrophoneEQ
        {
            get { return this._isMicrophoneEQ; }
            set
            {
                if (this._isMicrophoneEQ != value)
                {
                    this._isMicrophoneEQ = value;
                    this.OnPropertyChanged("IsMicrophoneEQ");
                }
            }
        }

        public bool IsGamePreset
        {
            get { return this._isGamePreset; }
            set
            {
                if (this._isGamePreset != value)
                {
                    this._isGamePreset = value;
                    this.OnPropertyChanged("IsGamePreset");
                }
            }
        }

        public bool IsChatPreset
        {
            get { return this._isChatPreset; }
            set
            {
                if (this._isChatPreset != value)
                {
                    this._isChatPreset = value;
                    this.OnPropertyChanged("IsChatPreset");
                }
            }
        }

        public bool IsMicPreset
        {
            get { return this._isMicPreset; }
            set
            {
                if (this._isMicPreset != value)
                {
                    this._isMicPreset = value;
                    this.OnPropertyChanged("IsMicPreset");
                }
            }
        }

        public bool IsGameChatMixEnabled
        {
            get { return this._isGameChatMixEnabled; }
            set
            {
                if (this._isGameChatMixEnabled != value)
                {
                    this._isGameChatMixEnabled = value;
                    this.OnPropertyChanged("IsGameChatMixEnabled");
                }
            }
        }

        public bool IsMicrophoneBoostEnabled
        {
            get { return this._isMicrophoneBoostEnabled; }
            set
            {
                if (this._isMicrophoneBoostEnabled != value)
                {
                    this._isMicrophoneBoostEnabled = value;
                    this.OnPropertyChanged("IsMicrophoneBoostEnabled");
                }
            }
        }

        public bool IsMicrophoneBoostLevelEnabled
        {
            get { return this._isMicrophoneBoostLevelEnabled; }
            set
            {
                if (this._isMicrophoneBoostLevelEnabled != value)
                {
                    this._isMicrophoneBoostLevelEnabled = value;
                    this.OnPropertyChanged("IsMicrophoneBoostLevelEnabled");
                }
            }
        }

        public bool IsNoiseGateEnabled
        {
            get { return this._isNoiseGateEnabled; }
            set
            {
                if (this._isNoiseGateEnabled != value)
                {
                    this._isNoiseGateEnabled = value;
                    this.OnPropertyChanged("IsNoiseGateEnabled");
                }
            }
        }

        public bool IsNoiseGateLevelEnabled
        {
            get { return this._isNoiseGateLevelEnabled; }
            set
            {
                if (this._isNoiseGateLevelEnabled != value)
                {
                    this._isNoiseGateLevelEnabled = value;
                    this.OnPropertyChanged("IsNoiseGateLevelEnabled");
                }
            }
        }

        public bool IsMicMonitorEnabled
        {
            get { return this._isMicMonitorEnabled; }
            set
            {
                if (this._isMicMonitorEnabled != value)
                {
                    this._isMicMonitorEnabled = value;
                    this.OnPropertyChanged("IsMicMonitorEnabled");
                }
            }
        }

        public bool IsMicMonitorLevelEnabled
        {
            get { return this._isMicMonitorLevelEnabled; }
            set
            {
                if (this._isMicMonitorLevelEnabled != value)
                {
                    this._isMicMonitorLevelEnabled = value;
                    this.OnPropertyChanged("IsMicMonitorLevelEnabled");
                }
            }
        }

        public bool IsVolumnLevelEnabled
        {
            get { return this._isVolumnLevelEnabled; }
            set
            {
                if (this._isVolumnLevelEnabled != value)
                {
                    this._isVolumnLevelEnabled = value;
                    this.OnPropertyChanged("IsVolumnLevelEnabled");
                }
            }
        }

        public bool IsChatBoostEnabled
        {
            get { return this._isChatBoostEnabled; }
            set
            {
                if (this._isChatBoostEnabled != value)
                {
                    this._isChatBoostEnabled = value;
                    this.OnPropertyChanged("IsChatBoostEnabled");
                }
            }
        }

        public bool IsChatBoostLevelEnabled
        {
            get { return this._isChatBoostLevelEnabled; }
            set
            {
                if (this._isChatBoostLevelEnabled != value)
                {
                    this._isChatBoostLevelEnabled = value;
                    this.OnPropertyChanged("IsChatBoostLevelEnabled");
                }
            }
        }

        public bool IsSSHEnabled
        {
            get { return this._isSSHEnabled; }
            set
            {
                if (this._isSSHEnabled != value)
                {
                    this._isSSHEnabled = value;
                    this.OnPropertyChanged("IsSSHEnabled");
                }
            }
        }

        public bool IsSSHLevelEnabled
        {
            get { return this._isSSHLevelEnabled; }
            set
            {
                if (this._isSSHLevelEnabled != value)
                {
                    this._isSSHLevelEnabled = value;
                    this.OnPropertyChanged("IsSSHLevelEnabled");
                }
            }
        }

        public bool IsSurroundEnabled
        {
            get { return this._isSurroundEnabled; }
            set
            {
                if (this._isSurroundEnabled != value)
                {
                    this._isSurroundEnabled = value;
                    this.OnPropertyChanged("IsSurroundEnabled");
                }
            }
        }

        public bool IsSurroundLevelEnabled
        {
            get { return this._isSurroundLevelEnabled; }
            set
            {
                if (this._isSurroundLevelEnabled != value)
                {
                    this._isSurroundLevelEnabled = value;
                    this.OnPropertyChanged("IsSurroundLevelEnabled");
                }
            }
        }

        public bool IsSHHVolumeEnabled
        {
            get { return this._isSHHVolumeEnabled; }
            set
            {
                if (this._isSHHVolumeEnabled != value)
                {
                    this._isSHHVolumeEnabled = value;
                    this.OnPropertyChanged("IsSHHVolumeEnabled");
                }
            }
        }

        public double RecordingPercentageValue
        {
            get { return this._recordingPercentageValue; }
            set
            {
                if (this._recordingPercentageValue != value)
                {
                    this._recordingPercentageValue = value;
                    this.OnPropertyChanged("RecordingPercentageValue");
                }
            }
        }

        public string LoopbackTitle
        {
            get { return this._loopbackTitle; }
            set
            {
                if (this._loopbackTitle != value)
                {
                    this._loopbackTitle = value;
                    this.OnPropertyChanged("LoopbackTitle");
                }
            }
        }

        /// <summary>
        /// Windows master volume of the default playback device, 0..1.
        /// </summary>
        public float VolumeLevel
        {
            get { return this._volumeLevel; }
            set
            {
                if (this._volumeLevel != value)
                {
                    this._volumeLevel = value;
                    // This is recorded as the known level, so the polling thread does not take the
                    // app's own change for one made elsewhere.
                    this.windowsVolumeLevel = value;
                    Utilities.SetMasterVolume(value);
                    this.OnPropertyChanged("VolumeLevel");
                }
            }
        }

        /// <summary>
        /// Game/chat balance, -GameChatMixMax (all game) .. GameChatMixMax (all chat); Waves takes -1..1.
        /// </summary>
        public int GameChatMix
        {
            get { return this._gameChatMix; }
            set
            {
                if (this._gameChatMix != value)
                {
                    this._gameChatMix = value;
                    this.waveAPI.SetParameter(Setting.GameChatMix, this.GameChatMixToWaves());
                    this.ApplyToGlobalPreset(p => p.gameChatMix = value);
                    this.OnPropertyChanged("GameChatMix");
                }
            }
        }

        /// <summary>
        /// Mic boost on (1) or off (0), sent to the headset.
        /// </summary>
        public short MicrophoneBoost
        {
            get { return this._microphoneBoost; }
            set
            {
                if (this._microphoneBoost != value)
                {
                    this._microphoneBoost = value;
                    this.SendDeviceSettingCommand(Setting.MicBoost, value);
                    // The level control is enabled only while the whole control is enabled and the
                    // boost is on.
                    this.IsMicrophoneBoostLevelEnabled = this.IsMicrophoneBoostEnabled && value != 0;
                    this.OnPropertyChanged("MicrophoneBoost");
                }
            }
        }

        /// <summary>
        /// Mic boost level on the 0..20 slider, scaled to the headset's microphone range.
        /// </summary>
        public short MicBoostVolume
        {
            get { return this._micBoostVolume; }
            set
            {
                if (this._micBoostVolume != value)
                {
                    this._micBoostVolume = value;
                    // The slider value is scaled to the headset's range and rounded to an int
                    // before it is sent.
                    this.SendDeviceSettingCommand(Setting.MicBoostVolume, (int)Math.Round(DataHelper.Shared.CaculateSendValueForMicrophone(value)));
                    this.OnPropertyChanged("MicBoostVolume");
                }
            }
        }

        /// <summary>
        /// Mic monitor (sidetone) on (1) or off (0), sent to the headset.
        /// </summary>
        public short MicMonitor
        {
            get { return this._micMonitor; }
            set
            {
                if (this._micMonitor != value)
                {
                    this._micMonitor = value;
                    this.SendDeviceSettingCommand(Setting.MicMonitor, value);
                    // The level control is enabled only while the whole control is enabled and the
                    // monitor is on.
                    this.IsMicMonitorLevelEnabled = this.IsMicMonitorEnabled && value != 0;
                    this.OnPropertyChanged("MicMonitor");
                }
            }
        }

        /// <summary>
        /// Mic monitor level on the 0..20 slider, scaled to the headset's sidetone range.
        /// </summary>
        public int VariableMicMonitor
        {
            get { return this._variableMicMonitor; }
            set
            {
                if (this._variableMicMonitor != value)
                {
                    this._variableMicMonitor = value;
                    // The scaling depends on the connected devices in Devices.
                    this.SendDeviceSettingCommand(Setting.MicMonitorVolume, (int)Math.Round(DataHelper.Shared.CaculateSendValueForSidetone(this.Devices, value)));
                    this.OnPropertyChanged("VariableMicMonitor");
                }
            }
        }

        public int NoiseGate
        {
            get { return this._noiseGate; }
            set
            {
                if (this._noiseGate != value)
                {
                    this._noiseGate = value;
                    this.waveAPI.SetParameter(Setting.NoiseGate, value);
                    this.IsNoiseGateLevelEnabled = value != 0;
                    this.ApplyToGlobalPreset(p => p.noiseGate = value);
                    this.OnPropertyChanged("NoiseGate");
                }
            }
        }

        /// <summary>
        /// Noise gate level on the 0..10 slider; Waves takes a threshold of -140..-30 dB.
        /// </summary>
        public int NoiseGateVolume
        {
            get { return this._noiseGateVolume; }
            set
            {
                if (this._noiseGateVolume != value)
                {
                    this._noiseGateVolume = value;
                    // The threshold is stored in the global preset next to the slider value it
                    // came from.
                    this._noiseGateThreshold = NoiseGateVolumeToThreshold(value);
                    this.waveAPI.SetParameter(Setting.NoiseGateThreshold, this._noiseGateThreshold);
                    this.ApplyToGlobalPreset(p => { p.noiseGateVolume = value; p.noiseGateThreshold = this._noiseGateThreshold; });
                    this.OnPropertyChanged("NoiseGateVolume");
                }
            }
        }

        /// <summary>
        /// Chat boost on (1) or off (0): switches the selected chat boost sub-preset.
        /// </summary>
        public int ChatBoost
        {
            get { return this._chatBoost; }
            set
            {
                if (this._chatBoost != value)
                {
                    this._chatBoost = value;
                    this.SetSubPreset(this.SelectedChatBoostItem, SubPresets.SUBTYPE_CHAT_BOOST_ON_OFF, value);
                    this.IsChatBoostLevelEnabled = value != 0;
                    this.ApplyToGlobalPreset(p => p.chatBoost = value);
                    this.OnPropertyChanged("ChatBoost");
                }
            }
        }

        /// <summary>
        /// Superhuman Hearing on (1) or off (0): switches the selected SSH sub-preset and its level.
        /// </summary>
        public int SuperHumanHearing
        {
            get { return this._superHumanHearing; }
            set
            {
                if (this._superHumanHearing != value)
                {
                    this._superHumanHearing = value;
                    this.SetSubPreset(this.SelectedSSHItem, SubPresets.SUBTYPE_SHH_ON_OFF, value);
                    // Off sends a level of 0, but _SSHVolumne keeps the slider value, so turning
                    // the effect back on restores it. For example, slider 7 gives 0.7.
                    this.waveAPI.SetParameter(Setting.SuperHumanHearing, value != 0 ? this.SSHVolumne / 10d : 0);
                    this.IsSSHLevelEnabled = value != 0;
                    this.ApplyToGlobalPreset(p => p.superHumanHearing = value);
                    this.OnPropertyChanged("SuperHumanHearing");
                }
            }
        }

        /// <summary>
        /// Superhuman Hearing level on the 0..10 slider; Waves takes 0..1.
        /// </summary>
        public int SSHVolumne
        {
            get { return this._SSHVolumne; }
            set
            {
                if (this._SSHVolumne != value)
                {
                    this._SSHVolumne = value;
                    // While the effect is off, the level is only stored. Turning it on sends it.
                    // During a preset load it is not sent here at all.
                    if (this._superHumanHearing != 0 && !this.isGlobalPresetLoading)
                    {
                        this.waveAPI.SetParameter(Setting.SuperHumanHearing, value / 10d);
                    }

                    this.ApplyToGlobalPreset(p => p.sSHVolumne = value);
                    this.OnPropertyChanged("SSHVolumne");
                }
            }
        }

        /// <summary>
        /// NX surround on (1) or off (0): switches the selected NX sub-preset.
        /// </summary>
        public int Surround
        {
            get { return this._surround; }
            set
            {
                if (this._surround != value)
                {
                    this._surround = value;
                    this.SetSubPreset(this.SelectedNXItem, SubPresets.SUBTYPE_NX_ON_OFF, value);
                    this.IsSurroundLevelEnabled = value != 0;
                    this.ApplyToGlobalPreset(p => p.surround = value);
                    this.OnPropertyChanged("Surround");
                }
            }
        }

        public int GameStereoWidener
        {
            get { return this._gameStereoWidener; }
            set
            {
                if (this._gameStereoWidener != value)
                {
                    this._gameStereoWidener = value;
                    this.waveAPI.SetParameter(Setting.StereoWidener, value);
                    this.IsGameStereoLevelEnabled = value != 0;
                    this.ApplyToGlobalPreset(p => p.gameStereoWidener = value);
                    this.OnPropertyChanged("GameStereoWidener");
                }
            }
        }

        public int GameDialogBoost
        {
            get { return this._gameDialogBoost; }
            set
            {
                if (this._gameDialogBoost != value)
                {
                    this._gameDialogBoost = value;
                    // The boost switches and levels are sent to Waves but not recorded in the
                    // global preset.
                    this.waveAPI.SetParameter(Setting.DialogBoostOnOff, value);
                    this.IsGameDialogBoostLevelEnabled = value != 0;
                    this.OnPropertyChanged("GameDialogBoost");
                }
            }
        }

        /// <summary>
        /// Dialog boost intensity, 0..100 as Waves takes it.
        /// </summary>
        public int GameDialogBoostVolume
        {
            get { return this._gameDialogBoostVolume; }
            set
            {
                if (this._gameDialogBoostVolume != value)
                {
                    this._gameDialogBoostVolume = value;
                    this.waveAPI.SetParameter(Setting.DialogBoostVolume, value);
                    this.OnPropertyChanged("GameDialogBoostVolume");
                }
            }
        }

        public int GameTrebleBoost
        {
            get { return this._gameTrebleBoost; }
            set
            {
                if (this._gameTrebleBoost != value)
                {
                    this._gameTrebleBoost = value;
                    this.waveAPI.SetParameter(Setting.TrebleBoostOnOff, value);
                    this.IsGameTrebleBoostLevelEnabled = value != 0;
                    this.OnPropertyChanged("GameTrebleBoost");
                }
            }
        }

        /// <summary>
        /// Treble boost intensity, 0..100 as Waves takes it.
        /// </summary>
        public int GameTrebleBoostVolume
        {
            get { return this._gameTrebleBoostVolume; }
            set
            {
                if (this._gameTrebleBoostVolume != value)
                {
                    this._gameTrebleBoostVolume = value;
                    this.waveAPI.SetParameter(Setting.TrebleBoostVolume, value);
                    this.OnPropertyChanged("GameTrebleBoostVolume");
                }
            }
        }

        public int GameBassBoost
        {
            get { return this._gameBassBoost; }
            set
            {
                if (this._gameBassBoost != value)
                {
                    this._gameBassBoost = value;
                    this.waveAPI.SetParameter(Setting.BassBoostOnOff, value);
                    this.IsGameBassBoostLevelEnabled = value != 0;
                    this.OnPropertyChanged("GameBassBoost");
                }
            }
        }

        /// <summary>
        /// Bass boost intensity, 0..GameBassBoostMax (Waves takes up to 100).
        /// </summary>
        public int GameBassBoostVolume
        {
            get { return this._gameBassBoostVolume; }
            set
            {
                if (this._gameBassBoostVolume != value)
                {
                    this._gameBassBoostVolume = value;
                    this.waveAPI.SetParameter(Setting.BassBoostVolume, value);
                    this.OnPropertyChanged("GameBassBoostVolume");
                }
            }
        }

        /// <summary>
        /// Every band goes through SetBand, which sends the value and saves it into the preset of
        /// the EQ shown.
        /// </summary>
        public int Band1 { get { return this._band1; } set { this.SetBand(1, ref this._band1, value); } }
        public int Band2 { get { return this._band2; } set { this.SetBand(2, ref this._band2, value); } }
        public int Band3 { get { return this._band3; } set { this.SetBand(3, ref this._band3, value); } }
        public int Band4 { get { return this._band4; } set { this.SetBand(4, ref this._band4, value); } }
        public int Band5 { get { return this._band5; } set { this.SetBand(5, ref this._band5, value); } }
        public int Band6 { get { return this._band6; } set { this.SetBand(6, ref this._band6, value); } }
        public int Band7 { get { return this._band7; } set { this.SetBand(7, ref this._band7, value); } }
        public int Band8 { get { return this._band8; } set { this.SetBand(8, ref this._band8, value); } }
        public int Band9 { get { return this._band9; } set { this.SetBand(9, ref this._band9, value); } }
        public int Band10 { get { return this._band10; } set { this.SetBand(10, ref this._band10, value); } }

        /// <summary>
        /// Function of the headset's side button, stored in the global preset.
        /// </summary>
        public KeyValuePair<String, String> SelectedButtonFunction
        {
            get { return this._selectedButtonFunction; }
            set
            {
                // KeyValuePair equality compares both key and label.
                if (!this._selectedButtonFunction.Equals(value))
                {
                    this._selectedButtonFunction = value;
                    this.ApplyToGlobalPreset(p => p.selectedButtonFunction = value);
                    this.OnPropertyChanged("SelectedButtonFunction");
                }
            }
        }

        /// <summary>
        /// Function of the headset's slider, stored in the global preset; the headset is told
        /// whether the slider drives the mic monitor.
        /// </summary>
        public KeyValuePair<String, String> SelectedSliderFunction
        {
            get { return this._selectedSliderFunction; }
            set
            {
                if (!this._selectedSliderFunction.Equals(value))
                {
                    this._selectedSliderFunction = value;
                    // During a preset load the headset is not told here.
                    if (!this.isGlobalPresetLoading)
                    {
                        this.EnableMicmonitor(value.Key);
                    }

                    this.ApplyToGlobalPreset(p => p.selectedSliderFunction = value);
                    this.OnPropertyChanged("SelectedSliderFunction");
                }
            }
        }

        public KeyValuePair<SUB_PRESET_ID, string> SelectedSSHItem
        {
            get { return this._selectedSSHItem; }
            set
            {
                if (!this._selectedSSHItem.Equals(value))
                {
                    this._selectedSSHItem = value;
                    if (!this.isGlobalPresetLoading)
                    {
                        // The current on/off state is applied again with the newly chosen
                        // sub-preset.
                        this.SetSubPreset(value, SubPresets.SUBTYPE_SHH_ON_OFF, this._superHumanHearing);
                    }

                    this.ApplyToGlobalPreset(p => p.superHumanHearingSelected = value.Key);
                    this.OnPropertyChanged("SelectedSSHItem");
                }
            }
        }

        public KeyValuePair<SUB_PRESET_ID, string> SelectedNXItem
        {
            get { return this._selectedNXItem; }
            set
            {
                if (!this._selectedNXItem.Equals(value))
                {
                    this._selectedNXItem = value;
                    if (!this.isGlobalPresetLoading)
                    {
                        this.SetSubPreset(value, SubPresets.SUBTYPE_NX_ON_OFF, this._surround);
                    }

                    this.ApplyToGlobalPreset(p => p.surroundSelected = value.Key);
                    this.OnPropertyChanged("SelectedNXItem");
                }
            }
        }

        public KeyValuePair<SUB_PRESET_ID, string> SelectedChatBoostItem
        {
            get { return this._selectedChatBoostItem; }
            set
            {
                if (!this._selectedChatBoostItem.Equals(value))
                {
                    this._selectedChatBoostItem = value;
                    if (!this.isGlobalPresetLoading)
                    {
                        this.SetSubPreset(value, SubPresets.SUBTYPE_CHAT_BOOST_ON_OFF, this._chatBoost);
                    }

                    this.ApplyToGlobalPreset(p => p.chatBoostSelected = value.Key);
                    this.OnPropertyChanged("SelectedChatBoostItem");
                }
            }
        }

        /// <summary>
        /// A preset still waiting for its name is not taken; the combo box puts its last choice back.
        /// A user choice is also recorded in the selected global preset.
        /// </summary>
        public GamePreset SelectedGamePreset
        {
            get { return this._selectedGamePreset; }
            set
            {
                if (value != null && !value.isNew && this._selectedGamePreset != value)
                {
                    this._selectedGamePreset = value;
                    this.OnPropertyChanged("SelectedGamePreset");
                    // ChangeGamePreset runs only for a user choice, not while a preset is loading.
                    // The bands are bound and sent either way.
                    if (!this.isGamePresetLoading)
                    {
                        this.ChangeGamePreset();
                    }

                    this.LoadConfigurationFromSelectedGamePreset(value, true);
                }
            }
        }

        public ChatPreset SelectedChatPreset
        {
            get { return this._selectedChatPreset; }
            set
            {
                if (value != null && !value.isNew && this._selectedChatPreset != value)
                {
                    this._selectedChatPreset = value;
                    this.OnPropertyChanged("SelectedChatPreset");
                    // A chat or mic choice is not recorded in the global preset, and it marks
                    // nothing as changed.
                    this.ChangeChatPreset();
                    this.BindChatBand(value);
                    this.SendBands(value.band, Endpoint.Preset, b => b.chat);
                }
            }
        }

        public MicPreset SelectedMicPreset
        {
            get { return this._selectedMicPreset; }
            set
            {
                if (value != null && !value.isNew && this._selectedMicPreset != value)
                {
                    this._selectedMicPreset = value;
                    this.OnPropertyChanged("SelectedMicPreset");
                    this.ChangeMicPreset();
                    this.BindMicBand(value);
                    this.SendBands(value.band, Endpoint.MicrophonePreset, b => b.mic);
                }
            }
        }

        /// <summary>
        /// Choosing a global preset loads all of its settings, macros included, and sends them.
        /// </summary>
        public GlobalPreset SelectedGlobalPreset
        {
            get { return this._selectedGlobalPreset; }
            set
            {
                if (value != null && !value.isNew && this._selectedGlobalPreset != value)
                {
                    this._selectedGlobalPreset = value;
                    this.OnPropertyChanged("SelectedGlobalPreset");

                    // The flag is saved and put back rather than cleared, because this setter also
                    // runs inside a load that already set it (a device connecting, or a preset
                    // just named). While it is set, the setters of the loaded values send nothing
                    // one by one and do not mark the preset as changed. ChangeGlobalPreset runs
                    // only for a choice made outside such a load.
                    var wasLoading = this.isGlobalPresetLoading;
                    this.isGlobalPresetLoading = true;
                    if (!wasLoading)
                    {
                        this.ChangeGlobalPreset();
                    }

                    this.IsEditingGlobalPreset = value.IsEditing;
                    this.MacroViewModel.InitListMacroFunctionItem(value.preset.macroList);
                    // The macros are set before the other settings are loaded. The second argument
                    // is false while master mute is on.
                    this.MacroViewModel.IsMacroEnabled = value.preset.isMacroEnabled;
                    this.LoadConfigurationValueFromFile(value, !this.IsMasterMuted);
                    this.isGlobalPresetLoading = wasLoading;
                }
            }
        }

        #endregion Bound properties

        #region Commands

        private void InitMenuCommands()
        {
            this.AddToGamePresetCommand = new DelegateCommand<GamePreset>(p =>
            {
                this.ChangeGamePreset();
                // A new game preset starts from the bands of the selected one. These are null when
                // none is selected. The add flag is set only when a preset was really created.
                if (!this.isAddEditGamePreset && this.CreateNewGamePreset(this._selectedGamePreset?.band, new PresetInGame()))
                {
                    this.isAddEditGamePreset = true;
                }
            });
            this.CreateGamePresetCommand = new DelegateCommand<GamePreset>(p =>
            {
                if (p == null) return;
                // isNew is cleared first because the SelectedGamePreset setter ignores presets
                // still marked new. Without this, the assignment below would select nothing.
                p.isNew = false;
                GamePresetManager.Shared.SaveGamePresets(this._gamePresets);
                this.isAddEditGamePreset = this.isRenameGamePreset = false;
                // A new collection is needed because the setter compares by reference. Assigning
                // the same instance would raise no change, and the list would not show the edit.
                this.GamePresets = new ObservableCollection<GamePreset>(this._gamePresets);
                this.SelectedGamePreset = p;
                this.SetEnableForCreateButton();
            });
            this.RenameGamePresetCommand = new DelegateCommand<GamePreset>(p =>
            {
                // Factory presets (keys below FACTORY_COUNT) can be neither renamed nor deleted.
                if (p == null || p.key < GamePresetManager.FACTORY_COUNT) return;
                // This puts the preset back into its naming state. Until it is named again, the
                // setter will not select it.
                p.isNew = true;
                this.isRenameGamePreset = true;
                this.GamePresets = new ObservableCollection<GamePreset>(this._gamePresets);
            });
            this.DeleteGamePresetCommand = new DelegateCommand<GamePreset>(p =>
            {
                if (p == null || p.key < GamePresetManager.FACTORY_COUNT) return;
                this._gamePresets.Remove(p);
                GamePresetManager.Shared.SaveGamePresets(this._gamePresets);
                this.GamePresets = new ObservableCollection<GamePreset>(this._gamePresets);
                // The factory default (key 0) is selected after a delete. The setter ignores null,
                // so if no key-0 preset exists the selection is left as it was.
                this.SelectedGamePreset = this._gamePresets.FirstOrDefault(x => x.key == 0);
                this.SetEnableForCreateButton();
            });

            this.AddToChatPresetCommand = new DelegateCommand<ChatPreset>(p =>
            {
                this.ChangeChatPreset();
                if (!this.isAddEditChatPreset && this.CanCreateChatPreset)
                {
                    // A new chat preset stays marked new until Enter names it through
                    // CreateChatPresetCommand.
                    this._chatPresets.Add(ChatPresetManager.Shared.GetNewChatPreset());
                    this.ChatPresets = new ObservableCollection<ChatPreset>(this._chatPresets);
                    this.isAddEditChatPreset = true;
                }
            });
            this.CreateChatPresetCommand = new DelegateCommand<ChatPreset>(p =>
            {
                if (p == null) return;
                p.isNew = false;
                ChatPresetManager.Shared.SaveChatPresets(this._chatPresets);
                this.isAddEditChatPreset = this.isRenameChatPreset = false;
                this.ChatPresets = new ObservableCollection<ChatPreset>(this._chatPresets);
                this.SelectedChatPreset = p;
                this.SetEnableForCreateButton();
            });
            this.RenameChatPresetCommand = new DelegateCommand<ChatPreset>(p =>
            {
                if (p == null || p.key < ChatPresetManager.FACTORY_COUNT) return;
                p.isNew = true;
                this.isRenameChatPreset = true;
                this.ChatPresets = new ObservableCollection<ChatPreset>(this._chatPresets);
            });
            this.DeleteChatPresetCommand = new DelegateCommand<ChatPreset>(p =>
            {
                if (p == null || p.key < ChatPresetManager.FACTORY_COUNT) return;
                this._chatPresets.Remove(p);
                ChatPresetManager.Shared.SaveChatPresets(this._chatPresets);
                this.ChatPresets = new ObservableCollection<ChatPreset>(this._chatPresets);
                this.SelectedChatPreset = this._chatPresets.FirstOrDefault(x => x.key == 0);
                this.SetEnableForCreateButton();
            });

            this.AddToMicPresetCommand = new DelegateCommand<MicPreset>(p =>
            {
                this.ChangeMicPreset();
                if (!this.isAddEditMicPreset && this.CanCreateMicPreset)
                {
                    this._micPresets.Add(MicPresetManager.Shared.GetNewMicPreset());
                    this.MicPresets = new ObservableCollection<MicPreset>(this._micPresets);
                    this.isAddEditMicPreset = true;
                }
            });
            this.CreateMicPresetCommand = new DelegateCommand<MicPreset>(p =>
            {
                if (p == null) return;
                p.isNew = false;
                MicPresetManager.Shared.SaveMicPresets(this._micPresets);
                this.isAddEditMicPreset = this.isRenameMicPreset = false;
                this.MicPresets = new ObservableCollection<MicPreset>(this._micPresets);
                this.SelectedMicPreset = p;
                this.SetEnableForCreateButton();
            });
            this.RenameMicPresetCommand = new DelegateCommand<MicPreset>(p =>
            {
                if (p == null || p.key < MicPresetManager.FACTORY_COUNT) return;
                p.isNew = true;
                this.isRenameMicPreset = true;
                this.MicPresets = new ObservableCollection<MicPreset>(this._micPresets);
            });
            this.DeleteMicPresetCommand = new DelegateCommand<MicPreset>(p =>
            {
                if (p == null || p.key < MicPresetManager.FACTORY_COUNT) return;
                this._micPresets.Remove(p);
                MicPresetManager.Shared.SaveMicPresets(this._micPresets);
                this.MicPresets = new ObservableCollection<MicPreset>(this._micPresets);
                this.SelectedMicPreset = this._micPresets.FirstOrDefault(x => x.key == 0);
                this.SetEnableForCreateButton();
            });

            // A new global preset takes over the edits of the selected one, which goes back to its
            // stored state once the new one is named (IsWaitingForReset).
            this.AddToGlobalPresetCommand = new DelegateCommand<GlobalPreset>(p =>
            {
                this.ChangeGlobalPreset();
                if (!this.isAddEditGlobalPreset && this._selectedGlobalPreset != null && this.CreateNewGlobalPreset())
                {
                    // This preset gets its stored state back once the new one is named.
                    this._selectedGlobalPreset.IsWaitingForReset = true;
                    this.isAddEditGlobalPreset = true;
                }
            });
            // Enter on a new or renamed preset names it; on the selected preset it saves its edits.
            // The default preset (key 0) is never overwritten: its edits go into a new preset.
            this.CreateGlobalPresetCommand = new DelegateCommand<GlobalPreset>(p =>
            {
                // A key below 1 covers the default preset (key 0) and any negative key. These are
                // never saved under this command.
                if (p == null || p.key < 1) return;
                p.isNew = false;
                if (this.isRenameGlobalPreset)
                {
                    // A rename saves only the new name onto the stored copy, so edits not yet
                    // saved in p do not get saved with it. Without a stored copy, p itself is
                    // saved.
                    var stored = GlobalPresetManager.Shared.GetGlobalPresetByPresetId(p.key) ?? p;
                    stored.presetName = p.presetName;
                    GlobalPresetManager.Shared.SaveGlobalPreset(stored);
                }
                else
                {
                    p.IsEditing = false;
                    GlobalPresetManager.Shared.SaveGlobalPreset(p);
                }

                // This is the preset whose edits went into the new one when it was added. Once the
                // new preset is named, the entry in the list is swapped for its stored copy, so
                // those edits leave the old preset. Without a stored copy, the same object stays
                // in place.
                var waiting = this._globalPresets.FirstOrDefault(x => x.IsWaitingForReset);
                if (this.isAddEditGlobalPreset && waiting != null)
                {
                    var stored = GlobalPresetManager.Shared.GetGlobalPresetByPresetId(waiting.key);
                    this._globalPresets[this._globalPresets.IndexOf(waiting)] = stored ?? waiting;
                    waiting.IsWaitingForReset = false;
                }

                this.isAddEditGlobalPreset = this.isRenameGlobalPreset = false;
                GlobalPresetManager.Shared.SaveGlobalPresetTemp(this._globalPresets);
                this.GlobalPresets = new ObservableCollection<GlobalPreset>(this._globalPresets);
                // Cleared so that the setter's inequality check passes and p is loaded and sent
                // again, even when it was already the selected preset.
                this._selectedGlobalPreset = null;
                this.SelectedGlobalPreset = p;
                this.SetEnableForCreateButton();
            });
            this.RenameGlobalPresetCommand = new DelegateCommand<GlobalPreset>(p =>
            {
                if (p == null || p.key < 1) return;
                this.isRenameGlobalPreset = true;
                // The collection returned by RenameGlobalPreset becomes the list shown.
                this.GlobalPresets = GlobalPresetManager.Shared.RenameGlobalPreset(this._globalPresets, p);
            });
            this.DeleteGlobalPresetCommand = new DelegateCommand<GlobalPreset>(p =>
            {
                if (p == null || p.key < 1) return;
                // The preset is taken out of the working list before both are handed on, so the
                // list saved no longer holds it.
                this._globalPresets.Remove(p);
                GlobalPresetManager.Shared.DeleteGlobalPreset(this._globalPresets, p);
                this.GlobalPresets = new ObservableCollection<GlobalPreset>(this._globalPresets);
                this.SelectedGlobalPreset = this._globalPresets.FirstOrDefault(x => x.key == 0);
                this.SetEnableForCreateButton();
            });

            this.EQCommand = new DelegateCommand<string>(this.EQAction);

            // The progress event passes the percentage as a boxed double in sender, and the cast
            // needs exactly that type. The event may come from another thread, so the value is
            // posted.
            LoopbackHelper.Shared.OnChangedProgress += (sender, e) => this.Post(() => this.RecordingPercentageValue = (double)sender);
        }

        /// <summary>
        /// "Game", "Chat" and "Mic" show that EQ with the bands of its selected preset; "Reset"
        /// flattens the EQ shown; "LoopBack" starts the 5 s mic test.
        /// </summary>
        private void EQAction(string action)
        {
            switch (action)
            {
                case "Game":
                case "Chat":
                case "Mic":
                    // Exactly one of the three EQs and its preset list is shown after any of these
                    // actions.
                    this.IsGameEQ = this.IsGamePreset = action == "Game";
                    this.IsChatEQ = this.IsChatPreset = action == "Chat";
                    this.IsMicrophoneEQ = this.IsMicPreset = action == "Mic";
                    this.ButtonGameEQBgColor = this.IsGameEQ ? ACTIVE_BUTTON_COLOR : INACTIVE_BUTTON_COLOR;
                    this.ButtonChatEQBgColor = this.IsChatEQ ? ACTIVE_BUTTON_COLOR : INACTIVE_BUTTON_COLOR;
                    this.ButtonMicEQBgColor = this.IsMicrophoneEQ ? ACTIVE_BUTTON_COLOR : INACTIVE_BUTTON_COLOR;
                    this.BindGameBand(this._selectedGamePreset);
                    this.BindChatBand(this._selectedChatPreset);
                    this.BindMicBand(this._selectedMicPreset);
                    break;
                case "Reset":
                    // Each band goes through its property, so a reset is sent to Waves and saved
                    // into the preset of the EQ shown. Bands already at 0 are skipped.
                    this.Band1 = this.Band2 = this.Band3 = this.Band4 = this.Band5 = 0;
                    this.Band6 = this.Band7 = this.Band8 = this.Band9 = this.Band10 = 0;
                    break;
                case "LoopBack":
                    // Only one test runs at a time. A press while recording or playing is ignored.
                    // A background thread does not keep the process alive on exit.
                    if (this.loopbackThread == null || !this.loopbackThread.IsAlive)
                    {
                        this.loopbackThread = new Thread(this.RunLoopback) { IsBackground = true };
                        this.loopbackThread.Start();
                    }

                    break;
            }
        }

        /// <summary>
        /// Records 5 s from the headset mic, then plays it back, showing the progress of each.
        /// </summary>
        private void RunLoopback()
        {
            // The loopback runs on a worker thread, so every bound property is set through Post.
            this.Post(() =>
            {
                this.ButtonLoopBackEQBgColor = ACTIVE_BUTTON_COLOR;
                this.ButtonLoopbackLabel = LocalizableStrings.Labels.LabelLoopbackOff;
                this.LoopbackTitle = RECORDING_STRING;
            });
            try
            {
                LoopbackHelper.Shared.RecordVoice();
                this.Post(() => this.LoopbackTitle = PLAYING_STRING);
                LoopbackHelper.Shared.PlaybackVoice();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }

            // This runs after the catch as well, so the button and the progress bar are reset even
            // when recording or playback fails.
            this.Post(() =>
            {
                this.ButtonLoopBackEQBgColor = INACTIVE_BUTTON_COLOR;
                this.ButtonLoopbackLabel = LocalizableStrings.Labels.LabelLoopbackOn;
                this.LoopbackTitle = RECORD_STRING;
                this.RecordingPercentageValue = 0;
            });
        }

        #endregion Commands

        #region Presets

        /// <summary>
        /// Marks the selected global preset as changed (or not) and keeps the change in the working
        /// copy. Nothing is marked while a preset is being loaded.
        /// </summary>
        public void SetGlobalPresetEditingFlag(bool isEditing)
        {
            // Presets with a negative key are never marked. While a preset loads, values set by
            // the load are not taken as edits.
            if (this.isGlobalPresetLoading || this._selectedGlobalPreset == null || this._selectedGlobalPreset.key < 0)
            {
                return;
            }

            this._selectedGlobalPreset.IsEditing = isEditing;
            this.IsEditingGlobalPreset = isEditing;
            GlobalPresetManager.Shared.SaveGlobalPresetTemp(this._selectedGlobalPreset);
        }

        private void ApplyToGlobalPreset(Action<Preset> apply)
        {
            // Loaded values are not written back into the preset they came from. Changes with no
            // selected global preset are only shown, not recorded.
            if (!this.isGlobalPresetLoading && this._selectedGlobalPreset?.preset != null)
            {
                apply(this._selectedGlobalPreset.preset);
                this.SetGlobalPresetEditingFlag(true);
            }
        }

        /// <summary>
        /// Shows the game preset's bands (when the game EQ is shown) and, with isSendCommand, sends
        /// them to the Waves game EQ.
        /// </summary>
        private void LoadConfigurationFromSelectedGamePreset(GamePreset preset, bool isSendCommand)
        {
            if (preset == null)
            {
                return;
            }

            // The field is set here as well, because the device load calls this without going
            // through the setter.
            this._selectedGamePreset = preset;
            this.OnPropertyChanged("SelectedGamePreset");
            this.BindGameBand(preset);
            if (isSendCommand)
            {
                this.SendBands(preset.band, Endpoint.User, b => b.game);
            }
        }

        /// <summary>
        /// Sends every setting the dashboard shows once a global preset is loaded: the Waves effects,
        /// their sub-presets and the game EQ to Waves, the mic settings to the headset. (The head
        /// size goes to Waves as the preset is loaded.)
        /// </summary>
        private void SendAllSettingCommands(GlobalPreset globalPreset)
        {
            if (globalPreset == null)
            {
                return;
            }

            // Waves calls are wrapped here, so a failure is logged and the headset settings below
            // are still sent.
            try
            {
                this.waveAPI.SetParameter(Setting.GameChatMix, this.GameChatMixToWaves());
                this.waveAPI.SetParameter(Setting.NoiseGate, this._noiseGate);
                // The threshold is recomputed from the slider value, so what is sent always
                // follows the formula above.
                this._noiseGateThreshold = NoiseGateVolumeToThreshold(this._noiseGateVolume);
                this.waveAPI.SetParameter(Setting.NoiseGateThreshold, this._noiseGateThreshold);
                this.SetSubPreset(this._selectedChatBoostItem, SubPresets.SUBTYPE_CHAT_BOOST_ON_OFF, this._chatBoost);
                this.SetSubPreset(this._selectedSSHItem, SubPresets.SUBTYPE_SHH_ON_OFF, this._superHumanHearing);
                this.waveAPI.SetParameter(Setting.SuperHumanHearing, this._superHumanHearing != 0 ? this._SSHVolumne / 10d : 0);
                this.SetSubPreset(this._selectedNXItem, SubPresets.SUBTYPE_NX_ON_OFF, this._surround);
                this.waveAPI.SetParameter(Setting.StereoWidener, this._gameStereoWidener);
                this.waveAPI.SetParameter(Setting.DialogBoostOnOff, this._gameDialogBoost);
                this.waveAPI.SetParameter(Setting.TrebleBoostOnOff, this._gameTrebleBoost);
                this.waveAPI.SetParameter(Setting.BassBoostOnOff, this._gameBassBoost);
                if (this._selectedGamePreset != null)
                {
                    this.SendBands(this._selectedGamePreset.band, Endpoint.User, b => b.game);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }

            this.SendDeviceSettingCommand(Setting.MicBoost, this._microphoneBoost);
            this.SendDeviceSettingCommand(Setting.MicMonitor, this._micMonitor);
            this.EnableMicmonitor(this._selectedSliderFunction.Key);
        }

        private double GameChatMixToWaves()
        {
            // GameChatMixMax is a double, so this is a floating-point division. For example, a mix
            // of -5 with a maximum of 10 gives -0.5. A maximum of 0 gives 0 instead of a division
            // by zero.
            return this.GameChatMixMax > 0 ? this._gameChatMix / this.GameChatMixMax : 0;
        }

        private static int NoiseGateVolumeToThreshold(int noiseGateVolume)
        {
            // Each of the 10 slider steps is 11 dB. Volume 0 gives -140, 5 gives -85 and 10 gives
            // -30.
            return -140 + noiseGateVolume * 11;
        }

        /// <summary>
        /// Turns the effect on (state not 0) with the chosen sub-preset, or off, through the
        /// effect's on/off sub-preset. An item that is not in its list (no label) sends nothing.
        /// </summary>
        private void SetSubPreset(KeyValuePair<SUB_PRESET_ID, string> item, uint onOff, int state)
        {
            // An item with no label is the default KeyValuePair, for example when no item was ever
            // chosen, and nothing is sent for it. The sub-preset is selected first, then the
            // effect's on/off sub-preset is set.
            if (item.Value != null)
            {
                this.waveAPI.SetSubPreset((uint)item.Key, 1);
                this.waveAPI.SetSubPreset(onOff, state != 0 ? 1 : 0);
            }
        }

        /// <summary>
        /// A band slider moved: the value goes into the preset of the EQ shown and to Waves.
        /// Changed user presets are saved, and the global preset (which holds the game preset) is
        /// marked as changed.
        /// </summary>
        private void SetBand(int index, ref int field, int value)
        {
            // A value that has not changed returns before anything is sent or saved. Binding the
            // same value back therefore costs nothing.
            if (field == value)
            {
                return;
            }

            field = value;
            this.OnPropertyChanged("Band" + index);
            // The bands are numbered 1..10 on screen, while the Setting names are Band0..Band9.
            // Enum.Parse throws if a name is missing.
            var setting = (Setting)Enum.Parse(typeof(Setting), "Band" + (index - 1));
            // Only a game band edit marks the global preset as changed, since the global preset
            // holds the game preset. Chat and mic edits are saved only to their own preset files.
            if (this.IsGameEQ && this._selectedGamePreset?.band != null)
            {
                GetBandValue(this._selectedGamePreset.band, index).game = value;
                this.waveAPI.SetParameter(setting, value, Endpoint.User);
                GamePresetManager.Shared.SaveGamePresets(this._gamePresets);
                this.SetGlobalPresetEditingFlag(true);
            }
            else if (this.IsChatEQ && this._selectedChatPreset?.band != null)
            {
                GetBandValue(this._selectedChatPreset.band, index).chat = value;
                this.waveAPI.SetParameter(setting, value, Endpoint.Preset);
                ChatPresetManager.Shared.SaveChatPresets(this._chatPresets);
            }
            else if (this.IsMicrophoneEQ && this._selectedMicPreset?.band != null)
            {
                GetBandValue(this._selectedMicPreset.band, index).mic = value;
                this.waveAPI.SetParameter(setting, value, Endpoint.MicrophonePreset);
                MicPresetManager.Shared.SaveMicPresets(this._micPresets);
            }
        }

        private void SendBands(Band band, Endpoint endpoint, Func<Band.Level, int> column)
        {
            if (band == null)
            {
                return;
            }

            try
            {
                // The ten bands go out in order. An exception stops the bands after it and is
                // logged.
                for (int i = 1; i <= 10; i++)
                {
                    this.waveAPI.SetParameter((Setting)Enum.Parse(typeof(Setting), "Band" + (i - 1)), column(GetBandValue(band, i)), endpoint);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        private static Band.Level GetBandValue(Band band, int index)
        {
            switch (index)
            {
                case 1: return band.band1;
                case 2: return band.band2;
                case 3: return band.band3;
                case 4: return band.band4;
                case 5: return band.band5;
                case 6: return band.band6;
                case 7: return band.band7;
                case 8: return band.band8;
                case 9: return band.band9;
                // Any index other than 1..9, including 0 and values above 10, returns band 10.
                default: return band.band10;
            }
        }

        #endregion Presets

        #region Device

        /// <summary>
        /// Sends one setting to the connected headset through the device settings workflow, which
        /// WorkflowManager runs after the device's earlier workflows. Its result comes back through
        /// WorkflowManager (OnWorkflowChanged).
        /// </summary>
        private void SendDeviceSettingCommand(Setting setting, int parameter)
        {
            // With no connected CommonDevice the setting is dropped. The bound property keeps the
            // new value.
            var device = DeviceManager.DefaultManager.ConnectedDevice() as CommonDevice;
            if (device == null)
            {
                return;
            }

            var factoryMessage = new WorkflowFactoryMessage(WorkflowTypes.DeviceSettings, device, WorkflowTolerance.None, false)
            {
                DeviceInfo = new DeviceSettingsInfo { setting = setting, parameter = parameter, endPoint = this.endPoint }
            };
            WorkflowManager.DefaultManager.StartWorkflow(WorkflowFactory.GetFactory().CreateWorkflow(factoryMessage));
        }

        /// <summary>
        /// Called once the view model is built: follows device connection changes and workflow
        /// results, and takes up every headset the licence allows that is already plugged in.
        /// </summary>
        private void InitDeviceConnection()
        {
            // Events are subscribed before the headsets already plugged in are taken up, so one
            // arriving in between is not missed. A headset seen twice only replaces its own entry.
            DeviceManager.DefaultManager.DeviceConnectionChanged += this.DefaultManager_DeviceConnectionChanged;
            WorkflowManager.DefaultManager.WorkflowChanged += this.OnWorkflowChanged;
            this.StartWinVolumeThread();
            foreach (CommonDevice device in BravoLio.Model.BuildLicenseMap.GetConnectedDevices())
                this.OnDeviceConnected(device);
        }

        private void DefaultManager_DeviceConnectionChanged(object sender, DeviceChangedEventArgs args)
        {
            // A device that is not a CommonDevice becomes null here. Connecting ignores it, and
            // removing it still checks whether any headset is left.
            var device = args.Device as CommonDevice;
            if (args.Action == DeviceChangedAction.Removed)
            {
                // The handlers change bound properties, so they run on the UI thread.
                this.Post(() => this.OnDeviceRemoved(device));
            }
            else
            {
                this.Post(() => this.OnDeviceConnected(device));
            }
        }

        private void OnDeviceConnected(CommonDevice device)
        {
            if (device == null)
            {
                return;
            }

            if (this.Devices == null)
            {
                this.Devices = new Dictionary<int, DeviceViewModel>();
            }

            // Entries are keyed by ApplicationId, so a headset that reconnects replaces its old
            // view model.
            this.Devices[device.PropertyContainer.ApplicationId] = new DeviceViewModel(device);
            this.EnableControls();
            this.IsTenBandActive = this.IsTenBandSlidersActive = true;

            // The flags are set around LoadPreset so that the values it sets are neither sent one
            // by one nor marked as edits. Afterwards they are set to false, not restored.
            this.isGamePresetLoading = this.isGlobalPresetLoading = true;
            this.LoadPreset();
            this.isGamePresetLoading = this.isGlobalPresetLoading = false;

            // A wireless headset is polled for its link and battery state.
            this.deviceSettingsTimer.IsEnabled = this.IsRequireConnection;
        }

        private void OnDeviceRemoved(CommonDevice device)
        {
            if (device != null && this.Devices != null)
            {
                this.Devices.Remove(device.PropertyContainer.ApplicationId);
            }

            // This runs only when the last headset is gone.
            if (this.Devices == null || this.Devices.Count == 0)
            {
                this.deviceSettingsTimer.IsEnabled = this.flashTimer.IsEnabled = false;
                this.IsTenBandActive = this.IsTenBandSlidersActive = false;
                this.IsGameChatMixEnabled = this.IsMicrophoneBoostEnabled = this.IsNoiseGateEnabled = false;
                this.IsMicMonitorEnabled = this.IsChatBoostEnabled = this.IsSSHEnabled = this.IsSurroundEnabled = false;
                this.IsVolumnLevelEnabled = this.IsGameStereoEnabled = this.IsGameDialogBoostEnabled = false;
                this.IsGameTrebleBoostEnabled = this.IsGameBassBoostEnabled = false;
                // Both stages are cleared, so the next link report differs from the previous one
                // and is raised to the parent again.
                this._connectionStage = this.prevConnectionStage = null;
                this.LoadPreset();
            }
        }

        /// <summary>
        /// Takes up the settings a headset reports and hands a finished Load's or Flash's device info
        /// to the device's DeviceViewModel. A firmware update or a factory reset (Bridge's Restore
        /// workflow) tells how it ended.
        /// </summary>
        private void OnWorkflowChanged(object sender, WorkFlowEventArgs args)
        {
            // context is null when the sender is not a Workflow with an AppWorkflowContext. The
            // checks below then see no workflow type.
            var context = (sender as Workflow)?.Context as AppWorkflowContext;
            if (args.EventType == WorkflowEventType.Finished && args.Message is DeviceSettingsInfoMessage message)
            {
                this.Post(() => this.UpdateDeviceSettingsInfo(message));
            }
            else if (args.EventType == WorkflowEventType.Finished && args.Message is DeviceInfoMessage info
                && (context?.WorkflowType == WorkflowTypes.Load || context?.WorkflowType == WorkflowTypes.Flash))
            {
                this.Post(() =>
                {
                    // A headset removed before this runs is no longer in Devices and is skipped.
                    if (this.Devices != null && this.Devices.TryGetValue(context.Device.PropertyContainer.ApplicationId, out DeviceViewModel device))
                    {
                        device.UpdateInfo(context.Device, true, info, context.WorkflowType);
                    }
                });
            }

            // This check is separate from the one above, so a finished Flash both updates the
            // device info and shows its dialog.
            if (context?.WorkflowType == WorkflowTypes.Flash || context?.WorkflowType == WorkflowTypes.Restore)
            {
                if (args.EventType == WorkflowEventType.Finished)
                {
                    this.Post(() => Utilities.ShowSuccessDialog(context.WorkflowType == WorkflowTypes.Flash ? LocalizableStrings.Titles.DialogUpdateSuccessful
                        : LocalizableStrings.Titles.DialogRestoreSuccessful, context.Device.PropertyContainer.ReleaseDeviceNameString));
                }
                else if (args.EventType == WorkflowEventType.Errored)
                {
                    // The exception's text is preferred, and the log message is used when there is
                    // none.
                    this.Post(() => Utilities.ShowErrorDialog(((Workflow)sender).Title, args.Message?.Exception?.Message ?? args.Message?.LogMessage));
                }
            }
        }

        /// <summary>
        /// Takes up what the headset reported: link state (a change is raised to the parent, and
        /// the link icon flashes while it is down) and a request to close the app.
        /// </summary>
        private void UpdateDeviceSettingsInfo(DeviceSettingsInfoMessage message)
        {
            // The message is kept even when it asks for no refresh.
            this.deviceInfoMessage = message;
            if (message.ClosingApp)
            {
                this.HandleEventOnParent(EventType.ClosingApp, true);
            }

            if (!message.ShouldRefresh)
            {
                return;
            }

            // A state of 5 or more counts as connected. For example, state 4 is disconnected.
            bool isConnected = message.ConnectionState >= CONNECTED_STATE;
            this._connectionStage = isConnected ? "Connected" : "Disconnected";
            // The parent hears only a change of link state. The flash timer runs only while the
            // link is down.
            if (this._connectionStage != this.prevConnectionStage)
            {
                this.prevConnectionStage = this._connectionStage;
                this.flashTimer.IsEnabled = !isConnected;
                this.HandleEventOnParent(EventType.ConnectionStage, isConnected);
            }
        }

        /// <summary>
        /// Every 3 s while a wireless headset is plugged in: ask it for its settings.
        /// </summary>
        private void DeviceSettingsTimer_Tick(object sender, EventArgs e)
        {
            // The parameter is unused by this request and sent as 0.
            this.SendDeviceSettingCommand(Setting.GetDeviceSettings, 0);
        }

        /// <summary>
        /// Every second while the headset's link is down: flash.
        /// </summary>
        private void FlashTimer_Tick(object sender, EventArgs e)
        {
            // Each tick swaps the colour, so the icon flashes once every two seconds.
            this.isRed = !this.isRed;
            this.HandleEventOnParent(EventType.Flash, this.isRed);
        }

        /// <summary>
        /// Master mute is set here and shows the muted default settings; every event goes on to
        /// the parent (RootViewModel) through ParentEventChanged.
        /// </summary>
        public void HandleEventOnParent(EventType type, bool value)
        {
            if (type == EventType.MasterMute)
            {
                this.IsMasterMuted = value;
                this.ToggleDisabledControls();
                // Unmuting sends every setting of the selected global preset again. Muting only
                // changes which controls are enabled.
                if (!value)
                {
                    this.SendAllSettingCommands(this._selectedGlobalPreset);
                }
            }

            // Every event, MasterMute included, goes on to the parent. With no subscriber nothing
            // is raised.
            this.ParentEventChanged?.Invoke(this, new ParentEventArgs(type, value));
        }

        /// <summary>
        /// Follows the Windows master volume, which other programs can change, twice a second.
        /// </summary>
        private void StartWinVolumeThread()
        {
            this.winVolumeThread = new Thread(() =>
            {
                // The loop never ends. Being a background thread, it does not block the process
                // from exiting.
                while (true)
                {
                    float volume = Utilities.GetMasterVolume();
                    // Compared with the last level seen, which the VolumeLevel setter also
                    // updates. Only a change made elsewhere is posted.
                    if (volume != this.windowsVolumeLevel)
                    {
                        this.windowsVolumeLevel = volume;
                        this.Post(() =>
                        {
                            // The field is set directly, so the setter does not write the level
                            // back to Windows.
                            this._volumeLevel = volume;
                            this.OnPropertyChanged("VolumeLevel");
                        });
                    }

                    Thread.Sleep(500);
                }
            }) { IsBackground = true };
            this.winVolumeThread.Start();
        }

        /// <summary>
        /// Runs the action on the thread that built the view model (the UI thread).
        /// </summary>
        private void Post(Action action)
        {
            // Without a captured UI context, the action runs at once on the calling thread.
            if (this.MainThread != null)
            {
                this.MainThread.Post(state => action(), null);
            }
            else
            {
                action();
            }
        }

        #endregion Device
    }
}
