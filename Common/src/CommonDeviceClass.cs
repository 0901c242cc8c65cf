/*
 * Device categories; because Receiver and HEADPHONES are aliases, both share Headset's value 0.
 */
namespace Common
{
	public enum CommonDeviceClass
	{
		Headset,
		Transmitter,
		Amplifier,
		Microphone,
		Other,
		TRANSMITTER = Transmitter,
		HEADPHONES = Headset,
		AMPLIFIER = Amplifier,
		MICROPHONE = Microphone,
		Receiver = Headset
	}
}
