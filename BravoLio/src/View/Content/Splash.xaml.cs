/*
 * Loads a user control whose content is defined entirely in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using BravoLio.Model;

namespace BravoLio.View.Content
{
    public partial class Splash : UserControl
    {
        public Splash()
        {
            InitializeComponent();
        }
    }
}
