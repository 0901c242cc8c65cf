/*
 * Request kinds with no unknown member, so default(RequestType) is Object (0).
 */
namespace Common.DTO
{
	public enum RequestType
	{
		Object,
		List,
		File,
		Login,
		System
	}
}
