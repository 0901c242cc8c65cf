namespace BravoLio.Bridge.Model
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;

    using Common;
    using Common.DTO;
    using Common.Workflow;
    using static Common.Workflow.Nodes.EEPromReaderProcess;
    using static Common.Workflow.Nodes.ResetDeviceProcess;

    /// <summary>
    /// The process manager requires a lot of data to kick off a workflow, class encapsulates all of it.
    /// </summary>
    public class WorkflowFactoryMessage
    {
        /// <summary>
        /// the type of workflow to start.
        /// </summary>
        public WorkflowTypes WorkflowType { get; private set; }

        /// <summary>
        /// The device needed for the flow. 
        /// </summary>
        public CommonDevice Device { get; set; }

        /// <summary>
        /// The second device needed for the flow.
        /// </summary>
        public CommonDevice SecondDevice { get; set; }

        /// <summary>
        /// The tolerance used by the workflow.
        /// </summary>
        public WorkflowTolerance Tolerance { get; set; }

        /// <summary>
        /// The reset operation needed for reset flows.
        /// </summary>
        public ResetOperation ResetOperation { get; set; }

        /// <summary>
        /// A raw binary command.
        /// </summary>
        public byte[] GenericCommand { get; set; }
        
        /// <summary>
        /// True if the command expects a response.
        /// </summary>
        public bool GenericCommandExpectsResponse { get; set; }

        /// <summary>
        /// Indicated whether or not to load all presets in the blank device.
        /// </summary>
        public bool LoadPresets { get; set; }

        /// <summary>
        /// Used to load voice prompts.
        /// </summary>
        public VoicePromptInfo VoicePrompt { get; set; }

        /// <summary>
        /// Used to load a preset.
        /// </summary>
        public PresetInfo Preset { get; set; }

        /// <summary>
        /// If true the output will be displayed in hex.
        /// </summary>
        public bool IsOutputInHex { get; set; }

        /// <summary>
        /// The EEprom Start Address.
        /// </summary>
        public ushort EEPromStartAddress { get; set; }

        /// <summary>
        /// The length of the EEProm to be read
        /// </summary>
        public ushort EEPromLength { get; set; }

        /// <summary>
        /// The format a file should be written in.
        /// </summary>
        public OutputFormat EEPromOutputFormat { get; set; }

        /// <summary>
        /// File save location of the EEprom File
        /// </summary>
        public string EEPromFileLocation { get; set; }

        /// <summary>
        /// Sent in where and how to store/download the workflow results.
        /// </summary>
        public WorkflowStorageInfo StorageInfo { get; private set; }

        /// <summary>
        /// Luger settings to use for download if changed
        /// </summary>
        public LugerSettingInfo LugerInfo { get; set; }

        /// <summary>
        /// Jetta settings to use for download if changed
        /// </summary>
        public JettaSettingsInfo JettaInfo { get; set; }

        /// <summary>
        /// R8 settings to use for download if changed
        /// </summary>
        public REightSettingsInfo REightInfo { get; set; }

        /// <summary>
        /// Jaguar settings to use for download if changed
        /// </summary>
        public JaguarSettingInfo JaguarInfo { get; set; }

        /// <summary>
        /// Raptor settings to use for download if changed
        /// </summary>
        public RaptorSettingsInfo RaptorInfo { get; set; }

        /// <summary>
        /// Elite 800 settings to use for download if changed
        /// </summary>
        public Elite800SettingsInfo EliteInfo { get; set; }

        /// <summary>
        /// Viper X settings to use for download if changed
        /// </summary>
        public ViperXSettingsInfo ViperXInfo { get; set; }

        /// <summary>
        /// Device settings for Device Page
        /// </summary>
        public DeviceSettingsInfo DeviceInfo { get; set; }

        /// <summary>
        /// Id of the custom module in use.
        /// </summary>
        public Guid CustomModuleId { get; set; }

        /// <summary>
        /// Data for custom workflow impl
        /// </summary>
        public object CustomWorkflowData { get; set; }

        /// <summary>
        /// Player used to play audio in workflows.
        /// </summary>
        public MediaPlayer MediaPlayer { get; set; }

        /// <summary>
        /// Gets or sets the platform.
        /// </summary>
        public string platform { get; set; }

        /// <summary>
        /// Not set by any constructor, so it stays null until a caller assigns it; readers must
        /// allow for that.
        /// </summary>
        public Dictionary<string, int> AdvancedSettings { get; set; }

        /// <summary>
        /// Creates a message without devices.
        /// </summary>
        /// <param name="type">The Type of workflow to create.</param>
        /// <param name="tolerance">The model tolerance to use</param>
        public WorkflowFactoryMessage(WorkflowTypes type, WorkflowTolerance tolerance) : this(type, null, null, tolerance, false)
        { }

        /// <summary>
        /// Creates a message that will load the single device and load presets if requested.
        /// </summary>
        /// <param name="type">The type of WF to load</param>
        /// <param name="device">The primary device</param>
        /// <param name="tolerance">The model tolerance if any</param>
        /// <param name="loadPresets">true to load the presets.</param>
        public WorkflowFactoryMessage(WorkflowTypes type, CommonDevice device, WorkflowTolerance tolerance, bool loadPresets) : this(type, device, null, tolerance, loadPresets)
        { }

        /// <summary>
        /// Creates a standard message
        /// </summary>
        /// <param name="type">The type of WF to load</param>
        /// <param name="device">The primary device</param>
        /// <param name="secondDevice">The seconday device</param>
        /// <param name="tolerance">The model tolerance if any</param>
        /// <param name="loadPresets">true to load the presets.</param>
        public WorkflowFactoryMessage(WorkflowTypes type, CommonDevice device, CommonDevice secondDevice, WorkflowTolerance tolerance, bool loadPresets )
        {
            // WorkflowType is fixed at construction because its setter is private; a different
            // flow needs a new message.
            this.WorkflowType = type;
            this.Device = device;
            this.SecondDevice = secondDevice;
            this.LoadPresets = loadPresets;
            this.Tolerance = tolerance;
            // StorageInfo has a private setter and is always created here, so callers can fill its
            // fields without a null check; every other constructor chains to this one, so this
            // holds for all messages.
            this.StorageInfo = new WorkflowStorageInfo();
        }

        /// <summary>
        /// Stoarage info For uploadable things
        /// </summary>
        public class WorkflowStorageInfo
        {
            public StorageType StorageType { get; set; }
            public string LocalFileName { get; set; }
            public string DisplayName { get; set; }
            public string RemoteFileName { get; set; }
            public string OptionalArgs { get; set; }
            public int Id { get; set; }
            public object UploadObject {get;set;}
        }

        /// <summary>
        /// Key name for a workflow init entry; keep it in step with wherever it is looked up, since
        /// a string mismatch fails silently.
        /// </summary>
        public const string KEY_WF_INIT = "WF_INIT";
    }


}
