/*
 * Lists the registry path of the top-level key for each of the same 21 configurations, with no
 * trailing subkey. Appending \General gives the matching APOGeneralRegistryPath value, and
 * appending \Endpoints gives the matching APOStreamRootRegistryPath value. Being const, each value
 * is copied into its use sites when compiled, and the class holds nothing at runtime.
 */
namespace PeldaNo.Utilities
{
    static class APORootRegistryPath
    {
        /// <summary>
        /// The unsuffixed key stands beside the _B and _C variants instead of carrying an _A
        /// suffix, so code that loops over variant letters must handle it on its own.
        /// </summary>
        internal const string REG_MA_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio";

        internal const string REG_MA_DOCK_A_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_DockA";
        internal const string REG_MA_DOCK_B_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_DockB";
        internal const string REG_MA_DOCK_C_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_DockC";

        internal const string REG_MA_B_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_B";
        internal const string REG_MA_C_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_C";

        internal const string REG_MA_APP_A_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_APP_A";
        internal const string REG_MA_APP_B_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_APP_B";
        internal const string REG_MA_APP_C_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxAudio_APP_C";

        internal const string REG_VSD_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxVolumeSD";

        internal const string REG_MV_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxVoice";

        internal const string REG_MV_B_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxVoice_B";

        internal const string REG_MV_DOCK_A_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxVoice_Dock_A";
        internal const string REG_MV_DOCK_B_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxVoice_Dock_B";

        internal const string REG_MS_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxSpeech";

        internal const string REG_MV_PSS_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxVoice_PSS";

        internal const string REG_MV_PSS2_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio\MaxxVoice_PSS2";

        /// <summary>
        /// Unlike the main-folder keys above, the TB keys add the letter _A even to the first
        /// variant. Code that maps variant letters to names must treat the two folders differently.
        /// </summary>
        internal const string REG_MA_TB_A_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio TB\MaxxAudio_A";
        internal const string REG_MA_TB_B_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio TB\MaxxAudio_B";
        internal const string REG_MA_TB_C_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio TB\MaxxAudio_C";

        internal const string REG_MV_TB_A_PATH_KEY_ROOT = @"SOFTWARE\Waves Audio TB\MaxxVoice_A";

    }
}
