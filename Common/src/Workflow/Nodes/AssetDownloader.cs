/*
 * Fetches the files and server objects a device workflow needs, picked by the bits of a short
 * mask, through the shared NetworkCommunicator.DefaultCommunicator. OnStart turns each set bit
 * into a string key in remainingDownloads. It then issues requests either by fixed HTTP
 * file-naming rules or, for FTP, from an asset manifest that is fetched first when none was given.
 * OnDownloadComplete stores each result only if its key is still outstanding and reports progress
 * as keys disappear, finishing when none remain. A static semaphore lets only one downloader at a
 * time subscribe to completions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.DTO;
using Common.Net;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// Workflow node whose public properties read the stored results; each yields null for an asset
    /// that was not requested or has not arrived.
    /// </summary>
    public class AssetDownloader : WorkflowNode, IWorkflowAssetSource
    {
        /// <summary>
        /// Set by OnStart when the Image bit is requested and the cache file already exists; the
        /// HTTP path then reads the image from disk instead of downloading it.
        /// </summary>
        protected bool loadImageFromCache;

        #region Public Enums

        /// <summary>
        /// Each member is a single bit, so several combine into the short mask given to the
        /// constructor; 0x8000 only fits in that short as a negative value, which the bit test in
        /// OnStart still handles.
        /// </summary>
        public enum ProductAssetMask : int
        {
            Firmware            = 0x0001,
            EEProm              = 0x0002,
            VoicePrompt         = 0x0004,
            Preset              = 0x0008,
            Image               = 0x0010,
            FirmwareVersion     = 0x0020,
            SupportInfo         = 0x0040,
            PresetInfoList      = 0x0080,
            VoicePromptInfoList = 0x0100,
            ExternalFlash       = 0x0200,
            SecondFlash         = 0x0400,
            BluetoothFirmware   = 0x0800,
            BluetoothEEProm     = 0x1000,
            BluetoothVPR        = 0x2000,
            TinyFirmware        = 0x4000,
            CNXBootloader       = 0x8000,
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Source of ApplicationId, RealDeviceId, the public asset list and the default manifest
        /// name; replaced by OnCopyContext.
        /// </summary>
        private CommonDevice device;
        /// <summary>
        /// Bits of ProductAssetMask to fetch; zero makes OnStart report an error without taking the
        /// turn or downloading anything.
        /// </summary>
        private short aggregateAssetMask;
        /// <summary>
        /// Key count captured once the key list is built, used as the denominator of every progress
        /// fraction.
        /// </summary>
        private int totalNumberOfAssets;
        /// <summary>
        /// Outstanding requests keyed by FormRequestKey, each holding its mask and, for preset
        /// lists, the preset type; a key is removed by the first completion that matches it, and an
        /// empty dictionary means the node is finished.
        /// </summary>
        private Dictionary<string, Pair<ProductAssetMask, PresetType?>> remainingDownloads;
        /// <summary>
        /// One message object reused for every progress, error and finish event; its Exception also
        /// carries a failure out of the Start methods to the code that checks it afterwards.
        /// </summary>
        private WorkflowMessage progressMessage;

        /// <summary>
        /// Needed for a Preset download, because it supplies the storage file name.
        /// </summary>
        private PresetInfo specificPresetInfo;
        /// <summary>
        /// When given, the voice prompt file is requested directly; otherwise its info is fetched
        /// first and stored here.
        /// </summary>
        private VoicePromptInfo specificVoicePromptInfo;

        /// <summary>
        /// Null until supplied or downloaded; on the FTP path it is requested before any other
        /// file.
        /// </summary>
        private AssetManifest assetManifest;

        /// <summary>
        /// A completion names no device, so downloaders take turns (a Tx and its Rx flashed together
        /// each get their own images): one holds the turn from its first request until it has
        /// finished, errored or been cancelled.
        /// </summary>
        private static readonly SemaphoreSlim downloadTurn = new SemaphoreSlim(1);
        /// <summary>
        /// 1 while this instance holds downloadTurn; an int so EndTurn can clear it atomically and
        /// release the semaphore only once.
        /// </summary>
        private int holdsTurn;

        #endregion

        #region Public and Implicit Properties

        /// <summary>
        /// First second-flash file, or null; the same array backs SecondFlashFiles.
        /// </summary>
        public byte[] SkyworkData
        {
            get { return InternalSecondFlashFiles != null ? InternalSecondFlashFiles.Select(x => x.FileBytes).FirstOrDefault() : null; }
        }
        /// <summary>
        /// First external-flash file, or null; the same array backs ExternalFlashFiles.
        /// </summary>
        public byte[] SkyworkParameter
        {
            get { return InternalExternalFlashFiles != null ? InternalExternalFlashFiles.Select(x => x.FileBytes).FirstOrDefault() : null; }
        }
        /// <summary>
        /// Same bytes as the Firmware property.
        /// </summary>
        public byte[] SkyworkFirmware
        {
            get { return InternalFirmware != null ? InternalFirmware.FileBytes : null; }
        }

        /// <summary>
        /// Built into a new list on each read; the completion handler stores a single file in the
        /// backing array.
        /// </summary>
        public IEnumerable<byte[]> ExternalFlashFiles
        {
            get { return this.InternalExternalFlashFiles != null ? this.InternalExternalFlashFiles.Select(x => x.FileBytes).ToList() : null; }
        }

        public IEnumerable<byte[]> SecondFlashFiles
        {
            get { return this.InternalSecondFlashFiles != null ? this.InternalSecondFlashFiles.Select(x => x.FileBytes).ToList() : null; }
        }

        public byte[] CNXFirmware
        {
            get { return this.InternalCNXFirmware != null ? this.InternalCNXFirmware.FileBytes : null; }
        }

        public byte[] CNXBootloader
        {
            get { return this.InternalCNXBootloader != null ? this.InternalCNXBootloader.FileBytes : null; }
        }

        public byte[] BluetoothFirmware
        {
            get { return this.InternalBluetoothFirmware != null ? this.InternalBluetoothFirmware.FileBytes : null; }
        }

        public byte[] BluetoothEEProm
        {
            get { return this.InternalBluetoothEEProm != null ? this.InternalBluetoothEEProm.FileBytes : null; }
        }

        public byte[] BluetoothVPR
        {
            get { return this.InternalBluetoothVPR != null ? this.InternalBluetoothVPR.FileBytes : null; }
        }

        public byte[] Firmware
        {
            get { return this.InternalFirmware != null ? this.InternalFirmware.FileBytes : null; }
        }

        public byte[] TinyFirmware
        {
            get { return this.InternalTinyFirmware != null ? this.InternalTinyFirmware.FileBytes : null; }
        }

        public byte[] EEProm
        {
            get { return this.InternalEEProm != null ? this.InternalEEProm.FileBytes : null; }
        }

        public byte[] VoicePrompt
        {
            get { return this.InternalVoicePrompt != null ? this.InternalVoicePrompt.FileBytes : null; }
        }

        public byte[] Preset
        {
            get { return this.InternalPreset != null ? this.InternalPreset.FileBytes : null; }
        }

        public byte[] Image
        {
            get { return this.InternalImage != null ? this.InternalImage.FileBytes : null; }
        }

        public VersionInfo FirmwareVersion
        {
            get { return InternalFirmwareVersion; }
        }

        public DeviceSupportInfo SupportInfo
        {
            get { return InternalSupportInfo; }
        }

        /// <summary>
        /// Keyed by preset type; gains one entry for each preset-list completion that matched an
        /// outstanding key.
        /// </summary>
        public Dictionary<PresetType, IEnumerable<PresetInfo>> PresetInfoList
        {
            get { return InternalPresetInfoLists; }
        }

        public IEnumerable<VoicePromptInfo> VoicePromptInfoList
        {
            get { return InternalVoicePromptInfoList; }
        }

        /// <summary>
        /// Either the info given to the constructor or the one delivered by the voice prompt lookup
        /// that HandleVoicePromptState starts.
        /// </summary>
        public VoicePromptInfo VoicePromptInfo
        {
            get { return specificVoicePromptInfo; }
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Written only by this class as results arrive, or for the image also from the cache read;
        /// the public properties unwrap FileBytes from them.
        /// </summary>
        protected FileResource InternalFirmware { get; private set; }
        protected FileResource InternalEEProm { get; private set; }
        protected FileResource InternalVoicePrompt { get; private set; }
        protected FileResource InternalTinyFirmware { get; private set; }
        protected FileResource[] InternalExternalFlashFiles { get; private set; }
        protected FileResource[] InternalSecondFlashFiles { get; private set; }
        protected FileResource InternalBluetoothFirmware { get; private set; }
        protected FileResource InternalBluetoothEEProm { get; private set; }
        protected FileResource InternalBluetoothVPR { get; private set; }
        protected FileResource InternalCNXFirmware { get; private set; }
        protected FileResource InternalCNXBootloader { get; private set; }
        protected FileResource InternalPreset { get; private set; }
        protected FileResource InternalImage { get; private set; }
        protected VersionInfo InternalFirmwareVersion { get; private set; }
        protected DeviceSupportInfo InternalSupportInfo { get; private set; }
        protected Dictionary<PresetType, IEnumerable<PresetInfo>> InternalPresetInfoLists { get; private set; }
        protected IEnumerable<VoicePromptInfo> InternalVoicePromptInfoList { get; private set; }

        #endregion

        #region Ctor
        /// <summary>
        /// Without a manifest, an FTP run downloads the device's default manifest before any asset.
        /// </summary>
        public AssetDownloader(CommonDevice _device, short _aggregateAssetMask, WorkflowTolerance tolerance)
            : this(_device, _aggregateAssetMask, tolerance, null, null, null)
        {
        }

        public AssetDownloader(CommonDevice _device, short _aggregateAssetMask, WorkflowTolerance tolerance, AssetManifest manifest)
            : this(_device, _aggregateAssetMask, tolerance, manifest, null, null)
        {
        }

        /// <summary>
        /// Use when the mask includes Preset, which fails to start without this info.
        /// </summary>
        public AssetDownloader(CommonDevice _device, short _aggregateAssetMask, WorkflowTolerance tolerance, PresetInfo info)
            : this(_device, _aggregateAssetMask, tolerance, null, info, null)
        {
        }

        /// <summary>
        /// Lets the VoicePrompt request skip the info lookup and fetch the file at the given
        /// storage path.
        /// </summary>
        public AssetDownloader(CommonDevice _device, short _aggregateAssetMask, WorkflowTolerance tolerance, VoicePromptInfo info)
            : this(_device, _aggregateAssetMask, tolerance, null, null, info)
        {
        }
        public AssetDownloader(CommonDevice _device, short _aggregateAssetMask, WorkflowTolerance tolerance, AssetManifest manifest, int productId)
            : this(_device, _aggregateAssetMask, tolerance, manifest, null, null)
        {
        }

        /// <summary>
        /// Only stores the arguments and creates the empty collections; no request is made until
        /// OnStart. The progress message starts at attempt 0 of 2.
        /// </summary>
        protected AssetDownloader(CommonDevice _device, short _aggregateAssetMask, WorkflowTolerance tolerance, AssetManifest manifest, PresetInfo presetInfo, VoicePromptInfo vpInfo)
        {
            device = _device;
            aggregateAssetMask = _aggregateAssetMask;
            InternalPresetInfoLists = new Dictionary<PresetType, IEnumerable<PresetInfo>>();
            remainingDownloads = new Dictionary<string, Pair<ProductAssetMask, PresetType?>>();
            totalNumberOfAssets = 0;
            progressMessage = new WorkflowMessage { CurrentAttempt = 0, MaxAttempts = 2 };
            assetManifest = manifest;
            specificPresetInfo = presetInfo;
            specificVoicePromptInfo = vpInfo;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles every completion raised by the shared communicator. Only results whose key is
        /// still outstanding are stored, so repeated completions of the same type are ignored;
        /// another downloader's results cannot arrive while this one holds the turn.
        /// </summary>
        public void OnDownloadComplete(object sender, NetworkCommunicatorEventArgs args)
        {
            // Cleared for results that do not consume a key themselves (manifest, voice prompt
            // info) and for errors, so EvaluateProgress does not run for them.
            bool evaluate = true;

            // Completions of other operation types are ignored.
            if (args.OperationType == DUDOperation.Download)
            {
                // Any download failure ends the whole node: the handler is removed, every pending
                // download is cancelled, the turn is released and Errored is reported.
                if (args.Exception != null)
                {
                    evaluate = false;
                    OnCancel();
                    progressMessage.Exception = args.Exception;
                    OnWorkflowNodeChanged(WorkflowEventType.Errored, progressMessage, 1.0f);
                }
                else
                {
                    switch (args.RequestType)
                    {
                        case RequestType.File:
                            switch (args.DownloadParameters.StorageType)
                            {
                                // The manifest has no key of its own; once it arrives, the same
                                // FTP start method runs again and now issues the file requests.
                                case StorageType.Manifest:
                                    evaluate = false;
                                    // A result that is not an AssetManifest counts as a failure.
                                    assetManifest = args.Result as AssetManifest;
                                    if (assetManifest == null)
                                    {
                                        OnCancel();
                                        progressMessage.Exception = new Exception("There was an error downloading the asset manifest.");
                                        OnWorkflowNodeChanged(WorkflowEventType.Errored, progressMessage, 1.0f);
                                    }
                                    else
                                    {
                                        StartRemainingDownloadsViaFTP();
                                        // StartRemainingDownloadsViaFTP reports a missing manifest
                                        // entry only through progressMessage.Exception, so it is
                                        // checked here.
                                        if(progressMessage.Exception != null)
                                        {
                                            OnCancel();
                                            OnWorkflowNodeChanged(WorkflowEventType.Errored, progressMessage, 0.0f);
                                        }
                                    }
                                    break;
                                case StorageType.EEProm:
                                    // Each file case stores the result only when DownloadWasOnList
                                    // removes its key, e.g. "EEProm"; a second EEProm completion
                                    // finds nothing to remove and is dropped, though
                                    // EvaluateProgress still runs.
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.EEProm)))
                                    {
                                        this.InternalEEProm = (FileResource)args.Result;
                                    }
                                    break;
                                case StorageType.Firmware:
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.Firmware)))
                                    {
                                        this.InternalFirmware = (FileResource)args.Result;
                                    }
                                    break;
                                case StorageType.TinyFirmware:
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.TinyFirmware)))
                                    {
                                        this.InternalTinyFirmware = (FileResource)args.Result;
                                    }
                                    break;
                                case StorageType.VoicePrompt:
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.VoicePrompt)))
                                    {
                                        this.InternalVoicePrompt = (FileResource)args.Result;
                                    }
                                    break;
                                case StorageType.External:
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.ExternalFlash)))
                                    {
                                        // Wrapped in a one-element array, replacing any earlier
                                        // value.
                                        this.InternalExternalFlashFiles = new[] { (FileResource)args.Result };
                                    }
                                    break;
                                case StorageType.Second:
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.SecondFlash)))
                                    {
                                        this.InternalSecondFlashFiles = new[] { (FileResource)args.Result };
                                    }
                                    break;
                                case StorageType.BluetoothFirmware:
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.BluetoothFirmware)))
                                    {
                                        this.InternalBluetoothFirmware = (FileResource)args.Result;
                                    }
                                    break;
                                case StorageType.BluetoothEEProm:
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.BluetoothEEProm)))
                                    {
                                        this.InternalBluetoothEEProm = (FileResource)args.Result;
                                    }
                                    break;
                                case StorageType.BluetoothVPR:
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.BluetoothVPR)))
                                    {
                                        this.InternalBluetoothVPR = (FileResource)args.Result;
                                    }
                                    break;
                                case StorageType.Preset:
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.Preset)))
                                    {
                                        this.InternalPreset = (FileResource)args.Result;
                                    }
                                    break;
                                case StorageType.Icon:
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.Image)))
                                    {
                                        this.InternalImage = (FileResource)args.Result;

                                        //we'll write to cache in a background task.
                                        if (this.InternalImage != null
                                            && this.InternalImage.FileBytes != null)
                                        {
                                            // Bytes and path are captured here for the background
                                            // task; a failed write is only logged, and once the
                                            // file exists a later run for the same ApplicationId
                                            // reads it instead of downloading.
                                            var imgBytes = this.InternalImage.FileBytes;
                                            var cacheFilePath = this.GetImageCacheFileName();
                                            Task.Run(() =>
                                            {
                                                try
                                                {
                                                    File.WriteAllBytes(cacheFilePath, imgBytes);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Logger.LogException(ex);
                                                }
                                            });
                                        }
                                    }
                                    break;
                            }
                            break;
                        case RequestType.List:
                            switch (args.DownloadParameters.ListType)
                            {
                                case ListType.Preset:
                                    // Preset lists are keyed per type, e.g. "PresetInfoList/Game",
                                    // so each completion clears only its own type's key and adds
                                    // its list under that type.
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.PresetInfoList, args.DownloadParameters.PresetType.ToString())))
                                    {
                                        this.InternalPresetInfoLists.Add(args.DownloadParameters.PresetType, (IEnumerable<PresetInfo>)args.Result);
                                    }
                                    break;
                                case ListType.VoicePrompt:
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.VoicePromptInfoList)))
                                    {
                                        this.InternalVoicePromptInfoList = (IEnumerable<VoicePromptInfo>)args.Result;
                                    }
                                    break;
                            }
                            break;
                        default: //Object Type
                            switch (args.DownloadParameters.ObjectType)
                            {
                                case ObjectType.FirmwareVersion:
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.FirmwareVersion)))
                                    {
                                        this.InternalFirmwareVersion = (VersionInfo)args.Result;
                                    }
                                    break;
                                // The voice prompt info lookup: on success HandleVoicePromptState
                                // requests the file itself, and that file's completion then clears
                                // the VoicePrompt key.
                                case ObjectType.VoicePrompt:
                                    evaluate = false;
                                    // A result that is not a VoicePromptInfo counts as a failure.
                                    specificVoicePromptInfo = args.Result as VoicePromptInfo;
                                    if (specificVoicePromptInfo == null)
                                    {
                                        OnCancel();
                                        progressMessage.Exception = new Exception("There was an error downloading the voice prompt info.");
                                        OnWorkflowNodeChanged(WorkflowEventType.Errored, progressMessage, 1.0f);
                                    }
                                    else HandleVoicePromptState();
                                    break;
                                case ObjectType.Support:
                                    if (this.DownloadWasOnList(this.FormRequestKey(ProductAssetMask.SupportInfo)))
                                    {
                                        this.InternalSupportInfo = (DeviceSupportInfo)args.Result;
                                    }
                                    break;
                            }
                            break;
                    }

                    // Runs even when the result matched no key, which just reports the current
                    // fraction again.
                    if (evaluate) EvaluateProgress();
                }
            }
        }

        #endregion

        #region Function Helpers

        /// <summary>
        /// The key is the enum name, plus "/" and the suffix when one is given: a preset list of
        /// type Chat gives "PresetInfoList/Chat".
        /// </summary>
        protected string FormRequestKey(ProductAssetMask assetMaskValue, string suffix = null)
        {
            var retVal = assetMaskValue.ToString();
            if (suffix != null) retVal += "/" + suffix;
            return retVal;
        }
        /// <summary>
        /// One PNG per ApplicationId in the shared data folder; OnStart checks for it and the Icon
        /// completion writes it.
        /// </summary>
        protected string GetImageCacheFileName()
        {
            return Path.Combine(FileLocations.SharedDataPath, string.Format("{0}.png",device.PropertyContainer.ApplicationId));
        }
        #endregion

        #region WorkflowNode Overrides

        protected override void OnStart()
        {
            // Runs the whole start on a task so the caller is not blocked by the semaphore wait.
            Task.Factory.StartNew(() =>
            {
                // Checked before taking the turn, so this error path never holds the semaphore.
                if ((this.aggregateAssetMask == 0) || (this.device == null))
                {
                    this.progressMessage.Exception = new Exception("Minimum requirements not met for Asset Downloader to start.");
                    this.OnWorkflowNodeChanged(WorkflowEventType.Errored, this.progressMessage, 0.0f);
                    return;
                }

                // Blocks until the previous downloader finishes, errors or is cancelled; holdsTurn
                // is set so that EndTurn knows to release.
                downloadTurn.Wait();
                holdsTurn = 1;
                // A cancel that came while waiting releases the turn at once instead of starting.
                if (this.IsCancelled) { EndTurn(); return; }
                // Subscribed only once the turn is held and before any request goes out, so every
                // completion seen belongs to this instance and none is missed.
                NetworkCommunicator.DefaultCommunicator.Completed += new EventHandler<NetworkCommunicatorEventArgs>(this.OnDownloadComplete);
                // Same lock that DownloadWasOnList takes when removing keys from completion
                // threads.
                lock (remainingDownloads)
                {
                    foreach (ProductAssetMask assetMaskValue in
                       (ProductAssetMask[])Enum.GetValues(typeof(ProductAssetMask)))
                    {
                        if (this.IsCancelled) return;
                        // The bit test is done in short: for CNXBootloader the cast gives -32768,
                        // and a mask with bit 15 set is also negative, so the AND keeps that bit
                        // and the comparison holds; for the other bits, e.g. 0x0010 & 0x0031 ==
                        // 0x0010.
                        var assetMaskValueS = (short)assetMaskValue;
                        if ((assetMaskValueS & this.aggregateAssetMask) == assetMaskValueS)
                        {
                            // Image always gets a key; an existing cache file only switches the
                            // HTTP path to reading it from disk.
                            if (assetMaskValue == ProductAssetMask.Image)
                            {
                                if (File.Exists(GetImageCacheFileName()))
                                {
                                    loadImageFromCache = true;
                                    remainingDownloads.Add(FormRequestKey(assetMaskValue), new Pair<ProductAssetMask, PresetType?>(assetMaskValue, null));
                                }
                                else remainingDownloads.Add(FormRequestKey(assetMaskValue), new Pair<ProductAssetMask, PresetType?>(assetMaskValue, null));
                            }
                            else if (assetMaskValue == ProductAssetMask.PresetInfoList)
                            {
                                // One list request per preset category the device exposes: Chat
                                // and Game each get their own key, and every other non-default
                                // type except Mic shares a single Mode key, guarded by hasMode.
                                var assets = device.PropertyContainer.PublicAssets;
                                bool hasMode = false;
                                foreach (var asset in assets)
                                {
                                    if (asset.AssetType == DeviceAssetType.Preset)
                                    {
                                        if (asset.PresetType == PresetAssetType.Chat)
                                        {
                                            remainingDownloads.Add(FormRequestKey(assetMaskValue, PresetType.Chat.ToString()), new Pair<ProductAssetMask, PresetType?>(assetMaskValue, PresetType.Chat));
                                        }
                                        else if (asset.PresetType == PresetAssetType.Game)
                                        {
                                            remainingDownloads.Add(FormRequestKey(assetMaskValue, PresetType.Game.ToString()), new Pair<ProductAssetMask, PresetType?>(assetMaskValue, PresetType.Game));
                                        }
                                        else if (asset.PresetType != default(PresetAssetType))
                                        {
                                            if (asset.PresetType != PresetAssetType.Mic && !hasMode)
                                            {
                                                hasMode = true;
                                                remainingDownloads.Add(FormRequestKey(assetMaskValue, PresetType.Mode.ToString()), new Pair<ProductAssetMask, PresetType?>(assetMaskValue, PresetType.Mode));
                                            }
                                        }
                                    }
                                }
                            }
                            else remainingDownloads.Add(FormRequestKey(assetMaskValue), new Pair<ProductAssetMask, PresetType?>(assetMaskValue, null));
                        }
                    }
                }

                if (this.IsCancelled) return;

                // Fixed here as the progress denominator; later completions only shrink
                // remainingDownloads.
                totalNumberOfAssets = remainingDownloads.Count;
                
                // The protocol is read from the shared communicator's settings at start.
                if (NetworkCommunicator.DefaultCommunicator.Settings.Protocol == NetworkCommunicationProtocol.FTP)
                    StartRemainingDownloadsViaFTP();
                else
                    StartRemainingDownloadsViaHTTP();

                // Either start method stops at its first unusable entry and leaves the reason in
                // progressMessage.Exception; OnCancel then cancels requests already issued and the
                // node reports Errored at 0.
                if (progressMessage.Exception != null)
                {
                    OnCancel();
                    OnWorkflowNodeChanged(WorkflowEventType.Errored, this.progressMessage, 0.0f);
                }
            });
        }

        /// <summary>
        /// With no info, asks for the voice prompt object for this ApplicationId; the handler
        /// stores it and calls back here, and that second call requests the file by its
        /// StoragePath.
        /// </summary>
        protected void HandleVoicePromptState()
        {
            // Also stops the second step if the node was cancelled in the meantime.
            if (this.IsCancelled) return;

            if (this.specificVoicePromptInfo == null)
            {
                NetworkCommunicator.DefaultCommunicator.DownloadProductObjectResourceAsync(ObjectType.VoicePrompt, device.PropertyContainer.ApplicationId);
            }
            else NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(specificVoicePromptInfo.StoragePath, StorageType.VoicePrompt);
        }

        /// <summary>
        /// Issues one request per outstanding key using fixed file names built from ApplicationId,
        /// so no manifest is needed; results arrive later through OnDownloadComplete.
        /// </summary>
        protected void StartRemainingDownloadsViaHTTP()
        {
            // Copied to an array so the loop does not run over the live dictionary that
            // completions shrink.
            var remainingDownloadMasks = this.remainingDownloads.Values.ToArray();

            foreach (var downloadMask in remainingDownloadMasks)
            {
                if (this.IsCancelled) return;

                switch (downloadMask.Value1)
                {
                    case ProductAssetMask.VoicePrompt:
                        HandleVoicePromptState();
                        break;
                    case ProductAssetMask.Firmware:
                        // For an S700Bootloader container the file name uses RealDeviceId instead
                        // of ApplicationId; the two flash binaries below do the same.
                        if (device.PropertyContainer is ApiDevices.Avr.S700Bootloader)
                        {
                            NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(string.Format("{0}.vtbhex", device.PropertyContainer.RealDeviceId), StorageType.Firmware);
                        }
                        else NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(string.Format("{0}.vtbhex", device.PropertyContainer.ApplicationId), StorageType.Firmware);
                        break;
                    case ProductAssetMask.TinyFirmware:
                        NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(string.Format("{0}.vtbhex", device.PropertyContainer.ApplicationId), StorageType.TinyFirmware);
                        break;
                    case ProductAssetMask.EEProm:
                        NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(string.Format("{0}.binary", device.PropertyContainer.ApplicationId), StorageType.EEProm);
                        break;
                    case ProductAssetMask.Image:
                        // Cache path: the image is read on a background task and treated like a
                        // completion, clearing the Image key and updating progress.
                        if (this.loadImageFromCache)
                        {
                            var imageCacheName = this.GetImageCacheFileName();
                            Task.Run(() =>
                            {
                                try
                                {
                                    if (DownloadWasOnList(FormRequestKey(ProductAssetMask.Image)))
                                    {
                                        // Builds the same kind of FileResource a download would
                                        // deliver, typed as Icon.
                                        var res = new FileResource();

                                        res.FileType = StorageType.Icon;
                                        res.FileBytes = File.ReadAllBytes(imageCacheName);
                                        InternalImage = res;

                                        EvaluateProgress();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A read failure stops the node the same way a failed download
                                    // does.
                                    progressMessage.Exception = new Exception("Error reading image from cache folder.", ex);
                                    OnCancel();
                                    OnWorkflowNodeChanged(WorkflowEventType.Errored, progressMessage, 0.0f);
                                    Logger.LogException(ex);
                                }
                            });
                        }
                        else NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(string.Format("{0}.png", device.PropertyContainer.ApplicationId), StorageType.Icon);
                        break;
                    case ProductAssetMask.Preset:
                        // Without the preset info given at construction there is no file name, so
                        // the whole start fails.
                        if (specificPresetInfo == null)
                        {
                            progressMessage.Exception = new Exception("Specific preset required for preset download option.");
                        }
                        else NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(specificPresetInfo.StorageName, StorageType.Preset);
                        break;
                    case ProductAssetMask.FirmwareVersion:
                        NetworkCommunicator.DefaultCommunicator.DownloadProductObjectResourceAsync(ObjectType.FirmwareVersion, device.PropertyContainer.ApplicationId);
                        break;
                    case ProductAssetMask.SupportInfo:
                        NetworkCommunicator.DefaultCommunicator.DownloadProductObjectResourceAsync(ObjectType.Support, device.PropertyContainer.ApplicationId);
                        break;
                    case ProductAssetMask.PresetInfoList:
                        // Value2 is set for every PresetInfoList key built in OnStart, giving one
                        // request per preset type.
                        NetworkCommunicator.DefaultCommunicator.DownloadProductListResourceAsync(ListType.Preset, device.PropertyContainer.ApplicationId, downloadMask.Value2.Value);
                        break;
                    case ProductAssetMask.VoicePromptInfoList:
                        // Voice prompt lists are requested with PresetType.Unknown and are keyed
                        // without a suffix.
                        NetworkCommunicator.DefaultCommunicator.DownloadProductListResourceAsync(ListType.VoicePrompt, device.PropertyContainer.ApplicationId, PresetType.Unknown);
                        break;
                    case ProductAssetMask.ExternalFlash:
                        if (device.PropertyContainer is ApiDevices.Avr.S700Bootloader)
                        {
                            NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(string.Format("{0}.vtbbin", device.PropertyContainer.RealDeviceId), StorageType.External);
                        }
                        else NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(string.Format("{0}.vtbbin", device.PropertyContainer.ApplicationId), StorageType.External);
                        break;
                    case ProductAssetMask.SecondFlash:
                        if (device.PropertyContainer is ApiDevices.Avr.S700Bootloader)
                        {
                            NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(string.Format("{0}.vtbbin", device.PropertyContainer.RealDeviceId), StorageType.Second);
                        }
                        else NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(string.Format("{0}.vtbbin", device.PropertyContainer.ApplicationId), StorageType.Second);
                        break;
                    case ProductAssetMask.BluetoothFirmware:
                        NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(string.Format("{0}.bthex", device.PropertyContainer.ApplicationId), StorageType.BluetoothFirmware);
                        break;
                    case ProductAssetMask.BluetoothEEProm:
                        NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(string.Format("{0}.bteeprom", device.PropertyContainer.ApplicationId), StorageType.BluetoothEEProm);
                        break;
                    case ProductAssetMask.BluetoothVPR:
                        NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(string.Format("{0}.bthex", device.PropertyContainer.ApplicationId), StorageType.BluetoothVPR);
                        break;
                    // CNXBootloader and any other mask not listed here stop the start with an
                    // error.
                    default:
                        progressMessage.Exception = new Exception(string.Format("Product asset mask {0} not supported for HTTP.", downloadMask.Value1));
                        break;
                }
                // Stops at the first error; OnStart sees the exception and cancels.
                if (progressMessage.Exception != null) break;
            }
        }

        /// <summary>
        /// A first call with no manifest only requests the manifest; the handler calls this again
        /// once it arrives. File names then come from the manifest's entries, and a missing entry
        /// is an error.
        /// </summary>
        protected void StartRemainingDownloadsViaFTP()
        {
            if (this.assetManifest == null) NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(device.PropertyContainer.DefaultManifestName, StorageType.Manifest);
            else
            {
                var remainingDownloadMasks = this.remainingDownloads.Values.ToArray();

                foreach (var downloadMask in remainingDownloadMasks)
                {
                    if (this.IsCancelled) return;

                    switch (downloadMask.Value1)
                    {

                        case ProductAssetMask.VoicePrompt:
                            if (assetManifest.VoicePrompt != null)
                            {
                                NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(assetManifest.VoicePrompt.Value, StorageType.VoicePrompt);
                            }
                            else progressMessage.Exception = new Exception("Manifest does not specify a voice prompt file.");
                            break;
                        case ProductAssetMask.Firmware:
                            if (assetManifest.Firmware != null)
                            {
                                NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(assetManifest.Firmware.Value, StorageType.Firmware);
                            }
                            else progressMessage.Exception = new Exception("Manifest does not specify a firmware file.");      
                            break;
                        case ProductAssetMask.EEProm:
                            if (assetManifest.EEPromSettings != null)
                            {
                                NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(assetManifest.EEPromSettings.Value, StorageType.EEProm);
                            }
                            else progressMessage.Exception = new Exception("Manifest does not specify an eeprom file.");
                            break;
                        case ProductAssetMask.ExternalFlash:
                            if (assetManifest.ExternalFlashBinary != null)
                            {
                                NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(assetManifest.ExternalFlashBinary.Value, StorageType.External);
                            }
                            else progressMessage.Exception = new Exception("Manifest does not specify an external flash file.");
                            break;
                        case ProductAssetMask.SecondFlash:
                            if (assetManifest.SecondFlashBinary != null)
                            {
                                NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(assetManifest.SecondFlashBinary.Value, StorageType.Second);
                            }
                            else progressMessage.Exception = new Exception("Manifest does not specify an external flash file.");
                            break;
                        case ProductAssetMask.BluetoothFirmware:
                            if (assetManifest.BluetoothFirmware != null)
                            {
                                NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(assetManifest.BluetoothFirmware.Value, StorageType.BluetoothFirmware);
                            }
                            else progressMessage.Exception = new Exception("Manifest does not specify bluetooth firmware file.");
                            break;
                        case ProductAssetMask.BluetoothEEProm:
                            if (assetManifest.BluetoothEEProm != null)
                            {
                                NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(assetManifest.BluetoothEEProm.Value, StorageType.BluetoothEEProm);
                            }
                            else progressMessage.Exception = new Exception("Manifest does not specify bluetooth eeprom file.");
                            break;
                        case ProductAssetMask.BluetoothVPR:
                            if (assetManifest.BluetoothVPR != null)
                            {
                                NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(assetManifest.BluetoothVPR.Value, StorageType.BluetoothVPR);
                            }
                            else progressMessage.Exception = new Exception("Manifest does not specify bluetooth voice prompt file.");
                            break;
                        case ProductAssetMask.TinyFirmware:
                            if (assetManifest.TinyFlashBinary != null)
                            {
                                NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(assetManifest.TinyFlashBinary.Value, StorageType.TinyFirmware);
                            }
                            else progressMessage.Exception = new Exception("Manifest does not specify a firmware file.");      
                            break;
                        // Image, FirmwareVersion, SupportInfo, Preset, both info lists and
                        // CNXBootloader have no FTP case, so a mask containing any of them fails
                        // here.
                        default:
                            progressMessage.Exception = new Exception(string.Format("Product asset mask {0} not supported for FTP.", downloadMask.Value1));
                            break;
                    }
                    // Also stops if a cancel came from another thread during the loop.
                    if (progressMessage.Exception != null || this.IsCancelled) break;
                }
            }
        }

        /// <summary>
        /// Used for errors as well as cancellation: removes the handler (a new delegate instance
        /// matches the added one by target and method), cancels every pending download on the
        /// shared communicator and gives up the turn.
        /// </summary>
        protected override void OnCancel()
        {
            NetworkCommunicator.DefaultCommunicator.Completed -= new EventHandler<NetworkCommunicatorEventArgs>(this.OnDownloadComplete);
            NetworkCommunicator.DefaultCommunicator.CancelAllDownloads();
            EndTurn();
        }

        private void EndTurn()
        {
            // May be called more than once; only the call that swaps holdsTurn from 1 to 0
            // releases, so each Wait is matched by exactly one Release.
            if (Interlocked.Exchange(ref holdsTurn, 0) == 1) downloadTurn.Release();
        }

        /// <summary>
        /// Takes the device from the workflow context, replacing the one given to the constructor.
        /// </summary>
        protected override void OnCopyContext(WorkflowContext context)
        {
            device = context.Device;
        }

        /// <summary>
        /// Removes the key and reports whether it was present by comparing the count before and
        /// after under the lock; this both claims a result and ignores duplicates.
        /// </summary>
        protected bool DownloadWasOnList(string requestKey)
        {
            int countBefore = 0;
            int countAfter = 0;

            lock (remainingDownloads)
            {
                countBefore = this.remainingDownloads.Count;
                this.remainingDownloads.Remove(requestKey);
                countAfter = this.remainingDownloads.Count;
            }

            return (countBefore != countAfter);
        }

        protected void EvaluateProgress()
        {
            // When no keys remain, the handler is removed and the turn is freed for the next
            // downloader before the final events are raised.
            if (this.remainingDownloads.Count == 0)
            {
                NetworkCommunicator.DefaultCommunicator.Completed -= new EventHandler<NetworkCommunicatorEventArgs>(this.OnDownloadComplete);
                EndTurn();
                OnWorkflowNodeChanged(WorkflowEventType.Progress, this.progressMessage, 1.0f);
                // Finished follows the final Progress event about 250 ms later, on a continuation
                // thread.
                Task.Delay(250).ContinueWith((prms) =>
                {
                    OnWorkflowNodeChanged(WorkflowEventType.Finished, this.progressMessage, 1.0f);
                });
            }
            else
            {
                // Done over total: with 4 keys and 1 still outstanding, 3 / 4 gives 0.75.
                int progressValue = totalNumberOfAssets - remainingDownloads.Count;
                OnWorkflowNodeChanged(WorkflowEventType.Progress, this.progressMessage, (float)progressValue / (float)totalNumberOfAssets);
            }
        }

        #endregion

        #region IWorkflowAssetSource implementation

        /// <summary>
        /// Constant key for this asset source.
        /// </summary>
        public string AssetSourceProviderKey
        {
            get { return "MAIN"; }
        }

        #endregion
    }
}
