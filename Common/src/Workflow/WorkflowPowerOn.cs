/*
 * Power-on choice of Flash, Restore or None; Flash is the default value 0.
 */
namespace Common.Workflow
{
	public enum WorkflowPowerOn
	{
		Flash,
		Restore,
		None
	}
}
