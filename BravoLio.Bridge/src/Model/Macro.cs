using static BravoLio.Bridge.Resources.Constants.Enumeration;

namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// One macro: the hotkey text (e.g. "Ctrl + K", or the default label when none is set) and
    /// the function it toggles.
    /// </summary>
    public class Macro
    {
        public string key { get; set; }

        public ID_FUNCTION function { get; set; }

        public Macro() { }

        public Macro(Macro macro)
        {
            this.key = macro.key;
            this.function = macro.function;
        }
    }
}
