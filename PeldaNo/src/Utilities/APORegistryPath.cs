/*
 * Maps each EAPOType to the registry subpaths that hold its settings, all relative to
 * HKEY_LOCAL_MACHINE and of the form that RegistryKeyHelper opens under Registry.LocalMachine.
 * GetRegistryPath_Root gives the key for each type. GetRegistryPath_Stream and
 * GetRegistryPath_Active return that same key with an Endpoints, General or StreamN child
 * appended. Each method holds its own literals, so all four switches must stay in step: a type
 * added or a key renamed in one has to be changed in the others. A type with no case gets an empty
 * string, which the RegistryKeyHelper readers treat as a missing path, so they return their
 * default.
 */
using PeldaNo.Device;

namespace PeldaNo.Utilities
{
    /// <summary>
    /// Stateless lookup table: the methods only read constants and their arguments, so they can be
    /// called in any order and need no setup.
    /// </summary>
    static class APORegistryPath
    {
        /// <summary>
        /// return registry path for controling the audio component
        /// Works as path to key:
        /// HKEY_LOCAL_MACHINE -> SOFTWARE -> [vendor key]
        /// </summary>
        /// <param name="nAPOType">for which component do you need path</param>
        internal static string GetRegistryPath_Root(EAPOType nAPOType)
        {
            // Starts empty so that any EAPOType value without a case below returns an empty string
            // rather than throwing; a caller passing that path to RegistryKeyHelper then gets the
            // reader's default value.
            string strRetValue = "";

            switch (nAPOType)
            {
                // APO_MA_RENDER_GFX and APO_EXTERNAL resolve to one key, so both types read the
                // same settings; the same pairing is repeated in the Endpoints, General and Stream
                // switches.
                case EAPOType.APO_MA_RENDER_GFX:
                case EAPOType.APO_EXTERNAL:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio";
                    break;
                // The render dock keys have no underscore before the letter (DockA), while the
                // capture dock keys further down use Dock_A; registry lookups need the exact
                // spelling, so keep each one as written.
                case EAPOType.APO_MA_RENDER_DOCK_A:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_DockA";
                    break;
                case EAPOType.APO_MA_RENDER_DOCK_B:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_DockB";
                    break;
                case EAPOType.APO_MA_RENDER_DOCK_C:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_DockC";
                    break;
                // The plain B and C render variants are sibling keys of the GFX key under the same
                // vendor root, not children of it.
                case EAPOType.APO_MA_RENDER_B:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_B";
                    break;
                case EAPOType.APO_MA_RENDER_C:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_C";
                    break;
                // The APP_A, APP_B and APP_C render types each get their own key, separate from
                // both the B/C variants and the dock keys, so their settings are read
                // independently.
                case EAPOType.APO_MA_RENDER_APP_A:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_APP_A";
                    break;
                case EAPOType.APO_MA_RENDER_APP_B:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_APP_B";
                    break;
                case EAPOType.APO_MA_RENDER_APP_C:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_APP_C";
                    break;
                // APO_VSD_RENDER_GFX is a render type with its own key; it does not share the GFX
                // key the way APO_EXTERNAL does.
                case EAPOType.APO_VSD_RENDER_GFX:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxVolumeSD";
                    break;
                // The capture types begin here; they sit under the same vendor root as the render
                // types and differ only in the last path segment.
                case EAPOType.APO_MV_CAPTURE_LFX:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice";
                    break;
                case EAPOType.APO_MV_CAPTURE_TYPE_B:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_B";
                    break;
                case EAPOType.APO_MS_CAPTURE_LFX:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxSpeech";
                    break;
                case EAPOType.APO_MV_CAPTURE_DOCK_A:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_Dock_A";
                    break;
                case EAPOType.APO_MV_CAPTURE_DOCK_B:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_Dock_B";
                    break;
                // PSS and PSS2 are separate sibling keys; the 2 is part of the key name, not a
                // stream index.
                case EAPOType.APO_MV_CAPTURE_PSS:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_PSS";
                    break;
                case EAPOType.APO_MV_CAPTURE_PSS2:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_PSS2";
                    break;
                // The TB types use a second vendor root whose first segment ends in " TB".
                // APO_MA_RENDER_TB_B and APO_MA_RENDER_B end in the same segment, but they resolve
                // to different parents and so do not collide.
                case EAPOType.APO_MA_RENDER_TB_A:
                    strRetValue = @"SOFTWARE\Waves Audio TB\MaxxAudio_A";
                    break;
                case EAPOType.APO_MA_RENDER_TB_B:
                    strRetValue = @"SOFTWARE\Waves Audio TB\MaxxAudio_B";
                    break;
                case EAPOType.APO_MA_RENDER_TB_C:
                    strRetValue = @"SOFTWARE\Waves Audio TB\MaxxAudio_C";
                    break;
                // APO_MA_CAPTURE_TB_A is the only capture type under the TB root, and it has no B
                // or C counterpart in this table.
                case EAPOType.APO_MA_CAPTURE_TB_A:
                    strRetValue = @"SOFTWARE\Waves Audio TB\MaxxVoice_A";
                    break;
            }

            // Never null: either a listed path or the empty string.
            return strRetValue;
        }

