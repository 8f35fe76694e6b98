/*
 * Wraps one stuecklisteEinteilung row for binding and writes each change straight to the database:
 * the AbschnittId and Value setters update the entity, raise notifications and call Save, which
 * runs SaveChanges on DBService.BDE. Save and Delete first swap the held instance for the one the
 * context tracks, found by stuecklisteEinteilung_id, and DbObjIsLoaded records that the swap was
 * made.
 */
using System.Linq;
using GalaSoft.MvvmLight.Command;
using MELVELIX.Service;
using MELVELIX.Utilities;
using BDEModel;

namespace MELVELIX.ViewModel
{
    public class StuecklisteEinteilungHolder : BaseViewModel
    {
        public stuecklisteEinteilung StuecklisteEinteilung { get; set; }
        public bool DbObjIsLoaded { get; set; }
        public StuecklisteHeadHolder Parent { get; set; }
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Finds the entry in Parent.Abschnitte whose art_abschnitt_id equals AbschnittId and
        /// returns its projartikel_name, or an empty string when none matches; Parent must be set.
        /// </summary>
        public string AbschnittName
        {
            get
            {
                var prjAbsch = Parent.Abschnitte.Where(o => o.art_abschnitt_id == AbschnittId).FirstOrDefault();
                return prjAbsch != null ? prjAbsch.projartikel_name : "";
            }
        }

        public int AbschnittId
        {
            get { return StuecklisteEinteilung.art_id_projabschnitt; }
            set
            {
                if (StuecklisteEinteilung.art_id_projabschnitt != value)
                {
                    StuecklisteEinteilung.art_id_projabschnitt = value;
                    // AbschnittName is derived from AbschnittId, so both are announced.
                    OnPropertyChanged(() => AbschnittId);
                    OnPropertyChanged(() => AbschnittName);
                    Save();
                }
            }
        }

        public double Value
        {
            get { return StuecklisteEinteilung.stuecklisteEinteilung_value; }
            set
            {
                if (StuecklisteEinteilung.stuecklisteEinteilung_value != value)
                {
                    StuecklisteEinteilung.stuecklisteEinteilung_value = value;
                    OnPropertyChanged(() => Value);
                    Save();
                }
            }
        }

        public void Save()
        {
            // Copies the two editable fields onto the tracked row before swapping, so edits made
            // on the held instance are kept. When no row with this id exists, DbObjIsLoaded stays
            // false and the held instance itself goes to UpdateObject.
            if (!DbObjIsLoaded)
            {
                var datx = DBService.BDE.stuecklisteEinteilung.Where(o => o.stuecklisteEinteilung_id == StuecklisteEinteilung.stuecklisteEinteilung_id).FirstOrDefault();
                if (datx != null)
                {
                    datx.art_id_projabschnitt = StuecklisteEinteilung.art_id_projabschnitt;
                    datx.stuecklisteEinteilung_value = StuecklisteEinteilung.stuecklisteEinteilung_value;
                    StuecklisteEinteilung = datx;
                    DbObjIsLoaded = true;
                }
            }
            DBService.BDE.UpdateObject(StuecklisteEinteilung);
            DBService.BDE.SaveChanges();
        }

        public void Delete()
        {
            // Same swap as in Save; if the id is not found the row is already gone and nothing
            // is deleted.
            if (!DbObjIsLoaded)
            {
                var datx = DBService.BDE.stuecklisteEinteilung.Where(o => o.stuecklisteEinteilung_id == StuecklisteEinteilung.stuecklisteEinteilung_id).FirstOrDefault();
                if (datx == null)
                    return;
                StuecklisteEinteilung = datx;
            }
            DBService.BDE.DeleteObject(StuecklisteEinteilung);
            DBService.BDE.SaveChanges();
        }
    }
}
