/*
 * Text options: upper case, lower case, title case, or trimming.
 */
namespace Common.WPF.Converters
{
	public enum StringCaseOptions
	{
		Upper,
		Lower,
		Title,
		Trim
	}
}
