/*
 * Passes one driver VersionInfo through the workflow; OnClone builds a new message holding the
 * same DriverVersion.
 */
using Common.DTO;

namespace Common.Workflow.Messages
{
    public class WaveDriverInfoMessage : WorkflowMessage
    {
        public VersionInfo DriverVersion { get; set; }

        protected override WorkflowMessage OnClone()
        {
            return new WaveDriverInfoMessage()
            {
                DriverVersion = DriverVersion
            };
        }
    }
}
