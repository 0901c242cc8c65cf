/*
 * Code-behind for the advanced settings view that commits the head measurement text boxes to their
 * bindings on Enter or on losing focus, and pauses the shared macro keyboard listener while a
 * field has focus. Got-focus detaches the listener and lost-focus reattaches it, so the listener
 * is off only while a field is being edited. Clicking the image opens a link taken from the
 * localized strings.
 */
using System.Windows;
using System.Windows.Input;
using BravoLio.Bridge.Model;
using BravoLio.ViewModel.Content;

namespace BravoLio.View.Content
{
    /// <summary>
    /// Interaction logic for AdvancedSettings.xaml
    /// </summary>
    public partial class AdvancedSettings
    {
        public AdvancedSettings()
        {
            InitializeComponent();
        }
        
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start(LocalizableStrings.Link.WavesWebsite);
        }

        /// <summary>
        /// Enter pushes the typed text to the bound source at once. Any other key returns without
        /// handling, so normal editing goes on.
        /// </summary>
        private void TextBoxHeadCircumference_OnPreviewKeyPressed(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            var tb = (System.Windows.Controls.TextBox) sender;
            tb.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
        }

        private void TextBoxHeadInterAuralArc_OnPreviewKeyPressed(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            var tb = (System.Windows.Controls.TextBox) sender;
            tb.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
        }

        private void TextBoxHeadCircumference_LostFocus(object sender, RoutedEventArgs e)
        {
            // The listener is reattached before the binding update. An exception from UpdateSource
            // would not leave it detached.
            RegisterMacroFunction();

            var tb = (System.Windows.Controls.TextBox) sender;
            tb.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
        }

        private void TextBoxHeadInterAuralArc_LostFocus(object sender, RoutedEventArgs e)
        {
            RegisterMacroFunction();

            var tb = (System.Windows.Controls.TextBox) sender;
            tb.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
        }

        /// <summary>
        /// Unregisters before registering, so reattaching starts from a detached state whether or
        /// not a got-focus handler already removed the listener.
        /// </summary>
        private void RegisterMacroFunction()
        {
            MainContentViewModel.Shared.MacroViewModel.UnRegisterKeyboardListener();
            MainContentViewModel.Shared.MacroViewModel.RegisterKeyboardListener();
        }

        /// <summary>
        /// Paired with RegisterMacroFunction in the lost-focus handlers.
        /// </summary>
        private void UIElement_OnGotFocus(object sender, RoutedEventArgs e)
        {
            MainContentViewModel.Shared.MacroViewModel.UnRegisterKeyboardListener();
        }
    }
}
