namespace Common.Gardavex
{
    #region Dfu

    /// <summary>
    /// Handle the operation when the device information is responsed
    /// done.
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="message"></param>
    /// <param name="info"></param>
    public delegate void DeviceInfoResponseStatus(bool isSuccess, string message, Utility.ResultInfo info);

    /// <summary>
    /// Callback for the operation of firmware update states.
    /// There are several status for the FOTA.
    /// 
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="message"></param>
    /// <param name="info"></param>
    public delegate void DfuResponseStatus(bool isSuccess, string message, Utility.MsgInfo info);

    /// <summary>
    /// Handle the event that the device response the current progress.
    /// </summary>
    /// <param name="progress"></param>
    public delegate void DfuResponseProgress(float progress);

    #endregion





    #region sidetone     

    /// <summary>
    /// Return the sidetone level that is in -80 ~ 20
    /// </summary>
    /// <param name="level"></param>
    public delegate void DeviceInfoResponseSidetoneLevel(double level);

    #endregion
}
