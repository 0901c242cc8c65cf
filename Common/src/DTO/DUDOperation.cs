/*
 * Download, upload or delete operation; Create is an alias with Upload's value 1.
 */
namespace Common.DTO
{
	public enum DUDOperation
	{
		Download,
		Upload,
		Delete,
		Create = Upload
	}
}
