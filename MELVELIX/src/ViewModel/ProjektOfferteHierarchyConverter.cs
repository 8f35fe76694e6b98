/*
 * Supplies child items to a hierarchical tree binding. An Artikel yields its own Childs. The main
 * window view model yields the top-level ArtikelTreeList without entries flagged ArtAusblenden.
 * Any other value yields null. ConvertBack returns the value unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using MELVELIX.Service;

namespace MELVELIX.ViewModel
{
    public class ProjektOfferteHierarchyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Artikel artikel)
            {
                return artikel.Childs;
            }

            if (value is MainWindowViewModel parentViewModel )
            {
                var list = new ObservableCollection<Artikel>();
                foreach (var h in TableArt.ArtikelTreeList)
                {
                    // A hidden top-level article is left out, together with everything beneath it.
                    if (!h.ArtAusblenden)
                        list.Add(h);
                }
                return list;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
