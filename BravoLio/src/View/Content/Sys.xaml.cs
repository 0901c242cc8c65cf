/*
 * Loads a user control defined entirely in markup; the code-behind only calls InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using BravoLio.Model;

namespace BravoLio.View.Content
{
    public partial class Sys : UserControl
    {
        #region constructor

        public Sys()
        {
            InitializeComponent();
        }

        #endregion constructor     
    }
}
