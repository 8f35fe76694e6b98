using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Day cells of the apprentice grid: an absent day gets the absence blue of the staff
    /// selection, other cells keep the default style.
    /// </summary>
    public class CustomLehrlingCellStyle : StyleSelector
    {
        private readonly int _tag;

        public CustomLehrlingCellStyle(int tag)
        {
            _tag = tag;
        }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (!(item is LehrlingRow row) || row.Tage.Count <= _tag || !row.Tage[_tag].Abwesend) return base.SelectStyle(item, container);
            var style = new Style(typeof(GridViewCell));
            style.Setters.Add(new Setter(Control.BackgroundProperty, BrushesExt.Blue));
            return style;
        }
    }
}
