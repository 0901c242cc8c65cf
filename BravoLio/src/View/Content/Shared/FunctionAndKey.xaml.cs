/*
 * Hotkey capture box. A click makes it editable and clears the placeholder, key presses are turned
 * into a Hotkey string and pushed to the binding, and losing focus locks it again and restores the
 * placeholder if it is empty. IsReadOnly is the state that gates capture. A background timer,
 * started when the placeholder is cleared, restores the placeholder if the box is still empty when
 * it ticks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using BravoLio.Bridge.Model;
using Keyboard = System.Windows.Input.Keyboard;

namespace BravoLio.View.Content.Shared
{
    /// <summary>
    /// Interaction logic for FunctionAndKey.xaml
    /// </summary>
    public partial class FunctionAndKey
    {
        private static string macroText = string.Empty;
        /// <summary>
        /// Read once when the class is first used. It serves both as the placeholder and as the
        /// marker that the box holds no key.
        /// </summary>
        private static string defaultMacroKeyText = LocalizableStrings.Labels.DefaultMacro;
        protected DispatcherTimer mTimer;

        public FunctionAndKey()
        {
            InitializeComponent();

            // Created disabled. Only ResetTimer enables it, after which it ticks every 10 seconds.
            mTimer = new DispatcherTimer(DispatcherPriority.Background);
            mTimer.Interval = TimeSpan.FromSeconds(10);
            mTimer.Tick += MTimerOnTick;
            mTimer.IsEnabled = false;
        }

        public void SendValueToViewModel(object sender)
        {
            var tb = (System.Windows.Controls.TextBox)sender;
            tb.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
        }

        private void MTimerOnTick(object sender, EventArgs e)
        {
            // Only an empty box is refilled, and it is locked again so keys are ignored until the
            // next click.
            if (string.IsNullOrEmpty(this.txtMacroKey.Text))
            {
                txtMacroKey.Text = defaultMacroKeyText;
                txtMacroKey.IsReadOnly = true;
            }
        }

        private void TxtMacroKey_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            txtMacroKey.IsReadOnly = false;

            // Any click unlocks the box, but only the placeholder text is cleared. The restarted
            // timer brings the placeholder back if nothing is pressed before the next tick.
            if ((sender as System.Windows.Controls.TextBox).Text == defaultMacroKeyText)
            {
                ResetTimer();
                txtMacroKey.Text = string.Empty;
            }
        }

        private void TxtMacroKey_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys are captured only while editable. A null or empty result from
            // ProcessKeysPressed leaves the text and the binding unchanged.
            if (!this.txtMacroKey.IsReadOnly)
            {
                string s = string.Empty;

                s = this.ProcessKeysPressed(e);

                if (!string.IsNullOrEmpty(s))
                {
                    this.txtMacroKey.Text = s;
                    SendValueToViewModel(sender);
                }
            }
        }

        private void TxtMacroKey_OnLostFocus(object sender, RoutedEventArgs e)
        {
            txtMacroKey.IsReadOnly = true;

            if (string.IsNullOrEmpty(txtMacroKey.Text))
            {
                txtMacroKey.Text = defaultMacroKeyText;
                SendValueToViewModel(sender);
            }
        }

        private string ProcessKeysPressed(KeyEventArgs e)
        {
            string s = string.Empty;

            // Every key is marked handled, so the TextBox never inserts typed characters and its
            // text comes only from the Hotkey string.
            e.Handled = true;

            // Modifier keys.
            ModifierKeys modifier = Keyboard.Modifiers;

            // Primary keys.
            Key keyPressed = e.Key == Key.System ? e.SystemKey : e.Key;


            // Delete, Backspace or Escape pressed alone returns null, so the caller keeps the
            // current text.
            if (modifier == ModifierKeys.None && (keyPressed == Key.Delete
                || keyPressed == Key.Back || keyPressed == Key.Escape))
            {
                s = null;
            }
            else if (keyPressed == Key.LeftCtrl || keyPressed == Key.RightCtrl
                     || keyPressed == Key.LeftAlt || keyPressed == Key.RightAlt
                     || keyPressed == Key.LeftShift || keyPressed == Key.RightShift
                     || keyPressed == Key.LWin || keyPressed == Key.RWin
                     || keyPressed == Key.Clear || keyPressed == Key.OemClear
                     || keyPressed == Key.Apps)
            {
                s = null;
            }
            else if (keyPressed == Key.F4 && modifier == ModifierKeys.Alt)
            {
            }
            else
            {
                Hotkey hotkey = new Hotkey(keyPressed, modifier);
                s = hotkey.ToString();
            }

            return s;
        }

        private void ResetTimer()
        {
            // Switching off then on restarts the interval, so the next tick comes a full 10
            // seconds from now.
            mTimer.IsEnabled = false;
            mTimer.IsEnabled = true;
        }
    }
}
