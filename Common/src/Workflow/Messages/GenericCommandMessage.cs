/*
 * Carries a raw response byte array, and the clone shares that array rather than copying its
 * contents.
 */
namespace Common.Workflow.Messages
{
    public class GenericCommandMessage : WorkflowMessage
    {
        public byte[] Response { get; set; }
        protected override WorkflowMessage OnClone()
        {
            return new GenericCommandMessage()
            {
                Response = this.Response
            };
        }
    }
}
