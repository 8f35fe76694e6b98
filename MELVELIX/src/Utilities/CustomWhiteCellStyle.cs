using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Figure columns of the disposition grid: white cells in the work-type rows, so they stand
    /// apart from the grey title and total rows.
    /// </summary>
    public class CustomWhiteCellStyle : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (!(item is PlanningRow row) || row.RowType != PlanningRowType.StundenRow) return base.SelectStyle(item, container);
            var style = new Style(typeof(GridViewCell));
            style.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.White));
            return style;
        }
    }
}
