namespace BravoLio.ViewModel
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using BravoLio.Bridge.Model;
    using BravoLio.Bridge.ViewModel;
    using BravoLio.Bridge.ViewModel.Dialog;
    using BravoLio.Model;
    using BravoLio.ViewModel.Content;
    using Common;
    using Common.Messaging;
    using Common.WPF;
    using Common.Workflow;
    using EliteUSB;

    /// <summary>
    /// MainWindow's DataContext. It shows the screen navigation asks for as SelectedContent,
    /// receives the app's messages, and loads each connected device the licence allows.
    /// </summary>
    public class RootViewModel : CommonViewModel
    {
        private static RootViewModel oCurrent;

        /// <summary>
        /// Created on first use, which is MainWindow's constructor on the UI thread, so every
        /// MainWindow shares it.
        /// </summary>
        public static RootViewModel Current
        {
            get { return oCurrent ?? (oCurrent = new RootViewModel()); }
        }

        private static readonly List<CommonDevice> connectedDevices = new List<CommonDevice>();

        /// <summary>
        /// The application ids of the connected devices, for the crash report.
        /// </summary>
        public static IEnumerable<int> GetConnectedDeviceApplicationIds()
        {
            lock (connectedDevices)
            {
                return connectedDevices.Select(d => d.PropertyContainer.ApplicationId).ToList();
            }
        }

        /// <summary>
        /// The screens by the view or dialog that shows them; a screen adds its entry here.
        /// </summary>
        private readonly Dictionary<ContentViews, DialogViewModel> contentViewModels = new Dictionary<ContentViews, DialogViewModel>();
        private readonly Dictionary<DialogViews, DialogViewModel> dialogViewModels = new Dictionary<DialogViews, DialogViewModel>();

        private DialogViewModel currentContent;

        private object selectedContent;
        public object SelectedContent
        {
            get
            {
                return selectedContent;
            }
            set
            {
                if (selectedContent != value)
                {
                    selectedContent = value;
                    OnPropertyChanged("SelectedContent");
                }
            }
        }

        /// <summary>
        /// Subscribes on the creating (UI) thread, so messages are handled there. CommonDeviceManager
        /// must be initialised first; the devices already plugged at start are loaded here.
        /// </summary>
        public RootViewModel()
        {
            Messenger messenger = Messenger.DefaultMessenger;
            messenger.Subscribe(MessageKeys.NAV_CHANGE_CONTENT, OnNavigateContent);
            messenger.Subscribe(MessageKeys.NAV_CHANGE_DIALOG, OnNavigateDialog);
            messenger.Subscribe(MessageKeys.APP_USER_CONFIRMED, OnUserConfirmed);
            messenger.Subscribe(MessageKeys.APP_CLOSE, OnAppClose);
            messenger.Subscribe(MessageKeys.APP_CLOSING, OnAppClosing);
            messenger.Subscribe(WorkflowFactoryMessage.KEY_WF_INIT, OnWorkflowRequested);
            messenger.Subscribe(ScheduledDeviceOperationMessage.KEY_ADD_OP, OnAddScheduledOperation);

            CommonDeviceManager.DefaultManager.CommonDeviceConnectionChanged += OnDeviceConnectionChanged;
            foreach (CommonDevice device in BuildLicenseMap.GetConnectedDevices())
                DeviceAttached(device);

            // The dashboard is the content shown from the start; its events for the parent come here.
            contentViewModels[ContentViews.MainContentView] = MainContentViewModel.Shared;
            MainContentViewModel.Shared.ParentEventChanged += OnParentEventChanged;
            SelectedContent = currentContent = MainContentViewModel.Shared;

            // Advanced settings (firmware update, update later, factory reset, head size) leave
            // through the MainDialog dialog, which is the dashboard again.
            contentViewModels[ContentViews.AdvancedSettingsView] = new AdvancedSettingsViewModel();
            dialogViewModels[DialogViews.MainDialog] = MainContentViewModel.Shared;

            // The error, success and information notes (Utilities, the tray's About): a title, a
            // message and OK.
            dialogViewModels[DialogViews.GeneralError] = new OkWithLinkViewModel();
            dialogViewModels[DialogViews.Success] = new OkWithLinkViewModel();
            dialogViewModels[DialogViews.Information] = new OkWithLinkViewModel();
        }

        /// <summary>
        /// A screen's event for its parent: closing the app is handled here, the others by the
        /// screens.
        /// </summary>
        public void OnParentEventChanged(object sender, ParentEventArgs args)
        {
            if (args.EventType == EventType.ClosingApp)
            {
                Application.Current.Shutdown(0);
            }
        }

        private void OnDeviceConnectionChanged(object sender, DeviceChangedEventArgs args)
        {
            CommonDevice device = args.Device as CommonDevice;
            if (device == null)
                return;

            if (args.Action == DeviceChangedAction.Attached)
            {
                DeviceAttached(device);
            }
            else if (args.Action == DeviceChangedAction.Removed)
            {
                lock (connectedDevices)
                {
                    connectedDevices.Remove(device);
                }
            }
        }

        /// <summary>
        /// A device the licence does not allow is neither counted nor loaded.
        /// </summary>
        private void DeviceAttached(CommonDevice device)
        {
            if (device == null || !BuildLicenseMap.License.AllowedDevices.Contains(device.PropertyContainer.AdapterId))
                return;

            lock (connectedDevices)
            {
                if (connectedDevices.Contains(device))
                    return;
                connectedDevices.Add(device);
            }
            Messenger.DefaultMessenger.Publish(WorkflowFactoryMessage.KEY_WF_INIT,
                new WorkflowFactoryMessage(WorkflowTypes.Load, device, WorkflowTolerance.High, true));
        }

        private void OnWorkflowRequested(object sender, MessengerEventArgs e)
        {
            Workflow workflow = WorkflowFactory.GetFactory().CreateWorkflow(e.Message);
            if (workflow != null)
            {
                WorkflowManager.DefaultManager.StartWorkflow(workflow);
            }
        }

        private void OnAddScheduledOperation(object sender, MessengerEventArgs e)
        {
            var message = (ScheduledDeviceOperationMessage)e.Message;
            ScheduledDeviceOperatonManager.DefaultManager.AddScheduledOperation(message.Device.PropertyContainer.VendorId,
                message.Device.ProductId, message.Operation, message.IntervalInSeconds, message.Data);
        }

        private void OnNavigateContent(object sender, MessengerEventArgs e)
        {
            var message = (NavigationMessage)e.Message;
            DialogViewModel content;
            if (contentViewModels.TryGetValue(message.Content, out content))
            {
                currentContent = content;
                content.Update(message);
                SelectedContent = content;
            }
        }

        /// <summary>
        /// DialogViews.None closes the dialog and shows the current content again. A dialog that is
        /// itself a screen (MainDialog, the dashboard) becomes the current content.
        /// </summary>
        private void OnNavigateDialog(object sender, MessengerEventArgs e)
        {
            var message = (NavigationMessage)e.Message;
            DialogViewModel dialog;
            if (message.Dialog == DialogViews.None)
            {
                SelectedContent = currentContent;
            }
            else if (dialogViewModels.TryGetValue(message.Dialog, out dialog))
            {
                dialog.Update(message);
                SelectedContent = dialog;
                if (contentViewModels.ContainsValue(dialog))
                {
                    currentContent = dialog;
                }
            }
        }

        /// <summary>
        /// A confirmed dialog's return message names the workflow to run on the connected devices.
        /// </summary>
        private void OnUserConfirmed(object sender, MessengerEventArgs e)
        {
            var message = e.Message as NavigationMessage;
            if (message == null || message.Workflow == WorkflowTypes.Default)
                return;

            CommonDevice[] devices;
            lock (connectedDevices)
            {
                devices = connectedDevices.ToArray();
            }
            foreach (CommonDevice device in devices)
            {
                Messenger.DefaultMessenger.Publish(WorkflowFactoryMessage.KEY_WF_INIT,
                    new WorkflowFactoryMessage(message.Workflow, device, WorkflowTolerance.High, false));
            }
        }

        private void OnAppClose(object sender, MessengerEventArgs e)
        {
            Application.Current.Shutdown(0);
        }

        private void OnAppClosing(object sender, MessengerEventArgs e)
        {
            currentContent?.CleanUp();
            ScheduledDeviceOperatonManager.DefaultManager.Dispose();
        }
    }
}
