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
            /// These values start at 1, not 0, so a default(ConfigurationMode) of 0 matches no
            /// named mode.
            /// </summary>
            McuUsbAudio = 1,
            McuGipAudio = 2,
            McuHid = 3,
            CnxPs4UsbAudio = 4,
            CnxPcUsbAudio  = 5,
        }

        /// <summary>
        /// Selects which audio endpoint a setting applies to. The workflow node defaults to Game
        /// when none is given.
        /// </summary>
        public enum Endpoint
        {
            Game,
            Chat,
            Microphone,
        }

        /// <summary>
        /// Members have no explicit values, so their numbers follow declaration order. Inserting or
        /// reordering members shifts every later value.
        /// </summary>
        public enum Setting
        {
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
        }
    }
}
