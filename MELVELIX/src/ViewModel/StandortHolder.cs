/*
 * Exposes a standort's colour for binding; the setter edits the wrapped entity in place, notifies
 * views, then updates and saves it through the shared data context.
 */
using System.Windows;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Holds a location; a colour change is saved immediately.
    /// </summary>
    public class StandortHolder : BaseViewModel
    {
        public standort Standort { get; set; }
        public string Farbe
        {
            get
            {
                return Standort.standort_farbe;
            }
            set
            {
                // Setting an equal colour skips both the notification and the database write.
                if (Standort.standort_farbe != value)
                {
                    Standort.standort_farbe = value;
                    OnPropertyChanged(() => Farbe);
                    // PropertyChanged is raised before the save, so views already show the new
                    // colour if SaveChanges then throws.
                    DBService.BDE.UpdateObject(Standort);
                    DBService.BDE.SaveChanges();
                }
            }
        }

    }
}