        /// <summary>
        /// return registry path for determine if device supported by the audio component
        /// HKEY_LOCAL_MACHINE -> SOFTWARE -> [vendor key] -> [APO type] -> Endpoints
        /// </summary>
        internal static string GetRegistryPath_Stream(EAPOType nAPOType)
        {
            // Each result is the GetRegistryPath_Root path for the same type plus \Endpoints,
            // written out in full, so this table needs the same edit as the root table whenever a
            // type is added or a key is renamed.
            string strRetValue = "";

            switch (nAPOType)
            {
                case EAPOType.APO_MA_RENDER_GFX:
                case EAPOType.APO_EXTERNAL:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio\Endpoints";
                    break;
                case EAPOType.APO_MA_RENDER_DOCK_A:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_DockA\Endpoints";
                    break;
                case EAPOType.APO_MA_RENDER_DOCK_B:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_DockB\Endpoints";
                    break;
                case EAPOType.APO_MA_RENDER_DOCK_C:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_DockC\Endpoints";
                    break;
                case EAPOType.APO_MA_RENDER_B:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_B\Endpoints";
                    break;
                case EAPOType.APO_MA_RENDER_C:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_C\Endpoints";
                    break;
                case EAPOType.APO_MA_RENDER_APP_A:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_APP_A\Endpoints";
                    break;
                case EAPOType.APO_MA_RENDER_APP_B:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_APP_B\Endpoints";
                    break;
                case EAPOType.APO_MA_RENDER_APP_C:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_APP_C\Endpoints";
                    break;
                case EAPOType.APO_VSD_RENDER_GFX:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxVolumeSD\Endpoints";
                    break;
                // The capture types follow the same pattern of root plus \Endpoints and keep the
                // same Dock_A versus DockA spelling as GetRegistryPath_Root.
                case EAPOType.APO_MV_CAPTURE_LFX:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice\Endpoints";
                    break;
                case EAPOType.APO_MV_CAPTURE_TYPE_B:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_B\Endpoints";
                    break;
                case EAPOType.APO_MS_CAPTURE_LFX:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxSpeech\Endpoints";
                    break;
                case EAPOType.APO_MV_CAPTURE_DOCK_A:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_Dock_A\Endpoints";
                    break;
                case EAPOType.APO_MV_CAPTURE_DOCK_B:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_Dock_B\Endpoints";
                    break;
                case EAPOType.APO_MV_CAPTURE_PSS:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_PSS\Endpoints";
                    break;
                case EAPOType.APO_MV_CAPTURE_PSS2:
                    strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_PSS2\Endpoints";
                    break;
                case EAPOType.APO_MA_RENDER_TB_A:
                    strRetValue = @"SOFTWARE\Waves Audio TB\MaxxAudio_A\Endpoints";
                    break;
                case EAPOType.APO_MA_RENDER_TB_B:
                    strRetValue = @"SOFTWARE\Waves Audio TB\MaxxAudio_B\Endpoints";
                    break;
                case EAPOType.APO_MA_RENDER_TB_C:
                    strRetValue = @"SOFTWARE\Waves Audio TB\MaxxAudio_C\Endpoints";
                    break;
                case EAPOType.APO_MA_CAPTURE_TB_A:
                    strRetValue = @"SOFTWARE\Waves Audio TB\MaxxVoice_A\Endpoints";
                    break;
            }

            // Empty for an unlisted type, so a caller checking device support gets an empty path
            // instead of an exception.
            return strRetValue;
        }

