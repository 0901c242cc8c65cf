/*
 * Keeps the macro tab's list of items, each binding a hotkey string to a function ID, and turns
 * global key events into macro calls. InitListMacroFunctionItem builds the list from Macro models
 * on the first call and later only reassigns keys, so it must run before any key event or item
 * change reaches the handlers. Each item's property changes bubble up through
 * ListMacroFunctionItem.ValueChanged to MacroViewModel. There, duplicate keys are rejected,
 * accepted keys are written into the selected global preset, and the static KbdListener
 * subscription is attached or detached. The key handler builds a Hotkey string and forwards a
 * matching item's function ID to the parent's MacroKeyPressedHandler.
 */
using Common.WPF;
using BravoLio.Bridge.Model;
using static BravoLio.Bridge.Resources.Constants.Enumeration;
using BravoLio.Helper;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace BravoLio.ViewModel.Content
{
    /// <summary>
    /// Macro Tab (Include Macro) View Model
    /// </summary>
    public class MacroViewModel : CommonViewModel
    {
        /// <summary>
        /// Marks an item with no hotkey assigned; it may appear on several items without counting
        /// as a duplicate.
        /// </summary>
        private static readonly string DefaultMacroKeyText = LocalizableStrings.Labels.DefaultMacro;

        #region Dependency injection
        /// <summary>
        /// Receives pressed macros and is where edited keys are persisted, via its selected global
        /// preset.
        /// </summary>
        private MainContentViewModel ParentViewModel
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Macro capability flag
        /// </summary>
        [DefaultValue(true)]
        public bool IsMacroEnabled
        {
            get { return isMacroEnabled; }
            set
            {
                if (isMacroEnabled != value)
                {
                    isMacroEnabled = value;
                    // Runs only on a real change, so setting the same value plays nothing and
                    // raises no notification.
                    MediaPlayerHelper.Play(isMacroEnabled);
                    OnPropertyChanged("IsMacroEnabled");
                }
            }
        }

        /// <summary>
        /// Macro items list
        /// </summary>
        public ListMacroFunctionItem MacroFunctionItems { get; set; }

        private bool isMacroEnabled = true;

        public MacroViewModel(MainContentViewModel mainContentViewModel)
        {
            // Falls back to the shared instance when the caller passes null.
            ParentViewModel = mainContentViewModel ?? MainContentViewModel.Shared;
        }

        /// <summary>
        /// Init macro items list on UI
        /// </summary>
        /// <param name="macroList"></param>
        public void InitListMacroFunctionItem(List<Macro> macroList)
        {
            var macroListCopy = new List<Macro>();
            foreach (var macro in macroList)
            {
                macroListCopy.Add(new Macro(macro));
            }

            // Items are built and the two list events subscribed only on the first call, so
            // repeated calls never add handlers twice.
            if (MacroFunctionItems == null)
            {
                MacroFunctionItems = new ListMacroFunctionItem();
                foreach (var macroItem in macroListCopy)
                {
                    MacroFunctionItems.Add(new MacroFunctionItem()
                    {
                        Key = macroItem.key,
                        NameFunction = LocalizableStrings.Labels.MicroFunctionList().FirstOrDefault(x => x.Key == macroItem.function).Value,
                        IdFunction = macroItem.function
                    });
                }
                MacroFunctionItems.CollectionChanged += ListFunctionItemViewModelOnCollectionChanged;
                MacroFunctionItems.ValueChanged += ListFunctionItemViewModelOnValueChanged;
            }
            else
            {
                // Every key is reset first so a function missing from the new list ends up
                // unassigned. Each real change fires the Key handler, which can write the default
                // text into the selected preset and set its editing flag.
                foreach (var macroFunctionItem in MacroFunctionItems)
                {
                    macroFunctionItem.Key = DefaultMacroKeyText;
                }

                foreach (var macroItem in macroListCopy)
                {
                    // Macros are matched by function ID; unmatched macros are ignored, and if
                    // several share a function the last one's key wins.
                    var macroFunctionItem = MacroFunctionItems.FirstOrDefault(x => x.IdFunction == macroItem.function);
                    if (macroFunctionItem != null)
                    {
                        macroFunctionItem.Key = macroItem.key;
                    }
                }
            }

            // The listener is attached only when at least one item has a real key. Unregistering
            // first keeps the handler from being attached twice.
            if (MacroFunctionItems.Any(x => x.Key != DefaultMacroKeyText))
            {
                UnRegisterKeyboardListener();
                RegisterKeyboardListener();
            }
        }

        /// <summary>
        /// Handles Key and IsMacroKeyEnabled changes raised by any item in MacroFunctionItems.
        /// </summary>
        private void ListFunctionItemViewModelOnValueChanged(object sender, EventArgs e)
        {
            // A blank item stands in when the sender is not a MacroFunctionItem.
            var item = new MacroFunctionItem();
            var valueItem = sender as MacroFunctionItem;
            if (valueItem != null)
            {
                item = valueItem;
            }

            // The cast relies on ListMacroFunctionItem forwarding the child's
            // PropertyChangedEventArgs unchanged.
            if (((PropertyChangedEventArgs)e).PropertyName == "Key")
            {
                // Example: if items hold "F1" and the user gives a second item "F1", the count is
                // 2, so the change is rejected.
                if (IsDuplicateKey(item.Key) && !item.Key.Equals(DefaultMacroKeyText))
                {
                    Utilities.ShowErrorDialog(LocalizableStrings.Titles.DialogMacro,
                        String.Format("Key: {0} already assigned.", item.Key));
                    // Resetting the key re-enters this handler with the default text, which passes
                    // the check and is saved to the preset.
                    item.Key = DefaultMacroKeyText;
                    // Leaves editing mode; if the item was editing, the re-entered handler
                    // reattaches the listener.
                    item.IsMacroKeyEnabled = true;
                    return;
                }

                // save change to global preset
                if (ParentViewModel != null && ParentViewModel.SelectedGlobalPreset != null)
                {
                    // The preset is found in GlobalPresets by the selected preset's key, and its
                    // macro is found by function ID.
                    var macroList =
                        ParentViewModel.GlobalPresets.FirstOrDefault(x =>
                                x.key == ParentViewModel.SelectedGlobalPreset.key).preset.macroList;
                    var macro = macroList.FirstOrDefault(x => x.function == item.IdFunction);
                    if (macro != null)
                    {
                        macro.key = item.Key;
                    }
                    // Flagged as edited even when no macro in the preset matched the function.
                    ParentViewModel.SetGlobalPresetEditingFlag(true);
                }
                return;
            }

            if (((PropertyChangedEventArgs)e).PropertyName == "IsMacroKeyEnabled")
            {
                // False means the item is taking a new key, so the listener is detached; otherwise
                // typing that key would fire macros.
                if (item.IsMacroKeyEnabled)
                {
                    UnRegisterKeyboardListener();
                    RegisterKeyboardListener();
                }
                else
                {
                    UnRegisterKeyboardListener();
                }
            }
        }

        /// <summary>
        /// Is this key already  assigned
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private bool IsDuplicateKey(string key)
        {
            // Greater than one, because the item being checked already holds the key and counts
            // once.
            if (MacroFunctionItems.Count(x => x.Key == key) > 1)
            {
                return true;
            }
            return false;
        }

        private void ListFunctionItemViewModelOnCollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Unregister keyboard listener
        /// </summary>
        public void UnRegisterKeyboardListener()
        {
            // Delegate equality on target and method removes the earlier subscription. Removing
            // one that is not attached does nothing.
            Model.KbdListener.s_KeyEventHandler -=
                new EventHandler(KeyboardListener_s_KeyEventHandler);
        }

        /// <summary>
        /// Register keyboard listener
        /// </summary>
        public void RegisterKeyboardListener()
        {
            // The event is static, so it keeps this view model reachable until
            // UnRegisterKeyboardListener runs.
            Model.KbdListener.s_KeyEventHandler +=
                new EventHandler(KeyboardListener_s_KeyEventHandler);
        }

        private void KeyboardListener_s_KeyEventHandler(object sender, EventArgs e)
        {
            // The cast assumes KbdListener always raises this event with UniversalKeyEventArgs.
            var keyEventArgs = (Model.KbdListener.UniversalKeyEventArgs)e;
            var message = keyEventArgs.m_Msg;
            var keyCode = keyEventArgs.m_Key;

            // Nothing fires while macros are off or while any item is taking a new key.
            if (!IsMacroEnabled || AnyEditingMacroItem())
            {
                return;
            }

            // With no modifier held, only message 256 is accepted and key code 17 is skipped. The
            // Hotkey text must equal an item's stored Key exactly.
            if (Keyboard.Modifiers == ModifierKeys.None
                && message == 256u && keyCode != 17)
            {
                var hotKey = new Hotkey(keyEventArgs.KeyCode, Keyboard.Modifiers).ToString();
                var macroFunctionItem = MacroFunctionItems.FirstOrDefault(x => x.Key == hotKey);
                if (macroFunctionItem != null)
                {
                    ParentViewModel.MacroKeyPressedHandler(macroFunctionItem.IdFunction);
                }
            }
            else if (Keyboard.Modifiers != ModifierKeys.None)
            {
                // With a modifier held, message 260 is accepted as well as 256.
                if (message == 256u
                    || message == 260u)
                {
                    if (keyCode != 17)
                    {
                        var hotKey = new Hotkey(keyEventArgs.KeyCode, Keyboard.Modifiers).ToString();
                        var macroFunctionItem = MacroFunctionItems.FirstOrDefault(x => x.Key == hotKey);
                        if (macroFunctionItem != null)
                        {
                            ParentViewModel.MacroKeyPressedHandler(macroFunctionItem.IdFunction);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Any macro item on editing mode
        /// </summary>
        /// <returns></returns>
        private bool AnyEditingMacroItem()
        {
            // Editing mode is any item with IsMacroKeyEnabled false. Detaching here also stops
            // later events; the listener comes back when that item is re-enabled.
            var isAnyEditingMode = MacroFunctionItems.Any(m => !m.IsMacroKeyEnabled);
            if (isAnyEditingMode)
            {
                UnRegisterKeyboardListener();
            }
            return isAnyEditingMode;
        }
    }

    /// <summary>
    /// Macro item model
    /// </summary>
    public class MacroFunctionItem : CommonViewModel
    {
        /// <summary>
        /// New items start out of editing mode, with macro keys enabled.
        /// </summary>
        public MacroFunctionItem()
        {
            // The command's string parameter is ignored by DeleteMacroAction.
            DeleteMacroKeyCommand = new DelegateCommand<string>(DeleteMacroAction);
            IsMacroKeyEnabled = true;
        }

        private string key;
        private bool isMacroKeyEnabled;
        private ID_FUNCTION idFunction;
        private string nameFunction;

        public DelegateCommand<string> DeleteMacroKeyCommand { get; set; }

        public string Key
        {
            get
            {
                return key;
            }
            set
            {
                if (key != value)
                {
                    key = value;
                    OnPropertyChanged("Key");
                }
            }
        }

        public bool IsMacroKeyEnabled
        {
            get
            {
                return isMacroKeyEnabled;
            }
            set
            {
                if (isMacroKeyEnabled != value)
                {
                    isMacroKeyEnabled = value;
                    OnPropertyChanged("IsMacroKeyEnabled");
                }
            }
        }

        public ID_FUNCTION IdFunction
        {
            get
            {
                return this.idFunction;
            }
            set
            {
                if (this.idFunction != value)
                {
                    this.idFunction = value;
                    this.OnPropertyChanged("IdFunction");
                }
            }
        }

        public string NameFunction
        {
            get
            {
                return nameFunction;
            }
            set
            {
                if (nameFunction != value)
                {
                    nameFunction = value;
                    this.OnPropertyChanged("NameFunction");
                }
            }
        }

        private void DeleteMacroAction(string obj)
        {
            // Sets the key to the literal "Open" and leaves editing mode. Both changes raise
            // PropertyChanged, so the owning list's handler runs its duplicate check and saves the
            // key to the preset.
            Key = "Open";
            IsMacroKeyEnabled = true;
        }
    }

    /// <summary>
    /// Macro list
    /// </summary>
    public class ListMacroFunctionItem : System.Collections.ObjectModel.ObservableCollection<MacroFunctionItem>
    {
        #region Delegates and Events
        /// <summary>
        /// Raised with the changed child as sender and its original PropertyChangedEventArgs.
        /// </summary>
        public event EventHandler ValueChanged;
        #endregion

        /// <summary>
        /// These methods hide the base ones with new, so only calls made through a
        /// ListMacroFunctionItem reference subscribe to the child. Adding through a Collection or
        /// IList reference skips the subscription.
        /// </summary>
        public new void Add(MacroFunctionItem item)
        {
            item.PropertyChanged += OnChildObjectChanged;
            base.Add(item);
        }


        /// <summary>
        /// Items are added one at a time, so CollectionChanged fires once per item.
        /// </summary>
        public void AddRange(System.Collections.ObjectModel.ObservableCollection<MacroFunctionItem> items)
        {
            foreach (var oneItem in items)
            {
                oneItem.PropertyChanged += OnChildObjectChanged;
                base.Add(oneItem);
            }
        }

        public new void Insert(int index, MacroFunctionItem item)
        {
            item.PropertyChanged += OnChildObjectChanged;
            base.Insert(index, item);
        }

        public new void Remove(MacroFunctionItem item)
        {
            // The item is unsubscribed even if it turns out not to be in the list.
            item.PropertyChanged -= OnChildObjectChanged;
            base.Remove(item);
        }

        /// <summary>
        /// When child object changed, it will propagate up so it can be handled in top list handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnChildObjectChanged(object sender, PropertyChangedEventArgs e)
        {
            // Nothing is raised when no handler is attached.
            ValueChanged?.Invoke(sender, e);
        }
    }
}
