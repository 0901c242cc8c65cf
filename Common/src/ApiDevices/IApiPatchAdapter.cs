/*
 * Base contract for device patches, giving the version each patch starts from.
 */
using Common.DTO;

namespace Common.ApiDevices
{
	public interface IApiPatchAdapter
	{
		VersionInfo StartingVersion { get; }
	}
}
