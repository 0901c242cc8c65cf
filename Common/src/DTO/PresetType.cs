/*
 * Preset kinds; CHAT and GAME are aliases of Chat (4) and Game (3), not separate kinds.
 */
namespace Common.DTO
{
	public enum PresetType
	{
		Unknown,
		Mode,
		Mic,
		Game,
		Chat,
		AUDIO,
		VOICES,
		CHAT = Chat,
		GAME = Game
	}
}
