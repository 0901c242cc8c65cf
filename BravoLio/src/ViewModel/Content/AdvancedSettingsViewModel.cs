/*
 * Drives the advanced-settings dialog: firmware update, a second firmware option, factory reset,
 * head-size entry, a hover-explanation toggle, and import and export of game and global presets.
 * ProcessMessage takes each incoming dialog's data and calls CleanUp to reset every button, check
 * mark and head-size field. It then sets the starting button state from bootloader status, the
 * exit flag, the firmware flags and the device set. ButtonCommand is the state machine the view
 * drives with string actions; each "...Enable" action stores its name in actionCheck so the shared
 * two-second DispatcherTimer blinks the matching check mark until a final action stops it.
 * Head-size text flows from the setters through IsValidNumber and ApplyHeadSize into the Waves API
 * and the selected global preset, always in centimetres, and CloseCommand either hides the main
 * window or sends navigation and the imported presets back to the main dialog.
 */
using System;
using System.Linq;
using System.Windows;
using Common.Messaging;
using Common.WPF;
using BravoLio.Api;
using BravoLio.Bridge.Model;
using BravoLio.Bridge.ViewModel;
using BravoLio.Manager;
using BravoLio.Helper;
using System.Collections.Generic;
using System.Windows.Threading;
using Common;
using Common.DTO;
using Common.Workflow;
using System.Text.RegularExpressions;
using System.Globalization;
using EliteUSB;
using HEAD = BravoLio.Bridge.Resources.Constants.Enumeration.HEAD;

namespace BravoLio.ViewModel.Content
{
    public class AdvancedSettingsViewModel : BravoLio.ViewModel.Content.Shared.ConsumerToolViewModel
    {
        /// <summary>
        /// Obtained once in the constructor; every accepted head-size value goes through it in
        /// centimetres.
        /// </summary>
        private WavesApiManager waveAPI;
        /// <summary>
        /// Hold the lists returned by the import commands. CleanUp clears them to null for each new
        /// dialog and CloseCommand hands them back, so a close with no import hands back null.
        /// </summary>
        private List<GamePreset> gamePresets;
        private List<GlobalPreset> globalPresets;
        private DispatcherTimer timer;
        /// <summary>
        /// Set from the dialog data in ProcessMessage and keyed by an id; the bootloader and
        /// DAGGER_APPLICATION_ID checks read it, so it must be non-null before UpdateFWEnable or
        /// CloseCommand runs.
        /// </summary>
        public Dictionary<int, DeviceViewModel> devices;

        /// <summary>
        /// Names the last "...Enable" action. timer_Tick blinks only the check mark matching it,
        /// and any other value, including null, makes a tick only flip isGreen.
        /// </summary>
        public string actionCheck { get; set; }

        /// <summary>
        /// Key looked up in devices by IsExistDaggerDevice.
        /// </summary>
        private int DAGGER_APPLICATION_ID = 8579;
        // Set when "UpdateFW" found grouped devices missing; the update resumes once they connect.
        private bool isWaitingUpdateFW;


        #region Properties
        protected string _message;
        protected bool _isUpdateFWEnabled;
        protected bool _isUpdateFWLButtonEnabled;
        protected bool _isResetButtonEnabled;
        protected bool _isSkipUpdateFW;
        protected bool _isSkipUpdateFWLater;

        protected string _buttonUpdateFWBgColor;
        protected string _checkMarkFWBgColor;
        /// <summary>
        /// Blink phase flipped on every tick, so the active check mark changes colour every 2
        /// seconds and completes a cycle every 4.
        /// </summary>
        private bool isGreen = true;

        protected string _checkMarkFWLBgColor;
        protected string _checkMarkResetBgColor;
        /// <summary>
        /// Separate phase used only by timer1_Tick, so it never shifts isGreen.
        /// </summary>
        private bool isGreen1 = true;

        protected bool _isUpdateFWLEnabled;
        protected string _buttonUpdateFWLBgColor;

        protected bool _isFactoryResetEnabled;
        protected string _buttonFactoryResetBgColor;

        /// <summary>
        /// Decides both the unit of the two head-size text fields and which validation ranges
        /// apply; the API and the preset always receive centimetres.
        /// </summary>
        protected bool _isInches;
        protected string _headCircumference;
        protected string _headInterAuralArc;

        protected bool _isUpdateRequired;
        protected bool _isEnabled;
        protected bool _isCanClose;

        protected bool _isHoverExplained;

        public DelegateCommand YesCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand<string> ButtonCommand { get; set; }

        public DelegateCommand ExportGamePresetCommand { get; set; }
        public DelegateCommand ImportGamePresetCommand { get; set; }

        public DelegateCommand ImportGlobalPresetCommand { get; set; }
        public DelegateCommand ExportGlobalPresetCommand { get; set; }
        #endregion


