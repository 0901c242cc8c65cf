/*
 * Handles a dialog message by looking up a custom module from the message's CustomModuleId, asking
 * that module for a dialog factory, and showing the view the factory builds. CleanUp has the
 * factory destroy its view and then releases the factory.
 */
using BravoLio.Bridge.Interfaces;
using BravoLio.Bridge.Model;
using System.Windows;

namespace BravoLio.Bridge.ViewModel.Dialog
{
    public class CustomViewModel : DialogViewModel
    {
        protected FrameworkElement currentView;

        protected ICustomDialogFactory factory;

        protected override void ProcessMessage(DialogMessageInfo messageInfo)
        {
            base.ProcessMessage(messageInfo);

            var module = CustomModuleFactory.GetModuleById(messageInfo.CustomModuleId);
            // If no module or no factory is found, CurrentView keeps whatever view it already
            // held.
            if (module != null)
            {
                factory = module.CreateCustomDialogFactory(messageInfo);
                if (factory != null)
                {
                    CurrentView = factory.CreateView(messageInfo);
                }
            }
        }

        public override void CleanUp()
        {
            base.CleanUp();

            if (factory != null)
            {
                factory.DestroyView();
                // Clearing the field makes a later CleanUp call skip DestroyView.
                factory = null;
            }
        }

        public FrameworkElement CurrentView
        {
            get { return this.currentView; }
            set
            {
                if (this.currentView != value)
                {
                    this.currentView = value;
                    OnPropertyChanged("CurrentView");
                }
            }
        }
    }
}
