/*
 * Carries one output path string through the workflow, and cloning copies that path into a new
 * message.
 */
namespace Common.Workflow.Messages
{
    public class EEPromReaderMessage : WorkflowMessage
    {
        public string OutputPath { get; set; }

        protected override WorkflowMessage OnClone()
        {
            return new EEPromReaderMessage()
            {
                OutputPath = this.OutputPath
            };
        }
    }
}
