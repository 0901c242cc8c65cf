/*
 * Tolerance level; None is 0, so it is the default.
 */
namespace Common.Workflow
{
	public enum WorkflowTolerance
	{
		None,
		High
	}
}
