// Stand-in for the TBWinAudioWrapper native wrapper (TBWinAudio), which mutes the Windows audio
// endpoints of the USB headset found by its vendor and product id. This stand-in keeps the mute
// state of each endpoint it is asked about; it touches no Windows audio device.
using System.Collections.Generic;

namespace TBWinAudioWrapper
{
    public static class TBWinAudio
    {
        private static readonly Dictionary<(ushort vid, ushort pid), bool> playbackMuted = new Dictionary<(ushort, ushort), bool>();
        private static readonly Dictionary<(ushort vid, ushort pid), bool> micMuted = new Dictionary<(ushort, ushort), bool>();

        public static void SetPlaybackMuted(ushort vid, ushort pid, bool muted)
        {
            lock (playbackMuted)
            {
                playbackMuted[(vid, pid)] = muted;
            }
        }

        public static void SetMicMuted(ushort vid, ushort pid, bool muted)
        {
            lock (micMuted)
            {
                micMuted[(vid, pid)] = muted;
            }
        }
    }
}
