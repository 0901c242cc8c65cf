/*
 * Deletes or uploads one stored item through the shared NetworkCommunicator, authenticating first
 * when needed. OnStart subscribes to the communicator's Completed event and then starts either the
 * storage operation or an authentication. Completion events then drive the node: a finished login
 * restarts the storage operation, and a matching delete or upload finishes the node. Because the
 * communicator is shared, events are matched against this node's storage type and file name. The
 * handler is detached again on finish or cancel.
 */
using System;
using System.Net;
using System.Security.Cryptography;
using Common.DTO;
using Common.Net;
using Common.Workflow.Messages;

namespace Common.Workflow.Nodes
{
    public class StorageModifier : WorkflowNode
    {
        protected WorkflowTolerance Tolerance { get; set; }
        protected WorkflowMessage ProgressMessage { get; set; }
        protected DUDOperation Operation { get; set; }
        protected string FileName { get; set; }
        protected string OptionalArgs { get; set; }
        protected int Id { get; set; }
        protected object UploadObject { get; set; }
        /// <summary>
        /// Set before each authentication attempt, so an Unauthorized error triggers at most one
        /// login; a second failure is reported as an error.
        /// </summary>
        protected bool AuthenticationAttempted { get; set; }
        protected Common.DTO.StorageType StorageType { get; set; }

        public StorageModifier(Common.DTO.StorageType storageType, WorkflowTolerance tolerance,
            DUDOperation operation, string fileName, string optionalArgs = null, int id = 0, object uploadObject = null)
        {
            this.StorageType = storageType;
            this.Tolerance = tolerance;
            this.ProgressMessage = new WorkflowMessage();
            this.Operation = operation;
            this.FileName = fileName;
            this.OptionalArgs = optionalArgs;
            this.AuthenticationAttempted = false;
            this.Id = id;
            this.UploadObject = uploadObject;
        }

        protected override void OnStart()
        {
            // Subscribing before the request starts means an early completion cannot be missed.
            NetworkCommunicator.DefaultCommunicator.Completed += new EventHandler<NetworkCommunicatorEventArgs>(DefaultCommunicator_Completed);

            if (NetworkCommunicator.DefaultCommunicator.IsAuthenticated())
            {
                TryStorageOperation();
            }
            else
            {
                TryAuthentication();
            }
        }

        private void TryAuthentication()
        {
            AuthenticationAttempted = true;
            NetworkCommunicator.DefaultCommunicator.AuthenticateAsync();
        }

        private void TryStorageOperation()
        {
            // Notification items are addressed by Id for deletes and by UploadObject for uploads,
            // while other storage types use FileName. The two installer types use the large-file
            // upload, which reports progress through OnProgress.
            if (Operation == DUDOperation.Delete)
            {
                if (StorageType == Common.DTO.StorageType.Notification)
                {
                    NetworkCommunicator.DefaultCommunicator.DeleteObjectAsync(Id, StorageType);
                }
                else
                {
                    NetworkCommunicator.DefaultCommunicator.DeleteFileAsync(FileName, StorageType);
                }
            }
            else
            {
                if (StorageType == Common.DTO.StorageType.Notification)
                {
                    NetworkCommunicator.DefaultCommunicator.UploadObjectAsync(UploadObject, Common.DTO.StorageType.Notification);
                }
                else if (StorageType == Common.DTO.StorageType.WavesDriverInstaller)
                {
                    NetworkCommunicator.DefaultCommunicator.UploadLargeFileResourceAsync(FileName, Common.DTO.StorageType.WavesDriverInstaller, new Action<float, byte[]>(OnProgress));
                }
                else if (StorageType == Common.DTO.StorageType.TBv2Installer)
                {
                    NetworkCommunicator.DefaultCommunicator.UploadLargeFileResourceAsync(FileName, Common.DTO.StorageType.TBv2Installer, new Action<float, byte[]>(OnProgress));
                }
                else
                {
                    NetworkCommunicator.DefaultCommunicator.UploadFileAsync(FileName, StorageType, OptionalArgs);
                }

            }

        }

