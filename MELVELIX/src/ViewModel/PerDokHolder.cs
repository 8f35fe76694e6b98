/*
 * Wraps one perdok record so it can be bound. Most properties read and write the matching field of
 * PerDok and notify only on a real change. DokumentPfad exposes only the file name of the stored
 * SharePoint path. Renaming it goes through Sharepoint.RenamePerDok, and only when
 * TableTxt.IsSharePoint() is true. SyncImage chooses an icon path by whether a SharePoint id is
 * stored. PerDok must be set before any property is used. Nothing in this class reads Parent.
 */
using System;
using System.Windows.Controls;
using System.Windows;

using Telerik.Windows.Controls;
using System.IO;

using MELVELIX.Utilities;
using MELVELIX.Service;
using BDEModel;

namespace MELVELIX.ViewModel
{
    public class PerDokHolder : BaseViewModel
    {
        public perdok PerDok { get; set; }
        public Person Parent { get; set; }

        public int PerDokId
        {
            get
            {
                return PerDok.perdok_id;
            }
            set
            {
                if (PerDok.perdok_id != value)
                {
                    PerDok.perdok_id = value;
                    OnPropertyChanged(() => PerDokId);
                }
            }
        }

        public int PerId
        {
            get
            {
                return PerDok.per_id;
            }
            set
            {
                if (PerDok.per_id != value)
                {
                    PerDok.per_id = value;
                    OnPropertyChanged(() => PerId);
                }
            }
        }

        public DateTime? Erstelldatum
        {
            get
            {
                return PerDok.perdok_erstelldatum;
            }
            set
            {
                // The comparison is lifted over nullable values, so clearing a date (value to
                // null) or setting one (null to value) counts as a change and notifies.
                if (PerDok.perdok_erstelldatum != value)
                {
                    PerDok.perdok_erstelldatum = value;
                    OnPropertyChanged(() => Erstelldatum);
                }
            }
        }

        public string PerDokName
        {
            get
            {
                return PerDok.perdok_name;
            }
            set
            {
                if (PerDok.perdok_name != value)
                {
                    PerDok.perdok_name = value;
                    OnPropertyChanged(() => PerDokName);
                }
            }
        }

        /// <summary>
        /// Only the file-name part of the stored path is shown. For example, a path ending in
        /// "\\vertrag.pdf" shows "vertrag.pdf", and a null path gives null.
        /// </summary>
        public string DokumentPfad
        {
            get
            {
                return Path.GetFileName(PerDok.perdok_sharepointPath);
            }
            set
            {
                // The setter compares against the file name, not the full path. It neither writes
                // PerDok nor raises a notification itself. Without SharePoint the new value is
                // dropped.
                if (Path.GetFileName(PerDok.perdok_sharepointPath) != value)
                {
                    if (TableTxt.IsSharePoint())
                        Sharepoint.RenamePerDok(this, value);
                }
            }
        }

        public string Bemerkung
        {
            get
            {
                return PerDok.perdok_bemerkung;
            }
            set
            {
                if (PerDok.perdok_bemerkung != value)
                {
                    PerDok.perdok_bemerkung = value;
                    OnPropertyChanged(() => Bemerkung);
                }
            }
        }

        public int? DokTypeId
        {
            get
            {
                return PerDok.txt_doktype_id;
            }
            set
            {
                // DokTypeId is nullable, so a change to or from null counts as a change and raises
                // the notification.
                if (PerDok.txt_doktype_id != value)
                {
                    PerDok.txt_doktype_id = value;
                    OnPropertyChanged(() => DokTypeId);

                }
            }
        }

        /// <summary>
        /// The value depends only on perdok_sharepointId: check.png when an id is stored,
        /// refresh.png otherwise. This class raises no notification for it, so a binding shows a
        /// new state only when it reads the property again.
        /// </summary>
        public string SyncImage
        {
            get
            {
                if (PerDok.perdok_sharepointId.HasValue)
                    return "..\\images\\check.png";
                else
                    return "..\\images\\refresh.png";                
            }
        }

    }
}
