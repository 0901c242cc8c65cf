using System;
using Common;
using Common.Workflow;

namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// The context of a workflow the application builds: the Common context plus the kind of
    /// workflow it belongs to and, for a custom module's workflow, the module and its data.
    /// </summary>
    public class AppWorkflowContext : WorkflowContext
    {
        public WorkflowTypes WorkflowType { get; protected set; }
        public Guid CustomModuleId { get; set; }
        public object CustomWorkflowData { get; set; }

        public AppWorkflowContext(CommonDevice device, IWorkflowAssetSource assetSource, WorkflowTypes workflowType)
            : this(device, assetSource, null, null, workflowType, true)
        {
        }

        public AppWorkflowContext(CommonDevice device, WorkflowTypes workflowType, IWorkflowAssetSource assetSource)
            : this(device, assetSource, null, null, workflowType, true)
        {
        }

        public AppWorkflowContext(CommonDevice device, IWorkflowAssetSource assetSource, IWorkflowLargeAssetSource largeFileSource, object customWorkflowData, WorkflowTypes workflowType, bool showProgress)
            : base(device, assetSource, largeFileSource)
        {
            CustomWorkflowData = customWorkflowData;
            WorkflowType = workflowType;
            ShowProgress = showProgress;
        }
    }
}
