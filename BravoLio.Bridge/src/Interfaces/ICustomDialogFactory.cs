using System.Windows;
using BravoLio.Bridge.Model;

namespace BravoLio.Bridge.Interfaces
{
    /// <summary>
    /// Builds and tears down the view a custom module shows in the custom dialog.
    /// </summary>
    public interface ICustomDialogFactory
    {
        FrameworkElement CreateView(DialogMessageInfo messageInfo);
        void DestroyView();
    }
}
