/*
 * Comparison operators for testing a value against a threshold.
 */
namespace Common.WPF.Converters
{
	public enum ThresholdOptions
	{
		Equals,
		LessThan,
		GreaterThan,
		LessThanOrEquals,
		GreaterThanOrEquals
	}
}
