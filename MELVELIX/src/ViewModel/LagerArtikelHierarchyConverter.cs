/*
 * Value converter that returns filtered article lists for a tree view of stock articles. For an
 * Artikel it returns those of its children that qualify; for the MainWindowViewModel it filters
 * the top level of TableArt.ArtikelTreeList; any other value gives null. The recursive check
 * excludes mobile articles, judges nodes of the article type returned by TableTxt.GetArtId() by
 * their active and stock flags, and keeps any other node if at least one descendant qualifies.
 */
using MELVELIX.Service;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace MELVELIX.ViewModel
{
    public class LagerArtikelHierarchyConverter : IValueConverter
    {
        /// <summary>
        /// Erzeugt die gefilterte Liste der Lagerartikel
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A new list is built on each call, so the result reflects the tree as it is at
            // binding time.
            Artikel artikel = value as Artikel;
            if (artikel != null)
            {
                var list = new List<Artikel>();

                foreach (var art in artikel.Childs)
                {
                    if (IsLagerArtikelRek(art))
                        list.Add(art);
                }
                return list;
            }
            else
            {
                var mainWindowModel = value as MainWindowViewModel;
                if (mainWindowModel != null)
                {
                    var list = new List<Artikel>();

                    foreach (var art in TableArt.ArtikelTreeList)
                    {
                        if (IsLagerArtikelRek(art))
                            list.Add(art);
                    }
                    return list;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// ConvertBack ist nicht notwendig!
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// Bestimmt, ob der Artikel ein Lagerartikel ist oder nicht
        /// </summary>
        private bool IsLagerArtikelRek(Artikel artikel)
        {
            // Mobile articles are excluded along with their whole subtree, since the children are
            // never visited.
            if (artikel.IsMobilie || artikel.Art.art_mobilie)
                return false;

            // Nodes of this type are leaves for the filter: they qualify only when active and
            // flagged as stock, and a missing stock flag counts as false.
            if (artikel.Art.txt_art_id == TableTxt.GetArtId())
                return artikel.Art.art_aktiv && artikel.Art.art_lager.GetValueOrDefault();

            // Group nodes qualify as soon as one descendant qualifies, so a group with no
            // qualifying descendants is dropped.
            foreach (var art in artikel.Childs)
            {
                if (IsLagerArtikelRek(art))
                    return true;
            }

            return false;
        }
    }
}