        /// <summary>
        /// Retries through authentication only for an HTTP 401 inside a WebException, and only if
        /// no login has been tried yet. Anything else cancels and reports Errored with progress 0.
        /// </summary>
        private void HandleException(Exception ex)
        {
            if (!AuthenticationAttempted)
            {
                var webEx = ex as WebException;
                if (webEx != null)
                {
                    var response = webEx.Response as HttpWebResponse;

                    if (response != null)
                    {
                        if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            TryAuthentication();
                            return;
                        }
                    }
                }
            }

            // OnCancel detaches the handler, so no further events reach this node after the error.
            OnCancel();
            ProgressMessage.Exception = ex;
            OnWorkflowNodeChanged(WorkflowEventType.Errored, ProgressMessage, 0.0f);

        }

        /// <summary>
        /// The chunk argument is ignored and only the fraction is forwarded, which fits the
        /// Action&lt;float, byte[]&gt; the large-file upload takes.
        /// </summary>
        protected void OnProgress(float progress, byte[] chunk)
        {
            OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, progress);
        }

        /// <summary>
        /// Receives every Completed event of the shared communicator. Exceptions are handled before
        /// an event is matched to this node, so an error from any delete or upload reaches
        /// HandleException.
        /// </summary>
        protected void DefaultCommunicator_Completed(object sender, NetworkCommunicatorEventArgs e)
        {
            if (e.OperationType == DUDOperation.Delete)
            {
                if (e.Exception != null)
                {
                    HandleException(e.Exception);
                    return;
                }

                // A delete finishes the node only when both the storage type and the remote file
                // name match this node's.
                if (e.DeleteParameters.StorageType == StorageType && e.DeleteParameters.RemoteFileName == FileName)
                {
                    FinishModification();
                }
            }
            else if (e.OperationType == DUDOperation.Upload)
            {
                if (e.Exception != null)
                {
                    HandleException(e.Exception);
                    return;
                }

                // A finished login arrives as an upload or download with RequestType.Login and
                // ObjectType.Authorization, and it restarts the storage operation.
                if (e.RequestType == RequestType.Login && e.UploadParameters.ObjectType == ObjectType.Authorization)
                {
                    if (e.Exception != null)
                    {
                        HandleException(e.Exception);
                        return;
                    }
                    TryStorageOperation();
                }
                else if (e.UploadParameters.StorageType == StorageType && e.UploadParameters.LocalFileName == FileName)
                {
                    // An upload finishes the node only when both the storage type and the local
                    // file name match.
                    FinishModification();
                }
            }
            else if (e.OperationType == DUDOperation.Download)
            {
                if (e.RequestType == RequestType.Login && e.DownloadParameters.ObjectType == ObjectType.Authorization)
                {
                    if (e.Exception != null)
                    {
                        HandleException(e.Exception);
                        return;
                    }
                    TryStorageOperation();
                }
            }
        }
        /// <summary>
        /// Detaches the handler before reporting, then sends progress 1 followed by Finished.
        /// </summary>
        protected void FinishModification()
        {
            NetworkCommunicator.DefaultCommunicator.Completed -= DefaultCommunicator_Completed;

            OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, 1);
            OnWorkflowNodeChanged(WorkflowEventType.Finished, ProgressMessage, 1);
        }

        /// <summary>
        /// Detaches from the shared communicator and asks it to cancel its downloads.
        /// </summary>
        protected override void OnCancel()
        {
            NetworkCommunicator.DefaultCommunicator.Completed -= DefaultCommunicator_Completed;
            NetworkCommunicator.DefaultCommunicator.CancelAllDownloads();
        }


        protected override void OnCopyContext(WorkflowContext context)
        {
        }
    }

}
