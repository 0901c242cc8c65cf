/*
 * Holds eleven byte settings as a single workflow message, together with a refresh flag and an
 * integer Mode. The bytes cover game-chat mix, volumes, presets, superhuman hearing, chat boost,
 * noise gate and stream-out levels. The parameterless constructor sets every byte to zero, the
 * flag to false and Mode to 0 through the full constructor. OnClone copies by passing all thirteen
 * current values back to that constructor, so any new property must be threaded through the
 * constructor, its default chain and the clone call together.
 */
using Common.DTO;

namespace Common.Workflow.Messages
{
    public class ViperXInfoMessage : WorkflowMessage
    {
        public byte GameChatMix { get; set; }
        public byte MicMonitorVolume { get; set; }
        public byte TonesVolume { get; set; }
        public byte VoicePromptVolume { get; set; }
        public byte GamePreset { get; set; }
        public byte StreamPreset { get; set; }
        public byte SuperHumanHearing { get; set; }
        public byte ChatBoost { get; set; }
        public byte NoiseGate { get; set; }
        public byte StreamOutGame { get; set; }
        public byte StreamOutMic { get; set; }
        public bool ShouldRefresh { get; set; }
        /// <summary>
        /// Mode is an int, unlike the byte settings, so it is not limited to 0 through 255. Its
        /// default is 0.
        /// </summary>
        public int Mode { get; set; }

        public ViperXInfoMessage() : 
            this( (byte)0, //game-chat mix
                (byte)0,   //mic monitor volume
                (byte)0,   //tones
                (byte)0,   //voice prompt
                (byte)0,   //game preset
                (byte)0,   //stream preset
                (byte)0,   //superhuman hearing
                (byte)0,   //chat boost
                (byte)0,   //noise gate
                (byte)0,   //stream out game
                (byte)0,   //stream out mic
                false, 0) { }

        /// <summary>
        /// Arguments follow property order: GameChatMix through StreamOutMic, then ShouldRefresh
        /// and Mode. Eleven adjacent bytes mean a misplaced argument still compiles.
        /// </summary>
        public ViperXInfoMessage(
            byte gameChatMix,
            byte micMonitorVolume,
            byte tonesVolume,
            byte voicePromptVolume,
            byte gamePreset,
            byte streamPreset,
            byte superHumanHearing,
            byte chatBoost,
            byte noiseGate,
            byte streamOutGame,
            byte streamOutMic,
            bool shouldRefresh,
            int mode)
        {
            this.GameChatMix = gameChatMix;
            this.MicMonitorVolume = micMonitorVolume;
            this.TonesVolume = tonesVolume;
            this.VoicePromptVolume = voicePromptVolume;
            this.GamePreset = gamePreset;
            this.StreamPreset = streamPreset;
            this.SuperHumanHearing = superHumanHearing;
            this.ChatBoost = chatBoost;
            this.NoiseGate = noiseGate;
            this.StreamOutGame = streamOutGame;
            this.StreamOutMic = streamOutMic;
            this.ShouldRefresh = shouldRefresh;
            this.Mode = mode;
        }
        protected override WorkflowMessage OnClone()
        {
            // Each byte here must sit in the same slot as in the constructor. With eleven bytes in
            // a row, a shifted argument puts, for example, StreamOutGame's value into StreamOutMic
            // without any compile error.
            return new ViperXInfoMessage(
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
                ShouldRefresh,
                Mode);
        }
    }
}
