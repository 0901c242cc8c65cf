using System;

namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// What a dialog shows, and the message it publishes under ReturnMessageKey when it returns.
    /// </summary>
    public class DialogMessageInfo
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Message { get; set; }
        public string ReleaseNote { get; set; }
        public NavigationMessage ReturnMessage { get; set; }
        public string ReturnMessageKey { get; set; }
        public bool ExitOnClose { get; set; }
        public bool ConfirmNegativeAction { get; set; }
        public bool FirmwareUpdate { get; set; }
        public Guid CustomModuleId { get; set; }
        public object CustomDialogData { get; set; }
    }

    /// <summary>
    /// A dialog message that also carries data of one type for a specific dialog.
    /// </summary>
    public class DialogMessageInfo<T> : DialogMessageInfo
    {
        public T SpecificDialogData { get; set; }
    }
}
