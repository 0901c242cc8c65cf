/*
 * Numeric ids for the tunable audio controls, grouped by feature. WavesAPI registers each id in
 * its parameter table with a range and routing, and passes the same number unchanged to the native
 * set and get calls. Any id not registered there makes GetControl throw.
 */
namespace MaxxAudioTB_API
{
    public class Parameters
    {
        // Game SFX
        public const int GameDialogBoostOnOff = 0x96;
        public const int GameDialogBoostIntensity = 0x97;
        public const int GameTrebleBoostOnOff = 9;
        public const int GameTrebleBoostIntensity = 7;
        public const int GameBassBoostOnOff = 6;
        public const int GameBassBoostIntensity = 4;
        public const int GameStereoWidenerOnOff = 13;
        public const int SHHVolume = 2785;
        public const int WavesNxPresetsAmbience = 2047;
        public const int WavesNxPresetsStereoAngle = 2414;
        public const int WavesNxPresetsSurroundAngle = 2415;

        // Game MFX
        public const int GameEQBand1Gain = 47;
        public const int GameEQBand2Gain = 57;
        public const int GameEQBand3Gain = 67;
        public const int GameEQBand4Gain = 77;
        public const int GameEQBand5Gain = 87;
        public const int GameEQBand6Gain = 97;
        public const int GameEQBand7Gain = 107;
        public const int GameEQBand8Gain = 117;
        public const int GameEQBand9Gain = 127;
        /// <summary>
        /// Band ids step by 10 from 47 to 137. WavesAPI picks out game EQ bands by testing this
        /// span, so no other registered id may fall inside it.
        /// </summary>
        public const int GameEQBand10Gain = 137;

        // Microphone EQ
        public const int MicrophoneEQBand1Gain = 1167;
        public const int MicrophoneEQBand2Gain = 1177;
        public const int MicrophoneEQBand3Gain = 1187;
        public const int MicrophoneEQBand4Gain = 1197;
        public const int MicrophoneEQBand5Gain = 1207;
        public const int MicrophoneEQBand6Gain = 1217;
        public const int MicrophoneEQBand7Gain = 1227;
        public const int MicrophoneEQBand8Gain = 1237;
        public const int MicrophoneEQBand9Gain = 1247;
        /// <summary>
        /// These use the same step of 10 but are registered as capture controls, so writes go to
        /// the capture handle.
        /// </summary>
        public const int MicrophoneEQBand10Gain = 1257;

        // Chat SFX
        public const int GameChatMix = 2772;
        public const int NoiseGateOnOff = 1116;
        public const int NoiseGateThreshold = 1122;
        public const int MicBoostIntensity = 1121;
        public const int NxHeadCircumference = 2408;
        public const int NxHeadInterAuralArc = 2409;
    }
}
