/*
 * Wraps one `dok` entity for WPF data binding. It exposes the entity's fields as properties that
 * raise change notifications, and most setters write straight to the database through Save.
 * Assigning Dok must come first, because that setter also caches the document type row and the
 * reminder flag, which the type-based visibility flags and CanReportExecute read. Three report
 * commands, all gated by CanReportExecute, hand off to a project view model that previews the
 * offer, order or down-payment report for this document.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MELVELIX.ViewModel
{
    public class DokHolder: BaseViewModel
    {
        private dok _dok;
        /// <summary>
        /// Text row for the document's type, cached by the Dok setter. TypeName and TypeNameSys
        /// read it directly, so they throw a NullReferenceException until Dok has been assigned.
        /// </summary>
        private txt _txt;
        private bool _readOnly;
        private bool _readOnlyZahlung;
        private dokvorlage _vorlage;
        /// <summary>
        /// Cached by the Dok setter: true when the document type is the reminder (Mahnung) type. It
        /// changes how CanReportExecute judges the subproject status.
        /// </summary>
        private bool _mahnung;
        /// <summary>
        /// Both brushes are static, so every holder shares the same instances for read-only and
        /// editable backgrounds.
        /// </summary>
        private static readonly System.Windows.Media.SolidColorBrush _readOnlyBrush = BrushesExt.ReadOnlyBrush05;
        private static readonly System.Windows.Media.SolidColorBrush _normalBrush = System.Windows.Media.Brushes.White;

        /// <summary>
        /// The commands are built before any Dok exists. CanReportExecute dereferences _dok, so Dok
        /// must be assigned before a bound control queries CanExecute.
        /// </summary>
        public DokHolder()
        {
            OfferteReportCommand = new RelayCommand(OfferteReportExecute, CanReportExecute);
            AuftragReportCommand = new RelayCommand(AuftragReportExecute, CanReportExecute);
            AkontoReportCommand = new RelayCommand(AkontoReportExecute, CanReportExecute);
        }

        public RelayCommand OfferteReportCommand { get; set; }

        public RelayCommand AuftragReportCommand { get; set; }

        public RelayCommand AkontoReportCommand { get; set; }

        public dok Dok
        {
            get
            {
                lock (TableLock.dok_lock)
                {
                    return _dok;
                }
            }
            set
            {
                // The new entity, its type text and the reminder flag are set inside one lock, so
                // code synchronising on TableLock.dok_lock never sees them mismatched. Assigning
                // null throws on the next line.
                lock (TableLock.dok_lock)
                {
                    _dok = value;
                    _txt = TableTxt.GetTxt(_dok.txt_doktype_id);
                    _mahnung = _dok.txt_doktype_id == TableTxt.GetMahnungDokId();
                }
            }
        }

        public int? StatusId
        {
            get => Dok.txt_status_id;
            // Unlike most setters here, this one does not call Save. It only notifies the
            // dependent display properties; StatusDatum is notified even though it is not changed
            // here.
            set
            {
                if (Dok.txt_status_id != value)
                {
                    Dok.txt_status_id = value;
                    OnPropertyChanged(() => StatusId);
                    OnPropertyChanged(() => Status);
                    OnPropertyChanged(() => StatusDatum);
                    OnPropertyChanged(() => FontColor);
                }
            }
        }

        public string Status => TableTxt.GetTxt(Dok.txt_status_id).txt_name;

        public DateTime? StatusDatum => Dok.dok_statusDatum;

        public System.Windows.Media.Brush FontColor
        {
            get
            {
                // Maps status to text colour: active is green, control is red, invoice is blue,
                // and any other or null status is black.
                if (Dok.txt_status_id == TableTxt.GetDokStatusAktivId()) return System.Windows.Media.Brushes.Green;
                if (Dok.txt_status_id == TableTxt.GetDokStatusKontrolleId()) return System.Windows.Media.Brushes.Red;
                if (Dok.txt_status_id == TableTxt.GetDokStatusRechnungId()) return System.Windows.Media.Brushes.Blue;
                return System.Windows.Media.Brushes.Black;
            }
        }

        /// <summary>
        /// A document with no SharePoint id shows the refresh icon; once it has an id, it shows the
        /// check icon.
        /// </summary>
        public string SyncImage => Dok.dok_sharepointId == null ? "..\\images\\refresh.png" : @"..\images\check.png";

        public string DokumentName
        {
            get => Dok.dok_name;
            set
            {
                if (Dok.dok_name != value)
                {
                    Dok.dok_name = value;
                    OnPropertyChanged(() => DokumentName);
                    Save();
                }
            }
        }

        public string DokumentPfad
        {
            get => Path.GetFileName(Dok.dok_sharepointPath);
            // The displayed name is the file-name part of the stored path. A new name keeps the
            // stored extension: stored "Offerte.docx" with input "Neu.pdf" becomes "Neu.docx".
            set
            {
                if (Path.GetFileName(Dok.dok_sharepointPath) != value)
                {
                    var fname = value;
                    if (Path.GetExtension(Dok.dok_sharepointPath) != Path.GetExtension(fname))
                        fname = Path.GetFileNameWithoutExtension(value) + Path.GetExtension(Dok.dok_sharepointPath);

                    // In SharePoint mode the rename is handed to Sharepoint.RenameDok together
                    // with this holder. This branch neither saves nor notifies; only the local
                    // branch does both.
                    if (TableTxt.IsSharePoint())
                    {
                        Sharepoint.RenameDok(this, fname);
                    }
                    else
                    {
                        Dok.dok_sharepointPath = fname;
                        Save();
                        OnPropertyChanged(() => DokumentPfad);
                    }
                }
            }
        }

        /// <summary>
        /// Plain concatenation, so the base path must end in whatever separator the stored relative
        /// path expects.
        /// </summary>
        public string DokumentSharepointPfad => Utils.GetDokBasisPath() + Dok.dok_sharepointPath;

        public DateTime? ErstellDatum
        {
            get => Dok.dok_erstelldatum;
            set
            {
                if (Dok.dok_erstelldatum != value)
                {
                    Dok.dok_erstelldatum = value;
                    OnPropertyChanged(() => ErstellDatum);
                    Save();
                }
            }
        }

        public bool IsTeilprojektEnabled
        {
            // Akonto documents only become locked when the profile list has a DokMoveAkkonto entry
            // with right "none". Without such an entry the akonto id is replaced by -1, which no
            // type id is expected to match, so akonto documents stay movable. Example: no denying
            // entry and type = akonto gives true; with the denying entry it gives false, unless
            // projstrukt_id is null.
            get
            {
                var akonto = TableTxt.GetAkontoDokId();
                if (Utils.ProfileList.FirstOrDefault(o => (o).profileaction_itemname == "DokMoveAkkonto" &&
                                                          o.profiledetail_right == Constants.ProfileRight.none.ToString()) == null)
                {
                    akonto = -1;
                }

                // Any listed document type is locked to its subproject, but a document without a
                // subproject is always enabled so one can be assigned.
                return !(Dok.txt_doktype_id == TableTxt.GetOfferteDokId()
                         || Dok.txt_doktype_id == TableTxt.GetBestaetigungDokId()
                         || Dok.txt_doktype_id == TableTxt.GetDeviDokId()
                         || Dok.txt_doktype_id == TableTxt.GetRechnungDokId()
                         || Dok.txt_doktype_id == TableTxt.GetProjektreportDokId()
                         || Dok.txt_doktype_id == TableTxt.GetMahnungDokId()
                         || Dok.txt_doktype_id == TableTxt.GetAusmassDokId()
                         || Dok.txt_doktype_id == akonto
                         || Dok.txt_doktype_id == TableTxt.GetRegieRapportDokId())
                       || Dok.projstrukt_id == null;
            }
        }

        public int? ProjStruktId
        {
            get => Dok.projstrukt_id;
            set
            {
                if (Dok.projstrukt_id != value)
                {
                    Dok.projstrukt_id = value;
                    OnPropertyChanged(() => ProjStruktId);
                    Save();
                }
            }
        }

        /// <summary>
        /// Plain auto-properties: they raise no notifications and are not written to Dok or the
        /// database.
        /// </summary>
        public string DokvorlageName { get; set; }
        public string Email { get; set; }
        public string TypeName => _txt.txt_name;

        public string TypeNameSys => _txt.txt_sys;

        public int? DokVorlageId => Dok.dokvorlage_id;

        /// <summary>
        /// Visibility is keyed on the type's system name: "auftragtemplate" shows invoice fields,
        /// "akontotemplate" shows down-payment fields, and every other type falls through to
        /// IsOfferteVisible. Payment info shows for either of the first two.
        /// </summary>
        public bool IsRechnungVisible => TypeNameSys == "auftragtemplate";


        public bool IsAkontoVisible => TypeNameSys == "akontotemplate";

        /// <summary>
        /// The report buttons additionally require a template id, since the report commands pass
        /// dokvorlage_id on (null would become 0).
        /// </summary>
        public bool IsRechnungButtonVisible => TypeNameSys == "auftragtemplate" && Dok.dokvorlage_id != null;

        public bool IsAkontoButtonVisible => TypeNameSys == "akontotemplate" && Dok.dokvorlage_id != null;

        public bool IsOfferteVisible => !IsRechnungVisible && !IsAkontoVisible;

        public bool IsZahlungsinfoVisible => IsRechnungVisible || IsAkontoVisible;

        public dokvorlage Vorlage
        {
            // Loaded lazily and kept for the holder's lifetime, so a later Dok with another
            // template still returns the first one. A null result is not cached, so each access
            // queries again.
            get
            {
                if (_vorlage == null)
                    _vorlage = DBService.BDE.dokvorlage.Where(o => o.dokvorlage_id == DokVorlageId).FirstOrDefault();

                return _vorlage;
            }
        }

        public string EditorFontFamily
        {
            get
            {
                // Falls back to "Calibri" when there is no template or its font text is empty.
                string fontName = "";
                if (Vorlage != null)
                    fontName = TableTxt.GetTxt(Vorlage.txt_font_id).txt_name;

                return string.IsNullOrEmpty(fontName) ? "Calibri" : fontName;
            }
        }

        /// <summary>
        /// Editor size is the template's position size plus 2: size 10 gives 12, while a missing
        /// template or null size gives 14.
        /// </summary>
        public double EditorFontSize => Vorlage == null ? 14 : (Vorlage.dokvorlage_position_size + 2.0).GetValueOrDefault(14);

        public Constants.TemplateType ActiveRtfBox { get; set; }

        /// <summary>
        /// Routes one shared rich-text editor to the header or footer field, chosen by
        /// ActiveRtfBox. Any other template type reads as "".
        /// </summary>
        public string RTFEditText
        {
            get
            {
                switch (ActiveRtfBox)
                {
                    case Constants.TemplateType.header:
                        return Dok.dok_headerzeile;
                    case Constants.TemplateType.footer:
                        return Dok.dok_footerzeile;
                    default:
                        return "";
                }
            }
            // There is no equality check, so every assignment saves. For a template type other
            // than header or footer, nothing is stored but Save still runs.
            set
            {
                switch (ActiveRtfBox)
                {
                    case Constants.TemplateType.header:
                        Dok.dok_headerzeile = value;
                        OnPropertyChanged(() => Header);
                        break;
                    case Constants.TemplateType.footer:
                        Dok.dok_footerzeile = value;
                        OnPropertyChanged(() => Footer);
                        break;
                }

                Save();
            }
        }

        public string Header
        {
            get => Dok.dok_headerzeile;
            set
            {
                if (Dok.dok_headerzeile != value)
                {
                    Dok.dok_headerzeile = value;
                    OnPropertyChanged(() => Header);
                    Save();
                }
            }
        }

        public string Footer
        {
            get => Dok.dok_footerzeile;
            set
            {
                if (Dok.dok_footerzeile != value)
                {
                    Dok.dok_footerzeile = value;
                    OnPropertyChanged(() => Footer);
                    Save();
                }
            }
        }

        /// <summary>
        /// View state only: it is not persisted and only toggles the Background brush binding.
        /// </summary>
        public bool ReadOnly
        {
            get => _readOnly;
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    OnPropertyChanged(() => ReadOnly);
                    OnPropertyChanged(() => Background);
                }
            }
        }

        public System.Windows.Media.Brush Background => ReadOnly ? _readOnlyBrush : _normalBrush;

        /// <summary>
        /// Separate read-only switch for the payment fields, with its own BackgroundZahlung brush.
        /// </summary>
        public bool ReadOnlyZahlung
        {
            get => _readOnlyZahlung;
            set
            {
                if (_readOnlyZahlung != value)
                {
                    _readOnlyZahlung = value;
                    OnPropertyChanged(() => ReadOnlyZahlung);
                    OnPropertyChanged(() => BackgroundZahlung);
                }
            }
        }

        public System.Windows.Media.Brush BackgroundZahlung => ReadOnlyZahlung ? _readOnlyBrush : _normalBrush;

        /// <summary>
        /// The invoice and payment setters below share one pattern: they skip equal values, notify,
        /// then save immediately.
        /// </summary>
        public DateTime? Rechnungsdatum
        {
            get => Dok.dok_rechnungsDatum;
            set
            {
                if (Dok.dok_rechnungsDatum != value)
                {
                    Dok.dok_rechnungsDatum = value;
                    OnPropertyChanged(() => Rechnungsdatum);
                    Save();
                }
            }
        }

        public double? Rechnungsbetrag
        {
            get => Dok.dok_rechnungsBetrag;
            set
            {
                if (Dok.dok_rechnungsBetrag != value)
                {
                    Dok.dok_rechnungsBetrag = value;
                    OnPropertyChanged(() => Rechnungsbetrag);
                    Save();
                }
            }
        }

        public DateTime? Zahlungsdatum
        {
            get => Dok.dok_zahlungsDatum;
            set
            {
                if (Dok.dok_zahlungsDatum != value)
                {
                    Dok.dok_zahlungsDatum = value;
                    OnPropertyChanged(() => Zahlungsdatum);
                    Save();
                }
            }
        }

        public double? Zahlungsbetrag
        {
            get => Dok.dok_zahlungsBetrag;
            set
            {
                if (Dok.dok_zahlungsBetrag != value)
                {
                    Dok.dok_zahlungsBetrag = value;
                    OnPropertyChanged(() => Zahlungsbetrag);
                    Save();
                }
            }
        }

        /// <summary>
        /// Disabled for documents with status "Versand". Otherwise the subproject is looked up in
        /// the panel project list, and if it is missing the command is disabled. Reminders are
        /// allowed while the subproject is anything but closed. Other documents are allowed only
        /// while it is offer-active, order-active, in calculation or in billing.
        /// </summary>
        private bool CanReportExecute()
        {
            // Reads the _dok field directly rather than the locked Dok getter.
            if (_dok.txt_status_id == TableTxt.GetDokStatusVersandId()) return false;

            var pInfo = TableProj.AllePanelbarProjekte.Where(o=>o.projstrukt_id == Dok.projstrukt_id).FirstOrDefault();
            if (pInfo != null)
            {
                if (_mahnung)
                {
                    if (pInfo.txt_teilprojstatus_id != TableTxt.GetAuftragStatusGeschlossenId())
                        return true;
                }
                else
                {
                    if (pInfo.txt_teilprojstatus_id == TableTxt.GetOfferteStatusAktivId()
                        || pInfo.txt_teilprojstatus_id == TableTxt.GetAuftragStatusAktivId()
                        || pInfo.txt_teilprojstatus_id == TableTxt.GetAuftragStatusKalkulationId()
                        || pInfo.txt_teilprojstatus_id == TableTxt.GetAuftragStatusAbrechnungId())
                        return true;
                }
            }

            return false;
       }

        private void AuftragReportExecute()
        {
            BusyIndicator.SetBusy();
            // Missing project or subproject ids become 0 through GetValueOrDefault before the
            // project view model is fetched.
            var projektVM = Utils.GetProjektOfferteViewModel(Dok.proj_id.GetValueOrDefault(), Dok.projstrukt_id.GetValueOrDefault());
            // Same preview call as OfferteReportExecute except the last argument is false instead
            // of true.
            projektVM.PreviewOfferteReport(Dok.dokvorlage_id.GetValueOrDefault(), false, Dok.dok_id, false);

            // After the preview call, the invoice date and amount are re-notified so bindings
            // re-read them from Dok.
            OnPropertyChanged(() => Rechnungsdatum);
            OnPropertyChanged(() => Rechnungsbetrag);
        }

        private void OfferteReportExecute()
        {
            BusyIndicator.SetBusy();
            var projektVM = Utils.GetProjektOfferteViewModel(Dok.proj_id.GetValueOrDefault(), Dok.projstrukt_id.GetValueOrDefault());
            projektVM.PreviewOfferteReport(Dok.dokvorlage_id.GetValueOrDefault(), false, Dok.dok_id, true);
        }

        private void AkontoReportExecute()
        {
            BusyIndicator.SetBusy();
            var projektVM = Utils.GetProjektOfferteViewModel(Dok.proj_id.GetValueOrDefault(), Dok.projstrukt_id.GetValueOrDefault());
            // Down-payment reports use a separate preview method that takes no extra boolean flag.
            projektVM.PreviewAkontoReport(Dok.dokvorlage_id.GetValueOrDefault(), Dok.dok_id, false);
        }

        private void Save()
        {
            // Marks the entity as modified, then commits the shared DBService.BDE context, which
            // also sends any other changes pending in that context.
            DBService.BDE.UpdateObject(Dok);
            DBService.BDE.SaveChanges();
        }
    }
}
