using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using BravoLio.Model;
using System.Diagnostics;
using System.Timers;
using System.Windows.Threading;
using Common;

namespace BravoLio.View.Content
{
    public partial class StreamMicTool : UserControl
    {
        /// <summary>
        /// True while the thumb is dragged; it holds back per-tick updates so settings get one
        /// value per drag.
        /// </summary>
        private bool dragStarted;

        #region constructor

        public StreamMicTool()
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

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start with a URL hands it to the default browser.
            Process.Start("http://www.selrimex.com/en-us/contact-support/");
        }
    }
}
