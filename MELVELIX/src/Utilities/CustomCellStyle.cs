using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Project column of the disposition grid: the project name in a title row is bold, the other
    /// rows keep the row style.
    /// </summary>
    public class CustomCellStyle : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (!(item is PlanningRow row) || row.RowType != PlanningRowType.TitelRow) return base.SelectStyle(item, container);
            var style = new Style(typeof(GridViewCell));
            style.Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            return style;
        }
    }
}
