/*
 * Captures 16-bit mono audio at 44.1 kHz from the default input device into a WAV file for a fixed
 * number of seconds, timed by a stopwatch. Start opens the device and the file writer and starts
 * the clock. Each captured buffer is appended and flushed until the clock passes Duration, and
 * then the data callback calls Stop itself. Stop closes the file and asks the device to stop, and
 * the device's stopped event later releases whatever is left.
 */
using NAudio.Wave;
using System;
using System.Diagnostics;

namespace BravoLio.Helper.LoopbackOn
{
    internal class WAVRecorder
    {
        private WaveInEvent WaveIn { get; set; }
        private WaveFileWriter WaveFile { get; set; }
        private float StartTime { get; set; }
        private Stopwatch Stopwatch { get; set; }

        public enum RECORDING_STATE { STOPPED, RECORDING }

        public string Filepath { get; private set; }
        public RECORDING_STATE RecordingState {
            get {
                // Recording lasts while the device object is held and the clock is below Duration;
                // because Stop clears WaveIn, calling it ends the state before the time is up.
                if (this.WaveIn != null && CurrentTime < Duration) {
                    return RECORDING_STATE.RECORDING;
                }
                return RECORDING_STATE.STOPPED;
            }
        } 
        public float CurrentTime
        { get
            {
                if (Stopwatch == null) {
                    return (float)0.0;
                }
                // Adds the seconds component to the milliseconds as a fraction: 2 s 345 ms gives
                // 2.345. Elapsed.Seconds is only the seconds part, 0 to 59.
                return this.Stopwatch.Elapsed.Seconds + (float)this.Stopwatch.Elapsed.Milliseconds / 1000;
            }
        }
        public float Duration { get; private set; }

        public WAVRecorder(string filepath)
        {
            Filepath = filepath;
        }

        public void Start(float duration)
        {
            Console.WriteLine("Start()");
            
            Duration = duration;
            this.WaveIn = new WaveInEvent();
            // This WaveFormat constructor gives 16-bit PCM, and the file writer below is created
            // with the same format.
            this.WaveIn.WaveFormat = new WaveFormat(44100, 1);
            this.WaveIn.DataAvailable += this.waveSource_DataAvailable;
            this.WaveIn.RecordingStopped += this.waveSource_RecordingStopped;

            this.WaveFile = new WaveFileWriter(Filepath, this.WaveIn.WaveFormat);

            // The clock starts just before capture, so CurrentTime counts from the start of
            // recording; the RecordingStopped handler stops it, which freezes CurrentTime.
            this.Stopwatch = new Stopwatch();

            this.Stopwatch.Start();
            this.WaveIn.StartRecording();
        }

        public void Stop()
        {
            Console.WriteLine("Stop()");
            if (WaveFile != null) {
                try {
                    // Closing the writer completes the WAV header. If Close throws, the exception
                    // is ignored and WaveFile keeps its reference, which the stopped handler later
                    // disposes.
                    this.WaveFile.Close();
                    this.WaveFile = null;
                }
                catch (Exception) {
                }
            }
            if (WaveIn != null) {
                this.WaveIn.StopRecording();
                this.WaveIn = null;
            }
            System.Threading.Thread.Sleep(25);
        }

        private void waveSource_DataAvailable(object sender, WaveInEventArgs e)
        {
            // The first buffer that arrives after Duration is dropped rather than written.
            if (CurrentTime > Duration) {
                Console.WriteLine("Duration up, stopping...");
                this.Stop();
                return;
            }
            if (WaveFile != null) {
                WaveFile.Write(e.Buffer, 0, e.BytesRecorded);
                WaveFile.Flush();
            }
        }

        private void waveSource_RecordingStopped(object sender, StoppedEventArgs e)
        {
            Console.WriteLine("waveSource_RecordingStopped()");
            // This can run after Stop has already cleared WaveIn and WaveFile; the capture device
            // that raised the event is then released through the sender.
            this.Stopwatch.Stop();
            if (WaveIn == null && sender is WaveInEvent stoppedWaveIn) {
                stoppedWaveIn.Dispose();
            }
            if (WaveIn != null) {
                this.WaveIn.StopRecording();
                this.WaveIn.Dispose();
                this.WaveIn = null;
            }
            if (WaveFile != null) {
                this.WaveFile.Dispose();
                this.WaveFile = null;
            }
        }

        public static string String(RECORDING_STATE recordingState)
        {
            switch (recordingState) {
                case RECORDING_STATE.STOPPED: return "STOPPED";
                case RECORDING_STATE.RECORDING: return "RECORDING";
                default: return "UNKNOWN";
            }
        }
    }
}
