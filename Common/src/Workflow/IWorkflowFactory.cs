/*
 * Builds a Workflow from an untyped object whose meaning the implementation defines.
 */
namespace Common.Workflow
{
	public interface IWorkflowFactory
	{
		Workflow CreateWorkflow(object initializationData);
	}
}
