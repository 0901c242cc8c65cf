using System;
using System.Threading;

namespace Common.Workflow
{
    /// <summary>
    /// Runs workflows and passes their events on through WorkflowChanged. A workflow with a
    /// device waits for that device's lock in CommunicationManager, so workflows on one device
    /// run one after another, and the lock is released when the workflow ends.
    /// </summary>
    public class WorkflowManager
    {
        private static readonly WorkflowManager defaultManager = new WorkflowManager();

        public static WorkflowManager DefaultManager
        {
            get { return defaultManager; }
        }

        public WorkflowDeviceManager CommunicationManager { get; private set; }

        public event WorkFlowChangedHandler WorkflowChanged;

        public WorkflowManager()
        {
            CommunicationManager = new WorkflowDeviceManager();
        }

        /// <summary>
        /// Returns at once; the workflow runs on a background thread.
        /// </summary>
        public void StartWorkflow(Workflow workflow)
        {
            CommonDevice device = workflow.Context != null ? workflow.Context.Device : null;
            if(device == null)
            {
                RunOnBackgroundThread(workflow, null);
            }
            else
            {
                // A reset during the run can change the device's application id: unlock the one locked.
                int lockedId = device.PropertyContainer.ApplicationId;
                CommunicationManager.AsyncObtainDeviceLock(device, gotLock => RunOnBackgroundThread(workflow, lockedId), Guid.NewGuid());
            }
        }

        private void RunOnBackgroundThread(Workflow workflow, int? lockedId)
        {
            Thread runner = new Thread(() =>
            {
                workflow.WorkflowChanged += Workflow_WorkflowChanged;
                try
                {
                    workflow.Run();
                }
                finally
                {
                    workflow.WorkflowChanged -= Workflow_WorkflowChanged;
                    if(lockedId != null)
                    {
                        CommunicationManager.UnlockDevice(lockedId.Value);
                    }
                }
            });
            runner.IsBackground = true;
            runner.Start();
        }

        private void Workflow_WorkflowChanged(object sender, WorkFlowEventArgs e)
        {
            WorkFlowChangedHandler handler = WorkflowChanged;
            if(handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
