/*
 * Pushes slider values to their bound source, but holds them back while a thumb is dragged:
 * Slider_DragStarted sets dragStarted, Slider_ValueChanged then skips the push, and
 * Slider_DragCompleted sends the final value and clears the flag.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BravoLio.View.Content.Shared
{
    /// <summary>
    /// Interaction logic for AudioSettings.xaml
    /// </summary>
    public partial class AudioSettings : UserControl
    {
        private bool dragStarted;

        public AudioSettings()
        {
            InitializeComponent();
        }

        private void Slider_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            // Outside a drag each change is pushed at once, so a drag gives one source update
            // instead of one per move.
            if (!dragStarted)
            {
                SendValueToViewModel(sender);
            }
        }

        private void Slider_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            dragStarted = true;
        }

        private void Slider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            SendValueToViewModel(sender);
            dragStarted = false;
        }

        public void SendValueToViewModel(object sender)
        {
            // The sender must be a Slider, or this cast throws.
            Slider slider = (Slider)sender;
            slider.GetBindingExpression(RangeBase.ValueProperty).UpdateSource();
        }
    }
}
