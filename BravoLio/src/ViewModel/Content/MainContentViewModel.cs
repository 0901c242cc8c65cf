#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Media;
using System.Windows.Threading;
using Common;
using Common.DTO;
using Common.WPF;
using Common.Workflow.Messages;
using BravoLio.Bridge.Model;
using static BravoLio.Bridge.Resources.Constants.Enumeration;
using BravoLio.Helper;
using BravoLio.Api;
using BravoLio.ViewModel.Content.Shared;

#endregion

namespace BravoLio.ViewModel.Content
{
    public partial class MainContentViewModel : ConsumerToolViewModel
    {
        /// <summary>
        /// Largest step index allowed for a stepped slider, so valid steps run from 0 to 2.
        /// </summary>
        private const int MAX_STEP_SLIDER = 2;

        #region Fields

        /// <summary>
        /// Display titles for the loopback recording control, assigned to LoopbackTitle as
        /// recording moves between states.
        /// </summary>
        private const string RECORD_STRING = "Record";
        private const string RECORDING_STRING = "Recording";
        private const string PLAYING_STRING = "Playing";

        private License buildLicense;

        /// <summary>
        /// SynchronizationContext of the thread that built this view model, used to marshal updates
        /// back to that thread.
        /// </summary>
        private SynchronizationContext MainThread;
        private Thread winVolumeThread;

       
        private System.Windows.Threading.DispatcherTimer deviceSettingsTimer;
        private System.Windows.Threading.DispatcherTimer flashTimer;
        public Thread cmdThread;
        private WavesApiManager waveAPI;

        #endregion Fields
        private SoundHandler soundHandler { get; set; } = new SoundHandler();

        #region Properties

        /// <summary>
        /// Holds a Windows volume level as a float, kept apart from VolumeLevel.
        /// </summary>
        private float windowsVolumeLevel { get; set; }

        public MacroViewModel MacroViewModel { get; set; }

