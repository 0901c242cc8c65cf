/*
 * Combo box of GamePreset items in which a preset being created is marked isNew. Escape cancels
 * every new preset by clearing isNew and setting IsCanceled, and Enter clears isNew and selects
 * it. SelectedPreset keeps the last pick made when the drop-down closed, and selection reverts to
 * it if a new preset becomes selected. The focus handlers pause the shared macro keyboard listener
 * while a visible text box is focused and reattach it on lost focus.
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
    /// Interaction logic for GamePresetCombobox.xaml
    /// </summary>
    public partial class GamePresetCombobox
    {
        /// <summary>
        /// Set only when the drop-down closes. It is null if the selected item is not a GamePreset,
        /// or before the drop-down has ever closed.
        /// </summary>
        public GamePreset SelectedPreset { get; set; }

        public GamePresetCombobox()
        {
            InitializeComponent();           
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
        }

        private void cbbGamePreset_DropDownClosed(object sender, EventArgs e)
        {
            this.SelectedPreset = this.cbbGamePreset.SelectedItem as GamePreset;
        }

        private void TextBox_OnPreviewKeyPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                foreach (GamePreset preset in cbbGamePreset.Items)
                {
                    if (preset.isNew)
                    {
                        preset.isNew = false;
                        preset.IsCanceled = true;
                        this.cbbGamePreset.SelectedItem = this.cbbGamePreset.SelectedItem;
                    }
                }
            }
            // After the Escape block, Escape also returns here.
            if (e.Key != Key.Return)
                return;

            // Each new preset is cleared and selected in turn, so if several are new, the last one
            // in the list ends up selected.
            foreach (GamePreset preset in cbbGamePreset.Items)
            {
                if (preset.isNew)
                {
                    preset.isNew = false;
                    this.cbbGamePreset.SelectedItem = preset;
                }
            }
        }

        private void CbbGlobalPreset_OnSelected(object sender, RoutedEventArgs e)
        {
            // Selecting a still-new preset reverts to the remembered SelectedPreset, which may be
            // null.
            if (cbbGamePreset.SelectedItem is GamePreset preset)
                if (preset.isNew)
                    cbbGamePreset.SelectedItem = this.SelectedPreset;
        }

        private void UIElement_OnLostFocus(object sender, RoutedEventArgs e)
        {
            var viewModel = MainContentViewModel.Shared.MacroViewModel;
            viewModel.UnRegisterKeyboardListener();
            viewModel.RegisterKeyboardListener();
        }

        private void UIElement_OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox tb)
            {
                // Only a visible text box pauses the listener. SelectAll means typing replaces the
                // whole name.
                if (tb.IsVisible == true)
                {
                    MainContentViewModel.Shared.MacroViewModel.UnRegisterKeyboardListener();
                    tb.SelectAll();
                }
            }
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            this.cbbGamePreset.IsDropDownOpen = false;
        }

        /// <summary>
        /// Same Escape cancellation as the text box handler, for keys reaching the combo box
        /// itself. Enter is not handled here.
        /// </summary>
        private void CbbPreset_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                foreach (GamePreset preset in cbbGamePreset.Items)
                {
                    if (preset.isNew)
                    {
                        preset.isNew = false;
                        preset.IsCanceled = true;
                        this.cbbGamePreset.SelectedItem = this.cbbGamePreset.SelectedItem;
                    }
                }
            }
        }
    }
}
