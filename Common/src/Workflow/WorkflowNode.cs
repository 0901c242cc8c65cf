namespace Common.Workflow
{
    /// <summary>
    /// One step of a workflow. The runner sets Context, calls OnCopyContext and then OnStart; the
    /// node reports through OnWorkflowNodeChanged until it has finished or errored. Anything it
    /// reports after that is dropped.
    /// </summary>
    public abstract class WorkflowNode
    {
        private readonly object eventSync = new object();
        private bool hasEnded;

        public string Title { get; set; }
        public string SecondTitle { get; set; }

        /// <summary>
        /// The asset source this node reads; "MAIN" is the key AssetDownloader provides.
        /// </summary>
        public string AssetSourceKey { get; set; }

        public bool IsCancelled { get; private set; }

        public WorkflowContext Context { get; private set; }

        public event WorkFlowChangedHandler NodeChanged;

        protected WorkflowNode()
        {
            AssetSourceKey = "MAIN";
        }

        public void Start(WorkflowContext context)
        {
            Context = context;
            OnCopyContext(context);
            OnStart();
        }

        public virtual void Cancel()
        {
            IsCancelled = true;
            OnCancel();
        }

        protected abstract void OnStart();

        protected abstract void OnCancel();

        protected virtual void OnCopyContext(WorkflowContext context)
        {
        }

        protected void OnWorkflowNodeChanged(WorkflowEventType eventType, WorkflowMessage message, float progress)
        {
            lock(eventSync)
            {
                if(hasEnded)
                {
                    return;
                }
                hasEnded = eventType == WorkflowEventType.Finished || eventType == WorkflowEventType.Errored;
            }

            WorkFlowChangedHandler handler = NodeChanged;
            if(handler != null)
            {
                handler(this, new WorkFlowEventArgs(eventType, message == null ? null : message.Clone(), progress, this));
            }
        }
    }
}
