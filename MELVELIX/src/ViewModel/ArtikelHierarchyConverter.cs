/*
 * Supplies the child collection for each node of a hierarchical binding: an Artikel yields its
 * Childs unless it is one of four subtypes, which become leaves, while MainWindowViewModel or
 * ArtikelViewModel yields the root list TableArt.ArtikelTreeList.
 */
using System;

namespace MELVELIX.ViewModel
{
    using System.Windows.Data;
    public class ArtikelHierarchyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Artikel)
            {
                // These subtype checks must come before the Childs return at the end, since each
                // subtype is also an Artikel and would otherwise get children.
                if (((Artikel)value) is RecAbnehmerArtikelItem)
                {
                    return null;
                }
                if (((Artikel)value) is RecAbnehmerRohpreis)
                {
                    return null;
                }
                if (((Artikel)value) is RecAbnehmerTransport)
                {
                    return null;
                }
                if (((Artikel)value) is RecKundeArtikel)
                {
                    return null;
                }
                return ((Artikel)value).Childs;
            }

            if (value is MainWindowViewModel)
            {
                return MELVELIX.Service.TableArt.ArtikelTreeList;
            }

            if (value is ArtikelViewModel)
            {
                return MELVELIX.Service.TableArt.ArtikelTreeList;
            }
            // Any other value, including null, gets no children.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // No reverse mapping; the value is handed back unchanged.
            return value;
        }
    }
}
