/*
 * MCU families numbered implicitly from PIC18 (0) to BTLDR (14).
 */
namespace Common
{
	public enum McuType
	{
		PIC18,
		PIC32,
		CNX,
        AVR,
        LIGHTXU,
        EVVEZO,
        ARM,
        ATTINY,
        GARDAVEX,
		THIRDPARTY,
		BU3,
		STM,
		COT,
		PIC,
		BTLDR
	}
}
