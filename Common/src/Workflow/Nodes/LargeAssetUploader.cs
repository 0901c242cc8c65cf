/*
 * Exposes a large file fetched through the shared default NetworkCommunicator as a workflow asset.
 * Starting subscribes to the communicator's Completed event. A completed download of one of the
 * listed storage types stores its result in LargeFile, unsubscribes, and reports progress 1 and
 * Finished. A download error cancels all downloads and reports Errored with the exception carried
 * in the shared ProgressMessage. GetDriverUri picks the support URI that matches the OS bitness,
 * and OnCopyContext refreshes the device and support info from the workflow context.
 */
using Common.DTO;
using Common.Net;
using System;
using System.Collections.Generic;

namespace Common.Workflow.Nodes
{
    public class LargeAssetUploader : WorkflowNode, IWorkflowLargeAssetSource
    {

        protected CommonDevice Device { get; set; }
        protected LargeAssetType AssetType { get; set; }
        protected string Uri { get; set; }
        public DeviceSupportInfo SupportInfo { get; set; }
        /// <summary>
        /// A single message instance is reused for every progress, error and finish event, so the
        /// exception set on error travels in this same object.
        /// </summary>
        protected WorkflowMessage ProgressMessage { get; set; }
        public FileResource LargeFile
        { 
            get;
            set;
        }

        /// <summary>
        /// Returns null until a finished download has set LargeFile.
        /// </summary>
        public byte[] FileBytes
        {
            get
            {
                if (LargeFile != null)
                {
                    return LargeFile.FileBytes;
                }

                return null;
            }
        }

        /// <summary>
        /// Always null here, so FileBytes is the only property that carries data.
        /// </summary>
        public IEnumerable<byte[]> FilesBytes
        {
            get
            {
                return null;
            }
        }

        public LargeAssetUploader(CommonDevice _device, LargeAssetType largeAsset, WorkflowTolerance tolerance, DeviceSupportInfo info = null)
        {
            Device = _device;
            AssetType = largeAsset;
            SupportInfo = info;
            //set up a shared progress message
            ProgressMessage = new WorkflowMessage();
        }

        /// <summary>
        /// The handler is removed again in FinishDownload or OnCancel.
        /// </summary>
        protected override void OnStart()
        { 
            //subscribe to the completed event so we can handle the end of the download
            NetworkCommunicator.DefaultCommunicator.Completed += DefaultCommunicator_Completed;
        }

        /// <summary>
        /// The first SupportUris entry whose trimmed UriKey exactly equals the key wins. On a
        /// 64-bit OS the key is "x64", so " x64 " matches but "X64" does not. With no SupportInfo
        /// or no match, the result is an empty string.
        /// </summary>
        protected string GetDriverUri()
        {
            string uri = "";

            string uriKey = "x86";
            if (Environment.Is64BitOperatingSystem)
            {
                uriKey = "x64";
            }

            if (SupportInfo != null)
            {
                foreach (DeviceUri driverUri in SupportInfo.SupportUris)
                {
                    if (uriKey == driverUri.UriKey.Trim())
                    {
                        uri = driverUri.Uri;
                        break;
                    }
                }
            }
            return uri;
        }

        protected void OnProgress(float progress, byte[] chunk)
        {
            OnWorkflowNodeChanged(
                WorkflowEventType.Progress,
                ProgressMessage,
                progress
                );
        }

        protected void DefaultCommunicator_Completed(object sender, NetworkCommunicatorEventArgs e)
        {
            // Completions of other operation types are ignored.
            if (e.OperationType == DUDOperation.Download)
            {
                if (e.Exception != null)
                {
                    // OnCancel unsubscribes and cancels all downloads on the shared communicator
                    // before the error is reported.
                    OnCancel();
                    ProgressMessage.Exception = e.Exception;
                    OnWorkflowNodeChanged(WorkflowEventType.Errored, ProgressMessage, 0); 
                }
                else
                {
                    // A successful download of any storage type not listed is ignored, and the
                    // node stays subscribed and unfinished.
                    switch (e.DownloadParameters.StorageType)
                    {
                        case StorageType.Driver:
                        case StorageType.Installer:
                        case StorageType.TBv2Installer:
                        case StorageType.NewInstaller:
                        case StorageType.MerlinInstaller:
                        case StorageType.WavesDriverInstaller:
                        case StorageType.Outsourced:
                            {
                                // The as cast yields null when Result is not a FileResource, so
                                // Finished can still be reported with LargeFile null.
                                FinishDownload(e.Result as FileResource);
                                break;
                            }
                    }
                }
            }
        }

        protected void FinishDownload(FileResource file)
        {
            // LargeFile is set before the events fire, so listeners that read FileBytes see the
            // new file.
            LargeFile = file;

            //unsubscribe from the network events
            NetworkCommunicator.DefaultCommunicator.Completed -= DefaultCommunicator_Completed;
            //send progress complete
            OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, 1F);
            //send finished
            OnWorkflowNodeChanged(WorkflowEventType.Finished, ProgressMessage, 1F);
        }

        protected override void OnCancel()
        {
            //unsubscribe from the network events
            NetworkCommunicator.DefaultCommunicator.Completed -= DefaultCommunicator_Completed;
            //cancel all current downloads
            NetworkCommunicator.DefaultCommunicator.CancelAllDownloads();
        }

        protected override void OnCopyContext(WorkflowContext context)
        {
            Device = context.Device;
            // SupportInfo is replaced only when the matching source supplies a non-null value.
            // Otherwise the value given to the constructor is kept.
            IWorkflowAssetSource assetSource = context.GetAssetSourceByKey(AssetSourceKey);
            if (assetSource != null)
            {
                if (assetSource.SupportInfo != null)
                {
                    SupportInfo = assetSource.SupportInfo;
                }
            }
        }

        public enum LargeAssetType
        {
            Application,
            Driver
        }
    }
}
