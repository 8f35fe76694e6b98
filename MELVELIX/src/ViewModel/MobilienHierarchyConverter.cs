/*
 * Feeds the article tree used for "Mobilien" with only the relevant articles. For an Artikel, it
 * returns the article's active direct children that are flagged as Mobilie themselves or whose Art
 * has art_mobilie set. For the main window view model, it returns the top-level entries of
 * TableArt.ArtikelTreeList that pass HasMobilieRek. Any other value gives null, and ConvertBack
 * returns its input unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using MELVELIX.Service;

namespace MELVELIX.ViewModel
{
    public class MobilienHierarchyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Artikel artikel)
            {
                var tmp = new ObservableCollection<Artikel>();
                foreach (Artikel child in artikel.Childs)
                {
                    if(!child.ArtAktiv)
                        continue;

                    if (child.IsMobilie || child.Art.art_mobilie)
                        tmp.Add(child);
                }
                return tmp;
            }
            else if (value is MainWindowViewModel)
            {
                //Initial alle items der Artikelverwaltung
                var tmp = new ObservableCollection<Artikel>();
                foreach (Artikel child in TableArt.ArtikelTreeList)
                {
                    if(HasMobilieRek(child))
                        tmp.Add(child);
                }

                return tmp;
            }
            return null;
        }

     

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// Checks the direct children only: true as soon as one active child has IsMobilie set.
        /// </summary>
        private bool HasMobilieRek(Artikel artikel)
        {
            foreach (Artikel child in artikel.Childs)
            {
                if(!child.ArtAktiv)
                    continue;
                if (child.IsMobilie)
                    return true;

            }
            return false;
        }
    }
}
