using System.Windows;
using System.Windows.Controls;
using MELVELIX.BDEService;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Employee cells of the weekly site plan (columns MaMo … MaFr of a BookingRow): a place the
    /// site needs that is still empty is yellow, a needed place that is filled green, a temporary
    /// worker blue; other cells keep the default style.
    /// </summary>
    public class CustomMaCellStyle : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            var name = (container as GridViewCell)?.Column?.Name;
            var cell = string.IsNullOrEmpty(name) || !(item is BookingRow) ? null : typeof(BookingRow).GetProperty(name)?.GetValue(item) as MaCell;
            if (cell == null) return base.SelectStyle(item, container);
            var brush = cell.isPlanned ? (string.IsNullOrEmpty(cell.Content) ? BrushesExt.SolidYellow : BrushesExt.MiddleGreen)
                : cell.maType == MitarbeiterType.Temporaer ? BrushesExt.Blue : null;
            if (brush == null) return base.SelectStyle(item, container);
            var style = new Style(typeof(GridViewCell));
            style.Setters.Add(new Setter(Control.BackgroundProperty, brush));
            return style;
        }
    }
}
