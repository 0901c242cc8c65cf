namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// The dialogs navigation can show; None closes the open one.
    /// </summary>
    public enum DialogViews
    {
        None,
        YesNo,
        TransferContent,
        GeneralError,
        Success,
        Information,
        MainDialog
    }
}
