/*
 * Gives the user interface its text, image paths, format strings and option lists by looking each
 * one up in Application.Current.Resources by a fixed key when it is read. Nested static classes
 * group the members by kind, and small switch methods map enum values such as ContentViews,
 * PresetAssetType and NetworkInfoIdentifier to those strings. Apart from GetResource and the id
 * lookup in Devices, every member that reads a key calls ToString on the result directly, so a
 * missing key ends in a NullReferenceException. Only Devices keeps state: after its first part
 * lookup it caches six strings, which later resource changes do not update.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common;
using Common.DTO;
using static BravoLio.Bridge.Resources.Constants.Enumeration;

namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// Central access point for the text and image resources the UI shows. Every value is looked up
    /// in Application.Current.Resources at the moment it is read, so it reflects whatever
    /// dictionaries are merged at that time. Application.Current must exist whenever a member is
    /// called.
    /// </summary>
    public static class LocalizableStrings
    {
        /// <summary>
        /// Retrieve localized resource
        /// </summary>
        /// <param name="key">Key in resource</param>
        /// <returns>Localized string</returns>
        public static string GetResource(string key)
        {
            // Starting from string.Empty means an unknown key gives an empty string instead of
            // null. Callers can show the result without a null check, and the unknown key does not
            // throw.
            string result = string.Empty;

            // ResourceDictionary returns null for an unknown key, so the key is checked before
            // ToString is called.
            if (Application.Current.Resources[key] != null)
            {
                // The indexer runs twice, once for the check and once here. Any resource type is
                // accepted: an object that is not a string is turned into text by its own
                // ToString, so the caller always gets text and never the object.
                result = Application.Current.Resources[key].ToString();
            }
            // The one path that returns without the resource is the unknown-key path. It yields
            // the empty string set above, so an empty result cannot tell a missing key apart from
            // a resource whose text is empty.
            return result;
        }

        /// <summary>
        /// Image values are read as strings, via ToString of whatever object the resource holds.
        /// Each key must be present.
        /// </summary>
        public static class Images
        {
            /// <summary>
            /// The On and Off icons are two separate keys. Each property reads only its own key, so
            /// a dictionary that defines only IconOn still lets IconOn work, while IconOff throws
            /// when it is read.
            /// </summary>
            public static string IconOn { get { return Application.Current.Resources["IconOn"].ToString(); } }
            public static string IconOff { get { return Application.Current.Resources["IconOff"].ToString(); } }
            /// <summary>
            /// Property and key names differ in word order here: IsSliderIconOn reads
            /// IconOnIsSlider and IsSliderIconOff reads IconOffIsSlider. When tracing a resource,
            /// search for the key text, not the property name.
            /// </summary>
            public static string IsSliderIconOn { get { return Application.Current.Resources["IconOnIsSlider"].ToString(); } }
            public static string IsSliderIconOff { get { return Application.Current.Resources["IconOffIsSlider"].ToString(); } }
            /// <summary>
            /// The battery images use six keys. ImgBatteryIcon, with no number, is the disconnected
            /// state, and ImgBatteryIcon0, 25, 50, 75 and 100 are the charge steps. No member here
            /// turns a charge level into one of these steps, so a caller has to pick the property
            /// itself.
            /// </summary>
            public static string BatteryDisconnected { get { return Application.Current.Resources["ImgBatteryIcon"].ToString(); } }
            public static string BatteryZeroPercent { get { return Application.Current.Resources["ImgBatteryIcon0"].ToString(); } }
            public static string Battery25Percent { get { return Application.Current.Resources["ImgBatteryIcon25"].ToString(); } }
            public static string Battery50Percent { get { return Application.Current.Resources["ImgBatteryIcon50"].ToString(); } }
            public static string Battery75Percent { get { return Application.Current.Resources["ImgBatteryIcon75"].ToString(); } }
            public static string Battery100Percent { get { return Application.Current.Resources["ImgBatteryIcon100"].ToString(); } }
            /// <summary>
            /// The plain gear and the red gear are separate keys, ImgSettingGear and
            /// ImgSettingGearRed. Both must exist for a caller that switches between them to show
            /// either state without an exception.
            /// </summary>
            public static string SettingIcon { get { return Application.Current.Resources["ImgSettingGear"].ToString(); } }
            public static string SettingIconRed { get { return Application.Current.Resources["ImgSettingGearRed"].ToString(); } }
        }

        /// <summary>
        /// Each title reads its key on every access, so a renamed key breaks only the property that
        /// uses it, and only when it is read.
        /// </summary>
        public static class Titles
        {
            /// <summary>
            /// In this workflow group each key is "Title" followed by the property name; for
            /// example WorkflowReadEEProm reads TitleWorkflowReadEEProm. A new workflow title
            /// therefore needs both a property here and a TitleWorkflow resource with the same
            /// suffix.
            /// </summary>
            public static string WorkflowWriteEEProm { get { return Application.Current.Resources["TitleWorkflowWriteEEProm"].ToString(); } }
            public static string WorkflowReadEEProm { get { return Application.Current.Resources["TitleWorkflowReadEEProm"].ToString(); } }
            public static string WorkflowUploadStorage { get { return Application.Current.Resources["TitleWorkflowUploadStorage"].ToString(); } }
            public static string WorkflowDeleteStorage { get { return Application.Current.Resources["TitleWorkflowDeleteStorage"].ToString(); } }
            public static string WorkflowStorageList { get { return Application.Current.Resources["TitleWorkflowStorageList"].ToString(); } }
            public static string WorkflowAppInstall { get { return Application.Current.Resources["TitleWorkflowAppInstall"].ToString(); } }
            public static string WorkflowDriverInstall { get { return Application.Current.Resources["TitleWorkflowDriverInstall"].ToString(); } }
            public static string WorkflowUpdateApp { get { return Application.Current.Resources["TitleWorkflowUpdateApp"].ToString(); } }
            public static string WorkflowRestore { get { return Application.Current.Resources["TitleWorkflowRestore"].ToString(); } }
            public static string WorkflowFlashVoicePrompt { get { return Application.Current.Resources["TitleWorkflowFlashVoicePrompt"].ToString(); } }
            public static string WorkflowFlashPreset { get { return Application.Current.Resources["TitleWorkflowFlashPreset"].ToString(); } }
            public static string WorkflowResetEEProm { get { return Application.Current.Resources["TitleWorkflowResetEEProm"].ToString(); } }
            public static string WorkflowButtonTest { get { return Application.Current.Resources["TitleWorkflowButtonTest"].ToString(); } }
            public static string WorkflowAppVersion { get { return Application.Current.Resources["TitleWorkflowAppVersion"].ToString(); } }
            public static string WorkflowDriverVersion { get { return Application.Current.Resources["TitleWorkflowDriverVersion"].ToString(); } }
            public static string WorkflowCommand { get { return Application.Current.Resources["TitleWorkflowCommand"].ToString(); } }
            public static string WorkflowLoad { get { return Application.Current.Resources["TitleWorkflowLoad"].ToString(); } }
            public static string WorkflowFlash { get { return Application.Current.Resources["TitleWorkflowFlash"].ToString(); } }
            public static string WorkflowReset { get { return Application.Current.Resources["TitleWorkflowReset"].ToString(); } }
            public static string WorkflowListeningTest { get { return Application.Current.Resources["TitleWorkflowListeningTest"].ToString(); } }
            /// <summary>
            /// The per-device settings titles, from here down to WorkflowElite800XSettings, follow
            /// the same Title-plus-property-name rule. Adding a device means adding one property
            /// and one resource key, with no other code in this class to change.
            /// </summary>
            public static string WorkflowLugerSettings { get { return Application.Current.Resources["TitleWorkflowLugerSettings"].ToString(); } }
            public static string WorkflowJettaSettings { get { return Application.Current.Resources["TitleWorkflowJettaSettings"].ToString(); } }
            public static string WorkflowREightSettings { get { return Application.Current.Resources["TitleWorkflowREightSettings"].ToString(); } }
            public static string WorkflowViperXSettings { get { return Application.Current.Resources["TitleWorkflowViperXSettings"].ToString(); } }
            public static string WorkflowDeviceSettings { get { return Application.Current.Resources["TitleWorkflowDeviceSettings"].ToString(); } }
            public static string WorkflowRaptorSettings { get { return Application.Current.Resources["TitleWorkflowRaptorSettings"].ToString(); } }
            public static string WorkflowJaguarSettings { get { return Application.Current.Resources["TitleWorkflowJaguarSettings"].ToString(); } }
            public static string WorkflowElite800Settings { get { return Application.Current.Resources["TitleWorkflowElite800Settings"].ToString(); } }
            public static string WorkflowElite800XSettings { get { return Application.Current.Resources["TitleWorkflowElite800XSettings"].ToString(); } }
            public static string WorkflowPairDevices { get { return Application.Current.Resources["TitleWorkflowPairDevices"].ToString(); } }

            /// <summary>
            /// App titles also use "Title" plus the property name. GetContentViewDisplay below
            /// returns most of them, but AppStartScreen, AppDspTool, AppSplashNone,
            /// AppStreamMicTool, AppLaserTool, AppViperTool, AppElite800XTool and AppElite800Tool
            /// are never returned by it. Those can only be read directly.
            /// </summary>
            public static string AppStartScreen { get { return Application.Current.Resources["TitleAppStartScreen"].ToString(); } }
            public static string AppButtonTool { get { return Application.Current.Resources["TitleAppButtonTool"].ToString(); } }
            public static string AppCommandTool { get { return Application.Current.Resources["TitleAppCommandTool"].ToString(); } }
            public static string AppFlashTool { get { return Application.Current.Resources["TitleAppFlashTool"].ToString(); } }
            public static string AppContentTool { get { return Application.Current.Resources["TitleAppContentTool"].ToString(); } }
            public static string AppDspTool { get { return Application.Current.Resources["TitleAppDspTool"].ToString(); } }
            public static string AppAutoSplash { get { return Application.Current.Resources["TitleAppAutoSplash"].ToString(); } }
            public static string AppFirmwareRestoreTool { get { return Application.Current.Resources["TitleAppFirmwareRestoreTool"].ToString(); } }
            public static string AppFactoryDefaultTool { get { return Application.Current.Resources["TitleAppFactoryDefaultTool"].ToString(); } }
            public static string AppEEPromTool { get { return Application.Current.Resources["TitleAppEEPromTool"].ToString(); } }
            public static string AppAdmin { get { return Application.Current.Resources["TitleAppAdmin"].ToString(); } }
            public static string AppSystem { get { return Application.Current.Resources["TitleAppSystem"].ToString(); } }
            public static string AppSplash { get { return Application.Current.Resources["TitleAppSplash"].ToString(); } }
            public static string AppSplashNone { get { return Application.Current.Resources["TitleAppSplashNone"].ToString(); } }
            public static string AppListeningTestTool { get { return Application.Current.Resources["TitleAppListeningTestTool"].ToString(); } }
            public static string AppStreamMicTool { get { return Application.Current.Resources["TitleAppStreamMicTool"].ToString(); } }
            public static string AppJettaTool { get { return Application.Current.Resources["TitleAppJettaTool"].ToString(); } }
            public static string AppJaguarTool { get { return Application.Current.Resources["TitleAppJaguarTool"].ToString(); } }
            public static string AppReightTool { get { return Application.Current.Resources["TitleAppReightTool"].ToString(); } }
            public static string AppRaptorTool { get { return Application.Current.Resources["TitleAppRaptorTool"].ToString(); } }
            public static string AppLaserTool { get { return Application.Current.Resources["TitleAppLaserTool"].ToString(); } }
            public static string AppViperTool { get { return Application.Current.Resources["TitleAppViperTool"].ToString(); } }
            public static string AppElite800XTool { get { return Application.Current.Resources["TitleAppElite800XTool"].ToString(); } }
            public static string AppElite800Tool { get { return Application.Current.Resources["TitleAppElite800Tool"].ToString(); } }

            /// <summary>
            /// Most dialog titles read "Title" plus the property name, but not every one. For
            /// example, DialogCustomNewAppVersionTitle reads the key
            /// DialogCustomNewAppVersionTitle, with no Title prefix. Check the key string in each
            /// getter before renaming or removing a resource.
            /// </summary>
            public static string DialogChangeDeviceMode { get { return Application.Current.Resources["TitleDialogChangeDeviceMode"].ToString(); } }
            public static string DialogCheckingDeviceDefaults { get { return Application.Current.Resources["TitleDialogCheckingDeviceDefaults"].ToString(); } }
            public static string DialogPlayingSound { get { return Application.Current.Resources["TitleDialogPlayingSound"].ToString(); } }
            public static string DialogRecordingSound { get { return Application.Current.Resources["TitleDialogRecordingSound"].ToString(); } }
            public static string DialogPlayingRecording { get { return Application.Current.Resources["TitleDialogPlayingRecording"].ToString(); } }
            public static string DialogReadingFile { get { return Application.Current.Resources["TitleDialogReadingFile"].ToString(); } }
            public static string DialogReadingEEProm { get { return Application.Current.Resources["TitleDialogReadingEEProm"].ToString(); } }
            public static string DialogUploadingFile { get { return Application.Current.Resources["TitleDialogUploadingFile"].ToString(); } }
            public static string DialogSavingData { get { return Application.Current.Resources["TitleDialogSavingData"].ToString(); } }
            public static string DialogDeletingFile { get { return Application.Current.Resources["TitleDialogDeletingFile"].ToString(); } }
            public static string DialogCreatePreset { get { return Application.Current.Resources["TitleDialogCreatePreset"].ToString(); } }
            public static string DialogGlobalPreset { get { return Application.Current.Resources["TitleDialogGlobalPreset"].ToString(); } }
            public static string DialogGamePreset { get { return Application.Current.Resources["TitleDialogGamePreset"].ToString(); } }
            public static string DialogChatPreset { get { return Application.Current.Resources["TitleDialogChatPreset"].ToString(); } }
            public static string DialogMicPreset { get { return Application.Current.Resources["TitleDialogMicPreset"].ToString(); } }
            public static string DialogHeadSize { get { return Application.Current.Resources["TitleDialogHeadSize"].ToString(); } }
            public static string DialogMacro { get { return Application.Current.Resources["TitleDialogMacro"].ToString(); } }
            public static string DialogImportPreset { get { return Application.Current.Resources["TitleDialogCreatePreset"].ToString(); } }
            public static string DialogDeletingPreset { get { return Application.Current.Resources["TitleDialogDeletingPreset"].ToString(); } }
            public static string DialogButtonTest { get { return Application.Current.Resources["TitleDialogButtonTest"].ToString(); } }
            public static string DialogDownloadingInstaller { get { return Application.Current.Resources["TitleDialogDownloadingInstaller"].ToString(); } }
            public static string DialogPreparingInstaller { get { return Application.Current.Resources["TitleDialogPreparingInstaller"].ToString(); } }
            public static string DialogDownloadingDriver { get { return Application.Current.Resources["TitleDialogDownloadingDriver"].ToString(); } }
            public static string DialogInstallingDriver { get { return Application.Current.Resources["TitleDialogInstallingDriver"].ToString(); } }
            public static string DialogInstallingWavesDriver { get { return Application.Current.Resources["TitleDialogInstallingWavesDriver"].ToString(); } }
            public static string DialogUninstallingWavesDriver { get { return Application.Current.Resources["DialogUninstallingWavesDriver"].ToString(); } }
            /// <summary>
            /// Each dialog title property is read independently and holds nothing between reads. A
            /// language change made through the merged dictionaries shows up on the next read, with
            /// no refresh call needed.
            /// </summary>
            public static string DialogInitializingDevice { get { return Application.Current.Resources["TitleDialogInitializingDevice"].ToString(); } }
            public static string DialogUpgradeRequired { get { return Application.Current.Resources["TitleDialogUpgradeRequired"].ToString(); } }
            public static string DialogResettingEEProm { get { return Application.Current.Resources["TitleDialogResettingEEProm"].ToString(); } }
            public static string DialogNetworkError { get { return Application.Current.Resources["TitleDialogNetworkError"].ToString(); } }
            public static string DialogDeviceError { get { return Application.Current.Resources["TitleDialogDeviceError"].ToString(); } }
            public static string DialogResettingDevice { get { return Application.Current.Resources["TitleDialogResettingDevice"].ToString(); } }
            public static string DialogProgress { get { return Application.Current.Resources["TitleDialogPassword"].ToString(); } }
            public static string DialogLoadingDevice { get { return Application.Current.Resources["TitleDialogLoadingDevice"].ToString(); } }
            public static string DialogInstallingFirmware { get { return Application.Current.Resources["TitleDialogInstallingFirmware"].ToString(); } }
            public static string DialogInstallingBluetoothFirmware { get { return Application.Current.Resources["TitleDialogInstallingBluetoothFirmware"].ToString(); } }
            public static string DialogInstallingBluetoothEeprom { get { return Application.Current.Resources["TitleDialogInstallingBluetoothEeprom"].ToString(); } }
            public static string DialogInstallingPresets { get { return Application.Current.Resources["TitleDialogInstallingPresets"].ToString(); } }
            public static string DialogDownloadingFiles { get { return Application.Current.Resources["TitleDialogDownloadingFiles"].ToString(); } }
            public static string DialogLoadingAppVersions { get { return Application.Current.Resources["TitleDialogLoadingAppVersions"].ToString(); } }
            public static string DialogLoadingData { get { return Application.Current.Resources["TitleDialogLoadingData"].ToString(); } }
            public static string DialogNewAppVersion { get { return Application.Current.Resources["TitleDialogNewAppVersion"].ToString(); } }
            public static string DialogControlStudio { get { return Application.Current.Resources["TitleDialogControlStudio"].ToString(); } }
            public static string DialogCustomNewAppVersionTitle { get { return Application.Current.Resources["DialogCustomNewAppVersionTitle"].ToString(); } }
            /// <summary>
            /// DialogNotSupportedDevice, DialogInvalidPort and DialogWrongModeSwitch each have a
            /// matching property of the same name in Messages. The title and the body are separate
            /// resources, one with the TitleDialog prefix and one with the MessageDialog prefix.
            /// </summary>
            public static string DialogNotSupportedDevice { get { return Application.Current.Resources["TitleDialogNotSupportedDevice"].ToString(); } }
            public static string DialogInvalidPort { get { return Application.Current.Resources["TitleDialogInvalidPort"].ToString(); } }
            public static string DialogWrongModeSwitch { get { return Application.Current.Resources["TitleDialogWrongModeSwitch"].ToString(); } }
            public static string DialogWrongModeUpdateHelp{ get { return Application.Current.Resources["TitleDialogWrongModeUpdateHelp"].ToString(); } }
            public static string DialogUpdatingExternalFlash { get { return Application.Current.Resources["TitleDialogUpdatingExternalFlash"].ToString(); } }
            public static string DialogInstallingVoicePrompts { get { return Application.Current.Resources["TitleDialogInstallingVoicePrompts"].ToString(); } }
            public static string DialogValidationError { get { return Application.Current.Resources["TitleDialogValidationError"].ToString(); } }
            public static string DialogApplicationError { get { return Application.Current.Resources["TitleDialogApplicationError"].ToString(); } }
            public static string DialogSendingCommand { get { return Application.Current.Resources["TitleDialogSendingCommand"].ToString(); } }
            public static string DialogCheckingVersion { get { return Application.Current.Resources["TitleDialogCheckingVersion"].ToString(); } }
            public static string DialogCheckingDriverVersion { get { return Application.Current.Resources["TitleDialogCheckingDriverVersion"].ToString(); } }
            public static string DialogAdditionalDevices { get { return Application.Current.Resources["TitleDialogAdditionalDevices"].ToString(); } }
            public static string DialogConfirmFirmware { get { return Application.Current.Resources["TitleDialogConfirmFirmware"].ToString(); } }
            public static string DialogConfirmRestore { get { return Application.Current.Resources["TitleDialogConfirmRestore"].ToString(); } }
            public static string DialogUpToDate { get { return Application.Current.Resources["TitleDialogUpToDate"].ToString(); } }
            public static string DialogUpdateSuccessful { get { return Application.Current.Resources["TitleDialogUpdateSuccessful"].ToString(); } }
            public static string DialogRestoreSuccessful { get { return Application.Current.Resources["TitleDialogRestoreSuccessful"].ToString(); } }
            public static string DialogPairToConsole { get { return Application.Current.Resources["TitleDialogPairToConsole"].ToString(); } }
            public static string DialogWarning { get { return Application.Current.Resources["TitleDialogWarning"].ToString(); } }
            public static string DialogDriverInstallationFailed { get { return Application.Current.Resources["TitleDialogDriverInstallationFailed"].ToString(); } }
            public static string DialogRestoringFactoryDefaults { get { return Application.Current.Resources["TitleDialogRestoringFactoryDefaults"].ToString(); } }
            public static string DialogUsbModeConfiguring { get { return Application.Current.Resources["TitleDialogUsbModeConfiguring"].ToString(); } }
            public static string DialogPoweringOff { get { return Application.Current.Resources["TitleDialogPoweringOff"].ToString(); } }
            public static string DialogChangingPreset { get { return Application.Current.Resources["TitleDialogChangingPreset"].ToString(); } }
            public static string DialogNoHeadphonesConnected { get { return Application.Current.Resources["TitleDialogNoHeadphonesConnected"].ToString(); } }
            /// <summary>
            /// This is the last dialog title. After the content-view mapping below, Titles also
            /// holds a few entries whose keys start with Label or TitleLog, so this class is not
            /// limited to dialog and window titles.
            /// </summary>
            public static string DialogBetaFirmware { get { return Application.Current.Resources["TitleDialogBetaFirmware"].ToString(); } }

            /// <summary>
            /// Maps a content view to its window title. CustomModule deliberately yields null, so
            /// callers must handle a null title. Any view without its own case, including ones that
            /// have an App…Tool title property here, falls to the default and shows the
            /// under-construction title.
            /// </summary>
            public static string GetContentViewDisplay(ContentViews view)
            {
                // Each title property is read only when its case runs, so only the key for the
                // chosen view has to exist. For example, ContentViews.Admin reads only
                // TitleAppAdmin and touches no other resource.
                string result = null;

                switch (view)
                {
                    case ContentViews.System:
                        result = AppSystem;
                        break;
                    case ContentViews.Admin:
                        result = AppAdmin;
                        break;
                    case ContentViews.ButtonTool:
                        result = AppButtonTool;
                        break;
                    case ContentViews.CommandTool:
                        result = AppCommandTool;
                        break;
                    case ContentViews.FlashTool:
                        result = AppFlashTool;
                        break;
                    // The enum member is FactoryDefaultsTool while the property is
                    // AppFactoryDefaultTool, without the s. Both names stand as written, so search
                    // for each spelling separately.
                    case ContentViews.FactoryDefaultsTool:
                        result = AppFactoryDefaultTool;
                        break;
                    case ContentViews.Splash:
                        result = AppSplash;
                        break;
                    case ContentViews.ContentTool:
                        result = AppContentTool;
                        break;
                    case ContentViews.FirmwareRestoreTool:
                        result = AppFirmwareRestoreTool;
                        break;
                    case ContentViews.AutoSplash:
                        result = AppAutoSplash;
                        break;
                    case ContentViews.EEPromTool:
                        result = AppEEPromTool;
                        break;
                    case ContentViews.ListeningTestTool:
                        result = AppListeningTestTool;
                        break;
                    case ContentViews.JettaTool:
                        result = AppJettaTool;
                        break;
                    case ContentViews.JaguarTool:
                        result = AppJaguarTool;
                        break;
                    case ContentViews.ReightTool:
                        result = AppReightTool;
                        break;
                    case ContentViews.RaptorTool:
                        result = AppRaptorTool;
                        break;
                    // Left without a result on purpose, so the method returns null for this view.
                    case ContentViews.CustomModule:
                        break;
                    // Covers every view not listed above, including values added to ContentViews
                    // later.
                    default:
                        // This reads TitleAppUnderConstruction, so that key must exist for any
                        // unlisted view to get a title. Without it, every view that reaches the
                        // default case throws instead of getting a fallback.
                        result = AppUnderConstruction;
                        break;
                }

                return result;
            }
            /// <summary>
            /// This is the same text that GetContentViewDisplay returns for any unlisted view. It
            /// is a property evaluated on each read, so declaring it after the method that uses it
            /// has no effect on the result.
            /// </summary>
            public static string AppUnderConstruction { get { return Application.Current.Resources["TitleAppUnderConstruction"].ToString(); } }
             
            /// <summary>
            /// These last members read keys with other prefixes: LogNoDevicesConnected reads
            /// TitleLogNoDevicesConnected, and PresetName, RXFirmware and TXFirmware read Label
            /// keys. Do not assume a Title prefix when looking up their resources.
            /// </summary>
            public static string LogNoDevicesConnected { get { return Application.Current.Resources["TitleLogNoDevicesConnected"].ToString(); } }
            public static string PresetName { get { return Application.Current.Resources["LabelPresetName"].ToString(); } }

            public static string RXFirmware { get { return Application.Current.Resources["LabelRXFirmware"].ToString(); } }
            public static string TXFirmware { get { return Application.Current.Resources["LabelTXFirmware"].ToString(); } }

            /// <summary>
            /// This title has a body counterpart near the end of Messages,
            /// DialogMessageRequireEarForceAudioHubApp, which reads a MessageDialog key.
            /// </summary>
            public static string DialogEarForceAudioHubApp { get { return Application.Current.Resources["TitleDialogEarForceAudioHubApp"].ToString(); } }
        }

        public static class Messages
        {
            /// <summary>
            /// Several properties here share a name with a property in Titles, such as
            /// DialogUpgradeRequired and DialogInvalidPort. They read Message keys rather than
            /// Title keys, so a dialog that shows both title and body needs two resources.
            /// </summary>
            public static string DialogUpgradeRequired { get { return Application.Current.Resources["MessageDialogUpgradeRequired"].ToString(); } }
            public static string DialogInvalidPort { get { return Application.Current.Resources["MessageDialogInvalidPort"].ToString(); } }
            public static string DialogWrongModeSwitch { get { return Application.Current.Resources["MessageDialogWrongModeSwitch"].ToString(); } }
            /// <summary>
            /// The stored text carries literal backslash-n sequences, which are turned into real
            /// line breaks before display.
            /// </summary>
            public static string DialogWrongModeUpdateHelp { get { return ReplaceNewLine(Application.Current.Resources["MessageDialogWrongModeUpdateHelp"].ToString()); } }

            public static string DialogNotSupportedDevice { get { return Application.Current.Resources["MessageDialogNotSupportedDevice"].ToString(); } }
            public static string DialogNewAppVersion { get { return Application.Current.Resources["MessageDialogNewAppVersion"].ToString(); } }
            public static string DialogInstallDriver { get { return Application.Current.Resources["MessageDialogInstallDriver"].ToString(); } }
            public static string DialogDriverGotProblem { get { return Application.Current.Resources["MessageDialogDriverGotProblem"].ToString(); } }
            /// <summary>
            /// The property name and the key differ: DialogInstallDriverNewDriver reads
            /// MessageDialogInstallNewDriver. Search for the key text when changing this message.
            /// </summary>
            public static string DialogInstallDriverNewDriver { get { return Application.Current.Resources["MessageDialogInstallNewDriver"].ToString(); } }
            /// <summary>
            /// The three restart messages read three distinct keys that share the prefix
            /// MessageDialogRequiredRestartMachine. Editing one does not change the others.
            /// </summary>
            public static string DialogRequiredRestartMachine { get { return Application.Current.Resources["MessageDialogRequiredRestartMachine"].ToString(); } }
            public static string DialogRequiredRestartMachineToActiveDriver { get { return Application.Current.Resources["MessageDialogRequiredRestartMachineToActiveDriver"].ToString(); } }
            public static string DialogRequiredRestartMachineToInstallDriver { get { return Application.Current.Resources["MessageDialogRequiredRestartMachineToInstallDriver"].ToString(); } }
            public static string DialogTryToUninstallWavesDriver { get { return Application.Current.Resources["MessageDialogTryToUninstallWavesDriver"].ToString(); } }
            public static string DialogTryToInstallWavesDriver { get { return Application.Current.Resources["MessageDialogTryToInstallWavesDriver"].ToString(); } }
            public static string DialogRequiredRestartControlStudio { get { return Application.Current.Resources["MessageDialogWaitingForUserContinue"].ToString(); } }
            public static string DialogAdditionalDevices { get { return Application.Current.Resources["MessageDialogAdditionalDevices"].ToString(); } }
            /// <summary>
            /// Two confirm pairs exist, a general one (DialogConfirmFirmware, DialogConfirmRestore)
            /// and a ViperXPC one. Each of the four reads its own key, so a caller chooses the
            /// variant; no member here chooses it.
            /// </summary>
            public static string DialogConfirmFirmware { get { return Application.Current.Resources["MessageDialogConfirmFirmware"].ToString(); } }
            public static string DialogConfirmViperXPCFirmware { get { return Application.Current.Resources["MessageDialogConfirmViperXPCFirmware"].ToString(); } }
            public static string DialogConfirmViperXPCRestore { get { return Application.Current.Resources["MessageDialogConfirmViperXPCRestore"].ToString(); } }
            public static string DialogConfirmRestore { get { return Application.Current.Resources["MessageDialogConfirmRestore"].ToString(); } }
            public static string DialogUpToDate { get { return Application.Current.Resources["MessageDialogUpToDate"].ToString(); } }

            /// <summary>
            /// The App messages use the MessageApp prefix instead of MessageDialog, and they have
            /// no matching properties in Titles.
            /// </summary>
            public static string AppPleaseConnect { get { return Application.Current.Resources["MessageAppPleaseConnect"].ToString(); } }
            public static string AppCheckingForUpdates { get { return Application.Current.Resources["MessageAppCheckingForUpdates"].ToString(); } }
            public static string AppUpdatingApplication { get { return Application.Current.Resources["MessageAppUpdatingApplication"].ToString(); } }

            /// <summary>
            /// This key drops the Dialog part of the usual pattern and reads
            /// MessageNoHeadphonesConnected, even though the property name begins with Dialog.
            /// </summary>
            public static string DialogNoHeadphonesConnected { get { return Application.Current.Resources["MessageNoHeadphonesConnected"].ToString(); } }
            /// <summary>
            /// From here on the property names start with DialogMessage while the keys start with
            /// MessageDialog. For example, DialogMessageBetaFirmware reads
            /// MessageDialogBetaFirmware.
            /// </summary>
            public static string DialogMessagePairToConsole { get { return Application.Current.Resources["MessageDialogPairToConsole"].ToString(); } }
            public static string DialogMessageToneLevelWarning { get { return Application.Current.Resources["MessageDialogToneLevelWarning"].ToString(); } }
            public static string DialogMessageVoicePromptsWarning { get { return Application.Current.Resources["MessageDialogVoicePromptsWarning"].ToString(); } }
            public static string DialogMessageBetaFirmware { get { return Application.Current.Resources["MessageDialogBetaFirmware"].ToString(); } }
            
            /// <summary>
            /// The diagnostics texts come as a set: one describing the tool, one for the collection
            /// in progress, and one each for success and failure. Each reads its own key, so all
            /// four must exist for a full run.
            /// </summary>
            public static string DialogMessageDebugTool { get { return Application.Current.Resources["MessageDialogDebugTool"].ToString(); } }
            public static string DialogMessageCollectingDiagnosticInformation { get { return Application.Current.Resources["MessageDialogCollectingDiagnosticInformation"].ToString(); } }
            public static string DialogMessageCollectDiagnosticSuccess { get { return Application.Current.Resources["MessageDialogCollectDiagnosticSuccess"].ToString(); } }
            public static string DialogMessageCollectDiagnosticFailed { get { return Application.Current.Resources["MessageDialogCollectDiagnosticFailed"].ToString(); } }

            #region Preset messages
            /// <summary>
            /// Replaces each two-character sequence backslash + 'n' with Environment.NewLine. For
            /// example, the text A\nB becomes "A", a line break, then "B" (on Windows, "A\r\nB"). A
            /// null or empty input is returned as it is.
            /// </summary>
            public static string ReplaceNewLine(string s)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    // The search text is the two characters backslash and n, not a newline
                    // character, so real line breaks already in the text are left as they are. An
                    // escaped backslash is not treated specially. For example, the text a\\nb (two
                    // backslashes) becomes "a\" followed by a line break and then "b".
                    s = s.Replace("\\n", Environment.NewLine);
                }
                return s;
            }
            /// <summary>
            /// Always empty, and it uses no resource lookup.
            /// </summary>
            public static string DialogMessageTitle { get { return ""; } } 
            /// <summary>
            /// The preset outcomes use separate keys for each operation and result: add success and
            /// error, import success and failure, export success and failure. Each outcome can be
            /// worded on its own. These keys start with Message and have no Dialog part.
            /// </summary>
            public static string DialogMessageAddPresetSuccess { get { return Application.Current.Resources["MessageAddPresetSuccess"].ToString(); } }
            public static string DialogMessageAddPresetError { get { return Application.Current.Resources["MessageAddPresetError"].ToString(); } }
            /// <summary>
            /// The add flow has a third outcome, not allowed, besides success and error. It reads
            /// its own key, MessageAddPresetNotAllow.
            /// </summary>
            public static string DialogMessageAddPresetNotAllow { get { return Application.Current.Resources["MessageAddPresetNotAllow"].ToString(); } }
            public static string DialogMessageImportPresetSuccess { get { return Application.Current.Resources["MessageImportPresetSuccess"].ToString(); } }
            /// <summary>
            /// The head-size pair keeps both its message and its title here in Messages, unlike
            /// other dialogs whose titles live in Titles. DialogMessageInvalidHeadSizeTitle reads
            /// MessageInvalidHeadSizeTitle.
            /// </summary>
            public static string DialogMessageInvalidHeadSizeMessage { get { return Application.Current.Resources["MessageInvalidHeadSizeMessage"].ToString(); } }
            public static string DialogMessageInvalidHeadSizeTitle { get { return Application.Current.Resources["MessageInvalidHeadSizeTitle"].ToString(); } }
            public static string DialogMessageImportPresetFailed { get { return Application.Current.Resources["MessageImportPresetFailed"].ToString(); } }
            public static string DialogMessageExportPresetSuccess { get { return Application.Current.Resources["MessageExportPresetSuccess"].ToString(); } }
            public static string DialogMessageExportPresetFailed { get { return Application.Current.Resources["MessageExportPresetFailed"].ToString(); } }
            /// <summary>
            /// This confirm text is returned as stored, without ReplaceNewLine. Any backslash-n in
            /// this resource therefore stays as literal text.
            /// </summary>
            public static string DialogMessageDeletePresetConfirm { get { return Application.Current.Resources["MessageDeletePresetConfirm"].ToString(); } }
            public static string DialogMessageJackDetected { get { return Application.Current.Resources["MessageJackDetected"].ToString(); } } 
            public static string DialogMessageRXRequired { get { return Application.Current.Resources["MessageRXRequired"].ToString(); } }


            #endregion 
            /// <summary>
            /// This sits outside the Preset messages region and reads
            /// MessageDialogRequireEarForceAudioHubApp, the body for the matching title at the end
            /// of Titles.
            /// </summary>
            public static string DialogMessageRequireEarForceAudioHubApp { get { return Application.Current.Resources["MessageDialogRequireEarForceAudioHubApp"].ToString(); } }
        }

        public static class Labels
        {
            /// <summary>
            /// Each fixed label in this group reads "Label" plus the property name; for example
            /// AppStatus reads LabelAppStatus. The list methods below use numbered Label keys
            /// instead.
            /// </summary>
            public static string AppManifest { get { return Application.Current.Resources["LabelAppManifest"].ToString(); } }
            public static string AppDefault { get { return Application.Current.Resources["LabelAppDefault"].ToString(); } }
            public static string AppSuccesses { get { return Application.Current.Resources["LabelAppSuccesses"].ToString(); } }
            public static string AppFailures { get { return Application.Current.Resources["LabelAppFailures"].ToString(); } }
            public static string AppApplicationFirmware { get { return Application.Current.Resources["LabelAppApplicationFirmware"].ToString(); } }
            public static string AppBluetoothFirmware { get { return Application.Current.Resources["LabelAppBluetoothFirmware"].ToString(); } }
            public static string AppCNXFirmware { get { return Application.Current.Resources["LabelAppCNXFirmware"].ToString(); } }
            public static string AppNotAvailable { get { return Application.Current.Resources["LabelAppNotAvailable"].ToString(); } }
            public static string AppStatus { get { return Application.Current.Resources["LabelAppStatus"].ToString(); } }
            public static string AppNormal { get { return Application.Current.Resources["LabelAppNormal"].ToString(); } }
            public static string AppBootloader { get { return Application.Current.Resources["LabelAppBootloader"].ToString(); } }
            /// <summary>
            /// The transmitter, headset, amplifier and microphone labels are also read once by
            /// Devices.GetDevicePart and cached there. A later change to these resources shows here
            /// but not in device part names.
            /// </summary>
            public static string AppTransmitter { get { return Application.Current.Resources["LabelAppTransmitter"].ToString(); } }
            public static string AppHeadset { get { return Application.Current.Resources["LabelAppHeadset"].ToString(); } }
            public static string AppAmplifier { get { return Application.Current.Resources["LabelAppAmplifier"].ToString(); } }
            public static string AppMicrophone { get { return Application.Current.Resources["LabelAppMicrophone"].ToString(); } }
            public static string AppStaging { get { return Application.Current.Resources["LabelAppStaging"].ToString(); } }
            public static string AppBeta { get { return Application.Current.Resources["LabelAppBeta"].ToString(); } }
            /// <summary>
            /// The watermark text is returned as stored, with no formatting or placeholder
            /// handling.
            /// </summary>
            public static string AppProductIdsWatermark { get { return Application.Current.Resources["LabelAppProductIdsWatermark"].ToString(); } }

            /// <summary>
            /// Each call builds a new list and reads the resources again, so callers get the
            /// current language and may change the list freely. All four keys must exist.
            /// </summary>
            public static List<string> GamePresetList()
            {
                // The game keys include "New" (LabelNewGamePresetItem1 to 4), unlike the chat keys
                // below, which have no "New". The entries appear in key order 1 to 4.
                return new List<string>{
                        Application.Current.Resources["LabelNewGamePresetItem1"].ToString(),
                        Application.Current.Resources["LabelNewGamePresetItem2"].ToString(),
                        Application.Current.Resources["LabelNewGamePresetItem3"].ToString(),
                        Application.Current.Resources["LabelNewGamePresetItem4"].ToString(),
                    };
            }
            /// <summary>
            /// Same shape as GamePresetList: four entries in key order 1 to 4, built fresh on each
            /// call. Every key is read on every call, so one missing key makes the whole call throw
            /// instead of returning a shorter list.
            /// </summary>
            public static List<string> ChatPresetList()
            {
                return new List<string>{
                        Application.Current.Resources["LabelChatPresetItem1"].ToString(),
                        Application.Current.Resources["LabelChatPresetItem2"].ToString(),
                        Application.Current.Resources["LabelChatPresetItem3"].ToString(),
                        Application.Current.Resources["LabelChatPresetItem4"].ToString(),
                    };
            }

            /// <summary>
            /// This list holds exactly one entry.
            /// </summary>
            public static List<string> MicPresetList()
            {
                // Reads LabelMicPresetItem1 only. Code that indexes past position 0 of this list
                // fails, even though the game and chat lists have four entries.
                return new List<string>{
                        Application.Current.Resources["LabelMicPresetItem1"].ToString(),
                    };
            }
            /// <summary>
            /// Uses the same four keys as GamePresetList, so the labels are identical. Changing
            /// those resources changes all three lists.
            /// </summary>
            public static List<string> AudioPresetList()
            {
                return new List<string>{
                        Application.Current.Resources["LabelNewGamePresetItem1"].ToString(),
                        Application.Current.Resources["LabelNewGamePresetItem2"].ToString(),
                        Application.Current.Resources["LabelNewGamePresetItem3"].ToString(),
                        Application.Current.Resources["LabelNewGamePresetItem4"].ToString(),
                    };
            }
            /// <summary>
            /// StreamOutPresetList reads the same four game keys again and returns a new, separate
            /// List instance. Changing one returned list does not affect a list returned by another
            /// call or by another of these methods.
            /// </summary>
            public static List<string> StreamOutPresetList()
            {
                return new List<string>{
                        Application.Current.Resources["LabelNewGamePresetItem1"].ToString(),
                        Application.Current.Resources["LabelNewGamePresetItem2"].ToString(),
                        Application.Current.Resources["LabelNewGamePresetItem3"].ToString(),
                        Application.Current.Resources["LabelNewGamePresetItem4"].ToString(),
                    };
            }
            /// <summary>
            /// The order is Off first (false), then On (true), so the first item carries the false
            /// value.
            /// </summary>
            public static List<Pair<string, bool>> OnOffStatus()
            {
                // Each Pair holds the shown text first and the bool second. Position 0 is the Off
                // text paired with false and position 1 is the On text paired with true.
                return new List<Pair<string, bool>>()
                {
                    new Pair<string, bool>(Application.Current.Resources["LabelOffStatus"].ToString(), false),
                    new Pair<string, bool>(Application.Current.Resources["LabelOnStatus"].ToString(), true),
                };
            }
             
            /// <summary>
            /// The order is Xbox first, then PC. Callers working by position depend on this order.
            /// </summary>
            public static List<string> ConfigurationMode()
            {
                return new List<string>
                { 
                     Application.Current.Resources["LabelConfigXbox"].ToString(),
                     Application.Current.Resources["LabelConfigPC"].ToString(),
                 };
            }
            /// <summary>
            /// Pairs each function id with its label. The numbered label keys do not follow the
            /// list order, and the same keys are reused by ButtonFunctionList and
            /// SliderFunctionList. Editing one label therefore affects all of these lists.
            /// </summary>
            public static List<KeyValuePair<ID_FUNCTION, string>> MicroFunctionList()
            {
                // For example, index 0 pairs SURROUND_SOUND with LabelMacroFunc9 and index 1 pairs
                // CHAT_BOOST with LabelMacroFunc1, so the key number is not the list position.
                // This list has 11 entries, one more than ButtonFunctionList; MICROPHONE_VOLUME
                // with LabelMacroFunc5 appears only here.
                return new List<KeyValuePair<ID_FUNCTION, string>>
                {
                    new KeyValuePair<ID_FUNCTION, string>(ID_FUNCTION.SURROUND_SOUND, Application.Current.Resources["LabelMacroFunc9"].ToString()),
                    new KeyValuePair<ID_FUNCTION, string>(ID_FUNCTION.CHAT_BOOST, Application.Current.Resources["LabelMacroFunc1"].ToString()),
                    new KeyValuePair<ID_FUNCTION, string>(ID_FUNCTION.GAME_BASS_BOOST, Application.Current.Resources["LabelMacroFunc12"].ToString()),
                    new KeyValuePair<ID_FUNCTION, string>(ID_FUNCTION.GAME_DIALOG_BOOST, Application.Current.Resources["LabelMacroFunc10"].ToString()),
                    new KeyValuePair<ID_FUNCTION, string>(ID_FUNCTION.GAME_SPATIALIZER, Application.Current.Resources["LabelMacroFunc14"].ToString()),
                    new KeyValuePair<ID_FUNCTION, string>(ID_FUNCTION.GAME_TREBLE_BOOST, Application.Current.Resources["LabelMacroFunc11"].ToString()),
                    new KeyValuePair<ID_FUNCTION, string>(ID_FUNCTION.MASTER_MUTE, Application.Current.Resources["LabelMacroFunc3"].ToString()),
                    new KeyValuePair<ID_FUNCTION, string>(ID_FUNCTION.MICROPHONE_VOLUME, Application.Current.Resources["LabelMacroFunc5"].ToString()),
                    new KeyValuePair<ID_FUNCTION, string>(ID_FUNCTION.NOISE_GATE_THRESHOLD, Application.Current.Resources["LabelMacroFunc7"].ToString()),
                    new KeyValuePair<ID_FUNCTION, string>(ID_FUNCTION.SSH, Application.Current.Resources["LabelMacroFunc8"].ToString()),
                    new KeyValuePair<ID_FUNCTION, string>(ID_FUNCTION.VARIABLE_MIC_MONITOR, Application.Current.Resources["LabelMacroFunc6"].ToString())
                };
            }
            /// <summary>
            /// The key is the name of the Setting enum member, produced by ToString, so renaming an
            /// enum member changes the stored key.
            /// </summary>
            public static List<KeyValuePair<string, string>> ButtonFunctionList()
            {
                // These are the same ten functions and labels as MicroFunctionList, in the same
                // order, without MICROPHONE_VOLUME. The key type is string rather than
                // ID_FUNCTION, so the first key is the text "SURROUND_SOUND", and a caller that
                // compares keys must compare text, not enum values.
                return new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.SURROUND_SOUND.ToString(), Application.Current.Resources["LabelMacroFunc9"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.CHAT_BOOST.ToString(), Application.Current.Resources["LabelMacroFunc1"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.GAME_BASS_BOOST.ToString(), Application.Current.Resources["LabelMacroFunc12"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.GAME_DIALOG_BOOST.ToString(), Application.Current.Resources["LabelMacroFunc10"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.GAME_SPATIALIZER.ToString(), Application.Current.Resources["LabelMacroFunc14"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.GAME_TREBLE_BOOST.ToString(), Application.Current.Resources["LabelMacroFunc11"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.MASTER_MUTE.ToString(), Application.Current.Resources["LabelMacroFunc3"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.NOISE_GATE_THRESHOLD.ToString(), Application.Current.Resources["LabelMacroFunc7"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.SSH.ToString(), Application.Current.Resources["LabelMacroFunc8"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.VARIABLE_MIC_MONITOR.ToString(), Application.Current.Resources["LabelMacroFunc6"].ToString())
                };
            }

            /// <summary>
            /// The label keys are numbered 1 to 3 in the same order as the subtypes listed here.
            /// </summary>
            public static List<KeyValuePair<SUB_PRESET_ID, string>> SSHItemList()
            {
                // The enum members and keys spell SHH, while the function lists above use SSH.
                // Both names stand as written, so search for each spelling separately.
                return new List<KeyValuePair<SUB_PRESET_ID, string>>
                {
                    new KeyValuePair<SUB_PRESET_ID, string>(SUB_PRESET_ID.SUBTYPE_SHH_LEGACY, Application.Current.Resources["LabelSHHItem1"].ToString()),
                    new KeyValuePair<SUB_PRESET_ID, string>(SUB_PRESET_ID.SUBTYPE_SHH_1, Application.Current.Resources["LabelSHHItem2"].ToString()),
                    new KeyValuePair<SUB_PRESET_ID, string>(SUB_PRESET_ID.SUBTYPE_SHH_2, Application.Current.Resources["LabelSHHItem3"].ToString())
                };
            }
            /// <summary>
            /// The subtypes map to label items 1, 3 and 4. Item 2 is not used by this list.
            /// </summary>
            public static List<KeyValuePair<SUB_PRESET_ID, string>> NXItemList()
            {
                // LabelNXItem2 is never read here, so that resource may be missing without
                // affecting this list. Items 3 and 4 must exist.
                return new List<KeyValuePair<SUB_PRESET_ID, string>>
                {
                    new KeyValuePair<SUB_PRESET_ID, string>(SUB_PRESET_ID.SUBTYPE_NX_GAME, Application.Current.Resources["LabelNXItem1"].ToString()),
                    new KeyValuePair<SUB_PRESET_ID, string>(SUB_PRESET_ID.SUBTYPE_NX_MOVIE, Application.Current.Resources["LabelNXItem3"].ToString()),
                    new KeyValuePair<SUB_PRESET_ID, string>(SUB_PRESET_ID.SUBTYPE_NX_MUSIC, Application.Current.Resources["LabelNXItem4"].ToString())
                };
            }
            public static List<KeyValuePair<SUB_PRESET_ID, string>> ChatBoostItemList()
            {
                // The three chat-boost subtypes map to LabelChatBoostItem1 to 3 in the same order,
                // with no gaps, as in SSHItemList.
                return new List<KeyValuePair<SUB_PRESET_ID, string>>
                {
                    new KeyValuePair<SUB_PRESET_ID, string>(SUB_PRESET_ID.SUBTYPE_CHAT_BOOST_1, Application.Current.Resources["LabelChatBoostItem1"].ToString()),
                    new KeyValuePair<SUB_PRESET_ID, string>(SUB_PRESET_ID.SUBTYPE_CHAT_BOOST_2, Application.Current.Resources["LabelChatBoostItem2"].ToString()),
                    new KeyValuePair<SUB_PRESET_ID, string>(SUB_PRESET_ID.SUBTYPE_CHAT_BOOST_3, Application.Current.Resources["LabelChatBoostItem3"].ToString())
                };
            }
            /// <summary>
            /// Keys come from the Setting enum names, as in ButtonFunctionList. Some label keys
            /// here are shared with entries that mean other functions in the lists above (for
            /// example LabelMacroFunc12).
            /// </summary>
            public static List<KeyValuePair<string, string>> SliderFunctionList()
            {
                // There are eight entries. LabelMacroFunc2, 13 and 15 are read only by this list.
                // LabelMacroFunc7, 10, 11 and 6 are shared with the button and micro lists, where
                // they label different functions.
                return new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.GLOBAL_VOLUME.ToString(), Application.Current.Resources["LabelMacroFunc2"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.GAME_VOLUME.ToString(),Application.Current.Resources["LabelMacroFunc12"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.GET_GAME_COMPRESSION.ToString(), Application.Current.Resources["LabelMacroFunc10"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.GET_GAME_EQUALIZATION.ToString(), Application.Current.Resources["LabelMacroFunc11"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.CHAT_VOLUME.ToString(),Application.Current.Resources["LabelMacroFunc15"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.MIC_LEVEL.ToString(), Application.Current.Resources["LabelMacroFunc7"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.MIC_TRIM.ToString(), Application.Current.Resources["LabelMacroFunc13"].ToString()),
                    new KeyValuePair<string, string>(DeviceSettingsInfo.Setting.SIDETONE_VOLUME.ToString(),Application.Current.Resources["LabelMacroFunc6"].ToString())
                };
            }

            /// <summary>
            /// Returns the preset-type caption in upper case, using the current culture. Types
            /// without a case, and any resource-free path, yield an empty string rather than null.
            /// </summary>
            public static string GetCurrentPresetDisplay(PresetAssetType pat)
            {
                // An empty string as the start value means an unlisted type skips every lookup and
                // needs no resource key. The caller gets "" rather than null.
                string result = "";
                switch (pat)
                {
                    case PresetAssetType.CHAT:
                        // ToUpper runs on the looked-up text, so a stored caption "Chat" becomes
                        // "CHAT". Because the conversion uses the current culture, under a Turkish
                        // culture a lower-case i becomes a dotted capital İ.
                        result = Application.Current.Resources["LabelCurrentPresetChat"].ToString().ToUpper();
                        break;
                    case PresetAssetType.GAME:
                        result = Application.Current.Resources["LabelCurrentPresetGame"].ToString().ToUpper();
                        break;
                    case PresetAssetType.MIC:
                        result = Application.Current.Resources["LabelCurrentPresetMic"].ToString().ToUpper();
                        break;
                    // CUSTOM_2 deliberately shows the same caption as GAME.
                    case PresetAssetType.CUSTOM_2:
                        result = Application.Current.Resources["LabelCurrentPresetGame"].ToString().ToUpper();
                        break;
                    case PresetAssetType.CUSTOM_3:
                        // CUSTOM_3 and CUSTOM_4 read the movie and music captions, so only
                        // CUSTOM_2 reuses another type's key.
                        result = Application.Current.Resources["LabelCurrentPresetMovie"].ToString().ToUpper();
                        break;
                    case PresetAssetType.CUSTOM_4:
                        result = Application.Current.Resources["LabelCurrentPresetMusic"].ToString().ToUpper();
                        break;
                    case PresetAssetType.STEREO:
                        // STEREO has its own key, LabelCurrentPresetStereo. It must exist only
                        // when a STEREO preset is shown, because each case reads its key only when
                        // it runs.
                        result = Application.Current.Resources["LabelCurrentPresetStereo"].ToString().ToUpper();
                        break;
                }
                return result;
            }
            #region MACRO
            /// <summary>
            /// This is the default macro name shown when nothing else is set, read from
            /// LabelMacroDefault on every access.
            /// </summary>
            public static string DefaultMacro { get { return Application.Current.Resources["LabelMacroDefault"].ToString(); } }
            #endregion
             
            /// <summary>
            /// The create labels for global, game and chat presets each read their own key. No mic
            /// create label is defined here.
            /// </summary>
            public static string DefaultGlobalPreset { get { return Application.Current.Resources["LabelDefaultGlobalPreset"].ToString(); } }
            public static string CreateGlobalPreset { get { return Application.Current.Resources["LabelCreateGlobalPreset"].ToString(); } }
            public static string CreateGamePreset { get { return Application.Current.Resources["LabelCreateGamePreset"].ToString(); } }
            public static string CreateChatPreset { get { return Application.Current.Resources["LabelCreateChatPreset"].ToString(); } }
            /// <summary>
            /// AddToPreset and DefaultPresetName read keys without the Label prefix:
            /// GamePresetContextMenu01 and GamePresetDefaultName.
            /// </summary>
            public static string AddToPreset { get { return Application.Current.Resources["GamePresetContextMenu01"].ToString(); } }
            public static string DefaultPresetName { get { return Application.Current.Resources["GamePresetDefaultName"].ToString(); } }

            /// <summary>
            /// The connected and disconnected captions are separate keys, LabelDeviceConnected and
            /// LabelDeviceDisconnected. A caller switching on connection state needs both.
            /// </summary>
            public static string ConnectionConnected { get { return Application.Current.Resources["LabelDeviceConnected"].ToString(); } }
            public static string ConnectionDisonnected { get { return Application.Current.Resources["LabelDeviceDisconnected"].ToString(); } }

            /// <summary>
            /// The loopback captions follow the Label plus property name rule exactly, because the
            /// property names already begin with Label.
            /// </summary>
            public static string LabelLoopbackOn { get { return Application.Current.Resources["LabelLoopbackOn"].ToString(); } }
            public static string LabelLoopbackOff { get { return Application.Current.Resources["LabelLoopbackOff"].ToString(); } }

            /// <summary>
            /// The three factory global preset names are numbered 1 to 3. A fourth would need a new
            /// property and key, because nothing here builds a list from a count.
            /// </summary>
            public static string GlobalPresetFactory1 { get { return Application.Current.Resources["LabelGlobalPresetFactory1"].ToString(); } }
            public static string GlobalPresetFactory2 { get { return Application.Current.Resources["LabelGlobalPresetFactory2"].ToString(); } }
            public static string GlobalPresetFactory3 { get { return Application.Current.Resources["LabelGlobalPresetFactory3"].ToString(); } }


        }

        public static class Buttons
        {
            /// <summary>
            /// Most captions here read "ContentButton" plus the property name; for example
            /// ReportHex reads ContentButtonReportHex. The Yes, No, Restart and Cancel captions at
            /// the end drop the Button part of the property name from the key.
            /// </summary>
            public static string ReportDecimal { get { return Application.Current.Resources["ContentButtonReportDecimal"].ToString(); } }
            public static string RawBin { get { return Application.Current.Resources["ContentButtonRawBin"].ToString(); } }
            public static string ReportHex { get { return Application.Current.Resources["ContentButtonReportHex"].ToString(); } }
            public static string RawHex { get { return Application.Current.Resources["ContentButtonRawHex"].ToString(); } }

            /// <summary>
            /// First64 and All are two separate captions that a caller can set side by side, for
            /// example as a pair of range choices.
            /// </summary>
            public static string First64 { get { return Application.Current.Resources["ContentButtonFirst64"].ToString(); } }
            public static string All { get { return Application.Current.Resources["ContentButtonAll"].ToString(); } }

            public static string Preset { get { return Application.Current.Resources["ContentButtonPreset"].ToString(); } }
            public static string Manual { get { return Application.Current.Resources["ContentButtonManual"].ToString(); } }

            public static string Primary { get { return Application.Current.Resources["ContentButtonPrimary"].ToString(); } }
            public static string Secondary { get { return Application.Current.Resources["ContentButtonSecondary"].ToString(); } }
            /// <summary>
            /// Returns null for any identifier without a case, so callers must check before
            /// displaying.
            /// </summary>
            public static string GetNetworkInfoDisplay(NetworkInfoIdentifier id)
            {
                // The result starts as null and only the listed identifiers assign it. Each case
                // reads only its own key, so an unused identifier needs no resource.
                string result = null;

                switch (id)
                {
                    // OtherNetwork reads ContentButtonOther, which no property in this class
                    // exposes. This method is the only way to get that caption.
                    case NetworkInfoIdentifier.OtherNetwork:
                        result = Application.Current.Resources["ContentButtonOther"].ToString();
                        break;
                    case NetworkInfoIdentifier.PrimaryFTP:
                        // Reads the same keys as the Primary and Secondary properties above.
                        // Changing those resources changes both.
                        result = Application.Current.Resources["ContentButtonPrimary"].ToString();
                        break;
                    case NetworkInfoIdentifier.SecondaryFTP:
                        result = Application.Current.Resources["ContentButtonSecondary"].ToString();
                        break;
                    // The HTTP identifiers read keys without the Http suffix: ProductionHttp reads
                    // ContentButtonProduction and StagingHttp reads ContentButtonStaging.
                    case NetworkInfoIdentifier.ProductionHttp:
                        result = Application.Current.Resources["ContentButtonProduction"].ToString();
                        break;
                    case NetworkInfoIdentifier.StagingHttp:
                        result = Application.Current.Resources["ContentButtonStaging"].ToString();
                        break;
                }

                return result;
            }

            /// <summary>
            /// Returns null for any DeviceCountType value not listed.
            /// </summary>
            public static string GetDeviceCountDisplay(DeviceCountType lockType)
            {
                // The parameter type is DeviceCountType, but the keys use DeviceLock names: Off
                // reads ContentButtonDeviceLockNone, Single reads ContentButtonDeviceLockSingle
                // and Group reads ContentButtonDeviceLockGroup.
                string result = null;

                switch (lockType)
                {
                    case DeviceCountType.Off:
                        result = Application.Current.Resources["ContentButtonDeviceLockNone"].ToString();
                        break;
                    case DeviceCountType.Single:
                        result = Application.Current.Resources["ContentButtonDeviceLockSingle"].ToString();
                        break;
                    case DeviceCountType.Group:
                        result = Application.Current.Resources["ContentButtonDeviceLockGroup"].ToString();
                        break;
                }

                return result;
            }

            /// <summary>
            /// These are content category captions, each reading "ContentButton" plus the property
            /// name. Installer and NewInstaller read plural keys, ContentButtonInstallers and
            /// ContentButtonNewInstallers.
            /// </summary>
            public static string AudioPresets { get { return Application.Current.Resources["ContentButtonAudioPresets"].ToString(); } }
            public static string GamePresets { get { return Application.Current.Resources["ContentButtonGamePresets"].ToString(); } }
            public static string ChatPresets { get { return Application.Current.Resources["ContentButtonChatPresets"].ToString(); } }
            public static string VoicePrompts { get { return Application.Current.Resources["ContentButtonVoicePrompts"].ToString(); } }
            public static string EEProm { get { return Application.Current.Resources["ContentButtonEEProm"].ToString(); } }
            public static string BTEEProm { get { return Application.Current.Resources["ContentButtonBTEEProm"].ToString(); } }
            public static string Firmware { get { return Application.Current.Resources["ContentButtonFirmware"].ToString(); } }
            public static string External { get { return Application.Current.Resources["ContentButtonExternal"].ToString(); } }
            public static string Presets { get { return Application.Current.Resources["ContentButtonPresets"].ToString(); } }
            public static string Installer { get { return Application.Current.Resources["ContentButtonInstallers"].ToString(); } }
            public static string NewInstaller { get { return Application.Current.Resources["ContentButtonNewInstallers"].ToString(); } }
            public static string MerlinInstaller { get { return Application.Current.Resources["ContentButtonMerlinInstallers"].ToString(); } }
            /// <summary>
            /// Buttons.Images is a string property, separate from the nested
            /// LocalizableStrings.Images class. Inside Buttons the simple name Images refers to
            /// this property, so code here must write LocalizableStrings.Images to reach the image
            /// paths.
            /// </summary>
            public static string Images { get { return Application.Current.Resources["ContentButtonImages"].ToString(); } }
            public static string Notification { get { return Application.Current.Resources["ContentButtonNotification"].ToString(); } }

            /// <summary>
            /// The match is exact and case-sensitive: only "Gray" and "Green" are recognised. Any
            /// other value, including null, returns null.
            /// </summary>
            public static string Style(string color)
            {
                // The return type is string, so whatever the StyleButtonGray or StyleButtonGreen
                // resource holds arrives as its ToString text, not as the resource object.
                string result = null;

                switch (color)
                {
                    case "Gray":
                        result = Application.Current.Resources["StyleButtonGray"].ToString();
                        break;
                    case "Green":
                        result = Application.Current.Resources["StyleButtonGreen"].ToString();
                        break;
                }

                return result;
            }
            /// <summary>
            /// These dialog button captions read ContentButton keys named after the action, for
            /// example ButtonYesContent reads ContentButtonYes.
            /// </summary>
            public static string ButtonYesContent { get { return Application.Current.Resources["ContentButtonYes"].ToString(); } }
            public static string ButtonNoContent { get { return Application.Current.Resources["ContentButtonNo"].ToString(); } }
            public static string ButtonRestartContent { get { return Application.Current.Resources["ContentButtonRestart"].ToString(); } }
            public static string ButtonCancelContent { get { return Application.Current.Resources["ContentButtonCancel"].ToString(); } }
        }

        /// <summary>
        /// These are composite format strings. Each resource must contain exactly the placeholders
        /// its callers pass to string.Format, or formatting throws a FormatException.
        /// </summary>
        public static class Formats
        {
            /// <summary>
            /// For example, if FormatDialogFileOutput held "{0} saved",
            /// string.Format(DialogFileOutput, "log.txt") would give "log.txt saved". A translation
            /// that adds {1} while callers pass one argument would throw.
            /// </summary>
            public static string DialogFileOutput { get { return Application.Current.Resources["FormatDialogFileOutput"].ToString(); } }
            public static string DialogReplaceCurrentPreset { get { return Application.Current.Resources["FormatDialogReplaceCurrentPreset"].ToString(); } }
            public static string DialogReplaceVoicePrompts { get { return Application.Current.Resources["FormatDialogReplaceVoicePrompts"].ToString(); } }

            /// <summary>
            /// The two workflow time formats are separate keys, one meant for the log and one for
            /// display, so their placeholders may differ even though both format a workflow time.
            /// </summary>
            public static string AppWorkflowTimeLog { get { return Application.Current.Resources["FormatAppWorkflowTimeLog"].ToString(); } }
            public static string AppWorkflowTime { get { return Application.Current.Resources["FormatAppWorkflowTime"].ToString(); } }
            /// <summary>
            /// The version formats, like the others in this class, are read on every access. A
            /// language switch therefore changes how later version strings are built.
            /// </summary>
            public static string AppVersionFourSegments { get { return Application.Current.Resources["FormatAppVersionFourSegments"].ToString(); } }
            /// <summary>
            /// Also read directly by Devices, which caches it on first use, so changes to this
            /// resource after that point are not seen there.
            /// </summary>
            public static string AppDeviceNamePlusPart { get { return Application.Current.Resources["FormatAppDeviceNamePlusPart"].ToString(); } }
            public static string AppVersion { get { return Application.Current.Resources["FormatAppVersion"].ToString(); } }
            /// <summary>
            /// Device connection and install status formats read FormatAppDeviceConnected and
            /// FormatAppDeviceNotInstalled. Each returns the raw pattern, and the caller fills in
            /// the values.
            /// </summary>
            public static string AppDeviceConnected { get { return Application.Current.Resources["FormatAppDeviceConnected"].ToString(); } }
            public static string AppDeviceNotInstalled { get { return Application.Current.Resources["FormatAppDeviceNotInstalled"].ToString(); } }
            public static string AppAttemptCount { get { return Application.Current.Resources["FormatAppAttemptCount"].ToString(); } }
            /// <summary>
            /// The three process formats, for started, succeeded and failed, read separate keys.
            /// The argument count for each is set by its callers, not by this class.
            /// </summary>
            public static string AppProcessSucceeded { get { return Application.Current.Resources["FormatAppProcessSucceeded"].ToString(); } }
            public static string AppProcessFailed { get { return Application.Current.Resources["FormatAppProcessFailed"].ToString(); } }
            public static string AppProcessStarted { get { return Application.Current.Resources["FormatAppProcessStarted"].ToString(); } }
            public static string AppEnvironment { get { return Application.Current.Resources["FormatAppEnvironment"].ToString(); } }

            /// <summary>
            /// The log formats cover a command sent and the device's reply. The reply property
            /// reads FormatLogDeviceResponse.
            /// </summary>
            public static string LogCommandEntered { get { return Application.Current.Resources["FormatLogCommandEntered"].ToString(); } }
            public static string LogDeviceReponse { get { return Application.Current.Resources["FormatLogDeviceResponse"].ToString(); } }
            #region MACRO
            /// <summary>
            /// Although the name ends in Message, this resource sits in Formats and is read as a
            /// pattern, so its placeholders must match what callers pass.
            /// </summary>
            public static string MacroDuplicateMessage { get { return Application.Current.Resources["FormatMacroDuplicateMessage"].ToString(); } }
            #endregion
        }

        public static class Sections
        {
            /// <summary>
            /// The settings section headings read "Section" plus the property name, one key per
            /// heading.
            /// </summary>
            public static string SettingsContent { get { return Application.Current.Resources["SectionSettingsContent"].ToString(); } }
            public static string SettingsDevice { get { return Application.Current.Resources["SectionSettingsDevice"].ToString(); } }
            public static string SettingsNetwork { get { return Application.Current.Resources["SectionSettingsNetwork"].ToString(); } }
        }

        public static class Devices
        {
            /// <summary>
            /// These values are loaded once, on the first GetDevicePart call, and kept for the life
            /// of the process. A later change to the application's resources, such as a language
            /// switch, does not update them, unlike the properties that read the resources on every
            /// access.
            /// </summary>
            private static string deviceWithPartFormat;
            /// <summary>
            /// The four part labels are copied from Labels at load time, and partOther is set to
            /// the empty string. All five are read only by GetDevicePart's switch.
            /// </summary>
            private static string partTransmitter;
            private static string partHeadset;
            private static string partAmplifier;
            private static string partMicrophone;
            private static string partOther;

            /// <summary>
            /// None and Unknown read DeviceNone and DeviceUnknown on every access, unlike the
            /// cached part labels below them. Unknown is also the fallback for an id without a
            /// resource.
            /// </summary>
            public static string None { get { return Application.Current.Resources["DeviceNone"].ToString(); } }
            public static string Unknown { get { return Application.Current.Resources["DeviceUnknown"].ToString(); } }

            /// <summary>
            /// Builds the display name for a device from its application id, optionally followed by
            /// its part type (transmitter, headset, and so on). The part lookup has to run before
            /// the format is applied, because it is the call that loads the cached format string.
            /// </summary>
            public static string GetDeviceDisplayName(ICommonDeviceAdapter deviceAdapter, bool includePart)
            {
                // deviceAdapter must not be null: its ApplicationId is read here and its
                // DeviceClass in GetDevicePart. The name lookup runs on every call and does not
                // throw for an unknown id.
                string deviceName = GetDeviceDisplayName(deviceAdapter.ApplicationId);

                // When includePart is false, the cached fields are never touched, so the cache
                // stays empty until a call with includePart true or a direct GetDevicePart call.
                if (includePart)
                {
                    // This call must come first: it fills deviceWithPartFormat on first use.
                    // Without it, string.Format would get a null format on the very first call and
                    // throw.
                    string partType = GetDevicePart(deviceAdapter);
                    // For a device class with no mapped part, partType is empty, but any separator
                    // text in the format is still written around it.
                    return string.Format(deviceWithPartFormat, deviceName, partType);
                }
                else
                {
                    return deviceName;
                }
            }

            /// <summary>
            /// Returns the localized part label for the adapter's device class. On its first call
            /// it loads and caches every part label together with the name-plus-part format.
            /// </summary>
            public static string GetDevicePart(ICommonDeviceAdapter deviceAdapter)
            {
                // deviceWithPartFormat also serves as the "already loaded" flag. All six fields
                // are set together in this block, so the format must stay the first field assigned
                // and checked.
                if (deviceWithPartFormat == null)
                {
                    // Reads the same key as Formats.AppDeviceNamePlusPart, but only once. The four
                    // labels come from Labels, whose properties read on each call, so the values
                    // frozen here are the ones current at the first call.
                    deviceWithPartFormat = Application.Current.Resources["FormatAppDeviceNamePlusPart"].ToString();
                    partTransmitter = Labels.AppTransmitter;
                    partHeadset = Labels.AppHeadset;
                    partAmplifier = Labels.AppAmplifier;
                    partMicrophone = Labels.AppMicrophone;
                    // Classes that are not listed map to an empty part name, not to a localized
                    // label.
                    partOther = string.Empty;
                }
                // The start value is partOther, and the default case assigns it again, so an
                // unmapped class gives the empty string either way.
                string result = partOther;
                // Only four classes are mapped. For example, HEADPHONES gives the cached headset
                // label, while any other CommonDeviceClass value falls to the default case.
                switch (deviceAdapter.DeviceClass)
                {
                    case CommonDeviceClass.TRANSMITTER:
                        result = partTransmitter;
                        break;
                    case CommonDeviceClass.HEADPHONES:
                        result = partHeadset;
                        break;
                    case CommonDeviceClass.AMPLIFIER:
                        result = partAmplifier;
                        break;
                    case CommonDeviceClass.MICROPHONE:
                        result = partMicrophone;
                        break;
                    default:
                        result = partOther;
                        break;
                }
                return result;
            }

            /// <summary>
            /// The resource key is "Device" followed by the decimal application id; for example, id
            /// 12 reads "Device12". An id with no resource falls back to the Unknown text instead
            /// of throwing.
            /// </summary>
            private static string GetDeviceDisplayName(int applicationId)
            {
                // The id is turned into its decimal text by string concatenation, so a negative id
                // such as -1 looks up "Device-1".
                object value = Application.Current.Resources["Device" + applicationId];
                if(value != null)
                {
                    // A resource that exists but holds a non-string object is turned into text by
                    // its ToString, as in GetResource.
                    return value.ToString();
                }
                // Unknown reads its own key directly, so this fallback still requires
                // "DeviceUnknown" to exist.
                return Unknown;
            }
        }

        public static class Errors
        {
            public static class Messages
            {
                /// <summary>
                /// Every error text in this class reads "ErrorMessage" plus the property name.
                /// Errors.Messages is separate from LocalizableStrings.Messages, and inside Errors
                /// the simple name Messages refers to this nested class.
                /// </summary>
                public static string SystemRequiresHTTP { get { return Application.Current.Resources["ErrorMessageSystemRequiresHTTP"].ToString(); } }
                public static string InvalidEntry { get { return Application.Current.Resources["ErrorMessageInvalidEntry"].ToString(); } }
                public static string InvalidFile { get { return Application.Current.Resources["ErrorMessageInvalidFile"].ToString(); } }
                public static string InvalidFileName { get { return Application.Current.Resources["ErrorMessageInvalidFileName"].ToString(); } }
                public static string InvalidFileExtension { get { return Application.Current.Resources["ErrorMessageInvalidFileExtension"].ToString(); } }
                public static string DisplayNameRequired { get { return Application.Current.Resources["ErrorMessageDisplayNameRequired"].ToString(); } }
                public static string ProductIdRequired { get { return Application.Current.Resources["ErrorMessageProductIdRequired"].ToString(); } }
                public static string AutoSplashRequiresHTTP { get { return Application.Current.Resources["ErrorMessageAutoSplashRequiresHTTP"].ToString(); } }
                /// <summary>
                /// Like the other texts in this class, this is returned as stored and is not a
                /// format pattern, so it cannot name the device or process involved.
                /// </summary>
                public static string OneProcessPerDeviceAtATime { get { return Application.Current.Resources["ErrorMessageOneProcessPerDeviceAtATime"].ToString(); } }
                public static string CannotPerformOnCNXOr3rdPartyDevice { get { return Application.Current.Resources["ErrorMessageCannotPerformOnCNXOr3rdPartyDevice"].ToString(); } }
                public static string DeviceCountRequired { get { return Application.Current.Resources["ErrorMessageDeviceCountRequired"].ToString(); } }
                public static string CouldNotCopyFile { get { return Application.Current.Resources["ErrorMessageCouldNotCopyFile"].ToString(); } }
                public static string InvalidContentSelection { get { return Application.Current.Resources["ErrorMessageInvalidContentSelection"].ToString(); } }
                public static string InvalidNetworkSettings { get { return Application.Current.Resources["ErrorMessageInvalidNetworkSettings"].ToString(); } }
                public static string InvalidRequestValue { get { return Application.Current.Resources["ErrorMessageInvalidRequestValue"].ToString(); } }
                public static string InvalidManifest { get { return Application.Current.Resources["ErrorMessageInvalidManifest"].ToString(); } }
                public static string NetworkError { get { return Application.Current.Resources["ErrorMessageNetworkError"].ToString(); } }
                public static string DeviceError { get { return Application.Current.Resources["ErrorMessageDeviceError"].ToString(); } }
                public static string DeviceDisconnected { get { return Application.Current.Resources["ErrorMessageDeviceDisconnected"].ToString(); } }
                public static string ApplicationError { get { return Application.Current.Resources["ErrorMessageApplicationError"].ToString(); } }
                public static string NoLicensePermissions { get { return Application.Current.Resources["ErrorMessageNoLicensePermissions"].ToString(); } }
                public static string CannotPerformWhileInBootloader { get { return Application.Current.Resources["ErrorMessageCannotPerformWhileInBootloader"].ToString(); } }
                public static string CannotPerformWhileInApplication { get { return Application.Current.Resources["ErrorMessageCannotPerformWhileInApplication"].ToString(); } }
                public static string InvalidCommand { get { return Application.Current.Resources["ErrorMessageInvalidCommand"].ToString(); } }
                public static string DriverInstallationFailed { get { return Application.Current.Resources["ErrorMessageDriverInstallationFailed"].ToString(); } }
            }
        }

        public static class Settings
        {
            /// <summary>
            /// LogoPath returns whatever text the LogoPath resource holds. Nothing here checks that
            /// the path exists or that it points to an image.
            /// </summary>
            public static string LogoPath { get { return Application.Current.Resources["LogoPath"].ToString(); } }
            /// <summary>
            /// The order is Windows, iOS, Android, Mac. A fresh list is built on each call.
            /// </summary>
            public static List<string> PlatformList()
            {
                // All four keys are read on each call, so one missing key throws before any list
                // is returned. The fourth key is MacEFAHPlatform, not MacPlatform.
                return new List<string>
                {
                    Application.Current.Resources["WindowsPlatform"].ToString(),
                    Application.Current.Resources["iOSPlatform"].ToString(),
                    Application.Current.Resources["AndroidPlatform"].ToString(),
                    Application.Current.Resources["MacEFAHPlatform"].ToString(),

                };
            }
        }

        /// <summary>
        /// Link targets come from resources, so each one can be changed without altering the code.
        /// </summary>
        public static class Link
        {
            /// <summary>
            /// Each link reads "Link" plus the property name. The text is returned as stored and is
            /// not checked to be a valid URI, so any caller that opens it depends on the resource
            /// content.
            /// </summary>
            public static string Facebook { get { return Application.Current.Resources["LinkFacebook"].ToString(); } }
            public static string Twitter { get { return Application.Current.Resources["LinkTwitter"].ToString(); } }
            public static string Instagram { get { return Application.Current.Resources["LinkInstagram"].ToString(); } }
            public static string Youtube { get { return Application.Current.Resources["LinkYoutube"].ToString(); } }
            public static string Snapchat { get { return Application.Current.Resources["LinkSnapchat"].ToString(); } }
            public static string Twitch { get { return Application.Current.Resources["LinkTwitch"].ToString(); } }

            /// <summary>
            /// The support, partner-site and blog links follow the same rule, for example TBBlog
            /// reads LinkTBBlog. Changing a target means editing only the resource.
            /// </summary>
            public static string SupportWebsite { get { return Application.Current.Resources["LinkSupportWebsite"].ToString(); } }
            public static string WavesWebsite { get { return Application.Current.Resources["LinkWavesWebsite"].ToString(); } }
            public static string TBBlog { get { return Application.Current.Resources["LinkTBBlog"].ToString(); } }
        }
         
    }
}
