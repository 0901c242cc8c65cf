/*
 * Tooltip control whose Text dependency property copies each new value into the inner
 * ToolTipMessage element, so a binding on Text updates the shown message.
 */
using System.Windows;

namespace BravoLio.View.Content.Shared
{
    /// <summary>
    /// Interaction logic for DefaultToolTip.xaml
    /// </summary>
    public partial class DefaultToolTip
    {
        public DefaultToolTip()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered as "Text" to match the CLR wrapper below. The default is an empty string, and
        /// changes go through the static callback to the instance method.
        /// </summary>
        public static readonly DependencyProperty ToolTipMessageProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(DefaultToolTip), new PropertyMetadata("", new PropertyChangedCallback(OnSetTextChanged)));

        private static void OnSetTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DefaultToolTip c)
                c.OnSetTextChanged(e);
        }

        private void OnSetTextChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null new value leaves the inner text null rather than throwing.
            ToolTipMessage.Text = e.NewValue?.ToString();
        }

        public string Text
        {
            get => (string)GetValue(ToolTipMessageProperty);
            set => SetValue(ToolTipMessageProperty, value);
        }
    }
}
