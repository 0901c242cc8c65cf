/*
 * Loads a user control's markup and adds one bool dependency property, IsNarrowDisplay, which
 * defaults to false and which bindings can drive.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using BravoLio.Model;

namespace BravoLio.View.Content.Shared
{
    public partial class UpdateRestoreDevicesXBox : UserControl
    {
        /// <summary>
        /// Registered with this control as owner, so it is separate from the identically named
        /// property on UpdateRestoreDevices.
        /// </summary>
        public static DependencyProperty IsNarrowDisplayProperty = DependencyProperty.Register("IsNarrowDisplay", typeof(bool), typeof(UpdateRestoreDevicesXBox), new FrameworkPropertyMetadata(false));
        public bool IsNarrowDisplay
        {
            get { return (bool)GetValue(IsNarrowDisplayProperty); }
            set { SetValue(IsNarrowDisplayProperty, value); }
        }



        #region constructor

        public UpdateRestoreDevicesXBox()
        {
            InitializeComponent();
        }

        #endregion constructor

    }
}
