/*
 * Code-behind for the main view that opens advanced settings through a navigation message. It also
 * throttles slider writes so a drag updates the bound value once at its end rather than on every
 * change. The dragStarted flag is shared between the three slider handlers and gates ValueChanged.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using BravoLio.Api;
using BravoLio.Bridge.Model;
using BravoLio.Bridge.ViewModel;
using BravoLio.ViewModel.Content;
using Common.Messaging;
using Common.Workflow;

namespace BravoLio.View.Content
{
    /// <summary>
    /// Interaction logic for MainContent.xaml
    /// </summary>
    public partial class MainContent
    {
        public MainContent()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// True only between DragStarted and DragCompleted. While set, ValueChanged does not write
        /// to the source.
        /// </summary>
        private bool dragStarted;

        /// <summary>
        /// Opens the advanced settings on the connected devices, only while a device is connected; a
        /// confirmed firmware update comes back to the start as a Flash workflow.
        /// </summary>
        private void ImgAdvancedSettingIcon_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var devices = MainContentViewModel.Shared.Devices;
            if (devices == null || devices.Count == 0)
                return;
            Messenger.DefaultMessenger.Publish(MessageKeys.NAV_CHANGE_CONTENT, new NavigationMessage(ContentViews.AdvancedSettingsView,
                new DialogMessageInfo
                {
                    CustomDialogData = new AdvancedSetting { Devices = devices, isEnabled = devices.Count > 0 },
                    ReturnMessageKey = MessageKeys.APP_USER_CONFIRMED,
                    ReturnMessage = new NavigationMessage(ContentViews.MainContentView) { Workflow = WorkflowTypes.Flash }
                }));
        }

        /// <summary>
        /// Clicks on the track or keyboard changes, which raise no drag events, are written
        /// immediately.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!dragStarted)
                SendValueToViewModel(sender);
        }

        private void Slider_DragStarted(object sender, DragStartedEventArgs e)
        {
            dragStarted = true;
        }

        private void Slider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Writes the final thumb position once. For example, a drag from 10 to 40 passes
            // through many values, but the source sees only 40.
            SendValueToViewModel(sender);
            dragStarted = false;
        }

        public void SendValueToViewModel(object sender)
        {
            // The cast throws InvalidCastException if this is wired to anything other than a
            // Slider.
            var slider = (Slider)sender;
            slider.GetBindingExpression(RangeBase.ValueProperty).UpdateSource();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
