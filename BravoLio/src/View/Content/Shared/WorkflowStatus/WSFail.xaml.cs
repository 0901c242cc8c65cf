/*
 * Loads a user control defined entirely in markup; the code-behind adds nothing beyond the
 * constructor's InitializeComponent call.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using m = BravoLio.Model;
using Common;

namespace BravoLio.View.Content.Shared.WorkflowStatus
{
    /// <summary>
    /// Interaction logic for WSFail.xaml
    /// </summary>
    public partial class WSFail : UserControl
    {
        public WSFail()
        {
            InitializeComponent();
        }
    }
}
