using System.Windows.Input;

namespace BravoLio.Bridge.Interfaces
{
    /// <summary>
    /// Takes the key presses MainWindow forwards to its DataContext.
    /// </summary>
    public interface IKeyEventArgsHandler
    {
        void HandleKeyEventArgs(object sender, KeyEventArgs e);
    }
}
