namespace PeldaNo.Device
{
    /// <summary>
    /// The audio processing object variants whose registry keys APORegistryPath builds. The native
    /// numbering is not known here; the values only select a case in APORegistryPath.
    /// </summary>
    internal enum EAPOType
    {
        APO_MA_RENDER_GFX,
        APO_EXTERNAL,
        APO_MA_RENDER_DOCK_A,
        APO_MA_RENDER_DOCK_B,
        APO_MA_RENDER_DOCK_C,
        APO_MA_RENDER_B,
        APO_MA_RENDER_C,
        APO_MA_RENDER_APP_A,
        APO_MA_RENDER_APP_B,
        APO_MA_RENDER_APP_C,
        APO_VSD_RENDER_GFX,
        APO_MV_CAPTURE_LFX,
        APO_MV_CAPTURE_TYPE_B,
        APO_MS_CAPTURE_LFX,
        APO_MV_CAPTURE_DOCK_A,
        APO_MV_CAPTURE_DOCK_B,
        APO_MV_CAPTURE_PSS,
        APO_MV_CAPTURE_PSS2,
        APO_MA_RENDER_TB_A,
        APO_MA_RENDER_TB_B,
        APO_MA_RENDER_TB_C,
        APO_MA_CAPTURE_TB_A,
    }
}