        public List<string> AudioPresetList { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Backing field for Shared; stays null until the first read of Shared.
        /// </summary>
        private static MainContentViewModel shared;

        public static MainContentViewModel Shared
        {
            get
            {
                // Lazy creation with no lock: the first caller builds the instance, so the first
                // access should come from the UI thread, because the constructor captures
                // SynchronizationContext.Current and creates DispatcherTimers bound to the calling
                // thread's dispatcher. A second thread racing on the first access could build two
                // instances.
                if (shared == null)
                {
                    shared = new MainContentViewModel();
                }
                return shared;
            }
        }

        #endregion Constructors

        public override ContentViews GetMappedContentView()
        {
            return ContentViews.MainContentView;
        }

        /// <summary>
        /// Created once per view model, so one message object is reused instead of a new one for
        /// each device settings exchange.
        /// </summary>
        private DeviceSettingsInfoMessage deviceInfoMessage = new DeviceSettingsInfoMessage();

        private bool isRed = true;

        #region Constructor

        /// <summary>
        /// Public even though Shared exists, so more than one instance can exist; each one resets
        /// the shared WavesApiManager instance in its constructor, so building a second view model
        /// replaces the API object the first one holds.
        /// </summary>
        public MainContentViewModel()
        {
            // Captured before anything else so later work on other threads can post back to the
            // thread that built this view model. If the constructor runs off the UI thread, this
            // is null or a non-UI context.
            MainThread = SynchronizationContext.Current;
            CreateChildViewModel();
            InitMenuCommands();
            // Both loading flags start true so that preset property setters fired while the screen
            // fills in can tell initial loading apart from a user change. Chat and mic loading
            // flags are left at their default of false.
            this.isGamePresetLoading = true;
            this.isGlobalPresetLoading = true;
            // ResetInstance comes before GetWavesApiInstance so this view model always receives a
            // freshly created API object rather than one left over from an earlier instance.
            WavesApiManager.ResetInstance();
            this.waveAPI = WavesApiManager.GetWavesApiInstance();
            this.UseConsumerTitle = true;
            this.Title = BravoLio.Bridge.Model.LocalizableStrings.Titles.GetContentViewDisplay(BravoLio.Bridge.Model.ContentViews.MainContentView);
            addExtraDriverButtonMargin = true;
            this.EQAction("Game");
            // Seeds the slider from the system master volume at construction; later changes made
            // outside the app are not picked up by this line.
            this.VolumeLevel = BravoLio.Helper.Utilities.GetMasterVolume();
            IsEditingGlobalPreset = false;
            ButtonFunctionList = LocalizableStrings.Labels.ButtonFunctionList();
            SliderFunctionList = LocalizableStrings.Labels.SliderFunctionList();
            SSHItemList = LocalizableStrings.Labels.SSHItemList();
            NXItemList = LocalizableStrings.Labels.NXItemList();
            ChatBoostItemList = LocalizableStrings.Labels.ChatBoostItemList();
            // The game EQ is shown from the start (EQAction above), with its preset list and its
            // button active; the other side buttons start grey.
            ButtonChatEQBgColor = INACTIVE_BUTTON_COLOR;
            ButtonMicEQBgColor = INACTIVE_BUTTON_COLOR;
            ButtonLoopBackEQBgColor = INACTIVE_BUTTON_COLOR;
            ButtonResetEQBgColor = INACTIVE_BUTTON_COLOR;
            ButtonLoopbackLabel = LocalizableStrings.Labels.LabelLoopbackOn;
            // Upper bound for the game bass boost slider, applied before any preset values are
            // loaded.
            GameBassBoostMax = 50;
            // The timer is started and then disabled at once, so it ends up stopped. Ticking
            // begins only when other code sets IsEnabled or calls Start. Interval is 3000 ms, so
            // DeviceSettingsTimer_Tick fires every 3 seconds while enabled.
            this.deviceSettingsTimer = new System.Windows.Threading.DispatcherTimer();
            this.deviceSettingsTimer.Tick += new EventHandler(DeviceSettingsTimer_Tick);
            // TimeSpan(days, hours, minutes, seconds, milliseconds): 0,0,0,0,3000 is 3 seconds.
            this.deviceSettingsTimer.Interval = new TimeSpan(0, 0, 0, 0, 3000);
            this.deviceSettingsTimer.Start();
            this.deviceSettingsTimer.IsEnabled = false;

            // Same pattern as the first timer: created stopped, with a 1000 ms interval, so
            // FlashTimer_Tick fires once a second while enabled.
            this.flashTimer = new System.Windows.Threading.DispatcherTimer();
            this.flashTimer.Tick += new EventHandler(FlashTimer_Tick);
            this.flashTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            this.flashTimer.Start();
            this.flashTimer.IsEnabled = false;
            IsRequireConnection = true;
            this.RecordingPercentageValue = 0;
            // The loopback control starts in the idle "Record" state with no progress;
            // RECORDING_STRING and PLAYING_STRING are the other titles this label can take.
            this.LoopbackTitle = RECORD_STRING;
            InitDeviceConnection();
        }

        /// <summary>
        /// The child macro view model receives this instance as its parent, so it is created only
        /// after MainThread has been captured.
        /// </summary>
        private void CreateChildViewModel()
        {
            this.MacroViewModel = new MacroViewModel(this);
        }

        /// <summary>
        /// Drops the macro view model; any binding to MacroViewModel sees null afterwards until
        /// CreateChildViewModel runs again.
        /// </summary>
        private void ResetChildViewModel()
        {
            this.MacroViewModel = null;
        }

        /// <summary>
        /// The base clean-up runs first, then the auto splash timer flag is cleared. The two
        /// dispatcher timers and the worker threads are not touched here.
        /// </summary>
        public override void CleanUp()
        {
            base.CleanUp();
            StartAutoSplashTimer = false;
        }

        /// <summary>
        /// Shown again after the advanced settings (MainDialog): their imports are stored, so the
        /// presets are loaded again before the dashboard saves its lists over them.
        /// </summary>
        public override void Update(NavigationMessage message)
        {
            base.Update(message);
            this.isGamePresetLoading = this.isGlobalPresetLoading = true;
            this.LoadPreset();
            this.isGamePresetLoading = this.isGlobalPresetLoading = false;
        }
        #endregion Constructor

        #region Commands

        #region Comand Declaration

        /// <summary>
        /// Gets or sets the add to game presets application command.
        /// </summary>
        /// <value>
        /// The add to game presets application command.
        /// </value>
        public DelegateCommand<GamePreset> AddToGamePresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the file create game preset command.
        /// </summary>
        /// <value>
        /// The file create game preset command.
        /// </value>
        public DelegateCommand<GamePreset> CreateGamePresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the delete preset game application command.
        /// </summary>
        /// <value>
        /// The delete preset game application command.
        /// </value>
        public DelegateCommand<GamePreset> DeleteGamePresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the application command.
        /// </summary>
        /// <value>
        /// The application command.
        /// </value>
        public DelegateCommand<GamePreset> RenameGamePresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the add to chat presets application command.
        /// </summary>
        /// <value>
        /// The add to chat presets application command.
        /// </value>
        public DelegateCommand<ChatPreset> AddToChatPresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the file create chat preset command.
        /// </summary>
        /// <value>
        /// The file create chat preset command.
        /// </value>
        public DelegateCommand<ChatPreset> CreateChatPresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the delete preset chat application command.
        /// </summary>
        /// <value>
        /// The delete preset chat application command.
        /// </value>
        public DelegateCommand<ChatPreset> DeleteChatPresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the application command.
        /// </summary>
        /// <value>
        /// The application command.
        /// </value>
        public DelegateCommand<ChatPreset> RenameChatPresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the add to mic presets application command.
        /// </summary>
        /// <value>
        /// The add to mic presets application command.
        /// </value>
        public DelegateCommand<MicPreset> AddToMicPresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the file create mic preset command.
        /// </summary>
        /// <value>
        /// The file create mic preset command.
        /// </value>
        public DelegateCommand<MicPreset> CreateMicPresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the delete preset mic application command.
        /// </summary>
        /// <value>
        /// The delete preset mic application command.
        /// </value>
        public DelegateCommand<MicPreset> DeleteMicPresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the application command.
        /// </summary>
        /// <value>
        /// The application command.
        /// </value>
        public DelegateCommand<MicPreset> RenameMicPresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the add to global presets application command.
        /// </summary>
        /// <value>
        /// The add to global presets application command.
        /// </value>
        public DelegateCommand<GlobalPreset> AddToGlobalPresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the file create global preset command.
        /// </summary>
        /// <value>
        /// The file create global preset command.
        /// </value>
        public DelegateCommand<GlobalPreset> CreateGlobalPresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the delete preset global application command.
        /// </summary>
        /// <value>
        /// The delete preset global application command.
        /// </value>
        public DelegateCommand<GlobalPreset> DeleteGlobalPresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the application command.
        /// </summary>
        /// <value>
        /// The application command.
        /// </value>
        public DelegateCommand<GlobalPreset> RenameGlobalPresetCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The string parameter selects which EQ view or action the command applies to.
        /// </summary>
        public DelegateCommand<string> EQCommand
        { get; set; }

        #endregion Comand Declaration

        #endregion Commands

        #region Events

        public event ParentEventHandler ParentEventChanged;

        #endregion Events

        #region Presets Field Declarations

        public DeviceSettingsInfo.Endpoint endPoint { get; set; }
        public bool isGamePresetLoading { get; set; }
        public bool isGlobalPresetLoading { get; set; }
        public bool isChatPresetLoading { get; set; }
        public bool isMicPresetLoading { get; set; }
        public bool isAddEditGlobalPreset { get; set; }
        public bool isAddEditGamePreset { get; set; }
        public bool isAddEditChatPreset { get; set; }
        public bool isAddEditMicPreset { get; set; }
        public bool isRenameGlobalPreset { get; set; }
        public bool isRenameGamePreset { get; set; }
        public bool isRenameChatPreset { get; set; }
        public bool isRenameMicPreset { get; set; }
        /// <summary>
        /// Last connection stage seen, kept so a change of stage can be detected by comparing with
        /// the current one.
        /// </summary>
        private string prevConnectionStage;

        #endregion

        #region Tray Commands Field Declarations

        // Connection
        protected string _connectionStatus;

        protected string _connectionStage;

        // Battery
        protected int _batteryValue;

        // Game Presets
        protected ObservableCollection<GamePreset> _gamePresets;

        protected float _volumeLevel;

        protected bool _volumeLevelEnabled;

        // Game Chat Mix
        protected int _gameChatMix;

        // Mic
        protected short _micBoostVolume;

        protected int _noiseGateVolume;

        protected short _microphoneBoost;

        protected int _noiseGate;

        protected int _noiseGateThreshold;

        protected short _micMonitor;

        protected int _variableMicMonitor;

        // SSH
        protected int _surround;

        protected int _chatBoost;
        protected int _superHumanHearing;

        protected GamePreset _selectedGamePreset;

        //Global Presets
        protected ObservableCollection<GlobalPreset> _globalPresets;

        protected GlobalPreset _selectedGlobalPreset;

        //Chat Presets
        protected ObservableCollection<ChatPreset> _chatPresets;

        protected ChatPreset _selectedChatPreset;

        //Mic Presets
        protected ObservableCollection<MicPreset> _micPresets;

        protected MicPreset _selectedMicPreset;

        // Band 2
        protected int _band2;

        // Band 4
        protected int _band4;

        // Band 5
        protected int _band5;

        // Band 7
        protected int _band7;

        // Band 9
        protected int _band9;

        // Band 1
        protected int _band1;

        // Band 3
        protected int _band3;

        // Band 6
        protected int _band6;

        // Band 8
        protected int _band8;

        // Band 10
        protected int _band10;

        protected int _SSHVolumne;

        protected int _gameStereoWidener;

        protected int _gameDialogBoost;

        protected int _gameDialogBoostVolume;

        protected int _gameTrebleBoost;

        protected int _gameTrebleBoostVolume;

        protected int _gameBassBoost;

        protected int _gameBassBoostVolume;

        protected List<KeyValuePair<String, String>> _sliderFunctionList;

        protected List<KeyValuePair<String, String>> _buttonFunctionList;

        protected KeyValuePair<String, String> _selectedButtonFunction;

        protected KeyValuePair<String, String> _selectedSliderFunction;

        protected List<System.Collections.Generic.KeyValuePair<SUB_PRESET_ID, string>> _sshItemList;

        protected KeyValuePair<SUB_PRESET_ID, string> _selectedSSHItem;

        protected List<System.Collections.Generic.KeyValuePair<SUB_PRESET_ID, string>> _nxItemList;

        protected KeyValuePair<SUB_PRESET_ID, string> _selectedNXItem;

        protected List<System.Collections.Generic.KeyValuePair<SUB_PRESET_ID, string>> _chatBoostItemList;

        protected KeyValuePair<SUB_PRESET_ID, string> _selectedChatBoostItem;

        #endregion

        #region Presets Properties

        #region Battery

        // Battery
        protected float _battery;

        protected string _batteryColor;

        protected ImageSource _batteryIcon;

        #endregion

        #endregion Presets Properties

        #region Global Preset

        protected Boolean _isEditingGlobalPreset;

        protected Boolean _canCreateGlobalPreset;

        #endregion Global Preset

        #region Game Preset

        protected Boolean _isEditingGamePreset;

        protected Boolean _canCreateGamePreset;

        #endregion Game Preset

        #region Chat Preset

        protected Boolean _isEditingChatPreset;

        protected Boolean _canCreateChatPreset;

        #endregion Chat Preset

        #region Mic Preset

        protected Boolean _isEditingMicPreset;

        protected Boolean _canCreateMicPreset;

        #endregion Mic Preset

        #region Eq & Levter Control Preset

        protected SolidColorBrush _editingPresetColor;

        #endregion Eq & Levter Control Preset

        #region Field EQ

        protected bool _isTenBandActive;

        protected bool _isTenBandSlidersActive;

        /// <summary>
        /// Double rather than int because it bounds a slider value.
        /// </summary>
        protected double _gameChatMixMax;
        protected int _gameBassBoostMax;

        #endregion

        #region New UI

        protected bool _isRequireConnection;

        protected string _buttonLoopbackLabel;

        protected string _buttonGameEQBgColor;
        protected string _buttonChatEQBgColor;
        protected string _buttonMicEQBgColor;
        protected string _buttonLoopBackEQBgColor;
        protected string _buttonResetEQBgColor;
        protected bool _isGameEQ;
        protected bool _isGamePreset;
        protected bool _isChatPreset;

        protected bool _isMicPreset;

        protected bool _isGlobalPreset;
        protected bool _isChatEQ;
        protected bool _isResetEQ;
        protected bool _isMicrophoneEQ;

        protected bool _isGameChatMixEnabled;
        protected bool _isMicrophoneBoostEnabled;
        protected bool _isMicrophoneBoostLevelEnabled;

        protected bool _isNoiseGateEnabled;
        protected bool _isNoiseGateLevelEnabled;

        protected bool _isMicMonitorEnabled;
        protected bool _isMicMonitorLevelEnabled;

        protected bool _isVolumnLevelEnabled;

        protected bool _isChatBoostEnabled;

        protected bool _isChatBoostLevelEnabled;

        protected bool _isSSHEnabled;

        protected bool _isSSHLevelEnabled;

        protected bool _isSurroundEnabled;

        protected bool _isSurroundLevelEnabled;

        protected bool _isSHHVolumeEnabled;

        protected bool _isGameStereoEnabled;

        protected bool _isGameStereoLevelEnabled;

        protected bool _isGameDialogBoostEnabled;

        protected bool _isGameDialogBoostLevelEnabled;

        protected bool _isGameTrebleBoostEnabled;

        protected bool _isGameTrebleBoostLevelEnabled;

        protected bool _isGameBassBoostEnabled;

        protected bool _isGameBassBoostLevelEnabled;

        protected bool _isHoverExplained;

        /// <summary>
        /// Temporary copy of a mic value, kept so it can be restored after a temporary change.
        /// </summary>
        private short _micTemp;

        protected bool _isMasterMuted;
        #endregion

        #region update WASAPI
        /// <summary>
        /// Worker thread that runs the loopback (WASAPI) recording, kept off the UI thread;
        /// RecordingPercentageValue and LoopbackTitle report its progress to the view.
        /// </summary>
        private Thread loopbackThread;

        private double _recordingPercentageValue;

        private string _loopbackTitle;

        #endregion
    }
}
