// Stand-in for TBWinAudioControl of the Windows audio driver wrapper, which reads the volume ranges
// (in dB) of the USB headset's microphone and sidetone controls by product id. The stand-in's
// endpoints come from the environment variable TBWINAUDIO_ENDPOINTS, one entry per headset:
// "pid:micMin:micMax:sidetoneMin:sidetoneMax", entries separated by ';' (pid in decimal).
// A product id without an entry has no volume control, so its range is 0..0.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BravoLio.Bridge
{
    public static class TBWinAudioControl
    {
        private static readonly Dictionary<ushort, float[]> endpoints = new Dictionary<ushort, float[]>();

        static TBWinAudioControl()
        {
            var setting = Environment.GetEnvironmentVariable("TBWINAUDIO_ENDPOINTS") ?? "";
            foreach (var entry in setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = entry.Split(':');
                if (parts.Length != 5)
                    continue;
                var values = new float[4];
                for (int i = 0; i < 4; i++)
                    values[i] = float.Parse(parts[i + 1], CultureInfo.InvariantCulture);
                endpoints[ushort.Parse(parts[0], CultureInfo.InvariantCulture)] = values;
            }
        }

        public static void GetMicVolumeRange(ushort pid, out float min, out float max)
        {
            GetRange(pid, 0, out min, out max);
        }

        public static void GetSidetoneVolumeRange(ushort pid, out float min, out float max)
        {
            GetRange(pid, 2, out min, out max);
        }

        private static void GetRange(ushort pid, int index, out float min, out float max)
        {
            min = max = 0;
            if (endpoints.TryGetValue(pid, out float[] values))
            {
                min = values[index];
                max = values[index + 1];
            }
        }
    }
}
