/*
 * Keeps a combo box of ChatPreset items from settling on an item flagged isNew. SelectedPreset
 * records the selection when the drop-down closes, and if a flagged item is selected any other
 * way, the selection goes back to SelectedPreset. In the text box, Enter clears the flags and
 * selects those items, and Escape clears them and sets IsCanceled. While a visible TextBox has
 * focus, the shared macro keyboard listener is unregistered; it is registered again when focus is
 * lost.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BravoLio.Bridge.Model;
using BravoLio.ViewModel.Content;

namespace BravoLio.View.Content.Shared
{
    /// <summary>
    /// Interaction logic for ChatPresetCombobox.xaml
    /// </summary>
    public partial class ChatPresetCombobox : UserControl
    {
        /// <summary>
        /// Set only when the drop-down closes, and read by CbbChatPreset_OnSelectionChanged as the
        /// fallback. It is null until the first close, or when the selection at close was not a
        /// ChatPreset.
        /// </summary>
        public ChatPreset SelectedPreset { get; set; }

        public ChatPresetCombobox()
        {
            InitializeComponent();
        }

        private void cbbChatPreset_DropDownClosed(object sender, EventArgs e)
        {
            SelectedPreset = cbbChatPreset.SelectedItem as ChatPreset;
        }

        private void TextBox_OnPreviewKeyPressed(object sender, KeyEventArgs e)
        {
            // Escape cancels every pending item; the method then leaves at the Return check below,
            // since the key is not Return.
            if (e.Key == Key.Escape)
            {
                foreach (ChatPreset item in cbbChatPreset.Items)
                {
                    if (item.isNew)
                    {
                        item.isNew = false;
                        item.IsCanceled = true;
                        cbbChatPreset.SelectedItem = cbbChatPreset.SelectedItem;
                    }
                }
            }

            if (e.Key != Key.Return) return;

            // Clearing isNew before selecting keeps CbbChatPreset_OnSelectionChanged from undoing
            // this selection. If several items are flagged, the last one in Items ends up
            // selected.
            foreach (ChatPreset item in cbbChatPreset.Items)
            {
                if (item.isNew)
                {
                    item.isNew = false;
                    cbbChatPreset.SelectedItem = item;
                }
            }
        }

        private void ContextMenu_Opened_1(object sender, RoutedEventArgs e)
        {
        }

        private void CbbChatPreset_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Example: selecting an item whose isNew is true puts back SelectedPreset, so an
            // unconfirmed item does not stay selected this way.
            if (cbbChatPreset.SelectedItem is ChatPreset chatPreset && chatPreset.isNew)
            {
                cbbChatPreset.SelectedItem = SelectedPreset;
            }
        }

        private void UIElement_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Removes any current registration before adding one, so editing ends with the
            // listener registered.
            MainContentViewModel.Shared.MacroViewModel.UnRegisterKeyboardListener();
            MainContentViewModel.Shared.MacroViewModel.RegisterKeyboardListener();
        }

        private void UIElement_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Only a visible TextBox suspends the listener, so keys typed into it do not reach the
            // macro listener.
            if (sender is TextBox textBox && textBox.IsVisible)
            {
                MainContentViewModel.Shared.MacroViewModel.UnRegisterKeyboardListener();
                textBox.SelectAll();
            }
        }


        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            cbbChatPreset.IsDropDownOpen = false;
        }

        private void CbbPreset_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Same Escape handling as TextBox_OnPreviewKeyPressed, for key presses previewed by
            // the element this handler is attached to.
            if (e.Key == Key.Escape)
            {
                foreach (ChatPreset item in cbbChatPreset.Items)
                {
                    if (item.isNew)
                    {
                        item.isNew = false;
                        item.IsCanceled = true;
                        cbbChatPreset.SelectedItem = cbbChatPreset.SelectedItem;
                    }
                }
            }
        }
    }
}
