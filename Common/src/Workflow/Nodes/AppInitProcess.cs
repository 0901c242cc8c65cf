/*
 * Runs a startup check as a workflow node. On start, a background thread uploads tracking info for
 * the given version, asks the server for the app version, and then waits up to 30 seconds on an
 * AutoResetEvent. The Completed handler, attached to the shared default communicator, starts a
 * notification download once the version arrives. It then fills the shared message and signals the
 * event. The thread reports Finished or Errored, depending on whether the message holds an
 * exception.
 */
using Common.DTO;
using Common.Net;
using Common.Workflow.Messages;
using System;
using System.Net.NetworkInformation;
using System.Threading;
using System.Reflection;

namespace Common.Workflow.Nodes
{
    public class AppInitProcess : WorkflowNode
    {
        #region protected
        /// <summary>
        /// The handler sets this event after the notification completes, after a download fails, or
        /// when it sees cancellation; the worker thread waits on it.
        /// </summary>
        protected AutoResetEvent resetEvent;
        protected Common.Workflow.Messages.AppInfoMessage processMessage;
        protected Thread ProcessThread {get;set;}
        protected WorkflowMessage ProcessMessage { get{ return processMessage;}}
        protected VersionInfo appVersionInfo;
        /// <summary>
        /// If the wait on resetEvent runs past this many seconds, the node reports Errored with
        /// progress 0.
        /// </summary>
        protected const int WAIT_TIMEOUT_SECONDS = 30;
        #endregion

        #region Constructor
        public AppInitProcess(VersionInfo versionInfo)        
        {
            appVersionInfo = versionInfo;
        }

        #endregion

        #region WorkFlowNode overrides
        protected override void OnStart()
        {
            // Each start gets a new message and event, so a restarted node doesn't see the data or
            // signal left by the previous run.
            processMessage = new Common.Workflow.Messages.AppInfoMessage();
            resetEvent = new AutoResetEvent(false);
            ProcessThread = new Thread(CheckAppVersionOnServer);
            // A background thread doesn't keep the process alive while it waits up to 30 seconds.
            ProcessThread.IsBackground = true;
            ProcessThread.Start();
        }        

        protected void CheckAppVersionOnServer()
        {
            if (IsCancelled)
                return;

            // The handler is attached before any request is issued, so a fast completion can't be
            // missed.
            NetworkCommunicator.DefaultCommunicator.Completed += DefaultCommunicator_Completed;

            NetworkCommunicator.DefaultCommunicator.UploadObjectAsync(new TrackingInfo(appVersionInfo), StorageType.Unknown);
            OnWorkflowNodeChanged(WorkflowEventType.Progress, ProcessMessage, 
                0.33f);


            NetworkCommunicator.DefaultCommunicator.DownloadSystemObjectResourceAsync(ObjectType.AppVersion);            

            // True means the handler signalled; false means 30 seconds passed with no signal.
            if (resetEvent.WaitOne(TimeSpan.FromSeconds(WAIT_TIMEOUT_SECONDS)))
            {
                if (IsCancelled)
                {
                    return;
                }
                System.Threading.Thread.Sleep(200);
                // The handler sets an exception here when either download fails.
                if (ProcessMessage.Exception != null)
                {
                    OnWorkflowNodeChanged(WorkflowEventType.Errored, ProcessMessage, 1f);
                }
                else
                {                    
                    OnWorkflowNodeChanged(WorkflowEventType.Finished, ProcessMessage, 1f);
                }
            }
            else
            {
                ProcessMessage.Exception = new Exception("Timeout waiting for app version.");
                OnWorkflowNodeChanged(WorkflowEventType.Errored, ProcessMessage, 0);                
            }
        }


        private void DefaultCommunicator_Completed(object sender, NetworkCommunicatorEventArgs e)
        {
            if (IsCancelled)
            {
                resetEvent.Set();
                return;
            }

            // Completions for other operations on the shared communicator, including the tracking
            // upload, arrive here too and are ignored.
            if (e.OperationType == DUDOperation.Download)
            {
                if (e.RequestType == RequestType.System && e.DownloadParameters.ObjectType == ObjectType.AppVersion ||
                   e.RequestType == RequestType.System && e.DownloadParameters.ObjectType == ObjectType.Notification)
                {
                     // Only the notification completion detaches the handler, whether it succeeded
                     // or failed; after an AppVersion result the handler stays attached for the
                     // follow-up request.
                     if (e.DownloadParameters.ObjectType == ObjectType.Notification)
                        NetworkCommunicator.DefaultCommunicator.Completed -= DefaultCommunicator_Completed;
                   
                    if (e.Exception != null)
                    {
                        ProcessMessage.Exception = e.Exception;
                        OnWorkflowNodeChanged(WorkflowEventType.Progress, ProcessMessage, 1f);
                        resetEvent.Set();
                    }
                    else
                    {
                        if (e.DownloadParameters.ObjectType == ObjectType.AppVersion)
                        {
                            processMessage.AppVersion = (VersionInfo)e.Result;
                            System.Version ver = Assembly.GetEntryAssembly().GetName().Version;                                                       
                            NetworkCommunicator.DefaultCommunicator.DownloadNotificationObjectResourceAsync(string.Format("{0}.{1}.{2}",ver.Major, ver.Minor ,ver.Build));
                        }                        
                        else if (e.DownloadParameters.ObjectType == ObjectType.Notification)
                        {
                            processMessage.Notification = (Notification)e.Result;
                            OnWorkflowNodeChanged(WorkflowEventType.Progress, ProcessMessage, 1f);
                            resetEvent.Set();
                        }                     
                    }
                }
            }
        }
       

        /// <summary>
        /// The handler is detached before downloads are cancelled, so any completions raised by the
        /// cancellation don't reach it.
        /// </summary>
        protected override void OnCancel()
        {
            NetworkCommunicator.DefaultCommunicator.Completed -= DefaultCommunicator_Completed;
            NetworkCommunicator.DefaultCommunicator.CancelAllDownloads();
            
        }
        
        protected override void OnCopyContext(WorkflowContext context)
        {
        }
        #endregion
    }
}
