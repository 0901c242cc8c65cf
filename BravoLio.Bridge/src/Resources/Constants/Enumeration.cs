namespace BravoLio.Bridge.Resources.Constants
{
    /// <summary>
    /// Constant sets shared by Bridge and BravoLio. Callers import it with "using static".
    /// </summary>
    public static class Enumeration
    {
        /// <summary>
        /// The eleven macro functions, 0 to 10 (presets build one macro per value). Bridge and
        /// BravoLio name seven of them differently; each Bridge name is an alias of equal value.
        /// </summary>
        public enum ID_FUNCTION
        {
            CHATBOOST,
            MASTER_MUTE,
            GAME_STEREO_WIDENER,
            MICROPHONE_BOOST,
            MICROPHONE_MONITOR,
            NOISE_GATE,
            SUPERHUMAN_HEARING,
            SURROUND_MUSIC,
            GAME_DIALOG_BOOST,
            GAME_TREBLE_BOOST,
            GAME_BASS_BOOST,

            CHAT_BOOST = CHATBOOST,
            GAME_SPATIALIZER = GAME_STEREO_WIDENER,
            MICROPHONE_VOLUME = MICROPHONE_BOOST,
            VARIABLE_MIC_MONITOR = MICROPHONE_MONITOR,
            NOISE_GATE_THRESHOLD = NOISE_GATE,
            SSH = SUPERHUMAN_HEARING,
            SURROUND_SOUND = SURROUND_MUSIC
        }

        /// <summary>
        /// Waves sub-presets, valued as MaxxAudioTB_API's SubPresets so they pass to the API as they
        /// are. The SELECTOR_ names are the defaults the dashboard falls back to when none is stored.
        /// </summary>
        public enum SUB_PRESET_ID
        {
            SUBTYPE_NX_GAME = 1,
            SUBTYPE_NX_MOVIE = 2,
            SUBTYPE_NX_MUSIC = 3,
            SUBTYPE_SHH_LEGACY = 5,
            SUBTYPE_SHH_1 = 6,
            SUBTYPE_SHH_2 = 7,
            SUBTYPE_CHAT_BOOST_1 = 9,
            SUBTYPE_CHAT_BOOST_2 = 11,
            SUBTYPE_CHAT_BOOST_3 = 12,

            SELECTOR_CH_SSH_SIMPLE = SUBTYPE_CHAT_BOOST_1,
            SELECTOR_CH_SSH_BAL = SUBTYPE_SHH_LEGACY,
            SELECTOR_GM_SR_LEFT = SUBTYPE_NX_GAME
        }

        /// <summary>
        /// The two head measurements of the advanced settings.
        /// </summary>
        public enum HEAD
        {
            Circumference,
            InterAuralArc
        }
    }
}
