/*
 * Holds the registry subkey paths of the General settings key for each of 21 configurations,
 * relative to a hive the caller has already opened. Each value is the matching APORootRegistryPath
 * constant with \General appended. The members are compile-time constants, so the class keeps no
 * state and needs no call order.
 */
namespace PeldaNo.Utilities
{
    static class APOGeneralRegistryPath
    {

        /// <summary>
        /// Single backslashes work because the string is verbatim. The path has no hive prefix, so
        /// a caller must open it beneath an already opened hive key.
        /// </summary>
        internal const string REG_MA_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxAudio\General";

        /// <summary>
        /// These dock folders are spelled DockA with no underscore, unlike the Dock_A spelling in
        /// REG_MV_DOCK_A_PATH_KEY, so a path built from one naming pattern would miss one group.
        /// </summary>
        internal const string REG_MA_DOCK_A_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxAudio_DockA\General";
        internal const string REG_MA_DOCK_B_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxAudio_DockB\General";
        internal const string REG_MA_DOCK_C_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxAudio_DockC\General";

        internal const string REG_MA_B_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxAudio_B\General";
        internal const string REG_MA_C_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxAudio_C\General";

        internal const string REG_MA_APP_A_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxAudio_APP_A\General";
        internal const string REG_MA_APP_B_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxAudio_APP_B\General";
        internal const string REG_MA_APP_C_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxAudio_APP_C\General";

        internal const string REG_VSD_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxVolumeSD\General";

        internal const string REG_MV_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxVoice\General";

        internal const string REG_MV_B_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxVoice_B\General";

        internal const string REG_MV_DOCK_A_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxVoice_Dock_A\General";
        internal const string REG_MV_DOCK_B_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxVoice_Dock_B\General";

        internal const string REG_MS_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxSpeech\General";

        internal const string REG_MV_PSS_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxVoice_PSS\General";

        internal const string REG_MV_PSS2_PATH_KEY = @"SOFTWARE\Waves Audio\MaxxVoice_PSS2\General";

        /// <summary>
        /// These paths sit under a separate top-level folder whose name adds a space and TB. They
        /// are not under the folder shared by the keys above, so a search of that folder will not
        /// find them.
        /// </summary>
        internal const string REG_MA_TB_A_PATH_KEY = @"SOFTWARE\Waves Audio TB\MaxxAudio_A\General";
        internal const string REG_MA_TB_B_PATH_KEY = @"SOFTWARE\Waves Audio TB\MaxxAudio_B\General";
        internal const string REG_MA_TB_C_PATH_KEY = @"SOFTWARE\Waves Audio TB\MaxxAudio_C\General";

        internal const string REG_MV_TB_A_PATH_KEY = @"SOFTWARE\Waves Audio TB\MaxxVoice_A\General";

    }
}
