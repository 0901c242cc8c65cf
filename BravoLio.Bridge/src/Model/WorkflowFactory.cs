/*
 * Builds ready-to-run Workflow objects. CreateWorkflow casts its argument to a
 * WorkflowFactoryMessage, switches on WorkflowType and hands the message to one protected builder.
 * Each builder fills a LinkedList of WorkflowNode steps in run order and wraps it with an
 * AppWorkflowContext that holds the device, any asset sources and the workflow type. Types with no
 * case fall through to a custom module looked up by CustomModuleId. A per-instance dictionary
 * keyed by device ApplicationId keeps AssetDownloader nodes, which lets the flash, restore and
 * EEPROM-reset builders skip a download whose groups are already held; ApplyManifestCache runs
 * before each cache lookup so that a newly made downloader receives the override manifest read
 * from disk. A lazily created static instance and a replaceable static security provider are
 * shared process-wide, and ClearCache empties both caches of an instance.
 */
using Common;
using Common.DTO;
using Common.Net;
using Common.Workflow;
using Common.Workflow.Nodes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using static Common.Workflow.Nodes.LargeAssetDownloader;

namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// The constructor is public, so code that calls new gets a separate instance with its own
    /// empty asset cache; only the instance from GetFactory shares its cache across all callers of
    /// that method.
    /// </summary>
    public class WorkflowFactory : IWorkflowFactory
    {
        /// <summary>
        /// Passed as the last AppWorkflowContext argument by the driver install, waves driver
        /// install and application update builders; being a const true, those three contexts always
        /// receive true.
        /// </summary>
        protected const bool APP_SIGNS_FLASH = true;

        /// <summary>
        /// Backing field for SecurityProvider. It is static, so one provider is shared by every
        /// factory instance, and CreateFlashWorkflow reads it when deciding on the external flash
        /// step.
        /// </summary>
        protected static ISecurityProvider securityProvider;

        /// <summary>
        /// Fallback provider that the SecurityProvider getter creates when nothing has been
        /// assigned.
        /// </summary>
        protected class DefaultWorkflowSecurityProvider : ISecurityProvider
        {
            public bool IsExternalFlashAvailable()
            {
                // Returning false means CreateFlashWorkflow adds no ExternalFlashUpdateProcess
                // from its external-flash branch, whatever ExternalFlashSectors holds, until a
                // different provider is assigned.
                return false;
            }
        }

        //  our singleton manager
        private static WorkflowFactory oWorkflowFactory;

        //stores a reference of all the workflows we want to cache
        //this is a performance measure to avoid downloading assets we know we already have
        private Dictionary<int, AssetDownloader> assetCache;

        //stores a manifest provided by the override file so the code doesn't have to continually load it from the disk
        private AssetManifest overrideManifestCache;

        #region Factory methods

        /// <summary>
        /// Guards only the creation check in GetFactory; the cache members of each instance lock on
        /// assetCache itself instead.
        /// </summary>
        static private readonly object oSyncLock = new object();

        //  singleton get method
        public static WorkflowFactory GetFactory()
        {
            // The null check and the assignment run under one lock, so two threads calling for the
            // first time cannot each build an instance and go on to use different caches.
            lock (oSyncLock)
            {
                // Initialize the global instance if needed
                if (oWorkflowFactory == null)
                {
                    oWorkflowFactory = new WorkflowFactory();
                }
            }

            // Returned outside the lock. Only GetFactory assigns this field, so once it is set
            // every later call returns the same instance.
            return oWorkflowFactory;
        }
        /// <summary>
        /// The getter lazily supplies DefaultWorkflowSecurityProvider without taking a lock;
        /// assigning null makes the next read create a fresh default provider.
        /// </summary>
        public static ISecurityProvider SecurityProvider
        {
            get
            {
                if (securityProvider == null)
                {
                    securityProvider = new DefaultWorkflowSecurityProvider();
                }
                return securityProvider;
            }
            set
            {
                securityProvider = value;
            }
        }

        /// <summary>
        /// Returns true for exactly nine types: the app and waves driver version checks, the audio
        /// test, the three storage operations and the three driver install or uninstall flows.
        /// Every other type, including Flash and Load, returns false.
        /// </summary>
        public static bool IsSystemWorkflow(WorkflowTypes wfType)
        {
            // if it's a system defined workflow, return true.  If not it's a device specific custom workflow, return false
            return wfType == WorkflowTypes.AppVersion || wfType == WorkflowTypes.AudioTestSequence || wfType == WorkflowTypes.DownloadStorage ||
                    wfType == WorkflowTypes.UploadStorage || wfType == WorkflowTypes.DeleteStorage || wfType == WorkflowTypes.WavesDriverInstall ||
                    wfType == WorkflowTypes.WavesDriverUninstall || wfType == WorkflowTypes.WaveDriverVersion || wfType == WorkflowTypes.DriverInstall;
        }

        /// <summary>
        /// True only for Load and LoadWithAssets. Flash, Reset and EEPROM reset also end by reading
        /// device info, but they return false here.
        /// </summary>
        public static bool IsDeviceLoadWorkflow(WorkflowTypes wfType)
        {
            // if it's a device load workflow
            return wfType == WorkflowTypes.Load || wfType == WorkflowTypes.LoadWithAssets;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Starts with an empty asset cache. overrideManifestCache stays null until
        /// ApplyManifestCache loads it.
        /// </summary>
        public WorkflowFactory()
        {
            assetCache = new Dictionary<int, AssetDownloader>();
        }

        #endregion Constructors

        /// <summary>
        /// Provides a way to provide a workflow factory with data for initialization
        /// </summary>
        /// <param name="initializationData"></param>
        /// <returns></returns>
        public Workflow CreateWorkflow(Object initializationData)
        {
            // This is a direct cast, so any object that is not a WorkflowFactoryMessage throws
            // InvalidCastException. A null argument casts to null, and the switch below then
            // throws NullReferenceException when it reads WorkflowType.
            WorkflowFactoryMessage factoryMessage = (WorkflowFactoryMessage)initializationData;

            // Stays null when the default branch finds no matching custom module, so callers must
            // handle a null result.
            Workflow retWorkflow = null;

            // Each case delegates to exactly one builder, and that builder alone decides the node
            // order and which assets are downloaded.
            switch (factoryMessage.WorkflowType)
            {
                case WorkflowTypes.WavesDriverInstall:
                    retWorkflow = CreateWaveDriverInstallWorkflow(factoryMessage); break;
                case WorkflowTypes.WavesDriverUninstall:
                    retWorkflow = CreateUninstallWaveDriverWorkflow(factoryMessage); break;
                case WorkflowTypes.Load:    // specifically skip the cached asset download and loading
                    retWorkflow = CreateLoadWorkflow(factoryMessage); break;
                case WorkflowTypes.Flash:
                    retWorkflow = CreateFlashWorkflow(factoryMessage); break;      // normal load device workflow
                case WorkflowTypes.Reset:       // only use this if we don't need to download asset files
                    retWorkflow = CreateResetWorkflow(factoryMessage); break;
                case WorkflowTypes.Command:     // use this workflow to send any arbitrary command
                    retWorkflow = CreateGenericCommandWorkflow(factoryMessage); break;
                // Unlike Flash, this path creates its own AssetDownloader directly, without the
                // cache or the override manifest.
                case WorkflowTypes.LoadWithAssets:

                    retWorkflow = CreateLoadWithAssetsWorkflow(factoryMessage); break;       // download assets if needed, otherwise load device
                case WorkflowTypes.AppVersion:                                          // workflow to get the application version
                    retWorkflow = CreateAppVersionWorkflow(factoryMessage); break;
                case WorkflowTypes.WaveDriverVersion:
                    retWorkflow = CreateWaveDriverVersionWorkflow(factoryMessage); break;
                case WorkflowTypes.FactoryReset:    // BravoLio's factory reset is the restore below
                // Restore and FactoryReset share one builder, so both produce a context typed
                // Restore.
                case WorkflowTypes.Restore:
                    retWorkflow = CreateRestoreWorkflow(factoryMessage); break;             // reset factory defaults and emulate disconnect, then initialization connect
                case WorkflowTypes.UpdateApplication:
                    retWorkflow = CreateUpdateAppWorkflow(factoryMessage); break;           // app workflow to update the application from a remote source
                case WorkflowTypes.ButtonTest:
                    retWorkflow = CreateButtonTestWorkflow(factoryMessage); break;         // test workflow, used for testing device connections
                case WorkflowTypes.FlashPreset:
                    retWorkflow = CreateFlashPresetWorkflow(factoryMessage); break;         // flash just the presets onto the device
                case WorkflowTypes.FlashVoicePrompt:
                    retWorkflow = CreateFlashVoicePromptWorkflow(factoryMessage); break;    // flash just the voice prompts onto the device
                case WorkflowTypes.EEPromReset:
                    retWorkflow = CreateResetEEPromWorkflow(factoryMessage); break;         // flash just the presets onto the device (NO restore operation)
                case WorkflowTypes.DriverInstall:
                    retWorkflow = CreateDriverInstallWorkflow(factoryMessage); break;       // silently install the USB driver
                case WorkflowTypes.DownloadStorage:                                         // get the list of files from the storage server
                    retWorkflow = CreateDownloadStorageWorkflow(factoryMessage); break;
                case WorkflowTypes.DeleteStorage:
                    retWorkflow = CreateDeleteStorageWorkflow(factoryMessage); break;       // delete a file from the storage server
                case WorkflowTypes.UploadStorage:
                    retWorkflow = CreateUploadStorageWorkflow(factoryMessage); break;       // upload a file to the storage server
                case WorkflowTypes.EEPromRead:
                    retWorkflow = CreateEEPromReadWorkflow(factoryMessage); break;          // Read the whole EEPROM
                case WorkflowTypes.EEPromWrite:
                    retWorkflow = CreateWriteEEPromWorkflow(factoryMessage); break;         // write a selection of the EEPROM
                case WorkflowTypes.AudioTestSequence:
                    retWorkflow = CreateAudioTestWorkflow(factoryMessage); break;
                case WorkflowTypes.LugerSettings:
                    retWorkflow = CreateLugerSettingsWorkflow(factoryMessage); break;
                case WorkflowTypes.PairDevices:
                    retWorkflow = CreatePairDevicesWorkflow(factoryMessage); break;
                case WorkflowTypes.JettaSettings:
                    retWorkflow = CreateJettaSettingsWorkflow(factoryMessage); break;
                case WorkflowTypes.REightSettings:
                    retWorkflow = CreateREightSettingsWorkflow(factoryMessage); break;
                case WorkflowTypes.RaptorSettings:
                    retWorkflow = CreateRaptorSettingsWorkflow(factoryMessage); break;
                case WorkflowTypes.JaguarSettings:
                    retWorkflow = CreateJaguarSettingsWorkflow(factoryMessage); break;
                case WorkflowTypes.Elite800Settings:
                    retWorkflow = CreateElite800SettingsWorkflow(factoryMessage); break;
                case WorkflowTypes.DeviceSettings:
                    retWorkflow = CreateDeviceSettingsWorkflow(factoryMessage); break;
                // Sends only the USB-mode configuration command. CreateFlashWorkflow and
                // CreateResetEEPromWorkflow append the same command for one specific device id.
                case WorkflowTypes.ViperPConfigToUsbModeCnx:
                        retWorkflow = CreateConfigToUsbModeCnxWorkflow(factoryMessage); break;
                // else, custom device workflow
                default:
                    // Picks the first module definition whose Id equals CustomModuleId. If none
                    // match, mod is null and retWorkflow stays null.
                    ICustomModule mod = CustomModuleFactory.ModuleDefinitions.Where(md => md.Id == factoryMessage.CustomModuleId).FirstOrDefault();
                    if (mod != null)
                    {
                        // The module builds the workflow. When its context is an
                        // AppWorkflowContext, the factory copies the module id and custom data
                        // onto it; a context of any other type is left as the module made it.
                        retWorkflow = mod.CreateCustomWorkflow(factoryMessage);
                        AppWorkflowContext wfContext = retWorkflow.Context as AppWorkflowContext;
                        if (wfContext != null)
                        {
                            wfContext.CustomModuleId = factoryMessage.CustomModuleId;
                            wfContext.CustomWorkflowData = factoryMessage.CustomWorkflowData;
                        }
                    }
                    break;
            }

            return retWorkflow;
        }

        /// <summary>
        /// Clears the internal cache of asset file downloads and resets the desired firmware manifest
        /// </summary>
        public void ClearCache()
        {
            // Locks the same dictionary that CreateCacheAssetDownloader locks, so a clear cannot
            // interleave with a cache lookup, replacement or insert.
            lock (assetCache)
            {
                assetCache.Clear();
                // Clearing the manifest makes the next ApplyManifestCache read the override file
                // from disk again.
                overrideManifestCache = null;
            }
        }

        protected Workflow CreateAudioTestWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodeList = new LinkedList<WorkflowNode>();
            // The record step and the playback-of-recording step share this name, so the second
            // one uses the file the first one made. For example, ApplicationId 42 gives "42_"
            // followed by the current UTC time as a Windows file time (100-nanosecond ticks since
            // 1601), so runs at different times get different names.
            String fileName = factoryMessage.Device.PropertyContainer.ApplicationId.ToString() + "_" + DateTime.UtcNow.ToFileTimeUtc().ToString();
            // This overload takes no file name. The overloads below take the file name plus a
            // bool, which their titles pair with recording (true) and with playing the recording
            // back (false).
            ListeningTestStepNode playback = new ListeningTestStepNode(factoryMessage.Device, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogPlayingSound };
            ListeningTestStepNode record = new ListeningTestStepNode(factoryMessage.Device, fileName, true, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogRecordingSound };
            ListeningTestStepNode playbackRecording = new ListeningTestStepNode(factoryMessage.Device, fileName, false, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogPlayingRecording };

            //  add start and end process commands for COT devices
            if (factoryMessage.Device.PropertyContainer.UsbType == USBType.COT)
            {
                // On COT USB devices the record step is wrapped by two loopback commands, start
                // built with true and end built with false. Both packets use the device's command
                // destination and source.
                byte[] startPacket = DiagHelper.DiagexAudioLoopback(true, factoryMessage.Device.PropertyContainer.CommandDestination, factoryMessage.Device.PropertyContainer.CommandSource);
                GenericCommandProcess startProcess = new GenericCommandProcess(factoryMessage.Device, factoryMessage.Tolerance, startPacket, factoryMessage.GenericCommandExpectsResponse)
                { Title = LocalizableStrings.Titles.DialogSendingCommand };

                byte[] endPacket = DiagHelper.DiagexAudioLoopback(false, factoryMessage.Device.PropertyContainer.CommandDestination, factoryMessage.Device.PropertyContainer.CommandSource);
                GenericCommandProcess endProcess = new GenericCommandProcess(factoryMessage.Device, factoryMessage.Tolerance, endPacket, factoryMessage.GenericCommandExpectsResponse)
                { Title = LocalizableStrings.Titles.DialogSendingCommand };
                // COT order is playback, start loopback, record, end loopback. The
                // playback-of-recording node created above is not added in this branch.
                nodeList.AddLast(playback);
                nodeList.AddLast(startProcess);
                nodeList.AddLast(record);
                nodeList.AddLast(endProcess);
            }
            else
            {
                // All other devices run playback, record, then play back the recording, with no
                // loopback commands.
                nodeList.AddLast(playback);
                nodeList.AddLast(record);
                nodeList.AddLast(playbackRecording);
            }
            // The context has no asset source because nothing is downloaded.
            return new Workflow(nodeList, new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.AudioTestSequence)) { Title = LocalizableStrings.Titles.WorkflowListeningTest };
        }

        /// <summary>
        /// Builds a one-node workflow whose process reads setting, parameter and isSingleSetting
        /// from LugerInfo.
        /// </summary>
        protected Workflow CreateLugerSettingsWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            LugerSettingsProcess lugerProcess = new LugerSettingsProcess(factoryMessage.Device, factoryMessage.Tolerance, factoryMessage.LugerInfo.setting, factoryMessage.LugerInfo.parameter, factoryMessage.LugerInfo.isSingleSetting)
            { Title = LocalizableStrings.Titles.WorkflowLugerSettings };

            // AddFirst on an empty list gives the same one-node list as AddLast.
            nodes.AddFirst(lugerProcess);

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.LugerSettings));
        }


        /// <summary>
        /// Same one-node shape as the Luger builder, with the isReadAll and isPareToConsole flags
        /// taken from JettaInfo.
        /// </summary>
        protected Workflow CreateJettaSettingsWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            JettaSettingsProcess jettaProcess = new JettaSettingsProcess(factoryMessage.Device, factoryMessage.Tolerance, factoryMessage.JettaInfo.setting, factoryMessage.JettaInfo.parameter, factoryMessage.JettaInfo.isReadAll, factoryMessage.JettaInfo.isPareToConsole)
            { Title = LocalizableStrings.Titles.WorkflowJettaSettings };

            nodes.AddLast(jettaProcess);

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.JettaSettings));
        }

        /// <summary>
        /// Mirrors the Jetta builder, using REightInfo and the REight process, title and workflow
        /// type.
        /// </summary>
        protected Workflow CreateREightSettingsWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            REightSettingsProcess REightProcess = new REightSettingsProcess(factoryMessage.Device, factoryMessage.Tolerance, factoryMessage.REightInfo.setting, factoryMessage.REightInfo.parameter, factoryMessage.REightInfo.isReadAll, factoryMessage.REightInfo.isPareToConsole)
            { Title = LocalizableStrings.Titles.WorkflowREightSettings };

            nodes.AddLast(REightProcess);

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.REightSettings));
        }

        /// <summary>
        /// One node; RaptorInfo additionally supplies checkUpdate and isSingleSetting to the
        /// process.
        /// </summary>
        protected Workflow CreateRaptorSettingsWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            RaptorSettingsProcess raptorProcess = new RaptorSettingsProcess(factoryMessage.Device, factoryMessage.Tolerance, factoryMessage.RaptorInfo.setting, factoryMessage.RaptorInfo.parameter, factoryMessage.RaptorInfo.isReadAll, factoryMessage.RaptorInfo.checkUpdate, factoryMessage.RaptorInfo.isSingleSetting)
            { Title = LocalizableStrings.Titles.WorkflowRaptorSettings };

            nodes.AddLast(raptorProcess);

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.RaptorSettings));
        }

        /// <summary>
        /// One node that takes only setting and parameter from JaguarInfo; no read-all flag is
        /// passed.
        /// </summary>
        protected Workflow CreateJaguarSettingsWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            JaguarSettingsProcess jaguarProcess = new JaguarSettingsProcess(factoryMessage.Device, factoryMessage.Tolerance, factoryMessage.JaguarInfo.setting, factoryMessage.JaguarInfo.parameter)
            { Title = LocalizableStrings.Titles.WorkflowJaguarSettings };

            nodes.AddLast(jaguarProcess);

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.JaguarSettings));
        }

        protected Workflow CreateElite800SettingsWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            // The title starts empty and is picked from the device ApplicationId: 8482 or 8485
            // selects the Elite800 title, and 8514 or 8517 selects the Elite800X title. Any other
            // id, such as 9000, leaves the process title as the empty string.
            string title = string.Empty;
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();
            if (factoryMessage.Device.PropertyContainer.ApplicationId == 8482 || factoryMessage.Device.PropertyContainer.ApplicationId == 8485)
                title = LocalizableStrings.Titles.WorkflowElite800Settings;
            if (factoryMessage.Device.PropertyContainer.ApplicationId == 8514 || factoryMessage.Device.PropertyContainer.ApplicationId == 8517)
                title = LocalizableStrings.Titles.WorkflowElite800XSettings;

            // The process takes setting and parameter from EliteInfo. The context type is
            // Elite800Settings for both title variants.
            Elite800SettingsProcess eliteProcess = new Elite800SettingsProcess(factoryMessage.Device, factoryMessage.Tolerance, factoryMessage.EliteInfo.setting, factoryMessage.EliteInfo.parameter)
            { Title = title };

            nodes.AddLast(eliteProcess);

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.Elite800Settings));
        }

        /// <summary>
        /// Writes an EEPROM image from a local file: load the file, write it, reset the device,
        /// then read device info again.
        /// </summary>
        protected Workflow CreateWriteEEPromWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            // Reads the file at EEPromFileLocation. The same node is passed to the context below
            // as its source, in the place where other builders pass an asset downloader.
            EEPromFileLoader fileLoadNode = new EEPromFileLoader(factoryMessage.EEPromFileLocation)
            { Title = LocalizableStrings.Titles.DialogReadingFile };

            nodes.AddLast(fileLoadNode);

            // No data is passed directly (null). The write starts at EEPromStartAddress with
            // int.MinValue as the last argument, where CreateResetEEPromWorkflow passes a preset
            // region value instead.
            nodes.AddLast(new EepromUpdateProcess(factoryMessage.Device, null, factoryMessage.EEPromStartAddress, factoryMessage.Tolerance, int.MinValue)
            { Title = LocalizableStrings.Titles.DialogInstallingPresets });

            // The reset comes after the write and before the device info read, the same order the
            // preset and voice-prompt flash builders use.
            nodes.AddLast(new ResetDeviceProcess(factoryMessage.Device)
            { Title = LocalizableStrings.Titles.DialogResettingDevice });

            // The checksum flag follows the device's RunsChecksumAfterFlash, whereas the Load and
            // LoadWithAssets builders always pass true.
            nodes.AddLast(new DeviceInfoProcess(factoryMessage.Device, factoryMessage.Device.PropertyContainer.RunsChecksumAfterFlash, factoryMessage.LoadPresets, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogLoadingDevice });

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, WorkflowTypes.EEPromWrite, fileLoadNode)) { Title = LocalizableStrings.Titles.WorkflowWriteEEProm };
        }

        /// <summary>
        /// Read-only workflow: one reader node, no reset and no asset source.
        /// </summary>
        protected Workflow CreateEEPromReadWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();
            AppWorkflowContext context = new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.EEPromRead);

            // EEPromLength is cast to int for the process; the start address, hex flag, output
            // format and Preset are passed through unchanged.
            nodes.AddLast(new EEPromReaderProcess(factoryMessage.Device, factoryMessage.Tolerance, factoryMessage.EEPromStartAddress, (int)factoryMessage.EEPromLength, factoryMessage.IsOutputInHex, factoryMessage.EEPromOutputFormat, factoryMessage.Preset)
            { Title = LocalizableStrings.Titles.DialogReadingEEProm });

            return new Workflow(nodes, context) { Title = LocalizableStrings.Titles.WorkflowReadEEProm };
        }

        /// <summary>
        /// Uploads, then refreshes. The create operation sends the local file, and the downloader
        /// that follows fetches the listing for the same storage type after the upload step has
        /// finished.
        /// </summary>
        protected Workflow CreateUploadStorageWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            String downloadTitle = LocalizableStrings.Titles.DialogDownloadingFiles;
            String uploadTitle = LocalizableStrings.Titles.DialogUploadingFile;

            // Data storage swaps both titles for the load and save wording; the operations
            // themselves are unchanged.
            if (factoryMessage.StorageInfo.StorageType == StorageType.Data)
            {
                downloadTitle = LocalizableStrings.Titles.DialogLoadingData;
                uploadTitle = LocalizableStrings.Titles.DialogSavingData;
            }

            // Create takes LocalFileName, OptionalArgs and UploadObject, with the id argument
            // fixed at 0, while the delete builder passes StorageInfo.Id in that position.
            nodes.AddLast(new StorageModifier(factoryMessage.StorageInfo.StorageType, factoryMessage.Tolerance, DUDOperation.Create, factoryMessage.StorageInfo.LocalFileName,
                factoryMessage.StorageInfo.OptionalArgs, 0, factoryMessage.StorageInfo.UploadObject) { Title = uploadTitle });

            nodes.AddLast(new StorageDownloader(factoryMessage.StorageInfo.StorageType, factoryMessage.Tolerance)
            { Title = downloadTitle });

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.UploadStorage)) { Title = LocalizableStrings.Titles.WorkflowUploadStorage };
        }

        /// <summary>
        /// Deletes by RemoteFileName and StorageInfo.Id, then downloads the listing for that
        /// storage type again, the same refresh step the upload builder uses.
        /// </summary>
        protected Workflow CreateDeleteStorageWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            nodes.AddLast(new StorageModifier(factoryMessage.StorageInfo.StorageType, factoryMessage.Tolerance, DUDOperation.Delete, factoryMessage.StorageInfo.RemoteFileName, null, factoryMessage.StorageInfo.Id, null)
            { Title = LocalizableStrings.Titles.DialogDeletingFile });

            String downloadTitle = LocalizableStrings.Titles.DialogDownloadingFiles;

            // Only the refresh title depends on the storage type; the delete title is fixed.
            if (factoryMessage.StorageInfo.StorageType == StorageType.Data)
                downloadTitle = LocalizableStrings.Titles.DialogLoadingData;

            nodes.AddLast(new StorageDownloader(factoryMessage.StorageInfo.StorageType, factoryMessage.Tolerance)
            { Title = downloadTitle });

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.DeleteStorage)) { Title = LocalizableStrings.Titles.WorkflowDeleteStorage };
        }

        /// <summary>
        /// Single download step. The title is picked by storage type: AppVersions first, then Data,
        /// otherwise the generic downloading title.
        /// </summary>
        protected Workflow CreateDownloadStorageWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            String title = LocalizableStrings.Titles.DialogDownloadingFiles;

            if (factoryMessage.StorageInfo.StorageType == StorageType.AppVersions)
                title = LocalizableStrings.Titles.DialogLoadingAppVersions;
            else if (factoryMessage.StorageInfo.StorageType == StorageType.Data)
                title = LocalizableStrings.Titles.DialogLoadingData;

            // This overload also passes RemoteFileName and the message's platform, which the
            // refresh steps of the upload and delete builders do not pass.
            nodes.AddLast(new StorageDownloader(factoryMessage.StorageInfo.StorageType, factoryMessage.Tolerance, factoryMessage.StorageInfo.RemoteFileName, factoryMessage.platform)
            { Title = title });

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.DownloadStorage)) { Title = LocalizableStrings.Titles.WorkflowStorageList };
        }

        /// <summary>
        /// Downloads the driver asset group, then the large device-driver package, then runs the
        /// installer silently.
        /// </summary>
        protected Workflow CreateDriverInstallWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            // Both downloaders are added as nodes and both are passed to the context, together
            // with the APP_SIGNS_FLASH flag.
            AssetDownloader assetDownloader = new AssetDownloader(factoryMessage.Device, (short)AggregateDownloadID.Driver, factoryMessage.Tolerance, factoryMessage.Preset)
            { Title = LocalizableStrings.Titles.DialogDownloadingFiles };
            LargeAssetDownloader driverDownloader = new LargeAssetDownloader(factoryMessage.Device, LargeAssetType.DeviceDriver, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogDownloadingDriver };

            nodes.AddLast(assetDownloader);
            nodes.AddLast(driverDownloader);
            // The installer gets null as its first argument; the context built below holds the
            // large-asset downloader that fetched the driver.
            nodes.AddLast(new ExecuteInstallerProcess(null, ExecuteInstallerProcess.InstallerExecOption.Silent, ExecuteInstallerProcess.InstallerType.Driver)
            { Title = LocalizableStrings.Titles.DialogInstallingDriver });

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, assetDownloader, driverDownloader, null, WorkflowTypes.DriverInstall, APP_SIGNS_FLASH)) { Title = LocalizableStrings.Titles.WorkflowDriverInstall };
        }

        /// <summary>
        /// Builds a driver-group AssetDownloader, but unlike CreateDriverInstallWorkflow it adds
        /// only the WavesDriver64 large download and the install step as nodes. The asset
        /// downloader reaches only the context.
        /// </summary>
        protected Workflow CreateWaveDriverInstallWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            AssetDownloader assetDownloader = new AssetDownloader(factoryMessage.Device, (short)AggregateDownloadID.Driver, factoryMessage.Tolerance, factoryMessage.Preset)
            { Title = LocalizableStrings.Titles.DialogDownloadingFiles };

            LargeAssetDownloader driverDownloader = new LargeAssetDownloader(factoryMessage.Device, LargeAssetType.WavesDriver64, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogDownloadingDriver };


            nodes.AddLast(driverDownloader);
            nodes.AddLast(new ExecuteWaveDriverInstallProcess(null, ExecuteWaveDriverInstallProcess.ExecuteType.Install)
            { Title = LocalizableStrings.Titles.DialogInstallingWavesDriver });

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, assetDownloader, driverDownloader, null, WorkflowTypes.WavesDriverInstall, APP_SIGNS_FLASH))
            { Title = LocalizableStrings.Titles.DialogInstallingWavesDriver };
        }

        /// <summary>
        /// Uninstall needs no download, so its single node runs with a context that has no asset
        /// source.
        /// </summary>
        protected Workflow CreateUninstallWaveDriverWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();
            nodes.AddLast(new ExecuteWaveDriverInstallProcess(null, ExecuteWaveDriverInstallProcess.ExecuteType.Uninstall)
            { Title = LocalizableStrings.Titles.DialogUninstallingWavesDriver });

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.WavesDriverUninstall)) { Title = LocalizableStrings.Titles.DialogUninstallingWavesDriver };
        }

        /// <summary>
        /// Flashes only presets: download the preset asset for factoryMessage.Preset, write the
        /// EEPROM from EEPromStartAddress, reset, then read device info again.
        /// </summary>
        protected Workflow CreateFlashPresetWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            // Created directly rather than through CreateCacheAssetDownloader, so it has no
            // override manifest and each call adds a fresh download node.
            AssetDownloader assetDownloader = new AssetDownloader(factoryMessage.Device, (short)AssetDownloader.ProductAssetMask.Preset, factoryMessage.Tolerance, factoryMessage.Preset)
            { Title = LocalizableStrings.Titles.DialogDownloadingFiles };
            nodes.AddLast(assetDownloader);

            nodes.AddLast(new EepromUpdateProcess(factoryMessage.Device, null, factoryMessage.EEPromStartAddress, factoryMessage.Tolerance, int.MinValue)
            { Title = LocalizableStrings.Titles.DialogInstallingPresets });

            nodes.AddLast(new ResetDeviceProcess(factoryMessage.Device)
            { Title = LocalizableStrings.Titles.DialogResettingDevice });

            nodes.AddLast(new DeviceInfoProcess(factoryMessage.Device, factoryMessage.Device.PropertyContainer.RunsChecksumAfterFlash, factoryMessage.LoadPresets, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogLoadingDevice });

            // The EEPROM update above was given null data, and the downloader is set as the
            // context's asset source.
            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, assetDownloader, WorkflowTypes.FlashPreset)) { Title = LocalizableStrings.Titles.WorkflowFlashPreset };
        }

        /// <summary>
        /// Same shape as the preset flash, but it uses the voice mask, factoryMessage.VoicePrompt
        /// and a voice-prompt update into the PrimaryVoice profile.
        /// </summary>
        protected Workflow CreateFlashVoicePromptWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            AssetDownloader assetDownloader = new AssetDownloader(factoryMessage.Device, (short)AggregateDownloadID.VoiceMask, factoryMessage.Tolerance, factoryMessage.VoicePrompt)
            { Title = LocalizableStrings.Titles.DialogDownloadingFiles };
            nodes.AddLast(assetDownloader);

            nodes.AddLast(new VoicePromptUpdateProcess(factoryMessage.Device, null, factoryMessage.Tolerance, (byte)DUARegion.Profile.PrimaryVoice)
            { Title = LocalizableStrings.Titles.DialogInstallingVoicePrompts });

            nodes.AddLast(new ResetDeviceProcess(factoryMessage.Device)
            { Title = LocalizableStrings.Titles.DialogResettingDevice });

            nodes.AddLast(new DeviceInfoProcess(factoryMessage.Device, factoryMessage.Device.PropertyContainer.RunsChecksumAfterFlash, factoryMessage.LoadPresets, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogLoadingDevice });

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, assetDownloader, WorkflowTypes.FlashVoicePrompt)) { Title = LocalizableStrings.Titles.WorkflowFlashVoicePrompt };
        }

        /// <summary>
        /// Downloads the application installer as a large asset and runs it silently. The context
        /// gets a null asset downloader and the installer downloader in the large-asset position.
        /// </summary>
        protected Workflow CreateUpdateAppWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            LargeAssetDownloader installerDownloader = new LargeAssetDownloader(factoryMessage.Device, LargeAssetType.ApplicationInstaller, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogDownloadingInstaller };
            nodes.AddLast(installerDownloader);
            nodes.AddLast(new ExecuteInstallerProcess(null, ExecuteInstallerProcess.InstallerExecOption.Silent, ExecuteInstallerProcess.InstallerType.Application)
            { Title = LocalizableStrings.Titles.DialogPreparingInstaller });
            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, null, installerDownloader, null, WorkflowTypes.UpdateApplication, APP_SIGNS_FLASH))
            { Title = LocalizableStrings.Titles.WorkflowAppInstall };
        }

        protected Workflow CreateAppVersionWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();
            WorkflowContext context = new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.AppVersion);
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            nodes.AddLast(new AppInitProcess(new VersionInfo() { MajorVersion = ver.Major, MinorVersion = ver.Minor, ReleaseVersion = ver.Build })
            { Title = LocalizableStrings.Titles.DialogCheckingVersion });
            return new Workflow(nodes, context) { Title = LocalizableStrings.Titles.WorkflowAppVersion };
        }

        /// <summary>
        /// One node with no device or tolerance arguments; the device appears only in the context.
        /// </summary>
        protected Workflow CreateWaveDriverVersionWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();
            WorkflowContext context = new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.WaveDriverVersion);
            nodes.AddLast(new WaveDriverVersionProcess() { Title = LocalizableStrings.Titles.DialogCheckingDriverVersion });
            return new Workflow(nodes, context) { Title = LocalizableStrings.Titles.WorkflowDriverVersion };
        }

        protected Workflow CreateButtonTestWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();
            // ShowProgress is switched off on this context; the rest of the workflow is built the
            // usual way.
            WorkflowContext context = new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.ButtonTest) { ShowProgress = false };

            nodes.AddLast(new ButtonTestProcess(factoryMessage.Device, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogButtonTest });

            //  turn device off at end of button test (API 2.5+ only)
            if (factoryMessage.Device.PropertyContainer.Api >= 2.5)
            {
                // The power-down packet uses true, 0 and 100 as its trailing arguments, the same
                // values the EEPROM reset builder uses. An Api of 2.4 skips this node and 2.5 adds
                // it.
                nodes.AddLast(new GenericCommandProcess(factoryMessage.Device, factoryMessage.Tolerance,
                        DiagHelper.DiagexPowerDownCommand(factoryMessage.Device.PropertyContainer.CommandDestination, factoryMessage.Device.PropertyContainer.CommandSource), true, 0, 100)
                { Title = LocalizableStrings.Titles.DialogPoweringOff });
            }
            return new Workflow(nodes, context) { Title = LocalizableStrings.Titles.WorkflowButtonTest };
        }

        /// <summary>
        /// Sends the raw GenericCommand bytes from the message as a single step, passing
        /// GenericCommandExpectsResponse through to the process.
        /// </summary>
        protected Workflow CreateGenericCommandWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();
            WorkflowContext context = new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.Command);
            nodes.AddLast(new GenericCommandProcess(factoryMessage.Device, factoryMessage.Tolerance, factoryMessage.GenericCommand,
                    factoryMessage.GenericCommandExpectsResponse)
            { Title = LocalizableStrings.Titles.DialogSendingCommand });
            return new Workflow(nodes, context) { Title = LocalizableStrings.Titles.WorkflowCommand };
        }

        /// <summary>
        /// Resets with the requested ResetOperation and tolerance, then reads device info again; no
        /// assets are involved.
        /// </summary>
        protected Workflow CreateResetWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();
            WorkflowContext context = new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.Reset);

            nodes.AddLast(new ResetDeviceProcess(factoryMessage.Device, factoryMessage.Tolerance, factoryMessage.ResetOperation)
            { Title = LocalizableStrings.Titles.DialogResettingDevice });

            nodes.AddLast(new DeviceInfoProcess(factoryMessage.Device, factoryMessage.Device.PropertyContainer.RunsChecksumAfterFlash, factoryMessage.LoadPresets, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogLoadingDevice });

            return new Workflow(nodes, context) { Title = LocalizableStrings.Titles.WorkflowReset };
        }

        /// <summary>
        /// Only reads device info. The checksum flag is always true here rather than the device's
        /// RunsChecksumAfterFlash.
        /// </summary>
        protected Workflow CreateLoadWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();
            WorkflowContext context = new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.Load);

            // load info about the device.
            nodes.AddLast(new DeviceInfoProcess(factoryMessage.Device, true, factoryMessage.LoadPresets, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogLoadingDevice });

            return new Workflow(nodes, context) { Title = LocalizableStrings.Titles.WorkflowLoad };
        }

        /// <summary>
        /// Downloads groups picked from the device's public assets, then reads device info. The
        /// downloader is created directly, bypassing the cache and the override manifest.
        /// </summary>
        protected Workflow CreateLoadWithAssetsWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            // The base mask of 48 is always requested; the loop below may OR in 256 and 128.
            short aggregateMask = 48;


            bool presetDownloaded = false;
            bool driverDownloaded = false;

            // Scans PublicAssets and stops once both flags are set. The first DriverInstallerCab
            // group adds 256, and the first group whose PresetType is neither Default nor Master
            // adds 128. A driver cab group seen after the driver flag is set can still count as
            // the preset group through the else branch. With no groups the mask stays 48; a driver
            // group plus a custom preset group gives 48|256|128 = 432.
            foreach (CommonDeviceAssetGroup assetGroup in factoryMessage.Device.PropertyContainer.PublicAssets)
            {
                if (assetGroup.AssetType == DeviceAssetType.DriverInstallerCab && !driverDownloaded)
                {
                    driverDownloaded = true;
                    aggregateMask |= 256;
                }
                else if (!presetDownloaded && assetGroup.PresetType != PresetAssetType.Default && assetGroup.PresetType != PresetAssetType.Master)
                {
                    presetDownloaded = true;
                    aggregateMask |= 128;
                }

                if (presetDownloaded && driverDownloaded)
                    break;
            }

            // This constructor takes no preset argument, unlike the ones the preset and
            // voice-prompt builders use.
            AssetDownloader assetDownloader = new AssetDownloader(factoryMessage.Device, aggregateMask, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogDownloadingFiles };
            nodes.AddLast(assetDownloader);

            // now try loading device
            nodes.AddLast(new DeviceInfoProcess(factoryMessage.Device, true, factoryMessage.LoadPresets, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogLoadingDevice });

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, assetDownloader, WorkflowTypes.LoadWithAssets)) { Title = LocalizableStrings.Titles.WorkflowLoad };
        }

        /// <summary>
        /// Builds the full firmware flash. Each device capability adds a bit to the download mask
        /// and, where it has its own step, creates that update process. The nodes are then arranged
        /// by MCU type after the cached-or-new asset download.
        /// </summary>
        protected Workflow CreateFlashWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();
            // Created with no asset source; the downloader is attached with AddAssetSource near
            // the end, after the cache lookup has decided which downloader to use.
            WorkflowContext context = new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.Flash);

            VoicePromptUpdateProcess voicePromptProcess = null;
            AssetDownloader assetDownloader = null;
            ExternalFlashUpdateProcess externalUpdateProcess = null;
            EepromUpdateProcess eepromVoicePromptProcess = null;
            BTFirmwareUpdateProcess btFirmwareProcess = null;
            CNXFirmwareUpdateProcess cnxFirmwareProcess = null;

            //set up a mask to download certain files
            short aggregateMask = (short)AggregateDownloadID.FirmwareMask;

            // EEPROM devices add the EEPROM group and a write that starts at address 0, with
            // int.MinValue as the last argument.
            if (factoryMessage.Device.PropertyContainer.HasEEProm)
            {
                aggregateMask |= (short)AggregateDownloadID.EEPromMask;
                eepromVoicePromptProcess = new EepromUpdateProcess(factoryMessage.Device, null, 0, factoryMessage.Tolerance, int.MinValue)
                { Title = LocalizableStrings.Titles.DialogInstallingPresets };
            }
            if (factoryMessage.Device.PropertyContainer.HasVoicePrompts)
            {
                voicePromptProcess = new VoicePromptUpdateProcess(factoryMessage.Device, null, factoryMessage.Tolerance, (byte)DUARegion.Profile.PrimaryVoice)
                { Title = LocalizableStrings.Titles.DialogInstallingVoicePrompts };
                aggregateMask |= (short)AggregateDownloadID.VoiceMask;
            }
            // External flash needs a non-empty ExternalFlashSectors and a security provider that
            // reports it available, so with the default provider this branch is skipped. It uses
            // the CNX mask bit, which HasI2CCnxUpdate may also set; OR-ing the same bit twice
            // changes nothing.
            if (factoryMessage.Device.PropertyContainer.ExternalFlashSectors != null && factoryMessage.Device.PropertyContainer.ExternalFlashSectors.Count() > 0
                && SecurityProvider.IsExternalFlashAvailable())
            {
                externalUpdateProcess = new ExternalFlashUpdateProcess(factoryMessage.Device, null, true, factoryMessage.Tolerance)
                { Title = LocalizableStrings.Titles.DialogUpdatingExternalFlash };
                aggregateMask |= (short)AggregateDownloadID.CNXMask;       // using this for cnx external flash
            }
            // Bluetooth flash and Bluetooth EEPROM updates each add their own mask bit. A single
            // BTFirmwareUpdateProcess, built when either flag is set, carries a second title for
            // the EEPROM part.
            if (factoryMessage.Device.PropertyContainer.HasBluetoothFlashUpdate)
            {
                aggregateMask |= (short)AggregateDownloadID.BTFlashMask;
            }
            if (factoryMessage.Device.PropertyContainer.HasBluetoothEepromUpdate)
            {
                aggregateMask |= (short)AggregateDownloadID.BTEepromMask;
            }
            if (factoryMessage.Device.PropertyContainer.HasBluetoothFlashUpdate || factoryMessage.Device.PropertyContainer.HasBluetoothEepromUpdate)
            {
                btFirmwareProcess = new BTFirmwareUpdateProcess(factoryMessage.Device, factoryMessage.Tolerance)
                {
                    Title = LocalizableStrings.Titles.DialogInstallingBluetoothFirmware,
                    SecondTitle = LocalizableStrings.Titles.DialogInstallingBluetoothEeprom
                };
            }
            // An I2C CNX update requests the CNX group and adds its own process.
            if (factoryMessage.Device.PropertyContainer.HasI2CCnxUpdate)
            {
                aggregateMask |= (short)AggregateDownloadID.CNXMask;
                cnxFirmwareProcess = new CNXFirmwareUpdateProcess(factoryMessage.Device, factoryMessage.Tolerance)
                { Title = LocalizableStrings.Titles.DialogUpdatingExternalFlash };
            }

            //before we create a new asset downloader, check to see if it is cached.  Otherwise create a new download node
            ApplyManifestCache();   //first check for a override manifest cache that we need to apply to the asset downloader
            // The override manifest is loaded first so that a downloader created inside
            // CreateCacheAssetDownloader receives it. A true result means the cached downloader
            // for this ApplicationId already holds every checked group, so no download node is
            // added.
            bool isCacheGood = CreateCacheAssetDownloader(factoryMessage, aggregateMask, out assetDownloader);
            if (!isCacheGood)
            {
                // On a miss, the new downloader, which is now also in the cache, is placed ahead
                // of all update steps.
                nodes.AddLast(assetDownloader);
            }

            // add any asset updates
            if (factoryMessage.Device.PropertyContainer.McuType != McuType.BU3)
            {
                // BU3 devices get no update steps and go straight to reading device info. STM
                // devices get only the firmware step, with no resets and none of the optional
                // EEPROM, voice, external, Bluetooth or CNX steps, even though their mask bits may
                // be set.
                if (factoryMessage.Device.PropertyContainer.McuType == McuType.STM)
                {
                    nodes.AddLast(new FirmwareUpdateProcess(factoryMessage.Device, factoryMessage.Tolerance, null) { Title = LocalizableStrings.Titles.DialogInstallingFirmware });
                }
                else
                {
                    // Other MCUs bracket the firmware write with two resets, PrepareForFlash
                    // before it and FinalizeFlash after it, both using WorkflowTolerance.None
                    // instead of the message's tolerance.
                    nodes.AddLast(new ResetDeviceProcess(factoryMessage.Device, WorkflowTolerance.None, ResetDeviceProcess.ResetOperation.PrepareForFlash) { Title = LocalizableStrings.Titles.DialogResettingDevice });
                    nodes.AddLast(new FirmwareUpdateProcess(factoryMessage.Device, factoryMessage.Tolerance, null) { Title = LocalizableStrings.Titles.DialogInstallingFirmware });
                    nodes.AddLast(new ResetDeviceProcess(factoryMessage.Device, WorkflowTolerance.None, ResetDeviceProcess.ResetOperation.FinalizeFlash) { Title = LocalizableStrings.Titles.DialogResettingDevice });
                    // Optional steps run in a fixed order: EEPROM, voice prompts, external flash,
                    // Bluetooth, then CNX. Any step not created above is skipped.
                    if (eepromVoicePromptProcess != null) nodes.AddLast(eepromVoicePromptProcess);
                    if (voicePromptProcess != null) nodes.AddLast(voicePromptProcess);
                    if (externalUpdateProcess != null) nodes.AddLast(externalUpdateProcess);
                    if (btFirmwareProcess != null) nodes.AddLast(btFirmwareProcess);
                    if (cnxFirmwareProcess != null) nodes.AddLast(cnxFirmwareProcess);
                    // A closing reset is added only when an EEPROM, voice or external flash step
                    // was created; Bluetooth or CNX alone do not add one. For example, a device
                    // with only HasBluetoothFlashUpdate gets reset, firmware, reset, Bluetooth
                    // update, then device info.
                    if (eepromVoicePromptProcess != null || voicePromptProcess != null || externalUpdateProcess != null)
                        nodes.AddLast(new ResetDeviceProcess(factoryMessage.Device) { Title = LocalizableStrings.Titles.DialogResettingDevice });
                }
            }
            // now try loading device
            nodes.AddLast(new DeviceInfoProcess(factoryMessage.Device, factoryMessage.Device.PropertyContainer.RunsChecksumAfterFlash, factoryMessage.LoadPresets, factoryMessage.Tolerance) { Title = LocalizableStrings.Titles.DialogLoadingDevice });
            // ApplicationId 8567 also gets the USB-mode configuration command, placed after the
            // device info read.
            if (factoryMessage.Device.PropertyContainer.ApplicationId == 8567)
            {
                nodes.AddLast(new GenericCommandProcess(factoryMessage.Device, factoryMessage.Tolerance,
                        DiagHelper.DiagexViperPConfigToUsbModeCnx(factoryMessage.Device.PropertyContainer.CommandDestination, factoryMessage.Device.PropertyContainer.CommandSource))
                { Title = LocalizableStrings.Titles.DialogUsbModeConfiguring });
            }

            // cache asset downloader in context
            context.AddAssetSource(assetDownloader);

            // The downloader is registered with the context whether it came from the cache or was
            // just created, so a cache hit still leaves the context with a downloader even though
            // no download node runs.
            return new Workflow(nodes, context) { Title = LocalizableStrings.Titles.WorkflowFlash };
        }

        /// <summary>
        /// One command node that builds the ViperP USB-mode packet from the device's command
        /// destination and source.
        /// </summary>
        protected Workflow CreateConfigToUsbModeCnxWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();
            nodes.AddLast(new GenericCommandProcess(factoryMessage.Device, factoryMessage.Tolerance,
                    DiagHelper.DiagexViperPConfigToUsbModeCnx(factoryMessage.Device.PropertyContainer.CommandDestination, factoryMessage.Device.PropertyContainer.CommandSource))
            { Title = LocalizableStrings.Titles.DialogUsbModeConfiguring });
            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.JettaSettings));
        }

        /// <summary>
        /// Restores defaults according to device capability. EEPROM or voice-prompt devices rewrite
        /// those regions from downloaded assets, COT and PIC MCUs without them get a
        /// factory-defaults command, and every path ends with a reset. No device info read follows.
        /// </summary>
        protected Workflow CreateRestoreWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();
            AssetDownloader assetDownloader = null;

            // This code should always be executed on CNX devices
            if (factoryMessage.Device.PropertyContainer.HasEEProm || factoryMessage.Device.PropertyContainer.HasVoicePrompts)
            {
                // Note that this does not download I2C since that is checked elsewhere
                VoicePromptUpdateProcess voicePromptProcess = null;
                EepromUpdateProcess eepromProcess = null;

                // The mask starts at 0, so only the needed groups are requested: voice only gives
                // VoiceMask, EEPROM only gives EEPromMask, and both give their OR. Firmware is not
                // requested, so IsCacheGood does not check it on this path.
                short aggregateMask = 0;

                if (factoryMessage.Device.PropertyContainer.HasVoicePrompts)
                {
                    voicePromptProcess = new VoicePromptUpdateProcess(factoryMessage.Device, null, factoryMessage.Tolerance, (byte)DUARegion.Profile.PrimaryVoice)
                    { Title = LocalizableStrings.Titles.DialogInstallingVoicePrompts };
                    aggregateMask |= (short)AggregateDownloadID.VoiceMask;
                }
                if (factoryMessage.Device.PropertyContainer.HasEEProm)
                {
                    eepromProcess = new EepromUpdateProcess(factoryMessage.Device, null, 0, factoryMessage.Tolerance, int.MinValue)
                    { Title = LocalizableStrings.Titles.DialogInstallingPresets };
                    aggregateMask |= (short)AggregateDownloadID.EEPromMask;
                }

                //create asset downloader  (or use the one from cache)
                ApplyManifestCache();   //first check for a override manifest cache that we need to apply to the asset downloader
                // Same cache path as the flash builder: the download node is added only when there
                // is no usable cached downloader.
                bool isCacheGood = CreateCacheAssetDownloader(factoryMessage, aggregateMask, out assetDownloader);
                if (!isCacheGood)
                {
                    nodes.AddLast(assetDownloader);
                }

                // EEPROM is written before voice prompts, the same order the flash builder uses.
                if (eepromProcess != null) nodes.AddLast(eepromProcess);
                if (voicePromptProcess != null) nodes.AddLast(voicePromptProcess);
            }
            else if (factoryMessage.Device.PropertyContainer.McuType == McuType.COT || McuType.PIC == factoryMessage.Device.PropertyContainer.McuType)
            {
                // The factory-defaults packet process is built with three arguments here, while
                // CreateResetEEPromWorkflow adds true as a fourth.
                nodes.AddLast(new GenericCommandProcess(factoryMessage.Device, factoryMessage.Tolerance,
                        DiagHelper.CreateFactoryDefaultsMCUPacket(factoryMessage.Device.PropertyContainer.CommandDestination, factoryMessage.Device.PropertyContainer.CommandSource))
                { Title = LocalizableStrings.Titles.DialogRestoringFactoryDefaults });
            }
            //else it is not a 2.5 device with EEPROM or voice prompts (nor COT/PIC), we don't need to restore:  just reset

            nodes.AddLast(new ResetDeviceProcess(factoryMessage.Device)
            { Title = LocalizableStrings.Titles.DialogResettingDevice });

            // assetDownloader stays null unless the EEPROM or voice branch ran.
            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, assetDownloader, WorkflowTypes.Restore))
            { Title = LocalizableStrings.Titles.WorkflowRestore };
        }

        /// <summary>
        /// Resets EEPROM contents to defaults. EEPROM devices rewrite the EEReset region from the
        /// EEPROM asset, optionally after a defaults check; other devices get the MCU
        /// factory-defaults command. Every device is then reset and its info read again, may be
        /// powered down, and one product id also receives the USB-mode command.
        /// </summary>
        protected Workflow CreateResetEEPromWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();
            AssetDownloader assetDownloader = null;

            // This code should always be executed on CNX devices
            if (factoryMessage.Device.PropertyContainer.HasEEProm)
            {
                // Note that this does not download I2C since that is checked elsewhere
                short aggregateMask = (short)AggregateDownloadID.EEPromMask;

                //create asset downloader  (or use the one from cache)
                ApplyManifestCache();   //first check for a override manifest cache that we need to apply to the asset downloader
                // Requests only the EEPROM group through the shared cache; a good cached
                // downloader means no download node is added.
                bool isCacheGood = CreateCacheAssetDownloader(factoryMessage, aggregateMask, out assetDownloader);
                if (!isCacheGood)
                {
                    nodes.AddLast(assetDownloader);
                }

                // If the device has a device persistance table (managed by USB)
                // We'll check to see if the device matches the settings in our local repository
                // If it doesn't then we skip the reset for that particular setting so that we 
                // can maintain user preferences
                if (factoryMessage.Device.PropertyContainer.HasDeviceDefaultsCheck)
                {
                    nodes.AddLast(new DeviceDefaultsCheckProcess(factoryMessage.Device, factoryMessage.Tolerance) { Title = LocalizableStrings.Titles.DialogCheckingDeviceDefaults });
                }

                // Writes from address 0 with the EEReset preset region as the last argument, where
                // the flash and restore builders pass int.MinValue.
                nodes.AddLast(new EepromUpdateProcess(factoryMessage.Device, null, 0, factoryMessage.Tolerance, (int)DUARegion.Preset.EEReset)
                { Title = LocalizableStrings.Titles.DialogResettingEEProm });

                //Logic for when a device has BT and is an x10.  We disconnect BT and bond list followed by standard reset
                //later APIs will simply call the reset command below
                if (factoryMessage.Device.PropertyContainer.HasBluetooth && factoryMessage.Device.PropertyContainer.Api <= 2.0)
                {
                    // Only Bluetooth devices with Api at most 2.0 get these two commands:
                    // Bluetooth power-off (trailing 0, 1000) and then clearing the pairing list
                    // (trailing 0, 100). Api 2.0 qualifies; 2.1 does not.
                    nodes.AddLast(new GenericCommandProcess(factoryMessage.Device, factoryMessage.Tolerance,
                            DiagHelper.CreateDiagexBluetoothPowerOffPacket(factoryMessage.Device.PropertyContainer.CommandDestination, factoryMessage.Device.PropertyContainer.CommandSource), true, 0, 1000)
                    { Title = LocalizableStrings.Titles.DialogRestoringFactoryDefaults });
                    nodes.AddLast(new GenericCommandProcess(factoryMessage.Device, factoryMessage.Tolerance,
                            DiagHelper.clearBluetoothPairingList(), true, 0, 100)
                    { Title = LocalizableStrings.Titles.DialogRestoringFactoryDefaults });
                }
            }
            else
            {
                // Devices without EEPROM get the MCU factory-defaults packet, with true in the
                // position where the generic command builder passes GenericCommandExpectsResponse.
                nodes.AddLast(new GenericCommandProcess(factoryMessage.Device, factoryMessage.Tolerance,
                        DiagHelper.CreateFactoryDefaultsMCUPacket(factoryMessage.Device.PropertyContainer.CommandDestination, factoryMessage.Device.PropertyContainer.CommandSource), true)
                { Title = LocalizableStrings.Titles.DialogRestoringFactoryDefaults });
            }

            // The reset and the device info read are added for both branches.
            nodes.AddLast(new ResetDeviceProcess(factoryMessage.Device)
            { Title = LocalizableStrings.Titles.DialogResettingDevice });

            // now try loading device
            nodes.AddLast(new DeviceInfoProcess(factoryMessage.Device, factoryMessage.Device.PropertyContainer.RunsChecksumAfterFlash, factoryMessage.LoadPresets, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogLoadingDevice });

            // The power-down comes after the device info read and is added only when Api is 2.5 or
            // higher.
            if (factoryMessage.Device.PropertyContainer.Api >= 2.5)
            {
                // turn device off at end of reset (API 2.5+ only)
                nodes.AddLast(new GenericCommandProcess(factoryMessage.Device, factoryMessage.Tolerance,
                        DiagHelper.DiagexPowerDownCommand(factoryMessage.Device.PropertyContainer.CommandDestination, factoryMessage.Device.PropertyContainer.CommandSource), true, 0, 100)
                { Title = LocalizableStrings.Titles.DialogPoweringOff });
            }


            // The cast requires Device to be an EliteUSB.Device; any other type throws
            // InvalidCastException here. ProductId 8567 adds the USB-mode command last, after any
            // power-down.
            if (8567 == ((EliteUSB.Device)factoryMessage.Device).ProductId)
            {
                nodes.AddLast(new GenericCommandProcess(factoryMessage.Device, factoryMessage.Tolerance,
                        DiagHelper.DiagexViperPConfigToUsbModeCnx(factoryMessage.Device.PropertyContainer.CommandDestination, factoryMessage.Device.PropertyContainer.CommandSource))
                { Title = LocalizableStrings.Titles.DialogUsbModeConfiguring });
            }

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, assetDownloader, WorkflowTypes.EEPromReset))
            { Title = LocalizableStrings.Titles.WorkflowResetEEProm };
        }

        /// <summary>
        /// Pairs Device with SecondDevice, then reads device info for the first device only.
        /// </summary>
        protected Workflow CreatePairDevicesWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            nodes.AddLast(new PairDevicesProcess(factoryMessage.Device, factoryMessage.SecondDevice)
            { Title = LocalizableStrings.Titles.WorkflowPairDevices });

            nodes.AddLast(new DeviceInfoProcess(factoryMessage.Device, factoryMessage.Device.PropertyContainer.RunsChecksumAfterFlash, factoryMessage.LoadPresets, factoryMessage.Tolerance)
            { Title = LocalizableStrings.Titles.DialogLoadingDevice });

            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, null, WorkflowTypes.PairDevices)) { Title = LocalizableStrings.Titles.WorkflowPairDevices };
        }

        /// <summary>
        /// Chooses the process by the runtime type of PropertyContainer, either LongBowTx or
        /// Dagger. Any other type yields a workflow with no nodes.
        /// </summary>
        protected Workflow CreateDeviceSettingsWorkflow(WorkflowFactoryMessage factoryMessage)
        {
            LinkedList<WorkflowNode> nodes = new LinkedList<WorkflowNode>();

            if (factoryMessage.Device.PropertyContainer is Common.ApiDevices.TwoPointFive.LongBowTx)
            {
                // Both processes take the same DeviceInfo fields plus endPoint and
                // AdvancedSettings.
                LongBowSettingsProcess LongBowProcess = new LongBowSettingsProcess(factoryMessage.Device, factoryMessage.Tolerance, factoryMessage.DeviceInfo.setting, factoryMessage.DeviceInfo.parameter, factoryMessage.DeviceInfo.isReadAll, factoryMessage.DeviceInfo.isPareToConsole, factoryMessage.DeviceInfo.endPoint, factoryMessage.AdvancedSettings)
                { Title = LocalizableStrings.Titles.WorkflowDeviceSettings };
                nodes.AddLast(LongBowProcess);
            }
            else if (factoryMessage.Device.PropertyContainer is Common.ApiDevices.Cnx.Dagger)
            {
                DaggerSettingsProcess daggerProcess = new DaggerSettingsProcess(factoryMessage.Device, factoryMessage.Tolerance, factoryMessage.DeviceInfo.setting, factoryMessage.DeviceInfo.parameter, factoryMessage.DeviceInfo.isReadAll, factoryMessage.DeviceInfo.isPareToConsole, factoryMessage.DeviceInfo.endPoint, factoryMessage.AdvancedSettings)
                {
                    Title = LocalizableStrings.Titles.WorkflowDeviceSettings
                };
                nodes.AddLast(daggerProcess);
            }

            // showProgress from DeviceInfo is passed to the context. There are no asset sources
            // and no workflow title is set.
            return new Workflow(nodes, new AppWorkflowContext(factoryMessage.Device, null, null, null, Common.Workflow.WorkflowTypes.DeviceSettings, factoryMessage.DeviceInfo.showProgress));
        }

        /// <summary>
        /// Protected method that determines whether an asset downloader matches our desired bit mask
        /// Note that it may actually DOWNLOAD a new file if needed
        /// </summary>
        /// <param name="assetDownloader"></param>
        /// <param name="aggregateDownloadMask"></param>
        /// <returns></returns>
        protected bool IsCacheGood(AssetDownloader assetDownloader, short aggregateDownloadMask)
        {
            // Local bit values that are compared with the requested mask; bits outside these four
            // are not checked at all. Each requested bit needs the matching downloader property to
            // be non-null, and bit 512 needs exactly one external flash file. For example, mask 7
            // with VoicePrompt null returns false, while mask 8 returns true whatever the
            // downloader holds.
            short eeMask = 2;
            short flashMask = 1;
            short voiceMask = 4;
            short cnxMask = 512;

            // Check and make sure the mask is set
            if ((aggregateDownloadMask & eeMask) == eeMask)
            {
                // As well as the size to make sure that a previous attempt failed
                if (assetDownloader.EEProm == null)
                    return false;
            }
            // The checks run in order and return at the first missing group.
            if ((aggregateDownloadMask & flashMask) == flashMask)
            {
                // As well as the size to make sure that a previous attempt failed
                if (assetDownloader.Firmware == null)
                    return false;
            }
            if ((aggregateDownloadMask & voiceMask) == voiceMask)
            {
                // As well as the size to make sure that a previous attempt failed
                if (assetDownloader.VoicePrompt == null)
                    return false;
            }
            // A null collection or a count other than one, such as two files, fails this check.
            if ((aggregateDownloadMask & cnxMask) == cnxMask)
            {
                // External Flash Update only supports one flash update, at the moment
                if (assetDownloader.ExternalFlashFiles == null || assetDownloader.ExternalFlashFiles.Count() != 1)
                    return false;
            }

            // Reached only when every requested group among the four checked ones is present.
            return true;
        }

        /// <summary>
        /// Assumes the context es a AppWorkflowContext, that contains the assetcache and overrideManifestCache
        /// Will make a new ASSET DOWNLOADER out of assetDownloader, but will reuse existing assetCache if needed
        /// If device does not have a value for their assetId, the caller must handle the ramifications (and application ID will be -1)
        /// </summary>
        /// <param name="factoryMessage">The initialization information</param>
        /// <param name="aggregateAssetMask">A preset-value of asset group IDs desired</param>
        /// <returns>true if cache was good and nothing was downloaded</returns>
        protected bool CreateCacheAssetDownloader(WorkflowFactoryMessage factoryMessage, short aggregateAssetMask, out AssetDownloader assetDownloader)
        {
            // Starts false, so a newly created downloader reports a miss and the caller adds it as
            // a node.
            bool cacheGood = false;

            //first see if we have one of these cached
            lock (assetCache)
            {
                // Holds one downloader per ApplicationId, so devices that share an id share the
                // entry. A hit is reused only if it holds every group IsCacheGood checks for this
                // mask.
                if (assetCache.TryGetValue(factoryMessage.Device.PropertyContainer.ApplicationId, out assetDownloader))
                {
                    cacheGood = IsCacheGood(assetDownloader, aggregateAssetMask);
                    //The cache is bad if the size of our asset downloader doesn't match the bit mask
                    //if the cache is bad, erase the old one and make a new one
                    if (!cacheGood)
                    {
                        // The stale entry is replaced under the same lock. The new downloader uses
                        // the current override manifest, which may be null.
                        assetCache.Remove(factoryMessage.Device.PropertyContainer.ApplicationId);
                        assetDownloader = new AssetDownloader(factoryMessage.Device, aggregateAssetMask, factoryMessage.Tolerance, overrideManifestCache)
                        { Title = LocalizableStrings.Titles.DialogDownloadingFiles };

                        // Stored at once, before the workflow has run it, so the next call for
                        // this id finds this instance.
                        assetCache.Add(factoryMessage.Device.PropertyContainer.ApplicationId, assetDownloader);
                    }
                }
                else
                {
                    // On a miss a downloader is created, stored and returned, and cacheGood stays
                    // false.
                    assetDownloader = new AssetDownloader(factoryMessage.Device, aggregateAssetMask, factoryMessage.Tolerance, overrideManifestCache)
                    { Title = LocalizableStrings.Titles.DialogDownloadingFiles };

                    assetCache.Add(factoryMessage.Device.PropertyContainer.ApplicationId, assetDownloader);
                }
            }
            // True only for a cached hit that passed IsCacheGood.
            return cacheGood;
        }

        /// <summary>
        /// Topple on the override cache, if it exists, that we need to pass to the next workflow
        /// </summary>
        protected void ApplyManifestCache()
        {
            // Loads the override manifest at most once until ClearCache: only when the network
            // protocol named in the condition is configured, OverrideManifest is on and nothing is
            // cached yet.
            ApplicationSettings settings = ApplicationSettings.Current;
            if (settings.NetworkSettings.Protocol == NetworkCommunicationProtocol.SharePoint && settings.DeviceSettings.OverrideManifest && overrideManifestCache == null)
            {
                // The path is SharedDataPath combined with ManifestOverrideName; if
                // ManifestOverrideName is an absolute path, Path.Combine returns it alone. A
                // missing file makes File.ReadAllText throw, and that exception reaches the caller
                // of CreateWorkflow.
                using (StringReader reader = new StringReader(File.ReadAllText(Path.Combine(FileLocations.SharedDataPath, settings.DeviceSettings.ManifestOverrideName))))
                {
                    // XmlSerializer maps the XML text onto AssetManifest; malformed content makes
                    // Deserialize throw InvalidOperationException.
                    XmlSerializer serializer = new XmlSerializer(typeof(AssetManifest));
                    // Stays set until ClearCache, so later changes to the file or to the settings
                    // are not picked up before then.
                    overrideManifestCache = (AssetManifest)serializer.Deserialize(reader);
                }
            }
        }
    }
}
