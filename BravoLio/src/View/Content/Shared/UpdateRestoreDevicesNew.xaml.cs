/*
 * A user control that exposes one bool dependency property, IsNarrowDisplay, which defaults to
 * false, so XAML bindings, styles and triggers can set or react to it.
 */
namespace BravoLio.View.Content.Shared
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>UpdateRestoreDevicesNew.xaml에 대한 상호 작용 논리.</summary>
    public partial class UpdateRestoreDevicesNew : UserControl
    {
        /// <summary>
        /// IsNarrowDisplayProperty 종속 프로퍼티
        /// </summary>
        public static DependencyProperty IsNarrowDisplayProperty
            = DependencyProperty.Register(
                "IsNarrowDisplay"
                , typeof(bool)
                , typeof(UpdateRestoreDevicesNew)
                , new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None)
                );

        /// <summary>
        /// IsNarrowDisplay 프로퍼티
        /// </summary>
        public bool IsNarrowDisplay
        {
            // The value is read from the dependency property system, so anything set through a
            // binding, a style or SetValue shows up here, with false when nothing has been set.
            get { return (bool)GetValue(IsNarrowDisplayProperty); }
            set { SetValue(IsNarrowDisplayProperty, value); }
        }

        /// <summary>UpdateRestoreDevicesNew 객체를 초기화 한다.</summary>
        public UpdateRestoreDevicesNew()
        {
            InitializeComponent();
        }
    }
}
