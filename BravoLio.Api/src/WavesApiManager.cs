/*
 * Maps the program's device settings and endpoints onto WavesAPI parameter IDs and endpoints, then
 * writes values through the engine. One shared manager is built lazily by GetWavesApiInstance.
 * That call also initializes the engine on each call if it reports itself uninitialized, so
 * callers should get the manager through it before calling SetParameter or SetSubPreset.
 * SetParameter translates in two stages. The endpoint argument picks the engine endpoint for the
 * EQ bands and the WavesNX switch, then the setting picks the parameter ID and, for every other
 * setting, the Game endpoint. Settings with no case return false without touching the engine.
 */
using Common.DTO;
using MaxxAudioTB_API;
using System;

namespace BravoLio.Api
{
    public class WavesApiManager
    {
        /// <summary>
        /// Holds the single manager; it is null until the first GetWavesApiInstance call and again
        /// after ResetInstance.
        /// </summary>
        private static WavesApiManager _instance = null;
        /// <summary>
        /// Lock taken while a new manager is constructed in GetWavesApiInstance.
        /// </summary>
        private static object syncLock = new object();
        /// <summary>
        /// Engine handle shared by every manager and assigned in the constructor from
        /// WavesAPI.GetInstance. It stays set after ResetInstance and is reassigned when the next
        /// manager is built.
        /// </summary>
        public static WavesAPI wavesAPI;

        public DeviceSettingsInfo.Endpoint endPoint { get; set; }
        /// <summary>
        /// Private, so managers come only from GetWavesApiInstance; each construction refreshes the
        /// static wavesAPI field.
        /// </summary>
        private WavesApiManager()
        {
            wavesAPI = WavesAPI.GetInstance();
        }

        /// <summary>
        /// Returns the shared manager, building it under syncLock when _instance is null. The
        /// initialization check below runs on every call, not only the first. An engine that
        /// reports itself uninitialized is therefore initialized with Initialize(true) before the
        /// manager is handed back.
        /// </summary>
        public static WavesApiManager GetWavesApiInstance()
        {
            if (_instance == null)
            {
                lock (syncLock)
                {
                    _instance = new WavesApiManager();
                }
            }
            if (!wavesAPI.IsInitialized())
                wavesAPI.Initialize(true);
            return _instance;
        }
        /// <summary>
        /// Drops only the manager reference. The engine in wavesAPI is neither released nor reset,
        /// and the next GetWavesApiInstance call builds a fresh manager around
        /// WavesAPI.GetInstance.
        /// </summary>
        public static void ResetInstance()
        {
            _instance = null;
        }

