using System;

namespace Common.Workflow
{
    /// <summary>
    /// The state a node reports with each event. Listeners receive a clone, so later changes by
    /// the node do not reach a message already handed out.
    /// </summary>
    public class WorkflowMessage
    {
        public Exception Exception { get; set; }
        public int CurrentAttempt { get; set; }
        public int MaxAttempts { get; set; }
        public int ExitCode { get; set; }
        public string LogMessage { get; set; }

        /// <summary>
        /// OnClone builds the derived part; the base fields are copied here afterwards.
        /// </summary>
        public WorkflowMessage Clone()
        {
            WorkflowMessage clone = OnClone();
            clone.Exception = Exception;
            clone.CurrentAttempt = CurrentAttempt;
            clone.MaxAttempts = MaxAttempts;
            clone.ExitCode = ExitCode;
            clone.LogMessage = LogMessage;
            return clone;
        }

        protected virtual WorkflowMessage OnClone()
        {
            return new WorkflowMessage();
        }
    }
}
