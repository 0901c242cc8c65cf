/*
 * Lists the workflow kinds. The members have no explicit values, so each takes the next integer in
 * declaration order, starting with Default at 0. Inserting or reordering members therefore changes
 * the stored or compared numbers of every member after that point.
 */
namespace Common.Workflow
{
    /// <summary>
    /// The kinds of workflow a factory builds; Default is zero.
    /// </summary>
    public enum WorkflowTypes
    {
        Default,
        AppVersion,
        AudioTestSequence,
        ButtonTest,
        Command,
        DeleteStorage,
        DeviceSettings,
        DownloadStorage,
        DriverInstall,
        EEPromRead,
        EEPromReset,
        EEPromWrite,
        Elite800Settings,
        FactoryReset,
        Flash,
        FlashPreset,
        FlashVoicePrompt,
        JaguarSettings,
        JettaSettings,
        Load,
        LoadWithAssets,
        LugerSettings,
        PairDevices,
        REightSettings,
        RaptorSettings,
        Reset,
        Restore,
        UpdateApplication,
        UploadStorage,
        ViperPConfigToUsbModeCnx,
        WaveDriverVersion,
        WavesDriverInstall,
        WavesDriverUninstall
    }
}