        /// <summary>
        /// Writes one setting value to the engine and returns the engine's result, or false when
        /// the setting has no case below. The endpoint argument defaults to User and matters only
        /// for Band0 to Band9 and WavesNX. All other settings go to the Game endpoint. The value is
        /// passed through unchanged, with no range check in this method.
        /// </summary>
        public bool SetParameter(DeviceSettingsInfo.Setting setting, double parameter, DeviceSettingsInfo.Endpoint endPoint = DeviceSettingsInfo.Endpoint.User)
        {
            // errorMsg doubles as a match flag: it stays null unless a case in the second switch
            // runs, and only then is the engine called.
            String errorMsg = null;
            uint NxMainParamId = 0;
            // Both engine endpoints start at Microphone. An endpoint value not listed in the first
            // switch therefore leaves EQ bands and WavesNX aimed at the Microphone endpoint.
            WavesAPI.EndPoint NxSubEndPoint = WavesAPI.EndPoint.Microphone;
            WavesAPI.EndPoint MicEQ_GameEQ = WavesAPI.EndPoint.Microphone;

            // Resolves the engine endpoint once, before the setting is known, so every EQ band
            // case and the WavesNX case can share it.
            switch (endPoint)
            {
                case DeviceSettingsInfo.Endpoint.User:
                    MicEQ_GameEQ = WavesAPI.EndPoint.Game;
                    break;
                case DeviceSettingsInfo.Endpoint.Preset:
                    MicEQ_GameEQ = WavesAPI.EndPoint.Preset;
                    break;
                case DeviceSettingsInfo.Endpoint.MicrophonePreset:
                    MicEQ_GameEQ = WavesAPI.EndPoint.Microphone;
                    break;
            }
            switch (setting)
            {
                // Every setting from here through NoiseGateThreshold is sent to the Game endpoint
                // whatever endpoint was passed, so a Preset or MicrophonePreset argument has no
                // effect on them.
                case DeviceSettingsInfo.Setting.GameChatMix:
                    NxSubEndPoint = WavesAPI.EndPoint.Game;
                    NxMainParamId = Parameters.GameChatMix;
                    errorMsg = "Game chat mix setting Failed";
                    break;
                case DeviceSettingsInfo.Setting.SuperHumanHearing:
                    NxSubEndPoint = WavesAPI.EndPoint.Game;
                    NxMainParamId = Parameters.SHHVolume;
                    errorMsg = "Super human hearing setting Failed";
                    break;
                case DeviceSettingsInfo.Setting.BassBoostOnOff:
                    NxSubEndPoint = WavesAPI.EndPoint.Game;
                    NxMainParamId = Parameters.GameBassBoostOnOff;
                    errorMsg = "Game bass boost on/off setting Failed";
                    break;
                case DeviceSettingsInfo.Setting.BassBoostVolume:
                    NxSubEndPoint = WavesAPI.EndPoint.Game;
                    NxMainParamId = Parameters.GameBassBoostIntensity;
                    errorMsg = "Game bass boost volume setting Failed";
                    break;
                case DeviceSettingsInfo.Setting.TrebleBoostOnOff:
                    NxSubEndPoint = WavesAPI.EndPoint.Game;
                    NxMainParamId = Parameters.GameTrebleBoostOnOff;
                    errorMsg = "Game treble boost on/off setting Failed";
                    break;
                case DeviceSettingsInfo.Setting.TrebleBoostVolume:
                    NxSubEndPoint = WavesAPI.EndPoint.Game;
                    NxMainParamId = Parameters.GameTrebleBoostIntensity;
                    errorMsg = "Game treble boost volume setting Failed";
                    break;
                case DeviceSettingsInfo.Setting.DialogBoostOnOff:
                    NxSubEndPoint = WavesAPI.EndPoint.Game;
                    NxMainParamId = Parameters.GameDialogBoostOnOff;
                    errorMsg = "Game dialog boost on/off setting Failed";
                    break;
                case DeviceSettingsInfo.Setting.DialogBoostVolume:
                    NxSubEndPoint = WavesAPI.EndPoint.Game;
                    NxMainParamId = Parameters.GameDialogBoostIntensity;
                    errorMsg = "Game dialog boost volume setting Failed";
                    break;
                case DeviceSettingsInfo.Setting.StereoWidener:
                    NxSubEndPoint = WavesAPI.EndPoint.Game;
                    NxMainParamId = Parameters.GameStereoWidenerOnOff;
                    errorMsg = "Game Stereo widener setting Failed";
                    break;
                case DeviceSettingsInfo.Setting.NoiseGate:
                    NxSubEndPoint = WavesAPI.EndPoint.Game;
                    NxMainParamId = Parameters.NoiseGateOnOff;
                    errorMsg = "Noise Gate setting Failed";
                    break;
                case DeviceSettingsInfo.Setting.NoiseGateThreshold:
                    NxSubEndPoint = WavesAPI.EndPoint.Game;
                    NxMainParamId = Parameters.NoiseGateThreshold;
                    errorMsg = "Noise Gate Threshold setting Failed";
                    break;
                // Bands are numbered from zero here but from one in the parameter names. Band3
                // with MicrophonePreset gives MicrophoneEQBand4Gain on Microphone. Band3 with User
                // gives GameEQBand4Gain on Game, and with Preset gives GameEQBand4Gain on Preset.
                // Only MicrophonePreset selects the microphone parameter IDs.
                case DeviceSettingsInfo.Setting.Band0:
                    NxSubEndPoint = MicEQ_GameEQ;
                    if (endPoint == DeviceSettingsInfo.Endpoint.MicrophonePreset)
                    {
                        NxMainParamId = Parameters.MicrophoneEQBand1Gain;
                        errorMsg = "Mic EQ band 01 setting Failed";
                    }
                    else
                    {
                        NxMainParamId = Parameters.GameEQBand1Gain;
                        errorMsg = "Game EQ band 01 setting Failed";
                    }
                    break;
                case DeviceSettingsInfo.Setting.Band1:
                    NxSubEndPoint = MicEQ_GameEQ;
                    if (endPoint == DeviceSettingsInfo.Endpoint.MicrophonePreset)
                    {
                        NxMainParamId = Parameters.MicrophoneEQBand2Gain;
                        errorMsg = "Mic EQ band 02 setting Failed";
                    }
                    else
                    {
                        NxMainParamId = Parameters.GameEQBand2Gain;
                        errorMsg = "Game EQ band 02 setting Failed";
                    }
                    break;
                case DeviceSettingsInfo.Setting.Band2:
                    NxSubEndPoint = MicEQ_GameEQ;
                    if (endPoint == DeviceSettingsInfo.Endpoint.MicrophonePreset)
                    {
                        NxMainParamId = Parameters.MicrophoneEQBand3Gain;
                        errorMsg = "Mic EQ band 03 setting Failed";
                    }
                    else
                    {
                        NxMainParamId = Parameters.GameEQBand3Gain;
                        errorMsg = "Game EQ band 03 setting Failed";
                    }
                    break;
                case DeviceSettingsInfo.Setting.Band3:
                    NxSubEndPoint = MicEQ_GameEQ;
                    if (endPoint == DeviceSettingsInfo.Endpoint.MicrophonePreset)
                    {
                        NxMainParamId = Parameters.MicrophoneEQBand4Gain;
                        errorMsg = "Mic EQ band 04 setting Failed";
                    }
                    else
                    {
                        NxMainParamId = Parameters.GameEQBand4Gain;
                        errorMsg = "Game EQ band 04 setting Failed";
                    }
                    break;
                case DeviceSettingsInfo.Setting.Band4:
                    NxSubEndPoint = MicEQ_GameEQ;
                    if (endPoint == DeviceSettingsInfo.Endpoint.MicrophonePreset)
                    {
                        NxMainParamId = Parameters.MicrophoneEQBand5Gain;
                        errorMsg = "Mic EQ band 05 setting Failed";
                    }
                    else
                    {
                        NxMainParamId = Parameters.GameEQBand5Gain;
                        errorMsg = "Game EQ band 05 setting Failed";
                    }
                    break;
                case DeviceSettingsInfo.Setting.Band5:
                    NxSubEndPoint = MicEQ_GameEQ;
                    if (endPoint == DeviceSettingsInfo.Endpoint.MicrophonePreset)
                    {
                        NxMainParamId = Parameters.MicrophoneEQBand6Gain;
                        errorMsg = "Mic EQ band 06 setting Failed";
                    }
                    else
                    {
                        NxMainParamId = Parameters.GameEQBand6Gain;
                        errorMsg = "Game EQ band 06 setting Failed";
                    }
                    break;
                case DeviceSettingsInfo.Setting.Band6:
                    NxSubEndPoint = MicEQ_GameEQ;
                    if (endPoint == DeviceSettingsInfo.Endpoint.MicrophonePreset)
                    {
                        NxMainParamId = Parameters.MicrophoneEQBand7Gain;
                        errorMsg = "Mic EQ band 07 setting Failed";
                    }
                    else
                    {
                        NxMainParamId = Parameters.GameEQBand7Gain;
                        errorMsg = "Game EQ band 07 setting Failed";
                    }
                    break;
                case DeviceSettingsInfo.Setting.Band7:
                    NxSubEndPoint = MicEQ_GameEQ;
                    if (endPoint == DeviceSettingsInfo.Endpoint.MicrophonePreset)
                    {
                        NxMainParamId = Parameters.MicrophoneEQBand8Gain;
                        errorMsg = "Mic EQ band 08 setting Failed";
                    }
                    else
                    {
                        NxMainParamId = Parameters.GameEQBand8Gain;
                        errorMsg = "Game EQ band 08 setting Failed";
                    }
                    break;
                case DeviceSettingsInfo.Setting.Band8:
                    NxSubEndPoint = MicEQ_GameEQ;
                    if (endPoint == DeviceSettingsInfo.Endpoint.MicrophonePreset)
                    {
                        NxMainParamId = Parameters.MicrophoneEQBand9Gain;
                        errorMsg = "Mic EQ band 09 setting Failed";
                    }
                    else
                    {
                        NxMainParamId = Parameters.GameEQBand9Gain;
                        errorMsg = "Game EQ band 09 setting Failed";
                    }
                    break;
                case DeviceSettingsInfo.Setting.Band9:
                    NxSubEndPoint = MicEQ_GameEQ;
                    if (endPoint == DeviceSettingsInfo.Endpoint.MicrophonePreset)
                    {
                        NxMainParamId = Parameters.MicrophoneEQBand10Gain;
                        errorMsg = "Mic EQ band 10 setting Failed";
                    }
                    else
                    {
                        NxMainParamId = Parameters.GameEQBand10Gain;
                        errorMsg = "Game EQ band 10 setting Failed";
                    }
                    break;
                // The ID is a literal rather than a Parameters constant, and it follows the mapped
                // endpoint: WavesNX with User goes to Game, with Preset to Preset and with
                // MicrophonePreset to Microphone.
                case DeviceSettingsInfo.Setting.WavesNX:
                    NxSubEndPoint = MicEQ_GameEQ;
                    NxMainParamId = 0x96F;
                    errorMsg = "Wave/Nx on/off setting Failed";
                    break;
                // Head-size settings go to the Game endpoint, where the engine registers them,
                // whatever endPoint was passed. HeadCircumference/HeadInterAuralArc and
                // SSHProfile1Param1/2 are the same Setting values under other names.
                case DeviceSettingsInfo.Setting.NxHeadCircumference:
                    NxSubEndPoint = WavesAPI.EndPoint.Game;
                    NxMainParamId = Parameters.NxHeadCircumference;
                    errorMsg = "Nx Head Circumference setting Failed";
                    break;
                case DeviceSettingsInfo.Setting.NxHeadInterAural:
                    NxSubEndPoint = WavesAPI.EndPoint.Game;
                    NxMainParamId = Parameters.NxHeadInterAuralArc;
                    errorMsg = "Nx Head Inter Aural Arc setting Failed";
                    break;
            }
            // A non-null message means a case matched and NxMainParamId has been set. Without this
            // check an unmatched setting would write the value to parameter ID 0 on the Microphone
            // endpoint.
            if (errorMsg != null)
            {
                // The engine's boolean is returned as is, so a write the engine rejects and a
                // setting with no case both show up to the caller as false.
                return wavesAPI.SetParameter(NxMainParamId, parameter, NxSubEndPoint);
            }
            return false;
        }
        public static bool SetParameter()
        {
            return true;
        }
        /// <summary>
        /// Passes the sub-preset number and value straight to the shared engine and returns its
        /// result. wavesAPI has already been set by the constructor that produced this instance.
        /// </summary>
        public bool SetSubPreset(uint subPreset, double value)
        {
            return wavesAPI.SetSubPreset(subPreset, value);
        }
    }
}