        /// <summary>
        /// HKEY_LOCAL_MACHINE -> SOFTWARE -> [vendor key] -> [APO type]  -> General
        /// nStreamIndex == 0 -> return path to General. 
        /// Other nStreamIndex values return path to the specific stream )
        /// </summary>
        internal static string GetRegistryPath_Active(EAPOType nAPOType, int nStreamIndex)
        {
            // The empty-string fallback for unlisted types applies in both the General branch and
            // the Stream branch below.
            string strRetValue = "";
        
            // Index 0 selects the General subkey. Any other value, positive or negative, selects a
            // StreamN subkey, and there is no range check here.
            if (nStreamIndex == 0)
            {
                switch (nAPOType)
                {
                    case EAPOType.APO_MA_RENDER_GFX:
                    case EAPOType.APO_EXTERNAL:
                        // As in the root table, APO_EXTERNAL shares the GFX key, so it gets the
                        // same General and Stream paths.
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio\General";
                        break;
                    case EAPOType.APO_MA_RENDER_DOCK_A:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_DockA\General";
                        break;
                    case EAPOType.APO_MA_RENDER_DOCK_B:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_DockB\General";
                        break;
                    case EAPOType.APO_MA_RENDER_DOCK_C:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_DockC\General";
                        break;
                    case EAPOType.APO_MA_RENDER_B:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_B\General";
                        break;
                    case EAPOType.APO_MA_RENDER_C:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_C\General";
                        break;
                    case EAPOType.APO_MA_RENDER_APP_A:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_APP_A\General";
                        break;
                    case EAPOType.APO_MA_RENDER_APP_B:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_APP_B\General";
                        break;
                    case EAPOType.APO_MA_RENDER_APP_C:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_APP_C\General";
                        break;
                    case EAPOType.APO_VSD_RENDER_GFX:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxVolumeSD\General";
                        break;
                    // The capture cases appear in a slightly different order from the root table,
                    // with APO_MS_CAPTURE_LFX after the dock cases; this has no effect because
                    // each label maps to exactly one string.
                    case EAPOType.APO_MV_CAPTURE_LFX:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice\General";
                        break;
                    case EAPOType.APO_MV_CAPTURE_TYPE_B:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_B\General";
                        break;
                    case EAPOType.APO_MV_CAPTURE_DOCK_A:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_Dock_A\General";
                        break;
                    case EAPOType.APO_MV_CAPTURE_DOCK_B:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_Dock_B\General";
                        break;
                    case EAPOType.APO_MS_CAPTURE_LFX:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxSpeech\General";
                        break;
                    case EAPOType.APO_MV_CAPTURE_PSS:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_PSS\General";
                        break;
                    case EAPOType.APO_MV_CAPTURE_PSS2:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_PSS2\General";
                        break;
                    case EAPOType.APO_MA_RENDER_TB_A:
                        strRetValue = @"SOFTWARE\Waves Audio TB\MaxxAudio_A\General";
                        break;
                    case EAPOType.APO_MA_RENDER_TB_B:
                        strRetValue = @"SOFTWARE\Waves Audio TB\MaxxAudio_B\General";
                        break;
                    case EAPOType.APO_MA_RENDER_TB_C:
                        strRetValue = @"SOFTWARE\Waves Audio TB\MaxxAudio_C\General";
                        break;
                    case EAPOType.APO_MA_CAPTURE_TB_A:
                        strRetValue = @"SOFTWARE\Waves Audio TB\MaxxVoice_A\General";
                        break;
                }
            }
            else 
            {
                // streamIndex != 0
                switch (nAPOType)
                {
                    // The index is appended through int-to-string conversion. For example,
                    // nStreamIndex 3 gives the type's root followed by \Stream3, and -1 gives
                    // \Stream-1; whether such a key exists is only learned when it is opened.
                    case EAPOType.APO_MA_RENDER_GFX:
                    case EAPOType.APO_EXTERNAL:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MA_RENDER_DOCK_A:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_DockA\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MA_RENDER_DOCK_B:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_DockB\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MA_RENDER_DOCK_C:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_DockC\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MA_RENDER_B:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_B\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MA_RENDER_C:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_C\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MA_RENDER_APP_A:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_APP_A\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MA_RENDER_APP_B:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_APP_B\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MA_RENDER_APP_C:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxAudio_APP_C\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_VSD_RENDER_GFX:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxVolumeSD\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MV_CAPTURE_LFX:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MV_CAPTURE_TYPE_B:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_B\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MS_CAPTURE_LFX:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxSpeech\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MV_CAPTURE_DOCK_A:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_Dock_A\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MV_CAPTURE_DOCK_B:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_Dock_B\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MV_CAPTURE_PSS:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_PSS\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MV_CAPTURE_PSS2:
                        strRetValue = @"SOFTWARE\Waves Audio\MaxxVoice_PSS2\Stream" + nStreamIndex;
                        break;
                    // The TB stream keys are children of the TB vendor root, so Stream1 here is a
                    // different key from Stream1 of the same-named type under the main root.
                    case EAPOType.APO_MA_RENDER_TB_A:
                        strRetValue = @"SOFTWARE\Waves Audio TB\MaxxAudio_A\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MA_RENDER_TB_B:
                        strRetValue = @"SOFTWARE\Waves Audio TB\MaxxAudio_B\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MA_RENDER_TB_C:
                        strRetValue = @"SOFTWARE\Waves Audio TB\MaxxAudio_C\Stream" + nStreamIndex;
                        break;
                    case EAPOType.APO_MA_CAPTURE_TB_A:
                        strRetValue = @"SOFTWARE\Waves Audio TB\MaxxVoice_A\Stream" + nStreamIndex;
                        break;
                }
            }
            // Empty for an unlisted type, whatever nStreamIndex is.
            return strRetValue;
        }
    }
}
