/*
 * Loads a user control's markup and adds one bool dependency property, IsNarrowDisplay, which
 * defaults to false and which markup can bind or set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using BravoLio.Model;

namespace BravoLio.View.Content.Shared
{
    public partial class UpdateRestoreDevices : UserControl
    {
        /// <summary>
        /// Registered with this control as owner, so it is separate from the identically named
        /// property on UpdateRestoreDevicesXBox.
        /// </summary>
        public static DependencyProperty IsNarrowDisplayProperty = DependencyProperty.Register("IsNarrowDisplay", typeof(bool), typeof(UpdateRestoreDevices), new FrameworkPropertyMetadata(false));
        public bool IsNarrowDisplay
        {
            get { return (bool)GetValue(IsNarrowDisplayProperty); }
            set { SetValue(IsNarrowDisplayProperty, value); }
        }

        #region constructor

        public UpdateRestoreDevices()
        {
            InitializeComponent();
        }

        #endregion constructor     
    }
}
