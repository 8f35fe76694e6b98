/*
 * Fills the static Projekte list, which the project-hours report reads as its data member.
 * LoadReport fetches hour totals for a date range, orders them by project number and keeps only
 * the projects in the given selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using System.Collections.ObjectModel;
using MELVELIX.ViewModel;
using Telerik.Windows.Controls;
using MELVELIX.Utilities;
using System.Windows;

namespace MELVELIX.Reporting
{
    public static class ProjektstundenDataSource
    {
        public static List<ProjektstundenItem> Projekte
        {
            get;
            set;
        }

        public static void LoadReport(ObservableCollection<OutlookBarItem> selProjekte, DateTime von, DateTime bis)
        {
            // Each call puts a new list in place of the old one.
            Projekte = new List<ProjektstundenItem>();
            foreach (getProjektstundenRes item in DBService.GetProjektStunden( von, bis).OrderBy(o => o.proj_nr))
            {
                // Rows are matched on proj_id; rows for projects that are not selected are
                // dropped, so an empty selection gives an empty list.
                OutlookBarItem ob = selProjekte.Where(o => o.VProj.proj_id == item.proj_id).FirstOrDefault<OutlookBarItem>();
                if (ob != null)
                {
                    Projekte.Add(new ProjektstundenItem()
                    {
                        ProjektName = item.proj_name,
                        ProjektNr = item.proj_nr,
                        Ist = item.anz
                    });
                }
                
            }
        }
    }

    public class ProjektstundenItem
    {
        public string ProjektName
        {
            get;
            set;
        }

        public string ProjektNr
        {
            get;
            set;
        }

        /// <summary>
        /// Copied unchanged from anz, so it may be null.
        /// </summary>
        public Nullable<double> Ist
        { get; set; }

    }

}
