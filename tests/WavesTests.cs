/*
 * Drives the shared WavesApiManager and WavesAPI, then checks what reached the Waves side through
 * LorbeVelAPI.Connections, where each opened connection records parameter values and sub-preset
 * bits. Connection finds one by handle type and endpoint name. These connections persist across
 * tests, so assertions look only at specific keys or masked bits.
 */
using System.Linq;
using BravoLio.Api;
using Common.DTO;
using MaxxAudioAPOShellCS.Native;
using MaxxAudioTB_API;
using Xunit;

namespace Tests
{
    public class WavesTests
    {
        private static readonly WavesApiManager manager = WavesApiManager.GetWavesApiInstance();

        // The Waves connection WavesAPI opened with this handle type and endpoint name.
        private static LorbeVelAPI.Connection Connection(int type, string endpoint)
        {
            // Single throws when no connection or several match, so a missing or duplicated
            // connection fails the test instead of yielding the wrong one.
            return LorbeVelAPI.Connections.Values.Single(c => c.Type == type && c.Endpoint == endpoint);
        }

        [Fact]
        public void SetParameterReachesTheWavesParameterOnItsEndpoint()
        {
            Assert.True(manager.SetParameter(DeviceSettingsInfo.Setting.Band3, 4.5));
            Assert.Equal(4.5, Connection(22, "GAME").Values[Parameters.GameEQBand4Gain]);
            // The default endpoint writes only the GAME connection, and the CHAT connection gets
            // no key at all.
            Assert.False(Connection(22, "CHAT").Values.ContainsKey(Parameters.GameEQBand4Gain));
            // a chat EQ band (Endpoint.Preset) leaves the game band as it is
            Assert.True(manager.SetParameter(DeviceSettingsInfo.Setting.Band3, -2, DeviceSettingsInfo.Endpoint.Preset));
            // One parameter key holds separate values per connection: 4.5 on GAME and -2 on CHAT.
            Assert.Equal(new[] { 4.5, -2 }, new[] { Connection(22, "GAME"), Connection(22, "CHAT") }.Select(c => c.Values[Parameters.GameEQBand4Gain]));

            Assert.True(manager.SetParameter(DeviceSettingsInfo.Setting.Band3, -6, DeviceSettingsInfo.Endpoint.MicrophonePreset));
            // The microphone preset routes to the type 25 connection with an empty endpoint name
            // and a different parameter.
            Assert.Equal(-6, Connection(25, "").Values[Parameters.MicrophoneEQBand4Gain]);

            Assert.True(manager.SetParameter(DeviceSettingsInfo.Setting.HeadCircumference, 58.5, DeviceSettingsInfo.Endpoint.None));
            Assert.True(manager.SetParameter(DeviceSettingsInfo.Setting.SSHProfile1Param2, 30, DeviceSettingsInfo.Endpoint.Chat));
            // Both head settings land on type 24 GAME even though they were sent with
            // Endpoint.None and Endpoint.Chat.
            Assert.Equal(58.5, Connection(24, "GAME").Values[Parameters.NxHeadCircumference]);
            Assert.Equal(30, Connection(24, "GAME").Values[Parameters.NxHeadInterAuralArc]);

            // a setting with no Waves parameter
            Assert.False(manager.SetParameter(DeviceSettingsInfo.Setting.MicMute, 1));
        }

        [Fact]
        public void WavesApiRefusesAValueOutOfItsRange()
        {
            var waves = WavesAPI.GetInstance();
            Assert.True(waves.SetParameter(Parameters.GameDialogBoostIntensity, 70, WavesAPI.EndPoint.Game));
            // An out-of-range value throws rather than returning false, and the earlier 70 stays
            // stored.
            Assert.ThrowsAny<System.Exception>(() => waves.SetParameter(Parameters.GameDialogBoostIntensity, 101, WavesAPI.EndPoint.Game));
            Assert.Equal(70, Connection(24, "GAME").Values[Parameters.GameDialogBoostIntensity]);
        }

        [Fact]
        public void SetSubPresetSetsTheSubPresetBits()
        {
            Assert.True(manager.SetSubPreset(SubPresets.SUBTYPE_SHH_LEGACY, 1));
            Assert.True(manager.SetSubPreset(SubPresets.SUBTYPE_SHH_1, 1));
            // Only SHH_1's bit remains within the 0xE0 mask, so the legacy choice made first is
            // not kept beside it.
            Assert.Equal(1u << SubPresets.SUBTYPE_SHH_1, Connection(24, "GAME").SubTypes & 0xE0);

            // off clears the on/off bit and keeps the chosen chat boost
            Assert.True(manager.SetSubPreset(SubPresets.SUBTYPE_CHAT_BOOST_2, 1));
            Assert.True(manager.SetSubPreset(SubPresets.SUBTYPE_CHAT_BOOST_ON_OFF, 1));
            Assert.True(manager.SetSubPreset(SubPresets.SUBTYPE_CHAT_BOOST_ON_OFF, 0));
            Assert.Equal(1u << SubPresets.SUBTYPE_CHAT_BOOST_2, Connection(22, "CHAT").SubTypes & (1u << SubPresets.SUBTYPE_CHAT_BOOST_ON_OFF | 1u << SubPresets.SUBTYPE_CHAT_BOOST_2));
        }
    }
}
