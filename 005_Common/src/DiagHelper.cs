using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Packet builders for the diag/diagex USB protocol of the product's devices.
    /// </summary>
    public static class DiagHelper
    {
        public enum DiagExSrc : byte { UsbBase, UsbHeadset }

        public enum DiagExDst : byte { Base, Headset, PairedHeadset }

        public enum EraseFlashSubCommand : byte { Sector32k, Sector64k, SectorEraseAll }

        public enum DiagexVolumeSubCommandChannelId : byte
        {
            APPA_DIAG_SUBCMD_VOICE_PROMPT_VOLUME,
            APPA_DIAG_SUBCMD_TONES_VOLUME,
            APPA_DIAG_SUBCMD_STREAM_MIXED_VOLUME,
            APPA_DIAG_SUBCMD_STREAM_MIC_VOLUME,
            APPA_DIAG_SUBCMD_MIC_MONITOR,
            APPA_DIAG_SUBCMD_GAME_CHAT_MIX
        }

        public enum DiagexSetEffectsSubCommand : byte { APPA_DIAG_EFFECT_SHH, APPA_DIAG_EFFECT_NOISE_GATE, APPA_DIAG_EFFECT_CHAT_BOOST }

        public enum DiagexPresetPath : byte { DIAGEX_PRESET_SUBCMD_STREAM, DIAGEX_PRESET_SUBCMD_GAME }

        public enum diagExEepromParamId : byte { TIN_LOCKOUT_STATUS }
    }
}
