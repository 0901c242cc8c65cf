/*
 * Downloads a large file such as an installer or a driver through the shared NetworkCommunicator
 * and reports progress and completion as workflow node events. OnStart subscribes to the
 * communicator's Completed event and then starts an asynchronous download that depends on the
 * asset type. Progress callbacks are forwarded as Progress events. When a download completes, the
 * handler either stores the FileResource and raises Finished, or cancels and raises Errored. Both
 * paths remove the subscription. OnCancel also removes it and cancels every download on the shared
 * communicator.
 */
using System;
using System.Collections.Generic;
using Common.DTO;
using Common.Net;
using Common.Workflow.Messages;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// Download large asset. E.g. Driver, Installer
    /// </summary>
    public class LargeAssetDownloader : WorkflowNode, IWorkflowLargeAssetSource
    {
        public enum LargeAssetType
        {
            Application,
            Driver,
            WavesDriver64,
            /// <summary>
            /// These aliases share values with Application and Driver, so the switch in OnStart
            /// treats them the same way.
            /// </summary>
            ApplicationInstaller = Application,
            DeviceDriver = Driver
        };

        protected CommonDevice Device { get; set; }

        protected LargeAssetDownloader.LargeAssetType AssetType { get; set; }

        protected string Uri { get; set; }

        public DeviceSupportInfo SupportInfo { get; set; }

        protected WorkflowMessage ProgressMessage { get; set; }

        public FileResource LargeFile { get; set; }

        /// <summary>
        /// Returns null until a download has finished with a file.
        /// </summary>
        public byte[] FileBytes
        {
            get
            {
                return LargeFile == null ? null : LargeFile.FileBytes;
            }
        }

        /// <summary>
        /// This node exposes only a single file, so the list is always null.
        /// </summary>
        public IEnumerable<byte[]> FilesBytes
        {
            get
            {
                return null;
            }
        }

        public LargeAssetDownloader(
            CommonDevice _device, 
            LargeAssetDownloader.LargeAssetType largeAsset,
            WorkflowTolerance tolerance,
            DeviceSupportInfo info = null)
        {
            Device = _device;
            AssetType = largeAsset;
            SupportInfo = info;
            ProgressMessage = new WorkflowMessage();
        }

        protected override void OnStart()
        {
            // The handler is attached before the download starts, so a completion cannot be raised
            // before anyone listens for it.
            Common.Net.NetworkCommunicator.DefaultCommunicator.Completed += DefaultCommunicator_Completed;

            switch(AssetType)
            {
                case LargeAssetType.Application:

                    NetworkCommunicator.DefaultCommunicator.DownloadLargeFileResourceAsync(string.Empty,
                        StorageType.NewInstaller, OnProgress);

                    break;

                case LargeAssetType.Driver:

                    // The driver is requested by the file name chosen in GetDriverFileName; the
                    // installer cases pass an empty name.
                    NetworkCommunicator.DefaultCommunicator.DownloadLargeFileResourceAsync(GetDriverFileName(),
                        StorageType.Driver, OnProgress);
                    break;

                case LargeAssetType.WavesDriver64:

                    // Like the installer, the newest Waves driver installer of its storage.
                    NetworkCommunicator.DefaultCommunicator.DownloadLargeFileResourceAsync(string.Empty,
                        StorageType.WavesDriverInstaller, OnProgress);
                    break;
            }
        }

        private string GetDriverFileName()
        {
            // The choice follows the operating system's bitness, not the running process, so a
            // 32-bit process on 64-bit Windows gets the x64 installer.
            return Environment.Is64BitOperatingSystem ? "WinUsbDriverInstallerx64.msi" : "WinUsbDriverInstallerx86.msi"; 
        }

        /// <summary>
        /// Returns the Uri of the first support entry whose trimmed key equals "x64" or "x86" for
        /// this OS. It returns an empty string when SupportInfo is null or no key matches.
        /// </summary>
        protected string GetDriverUri()
        {
            var ret = "";
            var archString = "x86";

            if(Environment.Is64BitOperatingSystem)
            {
                archString = "x64";
            }

            if(SupportInfo != null)
            {
                foreach(DeviceUri duri in SupportInfo.SupportUris)
                {
                    if(archString == duri.UriKey.Trim())
                    {
                        ret = duri.Uri;

                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// The chunk argument is ignored; each callback becomes one Progress event on the shared
        /// ProgressMessage.
        /// </summary>
        protected void OnProgress(float progress,byte[] chunk)
        {
            OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, progress);
        }

        protected void DefaultCommunicator_Completed(object sender, NetworkCommunicatorEventArgs e)
        {
            // The handler does not check which request finished, so any download completion on the
            // shared communicator is handled while this node is subscribed.
            if(e.OperationType == DUDOperation.Download)
            {
                if(e.Exception != null)
                {
                    // OnCancel runs first, which unsubscribes and cancels every pending download
                    // on the communicator before the error is reported.
                    OnCancel();

                    ProgressMessage.Exception = e.Exception;

                    OnWorkflowNodeChanged(WorkflowEventType.Errored, ProgressMessage, 0);
                }
                else
                {
                    switch(e.DownloadParameters.StorageType)
                    {
                        case StorageType.Driver:
                        case StorageType.Installer:
                        case StorageType.TBv2Installer:
                        case StorageType.NewInstaller:
                        case StorageType.MerlinInstaller:
                        case StorageType.WavesDriverInstaller:
                        case StorageType.Outsourced:

                            // A result that is not a FileResource becomes null through the as
                            // cast, and the node still finishes with LargeFile set to null.
                            this.FinishDownload(e.Result as FileResource);

                            break;

                        // For these storage types nothing is raised and the handler stays
                        // attached, so the node does not finish from this completion.
                        case StorageType.Preset:
                            break;

                        case StorageType.VoicePrompt:
                            break;

                        case StorageType.External:
                            break;

                        case StorageType.Manifest:
                            break;
                    }
                }
            }
        }

        protected void FinishDownload(FileResource file)
        {
            LargeFile = file;

            // Unsubscribing here keeps later completions on the shared communicator from reaching
            // a node that has already finished.
            NetworkCommunicator.DefaultCommunicator.Completed -= DefaultCommunicator_Completed;
            OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, 1);
            // Progress is raised at 1 before Finished, so listeners see full progress first.
            OnWorkflowNodeChanged(WorkflowEventType.Finished, ProgressMessage, 1);
        }

        protected override void OnCancel()
        {
            NetworkCommunicator.DefaultCommunicator.Completed -= DefaultCommunicator_Completed;
            // This cancels all downloads on the shared communicator, not only the one this node
            // started.
            NetworkCommunicator.DefaultCommunicator.CancelAllDownloads();
        }

        protected override void OnCopyContext(WorkflowContext context)
        {
            // The device always comes from the context, replacing the one given to the
            // constructor.
            Device = context.Device;

            IWorkflowAssetSource source = context.GetAssetSourceByKey(AssetSourceKey);

            if(source != null)
            {
                // The support info from the constructor is kept unless the keyed asset source
                // provides a non-null one.
                if(source.SupportInfo != null)
                {
                    SupportInfo = source.SupportInfo;
                }
            }
        }
    }
}
