namespace BravoLio.Bridge.Model
{
    using System.Collections.Generic;

    using ViewModel;

    /// <summary>
    /// The dialog data (DialogMessageInfo.CustomDialogData) that opens BravoLio's advanced settings:
    /// whether a firmware update is required or enabled, and the connected devices by id.
    /// </summary>
    public class AdvancedSetting
    {
        public bool isUpdateRequired { get; set; }
        public bool isEnabled { get; set; }
        public Dictionary<int, DeviceViewModel> Devices { get; set; }
    }
}
