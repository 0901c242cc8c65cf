using System.Windows.Controls;

namespace BravoLio.View.Content.Shared
{
    /// <summary>
    /// Interaction logic for LabelOnOff.xaml
    /// </summary>
    public partial class LabelOnOff : UserControl
    {
        /// <summary>
        /// Shows fixed OFF and ON captions only, with no state or bindings.
        /// </summary>
        public LabelOnOff()
        {
            InitializeComponent();
        }
    }
}