        #region Custom Constructor
        /// <summary>
        /// The timer starts ticking at once, but while actionCheck is still null the ticks change
        /// no colour until an Enable action runs. The device-connection handler is registered here
        /// for the life of the instance.
        /// </summary>
        public AdvancedSettingsViewModel()
        {
            IsUpdateRequired = false;
            // All three check marks start in the neutral colour.
            CheckMarkFWBgColor = CheckMarkFWLBgColor = CheckMarkResetBgColor = "#636466";
            InitCommands();
            timer = new DispatcherTimer();
            timer.Tick += timer_Tick;
            // 2000 ms, which is the blink period of the active check mark.
            timer.Interval = new TimeSpan(0, 0, 0, 0, 2000);
            timer.Start();
            // Both secondary buttons start enabled; only UpdateFWRequired and CleanUp change these
            // two flags.
            IsUpdateFWLButtonEnabled = true;
            IsResetButtonEnabled = true;
            IsCanClose = false;
            waveAPI = WavesApiManager.GetWavesApiInstance();
            IsUpdateFWLEnabled = false;
            DeviceManager.DefaultManager.DeviceConnectionChanged += DeviceManager_DeviceConnectionChanged;
        }

        /// <summary>
        /// An "UpdateFW" waiting for the grouped devices runs again once a device attaches, at
        /// Background priority so the dashboard has taken the device into its Devices first.
        /// </summary>
        private void DeviceManager_DeviceConnectionChanged(object sender, DeviceChangedEventArgs args)
        {
            if (isWaitingUpdateFW && args.Action == DeviceChangedAction.Attached)
            {
                timer.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    isWaitingUpdateFW = false;
                    ButtonCommand.Execute("UpdateFW");
                }));
            }
        }

        protected void InitCommands()
        {
            // The view drives every transition with one string argument. Each "...Enable" action
            // highlights its own button, neutralises the other two buttons and their check marks,
            // and restarts blinking; the matching final action stops the timer. Unknown strings
            // fall to default and change nothing.
            ButtonCommand = new DelegateCommand<string>((action) =>
            {
                int expectedDeviceCount;
                switch (action)
                {
                    // Example: this action highlights the firmware button and sets actionCheck, so
                    // the next tick with isGreen true turns CheckMarkFWBgColor to the highlight
                    // colour. Each Enable action leaves its own check mark to the timer.
                    case "UpdateFWEnable":
                        timer.IsEnabled = true;
                        ButtonUpdateFWBgColor = "#3db54a";
                        IsUpdateFWEnabled = true;
                        ButtonUpdateFWLBgColor = "#636466";
                        IsUpdateFWLEnabled = false;
                        ButtonFactoryResetBgColor = "#636466";
                        IsFactoryResetEnabled = false;
                        CheckMarkFWLBgColor = "#636466";
                        CheckMarkResetBgColor = "#636466";
                        actionCheck = "UpdateFWEnable";
                        // During this choice, closing is allowed only when some device is in
                        // bootloader mode.
                        IsCanClose = CheckAnyDeviceInBootloaderMode(devices);
                        break;
                    case "UpdateFW":
                        // Worked example: the first device lists two grouped ids, so three devices
                        // are expected. With only two in Devices, the message asks for the others
                        // and isWaitingUpdateFW lets the connection handler retry. Devices must
                        // hold at least one entry, since First throws on an empty sequence.
                        expectedDeviceCount = MainContentViewModel.Shared.Devices.First().Value.Device.PropertyContainer.GroupedDeviceIds.Count() + 1;
                        if (MainContentViewModel.Shared.Devices.Count() < expectedDeviceCount)
                        {
                            Message = LocalizableStrings.Messages.DialogAdditionalDevices;
                            isWaitingUpdateFW = true;
                        }
                        else
                        {
                            // Hands the return message to the base class so the firmware workflow
                            // continues.
                            ProcessReturnNavigationInfo();
                        }
                        // Blinking stops in both branches, so while waiting the check mark keeps
                        // whatever colour the last tick left.
                        timer.IsEnabled = false;
                        break;
                    // Closing is blocked while this option is selected, until UpdateFWL completes
                    // it.
                    case "UpdateFWLEnable":
                        timer.IsEnabled = true;
                        ButtonUpdateFWLBgColor = "#3db54a";
                        IsUpdateFWLEnabled = true;
                        ButtonUpdateFWBgColor = "#636466";
                        IsUpdateFWEnabled = false;
                        ButtonFactoryResetBgColor = "#636466";
                        IsFactoryResetEnabled = false;
                        CheckMarkFWBgColor = "#636466";
                        CheckMarkResetBgColor = "#636466";
                        actionCheck = "UpdateFWLEnable";
                        IsCanClose = false;
                        break;
                    // Marks the second firmware option done: its check mark stays highlighted, the
                    // update is no longer required, and the dialog may close.
                    case "UpdateFWL":
                        CheckMarkFWLBgColor = "#3db54a";
                        IsUpdateRequired = false;
                        timer.IsEnabled = false;
                        IsCanClose = true;
                        break;

                    case "FactoryResetEnable":
                        timer.IsEnabled = true;
                        ButtonUpdateFWLBgColor = "#636466";
                        IsUpdateFWLEnabled = false;
                        ButtonUpdateFWBgColor = "#636466";
                        IsUpdateFWEnabled = false;
                        ButtonFactoryResetBgColor = "#3db54a";
                        IsFactoryResetEnabled = true;
                        CheckMarkFWLBgColor = "#636466";
                        CheckMarkFWBgColor = "#636466";
                        actionCheck = "FactoryResetEnable";
                        IsCanClose = false;
                        break;
                    case "FactoryReset":
                        timer.IsEnabled = false;
                        // The workflow type is set before ProcessReturnNavigationInfo runs, so the
                        // return message it processes already carries FactoryReset.
                        ReturnMessageInfo.ReturnMessage.Workflow = WorkflowTypes.FactoryReset;
                        ProcessReturnNavigationInfo();
                        Messenger.DefaultMessenger.Publish("NAV_CHANGE_DIALOG", new NavigationMessage(DialogViews.MainDialog));
                        break;
                    // Locks the dialog into a firmware update. Only IsUpdateFWEnabled stays on,
                    // the other two buttons are disabled, and IsUpdateRequired makes CloseCommand
                    // hide the main window instead of navigating back.
                    case "UpdateFWRequired":
                        IsUpdateFWLEnabled = false;
                        IsUpdateFWEnabled = true;
                        IsUpdateFWLButtonEnabled = false;
                        IsFactoryResetEnabled = false;
                        IsResetButtonEnabled = false;
                        IsUpdateRequired = true;
                        IsCanClose = true;
                        ButtonUpdateFWBgColor = "#636466";
                        ButtonFactoryResetBgColor = "#636466";

                        CheckMarkFWBgColor = "#636466";
                        CheckMarkResetBgColor = "#636466";
                        break;
                    default:
                        break;
                }
            });

            CloseCommand = new DelegateCommand(() =>
            {
                // A closed dialog no longer waits to resume a firmware update.
                isWaitingUpdateFW = false;
                // Three cases hide the main window instead of returning to the main dialog: the
                // dialog asked to exit on close, a device is still in bootloader mode, or an
                // update is required.
                if (ReturnMessageInfo.ExitOnClose || CheckAnyDeviceInBootloaderMode(devices) || IsUpdateRequired)
                {
                    Application.Current.MainWindow.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // The cancellation is published only when a negative action must be confirmed;
                    // it carries the imported presets and the hover setting as an
                    // AdvancedSettingResponse.
                    if (ReturnMessageInfo.ConfirmNegativeAction)
                    {
                        ReturnMessageInfo.ReturnMessage.NavigationData = new AdvancedSettingResponse()
                        {
                            GamePresets = gamePresets,
                            GlobalPresets = globalPresets,
                            IsHoverExplained = IsHoverExplained,
                        };
                        Messenger.DefaultMessenger.Publish("APP_USER_CANCELLED", ReturnMessageInfo.ReturnMessage);
                    }
                    // The game preset list travels with the navigation message; it is null unless
                    // an import happened since the last CleanUp.
                    Messenger.DefaultMessenger.Publish("NAV_CHANGE_DIALOG", new NavigationMessage(DialogViews.MainDialog, gamePresets));
                }
            });

            ImportGamePresetCommand = new DelegateCommand(() =>
            {
                // Replaces the stored list with whatever the import returns, so a later import
                // overwrites an earlier one.
                gamePresets = GamePresetManager.Shared.ImportGamePresetFromFile();
            });

            ExportGamePresetCommand = new DelegateCommand(() =>
            {
                GamePresetManager.Shared.ExportGamePresetToFile();
            });

            ImportGlobalPresetCommand = new DelegateCommand(() =>
            {
                globalPresets = GlobalPresetManager.Shared.ImportGlobalPresetFromFile();
            });

            ExportGlobalPresetCommand = new DelegateCommand(() =>
            {
                GlobalPresetManager.Shared.ExportGlobalPresetToFile();
            });
        }
        #endregion

        /// <summary>
        /// Blinks the check mark that actionCheck names, setting it to the highlight colour on one
        /// tick and the neutral colour on the next. isGreen flips on every tick even when no case
        /// matches, so a newly chosen check mark starts in whichever phase the count of past ticks
        /// left.
        /// </summary>
        private void timer_Tick(Object sender, EventArgs e)
        {
            switch (actionCheck)
            {
                case "UpdateFWEnable":
                    if (isGreen)
                    {
                        CheckMarkFWBgColor = "#3db54a";
                    }
                    else
                    {
                        CheckMarkFWBgColor = "#636466";
                    }
                    break;
                case "UpdateFWLEnable":
                    if (isGreen)
                    {
                        CheckMarkFWLBgColor = "#3db54a";
                    }
                    else
                    {
                        CheckMarkFWLBgColor = "#636466";
                    }
                    break;
                case "FactoryResetEnable":
                    if (isGreen)
                    {
                        CheckMarkResetBgColor = "#3db54a";
                    }
                    else
                    {
                        CheckMarkResetBgColor = "#636466";
                    }
                    break;
            }
            isGreen = !isGreen;
        }

        /// <summary>
        /// Toggles only the second firmware check mark, using its own phase flag isGreen1.
        /// </summary>
        private void timer1_Tick(Object sender, EventArgs e)
        {
            if (isGreen1)
            {
                CheckMarkFWLBgColor = "#3db54a";
            }
            else
            {
                CheckMarkFWLBgColor = "#636466";
            }
            isGreen1 = !isGreen1;
        }

        /// <summary>
        /// Tells the shared base class which content view shows this view model.
        /// </summary>
        public override ContentViews GetMappedContentView()
        {
            return ContentViews.AdvancedSettingsView;
        }


        #region View
        /// <summary>
        /// Raises a change only when the text differs. IsCanClose compares against this text, so
        /// Message must be set before IsCanClose for the up-to-date override to apply.
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        public bool IsUpdateFWEnabled
        {
            get
            {
                return _isUpdateFWEnabled;
            }
            set
            {
                if (_isUpdateFWEnabled != value)
                {
                    _isUpdateFWEnabled = value;
                    OnPropertyChanged("IsUpdateFWEnabled");
                }
            }
        }

        public bool IsUpdateFWLButtonEnabled
        {
            get
            {
                return _isUpdateFWLButtonEnabled;
            }
            set
            {
                if (_isUpdateFWLButtonEnabled != value)
                {
                    _isUpdateFWLButtonEnabled = value;
                    OnPropertyChanged("IsUpdateFWLButtonEnabled");
                }
            }
        }

        public bool IsResetButtonEnabled
        {
            get
            {
                return _isResetButtonEnabled;
            }
            set
            {
                if (_isResetButtonEnabled != value)
                {
                    _isResetButtonEnabled = value;
                    OnPropertyChanged("IsResetButtonEnabled");
                }
            }
        }

        public bool IsSkipUpdateFW
        {
            get
            {
                return _isSkipUpdateFW;
            }
            set
            {
                if (_isSkipUpdateFW != value)
                {
                    _isSkipUpdateFW = value;
                    OnPropertyChanged("IsSkipUpdateFW");
                }
            }
        }

        public bool IsSkipUpdateFWLater
        {
            get
            {
                return _isSkipUpdateFWLater;
            }
            set
            {
                if (_isSkipUpdateFWLater != value)
                {
                    _isSkipUpdateFWLater = value;
                    OnPropertyChanged("IsSkipUpdateFWLater");
                }
            }
        }

        public string ButtonUpdateFWBgColor
        {
            get
            {
                return _buttonUpdateFWBgColor;
            }
            set
            {
                if (_buttonUpdateFWBgColor != value)
                {
                    _buttonUpdateFWBgColor = value;
                    OnPropertyChanged("ButtonUpdateFWBgColor");
                }
            }
        }

        public string CheckMarkFWBgColor
        {
            get
            {
                return _checkMarkFWBgColor;
            }
            set
            {
                if (_checkMarkFWBgColor != value)
                {
                    _checkMarkFWBgColor = value;
                    OnPropertyChanged("CheckMarkFWBgColor");
                }
            }
        }

        public string CheckMarkFWLBgColor
        {
            get
            {
                return _checkMarkFWLBgColor;
            }
            set
            {
                if (_checkMarkFWLBgColor != value)
                {
                    _checkMarkFWLBgColor = value;
                    OnPropertyChanged("CheckMarkFWLBgColor");
                }
            }
        }

        public string CheckMarkResetBgColor
        {
            get
            {
                return _checkMarkResetBgColor;
            }
            set
            {
                if (_checkMarkResetBgColor != value)
                {
                    _checkMarkResetBgColor = value;
                    OnPropertyChanged("CheckMarkResetBgColor");
                }
            }
        }

        public bool IsUpdateFWLEnabled
        {
            get
            {
                return _isUpdateFWLEnabled;
            }
            set
            {
                if (_isUpdateFWLEnabled != value)
                {
                    _isUpdateFWLEnabled = value;
                    OnPropertyChanged("IsUpdateFWLEnabled");
                }
            }
        }

        public string ButtonUpdateFWLBgColor
        {
            get
            {
                return _buttonUpdateFWLBgColor;
            }
            set
            {
                if (_buttonUpdateFWLBgColor != value)
                {
                    _buttonUpdateFWLBgColor = value;
                    OnPropertyChanged("ButtonUpdateFWLBgColor");
                }
            }
        }

        public bool IsFactoryResetEnabled
        {
            get
            {
                return _isFactoryResetEnabled;
            }
            set
            {
                if (_isFactoryResetEnabled != value)
                {
                    _isFactoryResetEnabled = value;
                    OnPropertyChanged("IsFactoryResetEnabled");
                }
            }
        }

        public string ButtonFactoryResetBgColor
        {
            get
            {
                return _buttonFactoryResetBgColor;
            }
            set
            {
                if (_buttonFactoryResetBgColor != value)
                {
                    _buttonFactoryResetBgColor = value;
                    OnPropertyChanged("ButtonFactoryResetBgColor");
                }
            }
        }

        /// <summary>
        /// Changing the unit converts both displayed values in place through SwitchHeadValue. It
        /// writes the backing fields directly, so ApplyHeadSize does not run and nothing is sent to the
        /// API. The unit flag on the selected preset is then synced and the preset is marked as
        /// edited.
        /// </summary>
        public bool IsInches
        {
            get
            {
                return _isInches;
            }
            set
            {
                if (_isInches != value)
                {
                    _isInches = value;
                    SwitchHeadValue(HEAD.Circumference);
                    SwitchHeadValue(HEAD.InterAuralArc);

                    if (MainContentViewModel.Shared.SelectedGlobalPreset != null)
                    {
                        if (MainContentViewModel.Shared.SelectedGlobalPreset.preset.isInches != value)
                        {
                            MainContentViewModel.Shared.SelectedGlobalPreset.preset.isInches = value;
                            MainContentViewModel.Shared.SetGlobalPresetEditingFlag(true);
                        }
                    }
                    OnPropertyChanged("IsInches");
                }
            }
        }

        /// <summary>
        /// A null value is ignored. Any other value that differs from the current text is stored
        /// first and only then validated by ApplyHeadSize, which may overwrite it with the default.
        /// </summary>
        public string HeadCircumference
        {
            get
            {
                return _headCircumference;
            }
            set
            {
                if (value != null)
                {
                    if (_headCircumference != value)
                    {
                        _headCircumference = value;
                        ApplyHeadSize(_headCircumference, HEAD.Circumference);
                        OnPropertyChanged("HeadCircumference");
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as HeadCircumference, with the inter-aural arc ranges and defaults.
        /// </summary>
        public string HeadInterAuralArc
        {
            get
            {
                return _headInterAuralArc;
            }
            set
            {
                if (value != null)
                {
                    if (_headInterAuralArc != value)
                    {
                        _headInterAuralArc = value;
                        ApplyHeadSize(_headInterAuralArc, HEAD.InterAuralArc);
                        OnPropertyChanged("HeadInterAuralArc");
                    }
                }
            }
        }

        public bool IsUpdateRequired
        {
            get
            {
                return _isUpdateRequired;
            }
            set
            {
                if (_isUpdateRequired != value)
                {
                    _isUpdateRequired = value;
                    OnPropertyChanged("IsUpdateRequired");
                }
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// When the value changes and the message is the up-to-date text, the field is forced to
        /// true, which overrides a request to block closing. An assignment equal to the current
        /// value skips this check entirely.
        /// </summary>
        public bool IsCanClose
        {
            get
            {
                return _isCanClose;
            }
            set
            {
                if (_isCanClose != value)
                {
                    _isCanClose = value;
                    if (Message == LocalizableStrings.Messages.DialogUpToDate)
                    {
                        _isCanClose = true;
                    }
                    OnPropertyChanged("IsCanClose");
                }
            }
        }

        /// <summary>
        /// Each change is also pushed to MainContentViewModel.Shared to keep the shared flag in
        /// step; CleanUp's direct field writes bypass this.
        /// </summary>
        public bool IsHoverExplained
        {
            get
            {
                return _isHoverExplained;
            }
            set
            {
                if (_isHoverExplained != value)
                {
                    _isHoverExplained = value;
                    MainContentViewModel.Shared.IsHoverExplained = value;
                    OnPropertyChanged("IsHoverExplained");
                }
            }
        }
        #endregion


        /// <summary>
        /// Runs for each incoming dialog. CleanUp runs first so no state from an earlier showing
        /// carries over, and the message text becomes the dialog message and the release note on
        /// separate lines. Without AdvancedSetting data, only IsUpdateRequired is cleared and the
        /// buttons stay as CleanUp left them.
        /// </summary>
        protected override void ProcessMessage(DialogMessageInfo messageInfo)
        {
            CleanUp();

            var customModelObject = messageInfo.CustomDialogData as AdvancedSetting;
            Message = string.Format("{0}\n{1}", messageInfo.Message, messageInfo.ReleaseNote);

            if (customModelObject != null)
            {
                IsUpdateRequired = customModelObject.isUpdateRequired;
                devices = customModelObject.Devices;
                IsEnabled = customModelObject.isEnabled;
                // A device in bootloader mode takes priority: the dialog is locked into the
                // firmware update and the later-skip flag is set.
                if (CheckAnyDeviceInBootloaderMode(devices))
                {
                    ButtonCommand.Execute("UpdateFWRequired");
                    IsSkipUpdateFWLater = true;
                }
                else if (messageInfo.ExitOnClose)
                {
                    // When exit-on-close is requested, the dialog is simply made closable.
                    IsCanClose = true;
                }
                else
                if (IsEnabled)
                {
                    // Only the first device's properties decide this case.
                    var device = devices.First().Value;
                    // Entered when the device skips firmware updates or the message offered no
                    // firmware update.
                    if (device.Device.PropertyContainer.SkipsFirmwareUpdate ||
                        !messageInfo.FirmwareUpdate)
                    {
                        // An empty message is replaced by the up-to-date text, which the
                        // IsCanClose setter then treats as always closable.
                        if (string.IsNullOrEmpty(messageInfo.Message))
                        {
                            Message = LocalizableStrings.Messages.DialogUpToDate;
                        }
                        // Running the enable action and then the final action marks the second
                        // firmware option as already done: check mark highlighted, timer stopped,
                        // update not required, closing allowed.
                        ButtonCommand.Execute("UpdateFWLEnable");
                        ButtonCommand.Execute("UpdateFWL");
                        if (IsEnabled)
                        {
                            if (devices.First().Value.Device.PropertyContainer.SkipsFirmwareUpdate)
                            {
                                IsSkipUpdateFW = true;
                                IsSkipUpdateFWLater = true;
                            }
                            else
                            {
                                // When firmware is not skipped, the second option's button and
                                // check mark fall back to neutral, undoing the highlight just set.
                                ButtonUpdateFWLBgColor = "#636466";
                                CheckMarkFWLBgColor = "#636466";
                            }
                        }
                        // Both skip flags are set and the second option disabled on every path
                        // through this branch.
                        IsSkipUpdateFW = true;
                        IsSkipUpdateFWLater = true;
                        IsUpdateFWLEnabled = false;
                    }
                }


                // Runs after the branches above and overrides them. When devices holds a key equal
                // to DAGGER_APPLICATION_ID, both skip flags are set, the second firmware option is
                // neutral and disabled, and closing is allowed.
                if (IsExistDaggerDevice(devices))
                {
                    IsSkipUpdateFW = true;
                    IsSkipUpdateFWLater = true;
                    ButtonUpdateFWLBgColor = "#636466";
                    IsUpdateFWLEnabled = false;
                    CheckMarkFWLBgColor = "#636466";
                    IsCanClose = true;
                }
            }
            else
            {
                IsUpdateRequired = false;
            }
        }

        /// <summary>
        /// Scans every device without stopping early and returns true if any reports IsBootloader.
        /// An empty dictionary gives false, and a null one throws in the foreach.
        /// </summary>
        private bool CheckAnyDeviceInBootloaderMode(Dictionary<int, DeviceViewModel> connectedDevices)
        {
            bool isInBootloaderMode = false;
            foreach (var device in connectedDevices.Values)
            {
                if (device.Device.PropertyContainer.IsBootloader == true)
                {
                    isInBootloaderMode = true;
                }
            }
            return isInBootloaderMode;
        }

        /// <summary>
        /// Only the presence of the key matters; the looked-up value is not used.
        /// </summary>
        private bool IsExistDaggerDevice(Dictionary<int, DeviceViewModel> connectedDevices)
        {
            if (connectedDevices.TryGetValue(DAGGER_APPLICATION_ID, out DeviceViewModel device))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Resets the dialog for a new showing: clears imported presets, stops blinking, disables
        /// and neutralises every button and check mark, and clears the skip flags. Head sizes then
        /// load from the selected global preset, or from the first stored global preset when none
        /// is selected; if neither exists, the previous text stays.
        /// </summary>
        private void CleanUp()
        {
            gamePresets = null;
            globalPresets = null;
            timer.IsEnabled = false;
            ButtonUpdateFWBgColor = "#636466";
            IsUpdateFWEnabled = false;
            ButtonUpdateFWLBgColor = "#636466";
            IsUpdateFWLEnabled = false;
            ButtonFactoryResetBgColor = "#636466";
            IsFactoryResetEnabled = false;
            CheckMarkFWBgColor = "#636466";
            CheckMarkFWLBgColor = "#636466";
            CheckMarkResetBgColor = "#636466";
            IsSkipUpdateFW = false;
            IsSkipUpdateFWLater = false;
            IsUpdateFWLButtonEnabled = true;
            IsResetButtonEnabled = true;
            IsCanClose = false;

            // Goes through the property, so the shared flag is written back unchanged.
            IsHoverExplained = MainContentViewModel.Shared.IsHoverExplained;

            GlobalPreset preset = MainContentViewModel.Shared.SelectedGlobalPreset;

            if (preset != null)
            {
                double cm = preset.preset.headCircumference == null ? 55.0 : Convert.ToDouble(preset.preset.headCircumference);
                double iac = preset.preset.headInterAuralArc == null ? 25.0 : Convert.ToDouble(preset.preset.headInterAuralArc);
                // The backing fields are written directly, so ApplyHeadSize does not run and
                // nothing is sent to the API or marked as edited. IsInches keeps its current value
                // and only picks the display unit.
                _headCircumference = IsInches ? Utilities.ConvertCmToIn(cm).ToString() : cm.ToString();
                _headInterAuralArc = IsInches ? Utilities.ConvertCmToIn(iac).ToString() : iac.ToString();
                // Overwrites the field set through the property above without updating the shared
                // flag.
                _isHoverExplained = preset.preset.isHoverExplained;
            }
            else
            {
                var p = GlobalPresetManager.Shared.GetGlobalPresets().FirstOrDefault();
                if (p != null)
                {
                    double cm = p.preset.headCircumference == null ? 55.0 : Convert.ToDouble(p.preset.headCircumference);
                    double iac = p.preset.headInterAuralArc == null ? 25.0 : Convert.ToDouble(p.preset.headInterAuralArc);
                    _headCircumference = IsInches ? Utilities.ConvertCmToIn(cm).ToString() : cm.ToString();
                    _headInterAuralArc = IsInches ? Utilities.ConvertCmToIn(iac).ToString() : iac.ToString();
                    _isHoverExplained = p.preset.isHoverExplained;
                }
            }
            // Notifications are raised once, after all the direct field writes.
            OnPropertyChanged("IsHoverExplained");
            OnPropertyChanged("HeadCircumference");
            OnPropertyChanged("HeadInterAuralArc");
            OnPropertyChanged("IsInches");
        }

        /// <summary>
        /// Validates the text for the current unit, then turns it into centimetres before it
        /// reaches the API and the preset. Example in centimetres: "56,4" becomes 56.4 and
        /// Math.Round gives 56. In inches, the value is converted by ConvertInToCM and not rounded.
        /// Invalid text goes to OnError instead.
        /// </summary>
        private void ApplyHeadSize(string value, HEAD type)
        {
            if (IsValidNumber(value, type))
            {
                // Commas become dots and the invariant culture is used, so either decimal
                // separator parses the same on every locale.
                double sendValue = Convert.ToDouble(value.Replace(',', '.'), CultureInfo.InvariantCulture);
                sendValue = IsInches ? Utilities.ConvertInToCM(sendValue) : Math.Round(sendValue);
                SendValueToWaveApi(sendValue, type);
                // Stored as the text of the centimetre value, which is what CleanUp reads back.
                SaveHeadSizeToGlobalPreset(sendValue.ToString(), type);
            }
            else
            {
                OnError(type);
            }
        }

        /// <summary>
        /// Writes only when a preset is selected and the value actually differs, so entering the
        /// same size again does not flag the preset as edited.
        /// </summary>
        private void SaveHeadSizeToGlobalPreset(string value, HEAD type)
        {
            if (MainContentViewModel.Shared.SelectedGlobalPreset != null)
            {
                switch (type)
                {
                    case HEAD.Circumference:
                        if (MainContentViewModel.Shared.SelectedGlobalPreset.preset.headCircumference != value)
                        {
                            MainContentViewModel.Shared.SelectedGlobalPreset.preset.headCircumference = value;
                            MainContentViewModel.Shared.SetGlobalPresetEditingFlag(true);
                        }
                        break;
                    case HEAD.InterAuralArc:
                        if (MainContentViewModel.Shared.SelectedGlobalPreset.preset.headInterAuralArc != value)
                        {
                            MainContentViewModel.Shared.SelectedGlobalPreset.preset.headInterAuralArc = value;
                            MainContentViewModel.Shared.SetGlobalPresetEditingFlag(true);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Endpoint None is passed for both settings; any other HEAD value sends nothing.
        /// </summary>
        private void SendValueToWaveApi(double sendValue, HEAD type)
        {
            switch (type)
            {
                case HEAD.Circumference:
                    waveAPI.SetParameter(DeviceSettingsInfo.Setting.HeadCircumference, sendValue, DeviceSettingsInfo.Endpoint.None);
                    break;
                case HEAD.InterAuralArc:
                    waveAPI.SetParameter(DeviceSettingsInfo.Setting.HeadInterAuralArc, sendValue, DeviceSettingsInfo.Endpoint.None);
                    break;
            }
        }

        /// <summary>
        /// Shows the error dialog, then resets only the affected field to its default for the
        /// current unit: 21.7 or 55.0 for circumference and 9.8 or 25.0 for the arc. Writing the
        /// backing field skips the setter, so the default is not revalidated or sent to the API or
        /// the preset.
        /// </summary>
        private void OnError(HEAD type)
        {
            Utilities.ShowErrorDialog(LocalizableStrings.Titles.DialogHeadSize, LocalizableStrings.Messages.DialogMessageInvalidHeadSizeMessage);
            switch (type)
            {
                case HEAD.Circumference:
                    _headCircumference = IsInches ? 21.7.ToString() : 55.0.ToString();
                    OnPropertyChanged("HeadCircumference");
                    break;
                case HEAD.InterAuralArc:
                    _headInterAuralArc = IsInches ? 9.8.ToString() : 25.0.ToString();
                    OnPropertyChanged("HeadInterAuralArc");
                    break;
            }
        }

        /// <summary>
        /// Resets both fields to the centimetre defaults and the unit to centimetres through the
        /// backing fields, so no unit conversion or API call runs.
        /// </summary>
        private void CreateDefaultHeadValue()
        {
            _headCircumference = 55.0.ToString();
            _headInterAuralArc = 25.0.ToString();
            _isInches = false;
            OnPropertyChanged("HeadCircumference");
            OnPropertyChanged("HeadInterAuralArc");
            OnPropertyChanged("IsInches");
        }

        /// <summary>
        /// The pattern accepts digits with at most one dot or comma, so signs, spaces and letters
        /// fail. Matching text with no digit ("", ".", ",") is rejected before parsing, while "55."
        /// parses as 55. Ranges are inclusive: circumference 35–75 cm or 13.8–29.5 in, arc 15–40 cm
        /// or 5.9–15.7 in. Example: "13,8" with inches on parses to 13.8 and passes; ".5" parses to
        /// 0.5 and fails.
        /// </summary>
        private bool IsValidNumber(String value, HEAD type)
        {
            Regex allow = new Regex(@"^[0-9]*(?:[.,][0-9]*)?$");
            if (allow.IsMatch(value))
            {
                if (value == "" || value == "." || value == ",")
                {
                    return false;
                }
                double val = Convert.ToDouble(value.Replace(',', '.'), CultureInfo.InvariantCulture);
                switch (type)
                {
                    case HEAD.Circumference:
                        if (IsInches)
                        {
                            if (val >= 13.8 &&
                                val <= 29.5)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        if (val >= 35.0 &&
                            val <= 75.0)
                        {
                            return true;
                        }
                        return false;
                    case HEAD.InterAuralArc:
                        if (IsInches)
                        {
                            if (val >= 5.9 &&
                                val <= 15.7)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        if (val >= 15.0 &&
                            val <= 40.0)
                        {
                            return true;
                        }
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Called from IsInches after _isInches already holds the new unit, so true means the text
        /// is still in centimetres and is converted to inches, and false the reverse. It parses
        /// with the current culture and writes the backing field, so the converted text is not
        /// validated or sent.
        /// </summary>
        private void SwitchHeadValue(HEAD type)
        {
            switch (type)
            {
                case HEAD.Circumference:
                    if (_isInches)
                    {
                        _headCircumference = Utilities.ConvertCmToIn(Convert.ToDouble(_headCircumference)).ToString();
                    }
                    else
                    {
                        _headCircumference = Utilities.ConvertInToCM(Convert.ToDouble(_headCircumference)).ToString();
                    }
                    OnPropertyChanged("HeadCircumference");
                    break;
                case HEAD.InterAuralArc:
                    if (_isInches)
                    {
                        _headInterAuralArc = Utilities.ConvertCmToIn(Convert.ToDouble(_headInterAuralArc)).ToString();
                    }
                    else
                    {
                        _headInterAuralArc = Utilities.ConvertInToCM(Convert.ToDouble(_headInterAuralArc)).ToString();
                    }
                    OnPropertyChanged("HeadInterAuralArc");
                    break;
            }
        }
    }
}
