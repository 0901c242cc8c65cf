/*
 * Gives the registry path of the Endpoints subkey for the same 21 configurations, each beneath the
 * root key of the same name in APORootRegistryPath. The class has no members other than these
 * constants, so there is nothing to initialize and no required call order. A caller opens one of
 * these paths beneath a hive it has already opened.
 */
namespace PeldaNo.Utilities
{
    static class APOStreamRootRegistryPath
    {
        /// <summary>
        /// The string is verbatim, so each backslash is a literal path separator. The path starts
        /// at SOFTWARE and carries no hive name.
        /// </summary>
        internal const string REG_MA_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio\Endpoints";

        internal const string REG_MA_DOCK_A_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_DockA\Endpoints";
        internal const string REG_MA_DOCK_B_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_DockB\Endpoints";
        internal const string REG_MA_DOCK_C_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_DockC\Endpoints";

        internal const string REG_MA_B_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_B\Endpoints";
        internal const string REG_MA_C_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_C\Endpoints";

        internal const string REG_MA_APP_A_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_APP_A\Endpoints";
        internal const string REG_MA_APP_B_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_APP_B\Endpoints";
        internal const string REG_MA_APP_C_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_APP_C\Endpoints";

        internal const string REG_VSD_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxVolumeSD\Endpoints";

        internal const string REG_MV_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxVoice\Endpoints";

        internal const string REG_MV_B_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxVoice_B\Endpoints";


        /// <summary>
        /// This entry is declared between REG_MV_B and the voice dock keys, which differs from the
        /// order in the other two classes. Declaration order has no effect on const values.
        /// </summary>
        internal const string REG_MS_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxSpeech\Endpoints";

        internal const string REG_MV_DOCK_A_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxVoice_Dock_A\Endpoints";
        internal const string REG_MV_DOCK_B_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxVoice_Dock_B\Endpoints";

        internal const string REG_MV_PSS_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxVoice_PSS\Endpoints";

        internal const string REG_MV_PSS2_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio\MaxxVoice_PSS2\Endpoints";

        /// <summary>
        /// The TB endpoint paths sit under the sibling top-level folder that ends in a space and
        /// TB. Code that lists the subkeys of the main folder will not reach them.
        /// </summary>
        internal const string REG_MV_TB_A_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio TB\MaxxVoice_A\Endpoints";

        internal const string REG_MA_TB_A_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio TB\MaxxAudio_A\Endpoints";
        internal const string REG_MA_TB_B_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio TB\MaxxAudio_B\Endpoints";
        internal const string REG_MA_TB_C_PATH_KEY_STREAMS_ROOT = @"SOFTWARE\Waves Audio TB\MaxxAudio_C\Endpoints";

    }
}
