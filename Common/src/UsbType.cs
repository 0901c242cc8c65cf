/*
 * USB transport kinds numbered implicitly from HID (0) to COT (5).
 */
namespace Common
{
	public enum USBType
	{
		HID,
		WinUsb,
		HidFeature,
		HidSetOutputGetInput,
        LIGHTXU,
        COT
	}
}
