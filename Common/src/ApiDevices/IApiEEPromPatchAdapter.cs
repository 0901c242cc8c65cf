/*
 * Contract for EEPROM patches: it gives the update index address, transforms the value read there,
 * handles EEPROM writes and rewrites asset groups.
 */
using System.Collections.Generic;
using Common.DTO;

namespace Common.ApiDevices
{
	public interface IApiEEPromPatchAdapter : IApiPatchAdapter
	{
		ushort GetModifiedEEPromUpdateIndexAddress();

		ushort CalculateModifiedEEPromUpdateIndex(ushort valueRead);

		bool OnWriteEEPromAddress(CommonDevice device, ushort eepromAddress, byte[] bytesWritten);

		IEnumerable<CommonDeviceAssetGroup> OnGenerateModifiedAssetGroup(IEnumerable<CommonDeviceAssetGroup> originalAssetGroups);
	}
}
