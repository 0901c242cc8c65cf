/*
 * Carries one settings request: the Setting to act on, an integer parameter and two flags, with a
 * ConfigurationMode enum whose values are fixed from 1 to 5.
 */
using System.Security.Cryptography;

namespace Common.DTO
{
    public class ViperXSettingsInfo
    {
        public ViperXSettingsInfo() { }

        public enum ConfigurationMode
        {
            McuUsbAudio = 1,
            McuGipAudio = 2,
            McuHid = 3,
            CnxPs4UsbAudio = 4,
            CnxPcUsbAudio = 5
        }

        public enum Setting
        {
            /// <summary>
            /// The Setting members have no explicit values, so they number from 0 in the order
            /// declared, and inserting or reordering members shifts the numbers.
            /// </summary>
            GameChatMix,
            MicMonitorVolume,
            TonesVolume,
            VoicePromptVolume,
            GamePreset,
            StreamPreset,
            SuperHumanHearing,
            ChatBoost,
            NoiseGate,
            StreamOutGame,
            StreamOutMic,
            GetDeviceSettings,
            ViperMode
        }

        public Setting setting { set; get; }

        public int parameter { set; get; }

        public bool isReadAll { set; get; }

        public bool isPareToConsole { set; get; }
    }

}
