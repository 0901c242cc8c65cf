/*
 * Loads a user control whose content comes wholly from its XAML; the code-behind only runs
 * InitializeComponent in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using m = BravoLio.Model;
using Common;


namespace BravoLio.View.Content.Shared.WorkflowStatus
{
    /// <summary>
    /// Interaction logic for WSRunning.xaml
    /// </summary>
    public partial class WSRunning : UserControl
    {
        public WSRunning()
        {
            InitializeComponent();
        }
    }
}
