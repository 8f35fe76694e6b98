/*
 * Wraps one pdfdok entity for binding. Changing Beschreibung or TypeId writes the value into the
 * entity and persists it through Save before the change notification is raised. Date and Name only
 * read from the entity. Image loads the first pdfdokimage row with the same document id on first
 * read and caches it. PdfDok must be set before any property is read.
 */
using System;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;

namespace MELVELIX.ViewModel
{
    public class PdfDokHolder : BaseViewModel
    {
        public pdfdok PdfDok { get; set; }

        public string Beschreibung
        {
            get { return PdfDok.pdfdok_beschreibung; }
            set
            {
                if (PdfDok.pdfdok_beschreibung != value)
                {
                    PdfDok.pdfdok_beschreibung = value;
                    Save();
                    OnPropertyChanged(() => Beschreibung);
                }
            }
        }
        public int? TypeId
        {
            get { return PdfDok.txt_doktype_id; }
            set
            {
                if (PdfDok.txt_doktype_id != value)
                {
                    PdfDok.txt_doktype_id = value;
                    Save();
                    OnPropertyChanged(() => TypeId);
                }
            }
        }

        public DateTime? Date => PdfDok.pdfdok_datum;

        public string Name => PdfDok.pdfdok_name;

        private pdfdokimage _pdfdokimage;
        public pdfdokimage Image
        {
            get
            {
                // A missing image row leaves the cache null, so the query runs again on each read.
                if (_pdfdokimage == null)
                {
                    _pdfdokimage = DBService.BDE.pdfdokimage.Where(o => o.pdfdok_id == PdfDok.pdfdok_id).FirstOrDefault();
                }
                return _pdfdokimage;
            }
            set{ _pdfdokimage=value;}
        }



        /// <summary>
        /// Shows the busy indicator, marks the entity as updated and saves all pending changes of
        /// the shared context.
        /// </summary>
        private void Save()
        {
            BusyIndicator.SetBusy();
            DBService.BDE.UpdateObject(PdfDok);
            DBService.BDE.SaveChanges();
        }
    }
}
