namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// The in-game preset a new game preset is created from. Its callers pass it on without
    /// reading any member of it.
    /// </summary>
    public class PresetInGame
    {
    }
}
