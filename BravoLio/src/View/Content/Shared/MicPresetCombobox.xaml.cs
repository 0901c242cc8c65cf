/*
 * Keeps a combo box of MicPreset items from settling on an item flagged isNew. The selection is
 * saved in SelectedPreset when the drop-down closes, and selecting a flagged item any other way
 * falls back to that saved item. In the text box, Return confirms flagged items by clearing the
 * flag and selecting them, while Escape clears the flag and marks them IsCanceled. A focused,
 * visible TextBox suspends the shared macro keyboard listener until it loses focus.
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
    /// Interaction logic for MicPresetCombobox.xaml
    /// </summary>
    public partial class MicPresetCombobox : UserControl
    {
        /// <summary>
        /// Written only in cbbMicPreset_DropDownClosed. It stays null until the first close, or if
        /// the selection then was not a MicPreset.
        /// </summary>
        public MicPreset SelectedPreset { get; set; }

        public MicPresetCombobox()
        {
            InitializeComponent();
        }

        private void TextBox_OnPreviewKeyPressed(object sender, KeyEventArgs e)
        {
            // Escape handling ends at the Return check below, since the key cannot be both.
            if (e.Key == Key.Escape)
            {
                foreach (MicPreset item in cbbMicPreset.Items)
                {
                    if (item.isNew)
                    {
                        item.isNew = false;
                        item.IsCanceled = true;
                        cbbMicPreset.SelectedItem = cbbMicPreset.SelectedItem;
                    }
                }
            }

            if (e.Key != Key.Return) return;

            // The flag is cleared first so the selection change this causes passes the isNew check
            // in CbbMicPreset_OnSelectionChanged. With several flagged items, the last in Items
            // wins.
            foreach (MicPreset item in cbbMicPreset.Items)
            {
                if (item.isNew)
                {
                    item.isNew = false;
                    cbbMicPreset.SelectedItem = item;
                }
            }
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
        }

        private void cbbMicPreset_DropDownClosed(object sender, EventArgs e)
        {
            SelectedPreset = cbbMicPreset.SelectedItem as MicPreset;
        }

        private void CbbMicPreset_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A flagged item reached without Return confirming it is replaced by the last item
            // saved on drop-down close.
            if (cbbMicPreset.SelectedItem is MicPreset micPreset && micPreset.isNew)
            {
                cbbMicPreset.SelectedItem = SelectedPreset;
            }
        }

        private void UIElement_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Unregisters first so the listener is registered once when editing ends.
            MainContentViewModel.Shared.MacroViewModel.UnRegisterKeyboardListener();
            MainContentViewModel.Shared.MacroViewModel.RegisterKeyboardListener();
        }

        private void UIElement_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // The IsVisible check means a hidden TextBox never suspends the listener; the visible
            // one also gets its whole text selected.
            if (sender is TextBox textBox && textBox.IsVisible)
            {
                MainContentViewModel.Shared.MacroViewModel.UnRegisterKeyboardListener();
                textBox.SelectAll();
            }
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            cbbMicPreset.IsDropDownOpen = false;
        }

        private void CbbPreset_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Repeats the Escape branch of TextBox_OnPreviewKeyPressed for keys previewed by this
            // element.
            if (e.Key == Key.Escape)
            {
                foreach (MicPreset item in cbbMicPreset.Items)
                {
                    if (item.isNew)
                    {
                        item.isNew = false;
                        item.IsCanceled = true;
                        cbbMicPreset.SelectedItem = cbbMicPreset.SelectedItem;
                    }
                }
            }
        }
    }
}
