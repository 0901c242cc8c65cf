using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using EliteUSB;
using TBWinAudioWrapper;
using static Common.DTO.DeviceSettingsInfo;

namespace BravoLio.Helper
{
    /// <summary>
    /// Sends mute settings to the headset's Windows endpoints through the audio driver wrapper.
    /// While the Windows Sound window (the control panel's playback/recording dialog) is open it
    /// holds the endpoint settings, so data added then is queued and sent once the window is closed.
    /// </summary>
    public class SoundHandler
    {
        private const string SOUND_WINDOW_CLASS = "#32770";
        private const string SOUND_WINDOW_TITLE = "Sound";

        private readonly Queue<Dictionary<Setting, bool>> pendingData = new Queue<Dictionary<Setting, bool>>();
        private readonly Timer sendTimer;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        public SoundHandler()
        {
            // Checks once a second whether queued data can go out.
            sendTimer = new Timer(state => SendPendingData(), null, 1000, 1000);
        }

        public bool IsWindowsClosed()
        {
            return FindWindow(SOUND_WINDOW_CLASS, SOUND_WINDOW_TITLE) == IntPtr.Zero;
        }

        public Dictionary<Setting, bool> CreateDictForSendingSoundData(Setting setting, bool value)
        {
            return new Dictionary<Setting, bool> { { setting, value } };
        }

        public void AddData(Dictionary<Setting, bool> data)
        {
            lock (pendingData)
            {
                pendingData.Enqueue(data);
            }
        }

        private void SendPendingData()
        {
            try
            {
                if (!IsWindowsClosed())
                {
                    return;
                }

                var device = DeviceManager.DefaultManager.ConnectedDevice();
                lock (pendingData)
                {
                    while (device != null && pendingData.Count > 0)
                    {
                        foreach (var data in pendingData.Dequeue())
                        {
                            if (data.Key == Setting.Mute)
                            {
                                TBWinAudio.SetPlaybackMuted((ushort)device.VendorId, (ushort)device.ProductId, data.Value);
                            }
                            else if (data.Key == Setting.MicMute)
                            {
                                TBWinAudio.SetMicMuted((ushort)device.VendorId, (ushort)device.ProductId, data.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Common.Logger.LogException(e);
            }
        }
    }
}
