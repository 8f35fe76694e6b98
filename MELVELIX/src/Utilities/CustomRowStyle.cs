using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Rows of the disposition grid: project titles grey and bold, the three total rows in the
    /// read-only grey, work-type rows in the default style.
    /// </summary>
    public class CustomRowStyle : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            var row = item as PlanningRow;
            if (row == null || row.RowType == PlanningRowType.StundenRow) return base.SelectStyle(item, container);
            var style = new Style(typeof(GridViewRow));
            style.Setters.Add(new Setter(Control.BackgroundProperty, row.RowType == PlanningRowType.TitelRow ? new SolidColorBrush(Colors.Gainsboro) : BrushesExt.ReadOnlyBrush));
            if (row.RowType == PlanningRowType.TitelRow) style.Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            return style;
        }
    }
}
