/*
 * Names the content screens navigation can switch between; ApplicationSettings.SelectedContentView
 * holds one of them.
 */
namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// The content screens navigation can show: the tool screens Bridge names, then the screens
    /// BravoLio names.
    /// </summary>
    public enum ContentViews
    {
        /// <summary>
        /// With no explicit values, Splash is 0 and each later name counts up by one, e.g. HomeView
        /// is 17. An unset SelectedContentView reads as Splash, and inserting a name shifts every
        /// later value.
        /// </summary>
        Splash,
        System,
        Admin,
        ButtonTool,
        CommandTool,
        FlashTool,
        FactoryDefaultsTool,
        ContentTool,
        FirmwareRestoreTool,
        AutoSplash,
        EEPromTool,
        ListeningTestTool,
        JettaTool,
        JaguarTool,
        ReightTool,
        RaptorTool,
        CustomModule,
        HomeView,
        MainContentView,
        Settings,
        Advanced,
        AdvancedSettingsView,
        ConnectedDevices,
        CreateRelease,
        DeleteRelease,
        EditRelease,
        UploadRelease,
        ListReleases,
        ReleaseDetails,
        ReleaseHistory,
        DebugTab,
        Flash,
        FlashLog,
        Input,
        Log,
        Login,
        MinimumVersionDialog,
        NotificationSection,
        Online,
        ScheduledLog
    }
}
