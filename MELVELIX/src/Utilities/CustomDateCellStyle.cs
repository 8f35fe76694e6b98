using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Day cell of a work-type row in the disposition grid.
    /// </summary>
    public static class CustomDateCellStyle
    {
        /// <summary>
        /// Weekends and days without target hours of the site are grey. A booked work type whose
        /// sys text names a colour (e.g. "Orange" or "#FFCC00") shows that colour. Otherwise the
        /// people still available that day decide: fewer than none red, none orange, some green.
        /// </summary>
        public static Style getStyle(PlanningCache cache, DateTime date, string sys)
        {
            Brush brush;
            if (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday || !cache.Sollzeiten.TryGetValue(date.Date, out double soll) || soll == 0)
                brush = BrushesExt.ReadOnlyBrush;
            else if (!string.IsNullOrEmpty(sys) && ToBrush(sys) is Brush b)
                brush = b;
            else
            {
                cache.VerfuegbareMaproTag.TryGetValue(date.Date, out double verfuegbar);
                brush = verfuegbar < 0 ? BrushesExt.Red : verfuegbar == 0 ? BrushesExt.Orange : BrushesExt.Green;
            }
            var style = new Style(typeof(GridViewCell));
            style.Setters.Add(new Setter(Control.BackgroundProperty, brush));
            return style;
        }

        private static Brush ToBrush(string colour)
        {
            try { return new SolidColorBrush((Color)ColorConverter.ConvertFromString(colour)); }
            catch (FormatException) { return null; }
        }
    }
}
