/*
 * Plays a WAV file on the default output device through NAudio and exposes its position and a
 * playing or stopped state for polling. Start opens the file and begins playback. The output
 * device's stopped event then disposes both the reader and the device, whether playback ran to the
 * end or Stop was called.
 */
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using System;

namespace BravoLio.Helper.LoopbackOn
{
    internal class WAVPlayer
    {
        private WaveOutEvent Player { get; set; }
        private WaveStream OutputStream { get; set; }

        public enum PLAYBACK_STATE { STOPPED, PLAYING }

        public string Filepath { get; private set; }
        public PLAYBACK_STATE PlaybackState {
            get {
                // Reads PLAYING only while the position is strictly between zero and the end and
                // the device reports Playing, so it reads STOPPED before the position first
                // advances and again at the very end.
                if (CurrentTime > 0 && CurrentTime < Duration) {
                    if (this.Player.PlaybackState == NAudio.Wave.PlaybackState.Playing) {
                        return PLAYBACK_STATE.PLAYING;
                    }
                }
                return PLAYBACK_STATE.STOPPED;
            }
        }
        /// <summary>
        /// Both times are reported in minutes, not seconds.
        /// </summary>
        public float CurrentTime { get { return (float)this.OutputStream.CurrentTime.TotalMinutes; } }
        public float Duration { get { return (float)this.OutputStream.TotalTime.TotalMinutes; } }

        public WAVPlayer(string filepath)
        {
            Filepath = filepath;
        }

        public void Start()
        {
            Console.WriteLine("Start()");
            this.OutputStream = new WaveFileReader(Filepath);
            // WaveChannel32 turns the file's samples into a 32-bit float stream, and the output
            // device is initialised with that stream.
            var volume = new WaveChannel32(this.OutputStream);
            this.Player = new WaveOutEvent();
            this.Player.Init(volume);
            this.Player.PlaybackStopped += this.waveSource_PlaybackStopped;
            this.Player.Play();
        }

        public void Stop()
        {
            this.Player.Stop();
            // Gives the device's stopped handler a moment to run and release the reader.
            System.Threading.Thread.Sleep(25);
        }

        private void waveSource_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            Console.WriteLine("waveSource_PlaybackStopped");
            if (OutputStream != null) {
                this.OutputStream.Close();
                this.OutputStream.Dispose();
            }
            if (Player != null) {
                this.Player.Dispose();
                this.Player = null;
            }
        }

        public static string String(PLAYBACK_STATE playbackState)
        {
            switch (playbackState) {
                case PLAYBACK_STATE.STOPPED: return "STOPPED";
                case PLAYBACK_STATE.PLAYING: return "PLAYING";
                default: return "UNKNOWN";
            }
        }
    }
}
