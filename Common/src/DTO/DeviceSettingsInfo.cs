/*
 * Describes one settings request as settable properties: the Setting to act on, an integer
 * parameter, three flags and an Endpoint. The nested enums name configuration modes, audio
 * endpoints and the settings that the settings nodes switch on.
 */
namespace Common.DTO
{
    public class DeviceSettingsInfo
    {
        public Setting setting { get; set; }
        public int parameter { get; set; }
        public bool isReadAll { get; set; }
        public bool isPareToConsole { get; set; }
        public bool showProgress { get; set; }
        public Endpoint endPoint { get; set; }

        /// <summary>
        /// From Connex user manual under Configuration Modes
        /// </summary>
        public enum ConfigurationMode
        {
            /// <summary>
            /// Numbering starts at 1, so default(ConfigurationMode), which is 0, is not a named
            /// member.
            /// </summary>
            McuUsbAudio = 1,
            McuGipAudio = 2,
            McuHid = 3,
            CnxPs4UsbAudio = 4,
            CnxPcUsbAudio  = 5,
        }

        public enum Endpoint
        {
            /// <summary>
            /// Game is 0, so it is the value of an unset Endpoint, and DaggerSettingsProcess also
            /// defaults to it.
            /// </summary>
            Game,
            Chat,
            Microphone,
            None,
            User,
            Preset,
            MicrophonePreset,
        }

        public enum Setting
        {
            /// <summary>
            /// Values are implicit and count up from GameChatMix = 0, so inserting or reordering a
            /// member shifts every later value, including the name groups below; HeadCircumference,
            /// for example, is 47 and HeadInterAuralArc is 48.
            /// </summary>
            GameChatMix,
            MicBoostVolume,
            MicMonitorVolume,
            TonesVolume,
            VoicePromptVolume,
            GamePreset,
            StreamPreset,
            SuperHumanHearing,
            SuperHumanHearingVolume,
            ChatBoost,
            NoiseGate,
            NoiseGateVolume,
            StreamOutGame,
            StreamOutMic,
            GetDeviceSettings,
            ViperMode,
            MasterMute,
            GameStereoWidener,
            GameDialogBoost,
            GameTrebleBoost,
            GameBassBoost,
            GameDialogBoostLevel,
            GameTrebleBoostLevel,
            GameBassBoostLevel,
            Surround,
            MasterVolume,
            MicMonitor,
            MicBoost,
            MicMute,
            VoicePrompt,
            Tones,
            WavesNxOnOff,
            GameEQBand1Gain,
            GameEQBand2Gain,
            GameEQBand3Gain,
            GameEQBand4Gain,
            GameEQBand5Gain,
            GameEQBand6Gain,
            GameEQBand7Gain,
            GameEQBand8Gain,
            GameEQBand9Gain,
            GameEQBand10Gain,
            SelectedSlider,
            ButtonTone,
            EnableSHHAndMic,
            DisableSHHAndMic,
            DisableSHH,
            HeadCircumference,
            HeadInterAuralArc,
            // BravoLio.Api (Waves) names
            Band0, Band1, Band2, Band3, Band4, Band5, Band6, Band7, Band8, Band9,
            /// <summary>
            /// Numbering runs straight through these groups: Band0 is 49 and Band9 is 58, so
            /// BassBoostOnOff is 59.
            /// </summary>
            BassBoostOnOff, BassBoostVolume, TrebleBoostOnOff, TrebleBoostVolume,
            DialogBoostOnOff, DialogBoostVolume, StereoWidener, NoiseGateThreshold, WavesNX,
            // BravoLio names
            AdvancedKeyFunction, Mute, MicMonitorResponse, SurroundSound, ChatMix,
            // BravoLio.Bridge button and slider function names
            CHAT_BOOST, CHAT_VOLUME, GAME_BASS_BOOST, GAME_DIALOG_BOOST, GAME_SPATIALIZER,
            GAME_TREBLE_BOOST, GAME_VOLUME, GET_GAME_COMPRESSION, GET_GAME_EQUALIZATION,
            GLOBAL_VOLUME, MASTER_MUTE, MIC_LEVEL, MIC_TRIM, NOISE_GATE_THRESHOLD,
            SIDETONE_VOLUME, SSH, SURROUND_SOUND, VARIABLE_MIC_MONITOR,
            // Other names callers use for the Waves NX head size. Kept last: an alias resets the
            // numbering of any member after it.
            NxHeadCircumference = HeadCircumference,
            /// <summary>
            /// Each alias shares its target's value, so NxHeadCircumference and SSHProfile1Param1
            /// both equal HeadCircumference (47). A switch cannot list an alias and its target as
            /// separate cases, and Enum.ToString on such a value may return either name.
            /// </summary>
            NxHeadInterAural = HeadInterAuralArc,
            SSHProfile1Param1 = HeadCircumference,
            SSHProfile1Param2 = HeadInterAuralArc,
        }
    }
}
