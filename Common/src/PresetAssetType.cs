/*
 * Preset slots; CHAT, GAME and MIC are aliases of Chat (2), Game (3) and Mic (1).
 */
namespace Common
{
	public enum PresetAssetType
	{
		Unknown,
		Mic,
		Chat,
		Game,
		Mode1,
		Mode2,
		Mode3,
		Mode4,		//added for Hylian
		Default,
		Master,
		Active,
		Last,
		Audio0,
		Audio1,
		Audio2,
		Audio3,
		CUSTOM_2,
		CUSTOM_3,
		CUSTOM_4,
		STEREO,
		CHAT = Chat,
		GAME = Game,
		MIC = Mic
	}
}
