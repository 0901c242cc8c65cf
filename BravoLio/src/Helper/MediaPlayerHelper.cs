/*
 * Plays a short ascending tone for on and a descending one for off, from WAV files in an
 * Extensions\AudioSamples folder next to the running assembly. There are three playback routes:
 * WPF MediaPlayer, System.Media.SoundPlayer and NAudio DirectSound. Each route keeps its player in
 * a static field so the next call can release the previous one. Play, the entry point, uses only
 * the NAudio route, and only when the default output device's name contains one of the two name
 * constants. Every route swallows exceptions, so a missing file or a failing device plays nothing
 * and raises no error.
 */
using NAudio.CoreAudioApi;
using NAudio.Wave;
using System;
using System.IO;
using System.Media;
using System.Windows.Media;

namespace BravoLio.Helper
{
    public class MediaPlayerHelper
    {

        #region NAudio
        /// <summary>
        /// Matched with a case-sensitive substring test against the default output device's
        /// friendly name.
        /// </summary>
        private const string LONGBOW_NAME = "Elite Atlas Aero";
        private const string DAGGER_NAME = "SelriMex Atlas Edge";

        /// <summary>
        /// These fields hold the last NAudio reader and output, so the next PlayByNAudio call can
        /// stop and release them before opening new ones.
        /// </summary>
        private static WaveFileReader waveFileReader = null;
        private static DirectSoundOut directSoundOut = null;
        private static SoundPlayer soundPlayer = null;
        #endregion

        #region MediaPlayer
        private static MediaPlayer mediaPlayer;
        #endregion

        public static string GetAudioSampleFileName(string audioFileName)
        {
            return System.IO.Path.Combine(AssemblyDirectory, "Extensions\\AudioSamples", audioFileName);
        }

        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI, and UriBuilder.Path keeps it escaped, so a folder such
                // as "My Apps" reads "My%20Apps" until it is unescaped.
                string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        public static MediaPlayer Player
        {
            get { return mediaPlayer; }
        }

        static MediaPlayerHelper()
        {
            // The MediaPlayer is wired once here: opening media starts it at 75% volume, and
            // reaching the end stops and closes it.
            mediaPlayer = new MediaPlayer();
            mediaPlayer.MediaEnded += new EventHandler(Player_MediaEnded);
            mediaPlayer.MediaOpened += new EventHandler(Player_MediaOpened);
        }

        private static void Player_MediaOpened(object sender, EventArgs e)
        {
            Player.Volume = 0.75;
            Player.Play();
        }
        public static void PlayByMediaPlayer(bool on)
        {
            try
            {
                string audio = "ascendingTone.wav";
                if (!on)
                {
                    audio = "descendingTone.wav";
                }
                string fileName = MediaPlayerHelper.GetAudioSampleFileName(audio);
                if (System.IO.File.Exists(fileName))
                {
                    // Open only loads the file, and playback starts in Player_MediaOpened; a
                    // missing file is skipped without error.
                    MediaPlayerHelper.Player.Open(new Uri(fileName));
                }
            }
            catch
            {
                
            }
        }

        public static void PlayBySoundPlayer(bool on)
        {
            try
            {
                string audio = "ascendingTone.wav";
                if (!on)
                {
                    audio = "descendingTone.wav";
                }
                string fileName = MediaPlayerHelper.GetAudioSampleFileName(audio);

                if (soundPlayer != null)
                {
                    soundPlayer.Stop();
                    soundPlayer.Dispose();
                    soundPlayer = null;
                }
                if (fileName == null)
                    return;
                if (fileName.Length == 0)
                    return;
                soundPlayer = new SoundPlayer();
                soundPlayer.SoundLocation = fileName;
                // Load reads the file synchronously so Play can start at once; Play then returns
                // while the sound is still playing.
                soundPlayer.Load();
                soundPlayer.Play();
            }
            catch (Exception)
            {

            }
        }
        // NAudio method, supports 32 bit sounds
        public static void PlayByNAudio(bool on)
        {
            try
            {
                string audio = "ascendingTone.wav";
                if (!on)
                {
                    audio = "descendingTone.wav";
                }
                string fileName = MediaPlayerHelper.GetAudioSampleFileName(audio);
                if (waveFileReader != null)
                {
                    waveFileReader.Dispose();
                    waveFileReader.Close();
                    waveFileReader = null;
                }
                if (directSoundOut != null)
                {
                    directSoundOut.Stop();
                    directSoundOut.Dispose();
                    directSoundOut = null;
                }

                // now waveFileReader holds the bytes from the audio file
                waveFileReader = new WaveFileReader(fileName);
                directSoundOut = new DirectSoundOut();
                directSoundOut.Init(new WaveChannel32(waveFileReader));
                directSoundOut.Play();
            }
            catch (Exception)
            {

            }
        }


        public static void Play(bool on)
        {
            try
            {
                // A default device whose name matches neither constant gets no tone from this
                // method.
                if (IsSelriMexDevice())
                {
                    PlayByNAudio(on);
                    // Short pause after starting playback, before returning to the caller.
                    System.Threading.Thread.Sleep(100);
                    return;
                }
            }
            catch (Exception)
            {

            }
        }

        private static void Player_MediaEnded(object sender, EventArgs e)
        {
            Player.Stop();
            Player.Close();
        }

        private static bool IsSelriMexDevice()
        {
            bool found = false;
            MMDeviceEnumerator devEnum = new NAudio.CoreAudioApi.MMDeviceEnumerator();
            NAudio.CoreAudioApi.MMDevice defaultDevice = devEnum.GetDefaultAudioEndpoint(NAudio.CoreAudioApi.DataFlow.Render, NAudio.CoreAudioApi.Role.Multimedia);
            if (defaultDevice.FriendlyName.Contains(LONGBOW_NAME) ||
                defaultDevice.FriendlyName.Contains(DAGGER_NAME))
            {
                found = true;
            }
            return found;
        }
    }
}
