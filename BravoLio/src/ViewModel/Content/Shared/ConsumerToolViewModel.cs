using System.Collections.Generic;
using BravoLio.Bridge.Model;
using BravoLio.Bridge.ViewModel;

namespace BravoLio.ViewModel.Content.Shared
{
    /// <summary>
    /// Base of the consumer tool's content and dialog view models (dashboard, advanced settings,
    /// tray icon). The dialog part (Title, ReturnMessageInfo, ProcessMessage, CleanUp) comes from
    /// DialogViewModel.
    /// </summary>
    public abstract class ConsumerToolViewModel : DialogViewModel
    {
        /// <summary>
        /// The content view this view model is shown in.
        /// </summary>
        public abstract ContentViews GetMappedContentView();

        /// <summary>
        /// Connected devices, keyed by application id.
        /// </summary>
        public Dictionary<int, DeviceViewModel> Devices { get; set; }

        /// <summary>
        /// True when the window shows this view model's Title instead of the tool's name.
        /// </summary>
        public bool UseConsumerTitle { get; set; }

        /// <summary>
        /// True when the view leaves extra room beside the driver download button.
        /// </summary>
        protected bool addExtraDriverButtonMargin;

        private bool startAutoSplashTimer;

        /// <summary>
        /// MainWindow binds this: while true, the driver download button fades in after 20 s.
        /// </summary>
        public bool StartAutoSplashTimer
        {
            get { return startAutoSplashTimer; }
            set
            {
                if (startAutoSplashTimer != value)
                {
                    startAutoSplashTimer = value;
                    OnPropertyChanged("StartAutoSplashTimer");
                }
            }
        }
    }
}
