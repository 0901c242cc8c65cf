/*
 * Plays a WAV file or records the microphone into one, blocking the calling thread in a polling
 * loop that reports fractional progress and checks IsCancelled every 50 ms. With no file name the
 * node plays the device's audio sample file. With a file name, the path is that name plus .wav
 * under SharedDataPath, and the flag picks recording or playback. OnValidateStart rejects playback
 * of a file that does not exist. OnAttemptStarted then runs the chosen action and, unless
 * cancelled, reports progress 1 and finishes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using NAudio.Wave;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// One step of the listening test, through the Windows audio devices (NAudio, as BravoLio's
    /// loopback test): play the device's audio sample, record the microphone into a file for the
    /// device's record time, or play such a recording back. Recordings are WAV files in
    /// SharedDataPath named after the given file name.
    /// </summary>
    public class ListeningTestStepNode : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// Interval between progress reports and cancellation checks, so a cancel or the end of the
        /// record time is noticed up to about 50 ms late.
        /// </summary>
        private const int POLL_MS = 50;

        private readonly string fileName;
        private readonly bool isRecording;

        /// <summary>
        /// A null file name makes FilePath the device's audio sample, and isRecording false means
        /// this node only ever plays it.
        /// </summary>
        public ListeningTestStepNode(CommonDevice _device, WorkflowTolerance tolerance)
            : this(_device, null, false, tolerance)
        {
        }

        public ListeningTestStepNode(CommonDevice _device, string _fileName, bool _isRecording, WorkflowTolerance tolerance)
            : base(_device, tolerance)
        {
            fileName = _fileName;
            isRecording = _isRecording;
        }

        private string FilePath
        {
            // For example, a file name of "left" gives SharedDataPath\left.wav.
            get { return fileName == null ? Device.GetAudioSampleFileName() : Path.Combine(FileLocations.SharedDataPath, fileName + ".wav"); }
        }

        protected override Exception OnValidateStart()
        {
            // Recording creates the file itself, so only playback needs it to exist beforehand.
            if (!isRecording && !File.Exists(FilePath))
            {
                return new FileNotFoundException("Listening test: no sound file to play.", FilePath);
            }
            return null;
        }

        /// <summary>
        /// Left empty because Play and Record notice cancellation by polling IsCancelled in their
        /// loops.
        /// </summary>
        protected override void OnCancel()
        {
        }

        protected override void OnAttemptStarted()
        {
            if (isRecording)
            {
                Record();
            }
            else
            {
                Play();
            }

            // A cancelled attempt ends without the final progress of 1 and without OnFinished.
            if (IsCancelled)
            {
                return;
            }
            OnProgress(1f);
            OnFinished();
        }

        private void Play()
        {
            using (var reader = new WaveFileReader(FilePath))
            using (var player = new WaveOutEvent())
            {
                // WaveChannel32 converts the reader's samples to 32-bit float stereo before they
                // reach the output device.
                player.Init(new WaveChannel32(reader));
                player.Play();
                while (player.PlaybackState == PlaybackState.Playing && !IsCancelled)
                {
                    // Fraction of the file already read; for example, 1.5 s into a 3 s file gives
                    // 0.5.
                    OnProgress((float)(reader.CurrentTime.TotalMilliseconds / reader.TotalTime.TotalMilliseconds));
                    Thread.Sleep(POLL_MS);
                }
                // Needed when the loop was left because of cancellation, so playback halts before
                // the reader is disposed.
                player.Stop();
            }
        }

        private void Record()
        {
            int recordTimeMillis = Device.PropertyContainer.RecordTimeMillis;
            // 44100 Hz mono; this WaveFormat constructor uses 16-bit samples.
            using (var waveIn = new WaveInEvent { WaveFormat = new WaveFormat(44100, 1) })
            using (var writer = new WaveFileWriter(FilePath, waveIn.WaveFormat))
            {
                var stopped = new ManualResetEvent(false);
                // Both handlers are attached before StartRecording so that no early buffer or the
                // stop signal is missed.
                waveIn.DataAvailable += (sender, e) => writer.Write(e.Buffer, 0, e.BytesRecorded);
                waveIn.RecordingStopped += (sender, e) => stopped.Set();
                Stopwatch stopwatch = Stopwatch.StartNew();
                waveIn.StartRecording();
                while (stopwatch.ElapsedMilliseconds < recordTimeMillis && !IsCancelled)
                {
                    // For example, with a record time of 5000 ms and 2500 ms elapsed, progress is
                    // 0.5.
                    OnProgress((float)stopwatch.ElapsedMilliseconds / recordTimeMillis);
                    Thread.Sleep(POLL_MS);
                }
                // Also reached on cancel, in which case the file keeps only what was captured so
                // far.
                waveIn.StopRecording();
                // The last buffers arrive before RecordingStopped; the writer stays open for them.
                stopped.WaitOne();
            }
        }
    }
}
