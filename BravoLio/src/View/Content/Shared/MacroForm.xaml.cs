/*
 * Builds the macro form: it fills the shared macro view model's function list from the factory
 * global preset's macro list, then binds both the list view and the macro button to that same view
 * model instance.
 */
using System.Windows.Controls;

namespace BravoLio.View.Content.Shared
{
    /// <summary>
    /// MacroForm.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MacroForm : UserControl
    {
        public MacroForm()
        {
            InitializeComponent();
            var vm = ViewModel.Content.MainContentViewModel.Shared.MacroViewModel;
            vm.InitListMacroFunctionItem(Manager.GlobalPresetManager.Shared.FactoryGlobalPreset.preset.macroList);
            ListViewMacroItem.DataContext = vm;
            MacroButton.DataContext = vm;
        }
    }
}
