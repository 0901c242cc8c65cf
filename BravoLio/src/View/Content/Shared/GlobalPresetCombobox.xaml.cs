/*
 * Code-behind for a combo box of GlobalPreset items whose entries can be edited through a text
 * box. SelectedPreset is recorded when the drop-down closes, and that value is what the selection
 * reverts to whenever an item still flagged isNew gets selected. Escape and Return in the text box
 * clear the isNew flag: Escape also marks the item canceled, while Return selects it. While the
 * text box has focus, the shared macro view model's keyboard listener is unregistered, and it is
 * registered again when focus is lost.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BravoLio.View.Content.Shared
{
    /// <summary>
    /// GlobalPresetCombobox.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GlobalPresetCombobox : UserControl
    {
        /// <summary>
        /// Updated only in the DropDownClosed handler, so it keeps the last preset the user settled
        /// on, which may be null before the first close.
        /// </summary>
        public Bridge.Model.GlobalPreset SelectedPreset { get; set; }
        public GlobalPresetCombobox()
        {
            InitializeComponent();
        }

        private void cbbGlobalPreset_DropDownClosed(object sender, EventArgs e)
        {
            // The as cast yields null when nothing is selected, so SelectedPreset can become null
            // here.
            SelectedPreset = cbbGlobalPreset.SelectedItem as Bridge.Model.GlobalPreset; 
        }

        private void ContextMenu_Opened_1(object sender, RoutedEventArgs e)
        {
        }

        private void TextBox_PreviewKeyPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Each item flagged isNew is unflagged and marked canceled; the current selection
                // is reassigned unchanged rather than moved.
                foreach (Bridge.Model.GlobalPreset item in cbbGlobalPreset.Items)
                {
                    if (item.isNew)
                    {
                        item.isNew = false;
                        item.IsCanceled = true;
                        cbbGlobalPreset.SelectedItem = cbbGlobalPreset.SelectedItem;
                    }
                }
            }
            if (e.Key == Key.Return)
            {
                // If several items are flagged, each one is selected in turn, so the last flagged
                // item ends up selected.
                foreach (Bridge.Model.GlobalPreset item in cbbGlobalPreset.Items)
                {
                    if (item.isNew)
                    {
                        item.isNew = false;
                        cbbGlobalPreset.SelectedItem = item;
                    }
                }
            }

        }

        private void CbbGlobalPreset_OnSelected(object sender, RoutedEventArgs e)
        {
            var p = cbbGlobalPreset.SelectedItem as Bridge.Model.GlobalPreset;
            if (p != null)
            {
                // Selecting a still-new item is undone by restoring SelectedPreset, so such an
                // item only becomes selected through the Return key path.
                if (p.isNew)
                {
                    cbbGlobalPreset.SelectedItem = SelectedPreset;
                }
            }
        }



        private void UIElement_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Unregistering before registering again restores the macro keyboard listener that the
            // GotFocus handler removed.
            ViewModel.Content.MainContentViewModel.Shared.MacroViewModel.UnRegisterKeyboardListener();
            ViewModel.Content.MainContentViewModel.Shared.MacroViewModel.RegisterKeyboardListener();
        }
        private void UIElement_OnGotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            // A hidden text box leaves the listener registered and its text unselected.
            if (textBox != null && textBox.IsVisible)
            {
                ViewModel.Content.MainContentViewModel.Shared.MacroViewModel.UnRegisterKeyboardListener();
                
                textBox.SelectAll();
            }

        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            cbbGlobalPreset.IsDropDownOpen = false;
        }

        /// <summary>
        /// Applies the same Escape cancellation as the text box handler to keys pressed on the
        /// combo box itself.
        /// </summary>
        private void CbbPreset_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                foreach (Bridge.Model.GlobalPreset item in cbbGlobalPreset.Items)
                {
                    if (item.isNew)
                    {
                        item.isNew = false;
                        item.IsCanceled = true;
                        cbbGlobalPreset.SelectedItem = cbbGlobalPreset.SelectedItem;
                    }
                }
            }
        }
    }
}
