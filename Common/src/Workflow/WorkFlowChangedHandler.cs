/*
 * Event signature that takes the sender and WorkFlowEventArgs for workflow changes.
 */
namespace Common.Workflow
{
	public delegate void WorkFlowChangedHandler(object sender, WorkFlowEventArgs args);
}
