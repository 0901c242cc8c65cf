/*
 * Bit flags with no zero member, so capabilities combine by OR; for example, Standard |
 * IsCnxDevice is 9.
 */
using System;

namespace Common.DTO
{
	[Flags]
	public enum DeviceCapability
	{
		Standard = 1,
		SupportsCustomPresets = 2,
		SupportsCustomVoicePrompts = 4,
		IsCnxDevice = 8,
	}
}
