/*
 * Holds every setting a global preset stores and copies them for GlobalPreset's copy constructor.
 * Value fields are assigned directly, the macro list is rebuilt, and one reference is shared, so
 * the copy is only partly independent of its source.
 */
using System.Collections.Generic;
using System.Linq;
using static BravoLio.Bridge.Resources.Constants.Enumeration;

namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// The settings a global preset holds: levels, on/off states, sub-preset selections, head size
    /// (centimetres, as text), the side button and slider functions, the game preset and the macros.
    /// </summary>
    public class Preset
    {
        /// <summary>
        /// May be null: nothing here creates it, and the copy constructor keeps null as null.
        /// </summary>
        public List<Macro> macroList { get; set; }
        public GamePreset gamePreset { get; set; }
        public bool isMacroEnabled { get; set; }

        public int gameChatMix { get; set; }
        public int chatBoost { get; set; }
        public int gameStereoWidener { get; set; }
        public int noiseGate { get; set; }
        public int noiseGateThreshold { get; set; }
        public int noiseGateVolume { get; set; }
        public int sSHVolumne { get; set; }
        public int superHumanHearing { get; set; }
        public int surround { get; set; }

        public SUB_PRESET_ID chatBoostSelected { get; set; }
        public SUB_PRESET_ID superHumanHearingSelected { get; set; }
        public SUB_PRESET_ID surroundSelected { get; set; }

        /// <summary>
        /// Head sizes are strings copied by reference, which is enough because strings are
        /// immutable.
        /// </summary>
        public string headCircumference { get; set; }
        public string headInterAuralArc { get; set; }

        public bool isInches { get; set; }
        public bool isHoverExplained { get; set; }

        public KeyValuePair<string, string> selectedButtonFunction { get; set; }
        public KeyValuePair<string, string> selectedSliderFunction { get; set; }

        public Preset() { }

        /// <summary>
        /// The macros are copied one by one; the game preset is shared with the original.
        /// </summary>
        public Preset(Preset preset)
        {
            // Each Macro is rebuilt through Macro's copy constructor, so changing a hotkey text or
            // function in the copy leaves the original's macros unchanged.
            this.macroList = preset.macroList?.Select(m => new Macro(m)).ToList();
            // Changing band levels through the copy's gamePreset therefore also changes them in
            // the source preset.
            this.gamePreset = preset.gamePreset;
            this.isMacroEnabled = preset.isMacroEnabled;
            this.gameChatMix = preset.gameChatMix;
            this.chatBoost = preset.chatBoost;
            this.gameStereoWidener = preset.gameStereoWidener;
            this.noiseGate = preset.noiseGate;
            this.noiseGateThreshold = preset.noiseGateThreshold;
            this.noiseGateVolume = preset.noiseGateVolume;
            this.sSHVolumne = preset.sSHVolumne;
            this.superHumanHearing = preset.superHumanHearing;
            this.surround = preset.surround;
            this.chatBoostSelected = preset.chatBoostSelected;
            this.superHumanHearingSelected = preset.superHumanHearingSelected;
            this.surroundSelected = preset.surroundSelected;
            this.headCircumference = preset.headCircumference;
            this.headInterAuralArc = preset.headInterAuralArc;
            this.isInches = preset.isInches;
            this.isHoverExplained = preset.isHoverExplained;
            // KeyValuePair is a struct holding immutable strings, so plain assignment already
            // gives an independent copy.
            this.selectedButtonFunction = preset.selectedButtonFunction;
            this.selectedSliderFunction = preset.selectedSliderFunction;
        }
    }
}
