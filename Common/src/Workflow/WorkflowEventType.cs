/*
 * Workflow event kinds numbered from Started (0) through Message (5).
 */
namespace Common.Workflow
{
	public enum WorkflowEventType
	{
		Started,
		Progress,
		Finished,
		ChangeDeviceMode,
		Errored,
		Message
	}
}
