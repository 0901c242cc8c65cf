using NAudio.CoreAudioApi;

namespace BravoLio.Helper
{
    /// <summary>
    /// Master volume (0..1) and mute of the default Windows playback endpoint, through Core Audio.
    /// Every call looks the endpoint up again, so a change of default device is followed.
    /// </summary>
    public static class AudioManager
    {
        private static AudioEndpointVolume GetEndpointVolume()
        {
            var enumerator = new MMDeviceEnumerator();
            return enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia).AudioEndpointVolume;
        }

        public static float GetMasterVolume()
        {
            return GetEndpointVolume().MasterVolumeLevelScalar;
        }

        public static bool GetMasterVolumeMute()
        {
            return GetEndpointVolume().Mute;
        }

        public static void SetMasterVolume(float volumeLevel)
        {
            GetEndpointVolume().MasterVolumeLevelScalar = volumeLevel;
        }

        public static void SetMasterVolumeMute(bool masterMute)
        {
            GetEndpointVolume().Mute = masterMute;
        }
    }
}
