/*
 * Carries a firmware match flag and a byte array. The clone shares the same array, so changing its
 * bytes changes the source's bytes too.
 */
namespace Common.Workflow.Messages
{
    public class FirmwareReadMessage : WorkflowMessage
    {
        public bool FirmwareMatched { get; set; }
        public byte[] FirmwareBytes { get; set; }
        protected override WorkflowMessage OnClone()
        {
            return new FirmwareReadMessage()
            {
                FirmwareMatched = this.FirmwareMatched,
                FirmwareBytes = this.FirmwareBytes
            };
        }
    }
}
