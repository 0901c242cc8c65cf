/*
 * Fetches either a remote listing or a single named file through the shared network communicator,
 * and reports the outcome as workflow progress, error and finish events. OnStart subscribes to the
 * communicator's Completed event and then picks a request based on the storage type and on whether
 * a remote file name was given. The Completed handler skips completions tagged with another
 * storage type. For a listing it stores the result in one of three public properties; for a file
 * it writes the bytes under the shared data path. FinishDownload and OnCancel both detach the
 * handler that OnStart attached.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Common.DTO;
using Common.Net;
using Common.Workflow.Messages;

namespace Common.Workflow.Nodes
{
    public class StorageDownloader : WorkflowNode
    {        
        #region protected
        /// <summary>
        /// Sent with each request and compared with the storage type carried back in each
        /// completion, so completions tagged with a different storage type are ignored by this
        /// node.
        /// </summary>
        public StorageType StorageType { get; set; }
        
        protected WorkflowTolerance Tolerance { get; set; }
        
        /// <summary>
        /// One message instance is reused for every progress, error and finish event this node
        /// raises; error paths attach their exception to it.
        /// </summary>
        protected WorkflowMessage ProgressMessage { get; set; }
        
        /// <summary>
        /// Null selects listing mode; otherwise it names the file to request and also the file name
        /// written under the shared data path.
        /// </summary>
        protected string RemoteFileName { get; set; }
        /// <summary>
        /// Only passed on in listing mode when StorageType is AppVersion.
        /// </summary>
        protected string Platform { get; set; }        
        #endregion
        #region public
        
        /// <summary>
        /// Filled only in listing mode for the Notification storage type; the as cast leaves it
        /// null if the result has another type.
        /// </summary>
        public IEnumerable<Notification> NotificationList { get; set;}
        
        public IEnumerable<VersionInfo> AppVersionList { get; set;}

        public IEnumerable<string> StorageList { get; set; }

        /// <summary>
        /// Set in file mode from the completion result; null if the result is not a FileResource.
        /// </summary>
        public FileResource StorageFile { get; set; }        
        #endregion

        #region Constructor
        public StorageDownloader(StorageType storageType, WorkflowTolerance tolerance, string remoteFileName = null, string platform = null)
        {
            Platform = platform;
            RemoteFileName = remoteFileName;
            StorageType = storageType;
            Tolerance = tolerance;
            // Created here so the progress callback and the completion handler never receive a
            // null message.
            ProgressMessage = new WorkflowMessage();
        }       
        #endregion

        #region WorkFlowNode overrides      
        protected override void OnStart()
        {
            // The handler is attached before any request is issued, so a completion raised for the
            // request already finds it subscribed.
            NetworkCommunicator.DefaultCommunicator.Completed += DefaultCommunicator_Completed;

            // Listing mode: each installer storage type and Notification request the list type
            // with the same name, AppVersion uses a separate call that takes Platform, and every
            // other storage type falls back to ListType.Storage.
            if (RemoteFileName == null)
            {
                if (StorageType == StorageType.Installer)
                {
                    NetworkCommunicator.DefaultCommunicator.DownloadSystemListResourceAsync(ListType.Installer, StorageType);
                }
                else if (StorageType == StorageType.TBv2Installer)
                {
                    NetworkCommunicator.DefaultCommunicator.DownloadSystemListResourceAsync(ListType.TBv2Installer, StorageType);
                }
		else if (StorageType == StorageType.NewInstaller)
                {
                    NetworkCommunicator.DefaultCommunicator.DownloadSystemListResourceAsync(ListType.NewInstaller, StorageType);
                }
		else if (StorageType == StorageType.MerlinInstaller)
                {
                    NetworkCommunicator.DefaultCommunicator.DownloadSystemListResourceAsync(ListType.MerlinInstaller, StorageType);
                }
                else if (StorageType == StorageType.WavesDriverInstaller)
                {
                    NetworkCommunicator.DefaultCommunicator.DownloadSystemListResourceAsync(ListType.WavesDriverInstaller, StorageType);
                }                
                else if (StorageType == StorageType.Notification)
                {
                    NetworkCommunicator.DefaultCommunicator.DownloadSystemListResourceAsync(ListType.Notification, StorageType);
                }
                else if (StorageType == StorageType.AppVersion)
                {                    
                    NetworkCommunicator.DefaultCommunicator.DownloadAppVersionListResourceAsync(Platform);
                }                
                else
                {
                    NetworkCommunicator.DefaultCommunicator.DownloadSystemListResourceAsync(ListType.Storage, StorageType);
                }
            }
            else
            {
                // Only these two storage types use the large-file call with the OnProgress
                // callback; other files are fetched without intermediate progress events.
                if (StorageType == StorageType.WavesDriverInstaller || StorageType == StorageType.TBv2Installer)
                {
                    NetworkCommunicator.DefaultCommunicator.DownloadLargeFileResourceAsync(RemoteFileName, StorageType, OnProgress);
                }
                else
                {
                    NetworkCommunicator.DefaultCommunicator.DownloadFileResourceAsync(RemoteFileName, StorageType);
                }
            }           
        }

        /// <summary>
        /// Forwards the communicator's progress value unchanged as a Progress event on the shared
        /// message.
        /// </summary>
        protected void OnProgress(float progress, byte[] chunk)
        {            
            OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, progress);
        }

        protected void DefaultCommunicator_Completed(object sender, NetworkCommunicatorEventArgs e)
        {
            // A completion with null DownloadParameters passes this filter; the listing branch
            // below then reads DownloadParameters.StorageType.
            if (e.DownloadParameters != null && e.DownloadParameters.StorageType != StorageType)
            {
                return;
            }

            // Completions of other operation types are ignored, and the handler stays subscribed.
            if (e.OperationType == DUDOperation.Download)
            {
                if (e.Exception != null)
                {
                    // OnCancel runs first, which detaches the handler and calls CancelAllDownloads
                    // on the shared communicator; only after that is the error reported with
                    // progress 0.
                    OnCancel();
                    ProgressMessage.Exception = e.Exception;
                    OnWorkflowNodeChanged(WorkflowEventType.Errored, ProgressMessage, 0f); 
                }
                else
                {
                    if (RemoteFileName == null)
                    {
						// The type of the result is inferred from the storage type of the
						// completion, not from this node's own field; the filter above makes the
						// two match whenever the completion carries parameters.
						if (e.DownloadParameters.StorageType == StorageType.Notification)
			            {
							NotificationList = e.Result as IEnumerable<Notification>;
						}
						else if (e.DownloadParameters.StorageType == StorageType.AppVersion)
						{
							AppVersionList = e.Result as IEnumerable<VersionInfo>;
						}
			            else
			            {
							StorageList = e.Result as IEnumerable<string>;
						}
						
						FinishDownload();
                    }
                    else
                    {                        
                        StorageFile = e.Result as FileResource;
                        // The disk write runs on a thread-pool task, so this handler returns
                        // before the file is saved. Cancellation is checked before writing and
                        // again before finishing.
                        System.Threading.Tasks.Task.Run(() =>
                        {
                            if (StorageFile != null)
                            {
                                if (IsCancelled == false)
                                {
                                    try
                                    {
                                        // For example, RemoteFileName "a.bin" is written to
                                        // Path.Combine(SharedDataPath, "a.bin"), replacing any
                                        // existing file with that name.
                                        File.WriteAllBytes(Path.Combine(FileLocations.SharedDataPath, RemoteFileName), StorageFile.FileBytes);
				    }
                                    catch (Exception ex)
                                    {
                                        // A write failure reports Errored and is logged, then
                                        // returns without FinishDownload, so no Finished event
                                        // follows.
                                        ProgressMessage.Exception = ex;
                                        OnWorkflowNodeChanged(WorkflowEventType.Errored, ProgressMessage, 0f);
                                        Logger.LogException(ex);
                                        return;
                                    }
                                }
                            }

                            if (IsCancelled == false)
                            {
                                FinishDownload();
                            }
                        });
                    }
                }
            }
        }        

        /// <summary>
        /// Detaches the handler first, then raises Progress at 1 followed by Finished, so listeners
        /// see a full bar before the finish event.
        /// </summary>
        protected void FinishDownload()
        {
            NetworkCommunicator.DefaultCommunicator.Completed -= DefaultCommunicator_Completed;
            OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, 1f);
            OnWorkflowNodeChanged(WorkflowEventType.Finished, ProgressMessage, 1f);
        }

        /// <summary>
        /// Also called from the error path in the completion handler.
        /// </summary>
        protected override void OnCancel()
        {
            NetworkCommunicator.DefaultCommunicator.Completed -= DefaultCommunicator_Completed;
            NetworkCommunicator.DefaultCommunicator.CancelAllDownloads();
        }

        /// <summary>
        /// No context values are read into this node.
        /// </summary>
        protected override void OnCopyContext(WorkflowContext context)
        {
        }
        #endregion
    }
}
