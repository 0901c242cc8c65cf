/*
 * Fetches the driver version object from the shared NetworkCommunicator on a background thread and
 * reports it in a WaveDriverInfoMessage. OnStart creates the message and the AutoResetEvent before
 * it starts the thread, so the worker and the Completed handler share them. The worker subscribes,
 * starts the async download, then waits up to 30 seconds for the handler to signal. The handler
 * copies the result and exception, unsubscribes and sets the event, and the worker then reports
 * Errored or Finished. On a timeout the worker reports Errored with progress 0.
 */
using Common.DTO;
using Common.Net;
using Common.Workflow.Messages;
using System;
using System.Threading;

namespace Common.Workflow.Nodes
{
    public class WaveDriverVersionProcess : WorkflowNode
    {
        protected AutoResetEvent resetEvent;
        protected WaveDriverInfoMessage processMessage;
        protected Thread ProcessThread { get; set; }
        protected WorkflowMessage ProcessMessage { get { return processMessage; } }
        protected const int WAIT_TIMEOUT_SECONDS = 30;

        public WaveDriverVersionProcess()
        {
        }

        protected override void OnStart()
        {

            processMessage = new WaveDriverInfoMessage();

            // Starts unsignalled, so the worker blocks until the handler calls Set or the timeout
            // expires.
            resetEvent = new AutoResetEvent(false);

            ProcessThread = new Thread(CheckWaveDriverVersionOnServer);
            ProcessThread.IsBackground = true;
            ProcessThread.Start();

        }

        protected void CheckWaveDriverVersionOnServer()
        {
            if (IsCancelled)
            {
                return;
            }

            // Attached before the request is sent, so its completion cannot be missed.
            NetworkCommunicator.DefaultCommunicator.Completed += DefaultCommunicator_Completed;
            NetworkCommunicator.DefaultCommunicator.DownloadSystemObjectResourceAsync(ObjectType.DriverVersion);
            OnWorkflowNodeChanged(WorkflowEventType.Progress, ProcessMessage, 0.33f);

            if (resetEvent.WaitOne(TimeSpan.FromSeconds(WAIT_TIMEOUT_SECONDS)))
            {
                // If cancelled while waiting, the node returns without raising any further event.
                if (IsCancelled)
                {
                    return;
                }

                Thread.Sleep(50);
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
                ProcessMessage.Exception = new Exception("Timeout waiting for wave driver version.");
                OnWorkflowNodeChanged(WorkflowEventType.Errored, ProcessMessage, 0f);
            }
        }

        /// <summary>
        /// When cancelled, it still sets the event so the worker wakes at once instead of waiting
        /// out the 30 seconds; the worker then sees IsCancelled and returns.
        /// </summary>
        private void DefaultCommunicator_Completed(object sender, NetworkCommunicatorEventArgs e)
        {
            if (IsCancelled)
            {
                resetEvent.Set();
                return;
            }

            // Only a driver-version download completion is accepted; other Completed events keep
            // the wait blocked. A failed download passes its exception on, so the node errors.
            if (e.OperationType == DUDOperation.Download && e.RequestType == RequestType.System && e.DownloadParameters.ObjectType == ObjectType.DriverVersion)
            {
                // Result is cast to VersionInfo directly, and it is copied even when the download
                // failed, in which case the Exception copied next makes the worker report Errored.
                processMessage.DriverVersion = (VersionInfo)e.Result;
                processMessage.Exception = e.Exception;

                NetworkCommunicator.DefaultCommunicator.Completed -= DefaultCommunicator_Completed;
                OnWorkflowNodeChanged(WorkflowEventType.Progress, ProcessMessage, 1f);

                resetEvent.Set();
            }
        }

        protected override void OnCancel()
        {
            // Unsubscribes first so a late completion cannot change the message, then cancels the
            // communicator's downloads.
            NetworkCommunicator.DefaultCommunicator.Completed -= DefaultCommunicator_Completed;
            NetworkCommunicator.DefaultCommunicator.CancelAllDownloads();
        }

        protected override void OnCopyContext(WorkflowContext context)
        {
        }
    }

}
