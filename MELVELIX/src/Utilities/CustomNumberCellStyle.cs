using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Colours a cell by the sign of its number: below zero (more planned than available) red,
    /// zero white, above zero green. Read-only cells get the grey read-only text.
    /// </summary>
    public static class CustomNumberCellStyle
    {
        public static Style getStyle(double number, bool isReadOnly)
        {
            var style = new Style(typeof(GridViewCell));
            style.Setters.Add(new Setter(Control.BackgroundProperty, number < 0 ? BrushesExt.Red : number > 0 ? BrushesExt.Green : Brushes.White));
            if (isReadOnly) style.Setters.Add(new Setter(Control.ForegroundProperty, BrushesExt.ReadOnlyForegroundBrush));
            return style;
        }
    }
}
