using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using BravoLio.Model;
using System.Timers;
using System.Windows.Threading;
using Common;
using System.Diagnostics;

namespace BravoLio.View.Content
{
    /// <summary>
    /// Interaction logic for ViperTool.xaml
    /// </summary>
    public partial class ViperTool : UserControl
    {
        /// <summary>
        /// True while the thumb is dragged; it holds back per-tick updates so settings get one
        /// value per drag.
        /// </summary>
        private bool dragStarted;

        #region constructor

        public ViperTool()
        {
            InitializeComponent();
        }

        #endregion constructor

        /// <summary>
        /// Changes made outside a drag, such as a click on the track, are pushed at once.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!dragStarted)  //case for update with mouse click on slider bar
                SendValueToViewModel(sender);
        }

        private void Slider_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            //sets a flag that indicates we are still in the middle of the drag
            dragStarted = true;
        }

        /// <summary>
        /// The final drag value only reaches settings here, because ValueChanged ignores changes
        /// while the flag is set.
        /// </summary>
        private void Slider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            //update the viewmodel only after we are completely done with the drag
            SendValueToViewModel(sender);
            
            //Reset the drag flag
            dragStarted = false;
        }


        /// <summary>
        /// This is only needed when the Value binding updates its source explicitly; otherwise the
        /// source already follows every change.
        /// </summary>
        public void SendValueToViewModel(object sender)
        {
            //Grab a handle to the Slider Control itself
            Slider slider = (Slider)sender;

            //grab the binding expression for the Value Binding
            BindingExpression expression = slider.GetBindingExpression(Slider.ValueProperty);

            //Send the current value of the control to the source property on the ViewModel            
            expression.UpdateSource();
        }

        /// <summary>
        /// Link to the web site.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Process.Start with a URL opens it in the default browser rather than running a
            // program.
            Process.Start("http://www.selrimex.com");
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.selrimex.com/en-us/contact-support/");
        }

        /// <summary>
        /// Preview events fire for any mouse button and before the element handles the press, so
        /// any click on the icon opens the page.
        /// </summary>
        private void twitter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
           Process.Start("https://twitter.com/selrimex");
        }

        private void Instagram_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("https://www.instagram.com/selrimexpics/?hl=en");
        }

        private void Facebook_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("https://www.facebook.com/selrimex/?fref=ts");
        }

        private void SnapChat_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Like the other icons, this opens the page on any mouse button press.
        /// </summary>
        private void Twitch_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
           Process.Start("https://www.twitch.tv/selrimex");
        }

        private void Youtube_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("https://www.youtube.com/user/SelriMexVideos");
        }

        private void Esports_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start("http://www.selrimex.com/en-us/esports/");
        }

        private void Blog_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
           Process.Start("http://www.selrimex.com/blog");
        }
    }
}
