/*
 * Records a short clip from the default input device into a fixed temporary WAV file, then plays
 * that file back. Each step blocks the calling thread while it runs. Each method starts the
 * recorder or player, polls it every 50 ms to raise progress as a percentage, then stops it and
 * raises a finished event. RecordVoice must run before PlaybackVoice, because playback opens
 * whatever file the last recording left at the shared path.
 */
using Common;
using NAudio.CoreAudioApi;
using System;
using System.IO;
using System.Threading;
using static BravoLio.Helper.LoopbackOn.WAVPlayer;
using static BravoLio.Helper.LoopbackOn.WAVRecorder;

namespace BravoLio.Helper.LoopbackOn
{
    internal class LoopbackHelper
    {
        /// <summary>
        /// Raised after RecordVoice has stopped the recorder, and OnFinishedPlayback is its
        /// playback counterpart; all three events fire on the thread that called the method.
        /// </summary>
        public event EventHandler OnFinishedRecord;
        public event EventHandler OnFinishedPlayback;
        /// <summary>
        /// Raised on each poll with the percentage, boxed as a double, passed as the sender
        /// argument rather than this object: 2.5 of 5 seconds sends 50.0.
        /// </summary>
        public event EventHandler OnChangedProgress;

        /// <summary>
        /// Length of each recording in seconds; WAVRecorder stops writing once its clock passes
        /// this.
        /// </summary>
        private const float RECORDING_DURATION = 5.0f;

        private static LoopbackHelper _shared;
        public static LoopbackHelper Shared
        {
            get
            {
                if (_shared == null) {
                    _shared = new LoopbackHelper();
                }
                return _shared;
            }
        }
        /// <summary>
        /// Blocks for about RECORDING_DURATION seconds plus one 50 ms poll.
        /// </summary>
        public void RecordVoice()
        {
            // Remove file if existing.
            this.RemoveRecordingFile();

            // Get file path.
            string recordingFilePath = this.GetRecordingFilePath();

            // Start recording.
            WAVRecorder wavRecorder = new WAVRecorder(recordingFilePath);
            wavRecorder.Start(RECORDING_DURATION);

            Logger.LogInfo($"--- RECORDING ---");
            // The do-while reports progress at least once, even if the recorder already reads
            // STOPPED.
            do {
                float elapsedTime = wavRecorder.CurrentTime;     // seconds
                float duration = wavRecorder.Duration;     // seconds
                float progress = elapsedTime / duration;
                

                Console.WriteLine($"{WAVRecorder.String(wavRecorder.RecordingState)}: {progress * 100}%");

                if (OnChangedProgress != null) {
                    OnChangedProgress(progress * 100d, EventArgs.Empty);
                }
                Thread.Sleep(50);
            } while (wavRecorder.RecordingState == RECORDING_STATE.RECORDING);
            Logger.LogInfo($"--- DONE RECORDING ---\nPress the Any key to start playback...");
            // The recorder may already have stopped itself from its data callback; its null checks
            // then leave this call with only the log line and the short wait.
            wavRecorder.Stop();
            if (OnFinishedRecord != null) {
                OnFinishedRecord(this, EventArgs.Empty);
            }
        }

        public void PlaybackVoice()
        {
            // Start playback.
            string recordingFilePath = this.GetRecordingFilePath();
            WAVPlayer wavPlayer = new WAVPlayer(recordingFilePath);
            wavPlayer.Start();

            Logger.LogInfo($"--- PLAYING ---");
            do {
                float elapsedTime = wavPlayer.CurrentTime;
                float duration = wavPlayer.Duration;
                // Both times are in minutes, so the ratio is still the fraction played.
                float progress = elapsedTime / duration;

                Console.WriteLine($"{WAVPlayer.String(wavPlayer.PlaybackState)}: {progress * 100}%");
                
                if (OnChangedProgress != null) {
                    OnChangedProgress(progress * 100d, EventArgs.Empty);
                }
                
                Thread.Sleep(50);
            } while (wavPlayer.PlaybackState == PLAYBACK_STATE.PLAYING);
            Logger.LogInfo($"--- DONE PLAYING ---\nPress the Any key to exit.");
            wavPlayer.Stop();
            if (OnFinishedPlayback != null) {
                OnFinishedPlayback(this, EventArgs.Empty);
            }
        }



        private string GetRecordingFilePath()
        {
            // Recording, playback and deletion all use this same fixed name under the shared data
            // folder.
            return $"{FileLocations.SharedDataPath}\\TB_CS_Recording_Temp.wav";
        }

        private void RemoveRecordingFile()
        {
            string recordingFilePath = this.GetRecordingFilePath();

            if (File.Exists(recordingFilePath)) {
                File.Delete(recordingFilePath);
            }
        }
    }
}
