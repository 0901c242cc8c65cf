/*
 * Lays out tab items in one row of equal-width cells and, on each measure pass, left-aligns the
 * row when the available width exceeds the tabs' combined MaxWidth.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BravoLio.Bridge.Model.Converters
{
    public class UniformTabPanel : UniformGrid
    {
        public UniformTabPanel()
        {
            Rows = 1;
            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
        }
        
        protected override Size MeasureOverride(Size constraint)
        {
            double totalTabWidthInPixels = this.Children.OfType<TabItem>().Sum(tab => tab.MaxWidth);

            // MaxWidth defaults to infinity, so one unbounded tab leaves alignment unchanged; e.g.
            // three tabs capped at 100 total 300, so a 400 width gives Left.
            if (!double.IsInfinity(totalTabWidthInPixels))
                HorizontalAlignment = (constraint.Width > totalTabWidthInPixels) ? HorizontalAlignment.Left : HorizontalAlignment.Stretch;

            return base.MeasureOverride(constraint);
        }
    }
}
