using System;

namespace Common.Workflow
{
    /// <summary>
    /// Progress is 0..1: within the node for node events, rolled up over all nodes for workflow
    /// events.
    /// </summary>
    public class WorkFlowEventArgs : EventArgs
    {
        public WorkflowEventType EventType { get; private set; }
        public WorkflowMessage Message { get; private set; }
        public float Progress { get; private set; }
        public WorkflowNode Node { get; private set; }

        public WorkFlowEventArgs(WorkflowEventType eventType, WorkflowMessage message, float progress, WorkflowNode node)
        {
            EventType = eventType;
            Message = message;
            Progress = progress;
            Node = node;
        }
    }
}
