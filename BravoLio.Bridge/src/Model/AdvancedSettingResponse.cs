namespace BravoLio.Bridge.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// What BravoLio's advanced settings send back when closed: the game and global presets
    /// imported in that session (null when none) and the hover-explained flag.
    /// </summary>
    public class AdvancedSettingResponse
    {
        public List<GamePreset> GamePresets { get; set; }
        public List<GlobalPreset> GlobalPresets { get; set; }
        public bool IsHoverExplained { get; set; }
    }
}
