/*
 * Keeps the Prirero rows in the ProjektArtikel tree in step with supplied values. Positions are
 * PrireroType 5, remarks are type 4, and articles use the PrireroArtikel value as their type.
 * Alongside that it mirrors the billing-address remark, binds the RTF editor to a description,
 * opens report previews and replaces purchase rates (EKP) of work-type rows. It also writes
 * project articles and hour bookings through DBService.BDE. The methods share ProjektArtikel,
 * _alleProjektArtikel, the _regieArtikel cache with its reload flag, _rtfBusinessObject and
 * _rechnungsadresseId. Rate edits finish with UpdateGridListKosten on the first top-level row so
 * totals are recomputed.
 */
using BDEModel;
using MELVELIX.Reporting;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using Microsoft.SharePoint.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Services.Client;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using Telerik.ReportViewer.Wpf;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using MELVELIX.Properties;
using static MELVELIX.Utilities.Constants;

namespace MELVELIX.ViewModel
{
    public partial class ProjektOfferteViewModel : BaseViewModel
    {
        #region public properties

        /// <summary>
        /// With sammelRechnung the remark is looked up only under the position whose name contains
        /// posName. Otherwise the first type-4 row in the list is taken. A null or empty
        /// beschreibung changes nothing. An existing remark gets the new text. Without one, a
        /// remark is inserted under abschnitt and pos, where pos is null when sammelRechnung is
        /// false.
        /// </summary>
        public void UpdatePrireroBemerkung(v_projekteInPanelbar tp, ProjektArtikelListItem abschnitt, bool sammelRechnung, string posName, string beschreibung)
        {
            ProjektArtikelListItem pos = null;

            if(sammelRechnung)
            {
                // Contains is a substring match and the first hit wins, so posName "Bau" also
                // matches a position named "Umbau".
                pos = ProjektArtikel.Where(o => o.PrireroType == 5 && o.ProjartikelName.Contains(posName)).FirstOrDefault();
            }

            //search for existing bemerkung
            ProjektArtikelListItem bem = ProjektArtikel.Where(o => o.PrireroType == 4).FirstOrDefault();
            if(sammelRechnung)
            {
                // If no position matched, pos?.ProjartikelId yields null and the remark search
                // compares ProjIdto against null.
                bem = ProjektArtikel.Where(o => o.PrireroType == 4 && o.ProjIdto == pos?.ProjartikelId).FirstOrDefault();
            }

            if (!string.IsNullOrEmpty(beschreibung))
            {
                if (bem != null)
                    bem.ArtBeschreibung = beschreibung;
                else
                    InsertPrireroBemerkung(tp, abschnitt, pos, beschreibung);
            }
        }

        /// <summary>
        /// Syncs one Prirero article with val: zero removes an existing row, and a non-zero value
        /// creates the row or overwrites its EKP. Provision rows are found by type alone and
        /// grouped under a position named "Provision". Other types are matched by type and
        /// PrireroPosName. With sammelRechnung the position is created when missing, even if val is
        /// 0.
        /// </summary>
        public void UpdatePrireroArtikel(v_projekteInPanelbar tp, ProjektArtikelListItem abschnitt, bool sammelRechnung, decimal val, string artikelNr, string posName, PrireroArtikel typ, string land)
        {
            ProjektArtikelListItem pos = null;

            bool prov = typ == PrireroArtikel.Provision;

            if (sammelRechnung)
            {
                pos = ProjektArtikel.Where(o => o.PrireroType == 5 && o.ProjartikelName.Contains(prov ? "Provision" : posName)).FirstOrDefault();
                if (pos == null)
                {
                    pos = InsertPrireroPosition(tp, abschnitt, prov ? "Provision" : posName);
                }
            }

            //search for existing row
            var existing = typ == PrireroArtikel.Provision ? ProjektArtikel.Where(o => o.PrireroType == (int)typ).FirstOrDefault() : ProjektArtikel.Where(o => o.PrireroType == (int)typ && o.PrireroPosName == posName).FirstOrDefault();

            // When the row is the only child of a Position, the whole position goes: its stored
            // projartikel is deleted and the position leaves both lists. Otherwise the row is only
            // unlinked from its parent's Childs. The row itself is then removed recursively, and
            // grid numbering is refreshed from the previous row or, lacking one, the parent.
            if (val == 0 && existing != null)
            {
                if (existing.Parent.ItemType == ProjektArtikelListItemType.Position)
                {
                    if (existing.Parent.Childs.Count == 1)
                    {
                        if (existing.Parent.ProjArtikel != null)
                            DBService.DeleteList(existing.Parent.ProjArtikel);
                        _alleProjektArtikel.Remove(existing.Parent);
                        ProjektArtikel.Remove(existing.Parent);
                    }
                    else
                    {
                        existing.Parent.Childs.Remove(existing);
                    }
                }
                DeleteArtikelRecursiv(existing);
                UpdateGridListPos(existing.Prev ?? existing.Parent);
            }
            if (existing == null && val != 0)
            {
                InsertPrireroArtikel(tp, abschnitt, pos, val, artikelNr, posName, typ, land, false);
            }
            else if (existing != null && val != 0)
            {
                // The decimal value is converted to double, e.g. 12.50m becomes 12.5, and Gkz is
                // reset to 0 so only the EKP carries the value.
                existing.ProjartikelEkp = (double)val;
                existing.ProjartikelGkz = 0;
            }

            // Runs on every call, including when val is 0 and no row existed, so totals stay
            // current after any change.
            UpdateGridListKosten(ProjektArtikel.FirstOrDefault());
        }

        /// <summary>
        /// Only reacts when the edited address is the billing address found by GetRechnungsAdresse.
        /// The remark gets a "Bemerkung: " prefix or stays empty, and the visibility flag follows
        /// whether the text is non-empty.
        /// </summary>
        public void ChangeAdrBemerkung(adr a)
        {
            //skip if we change the wrong adr-entry
            if (a.adr_id != _rechnungsadresseId) return;

            RechnungsadresseBem = "";
            if (!string.IsNullOrEmpty(a.adr_bemerkung))
                RechnungsadresseBem = "Bemerkung: " + a.adr_bemerkung;
            OnPropertyChanged(() => RechnungsadresseBem);
            RechnungadresseBemIsVisible = !string.IsNullOrEmpty(RechnungsadresseBem);
            OnPropertyChanged(() => RechnungadresseBemIsVisible);
        }


        /// <summary>
        /// Write-only property that binds the RTF editor to a ProjektArtikelListItem or an Artikel
        /// by loading its description into RTFEditText. For any other object the editor text is
        /// left as it was.
        /// </summary>
        public object RTFBusinessObject
        {
            set
            {
                _rtfBusinessObject = value;
                if (_rtfBusinessObject is ProjektArtikelListItem)
                    RTFEditText = ((ProjektArtikelListItem)_rtfBusinessObject).ArtBeschreibung;

                if (_rtfBusinessObject is Artikel)
                    RTFEditText = ((Artikel)_rtfBusinessObject).Art.art_beschreibung;
            }
        }

        public string RTFEditText
        {
            get { return _rtfEditText; }
            set
            {
                // Only a changed text is written back to the bound object and announced, so
                // re-setting the same text raises no notification.
                if (_rtfEditText != value)
                {
                    _rtfEditText = value;
                    if (_rtfBusinessObject is Artikel)
                    {
                        ((Artikel)_rtfBusinessObject).ArtBeschreibung = RTFEditText;
                    }
                    if (_rtfBusinessObject is ProjektArtikelListItem)
                    {
                        ((ProjektArtikelListItem)_rtfBusinessObject).ArtBeschreibung = RTFEditText;
                    }
                    OnPropertyChanged(() => RTFEditText);
                }
            }
        }

        /// <summary>
        /// Read from static Utils state, so every open project window shows the same label;
        /// ShowArtikelWindowExecute raises the change on each of them.
        /// </summary>
        public string ShowArtikelWindowLabel
        {
            get
            {
                return Utils.ShowArtikelWindowLabel;
            }
        }

        #endregion

        #region private methodes

        /// <summary>
        /// The id is reset to null first, so a project without a customer address of type
        /// "rechnung" leaves _rechnungsadresseId null and returns null. On a match the id is stored
        /// for the change handlers, and the address object comes from the TableAdr.AlleAdressenDic
        /// cache. A missing key returns the default value.
        /// </summary>
        private adr GetRechnungsAdresse()
        {
            _rechnungsadresseId = null;
            var adr = DBService.BDE.v_projadr.Where(o => o.proj_id == _projekt_id && o.kat_id == TableKat.KundeId && o.adrtyp_sys == "rechnung").FirstOrDefault();
            if (adr != null)
            {
                _rechnungsadresseId = adr.adr_id;
                // A null adr_id is looked up as key 0.
                TableAdr.AlleAdressenDic.TryGetValue(adr.adr_id.GetValueOrDefault(), out var value);
                return value;
            }
            return null;
        }

        //event-handling
        private void ChangeRechnungsadresse(int projId, adr a)
        {
            //skip if we change the wrong adr-entry
            if (a == null || _projekt_id != projId || a.adr_id != _rechnungsadresseId) return;

            // Same update as ChangeAdrBemerkung. The handler also ignores a null address and
            // events for other projects.
            RechnungsadresseBem = "";
            if (!string.IsNullOrEmpty(a.adr_bemerkung))
                RechnungsadresseBem = "Bemerkung: " + a.adr_bemerkung;
            OnPropertyChanged(() => RechnungsadresseBem);
            RechnungadresseBemIsVisible = !string.IsNullOrEmpty(RechnungsadresseBem);
            OnPropertyChanged(() => RechnungadresseBemIsVisible);
        }


        /// <summary>
        /// Rebuilds the cache of summed Regie articles for the current ProjstruktId, keyed by
        /// projektartikel_id. A duplicate key keeps its first row. The reload flag is cleared here
        /// and set again by ChangeStdEvent and DeleteStdEvent.
        /// </summary>
        private void LoadRegieArtikel()
        {
            _regieArtikel.Clear();

            var items = DBService.BDE.v_summeRegieArtikel.Where(o => o.projstrukt_id == ProjstruktId).ToList();
            foreach (var item in items)
            {
                if (!_regieArtikel.ContainsKey(item.projektartikel_id))
                    _regieArtikel.Add(item.projektartikel_id, item);
            }
            _relaodRegieArtikel = false;
        }

        /// <summary>
        /// The static data source is filled and loaded before the report object is created. The
        /// static Utils send fields get the project id, the given name and the report, with
        /// ReportFileName cleared, before the dialog opens modally.
        /// </summary>
        private void PreviewArtikelListe(Constants.Artikelliste type, string name)
        {
            MELVELIX.Utilities.BusyIndicator.SetBusy();

            OfferteBestelllisteDataSource.ProjId = _projekt_id;
            OfferteBestelllisteDataSource.ProjstruktId = ProjstruktId;
            OfferteBestelllisteDataSource.LoadReport(type);

            var p = new ReportWindow();
            Print.RepViewer = p.RepViewer;
            var rep = new OfferteBestelllisteReport();

            p.SetReportDocument(rep);

            Utils.SendProjId = _projekt_id;
            Utils.SendEz = false;
            Utils.SendDateiName = name;
            Utils.ReportFileName = null;
            Utils.SendReport = rep;

            p.ShowDialog();
        }

        /// <summary>
        /// Same flow as PreviewArtikelListe, using the Kanban data source and the fixed name
        /// "Kanban".
        /// </summary>
        private void PreviewKanban()
        {
            MELVELIX.Utilities.BusyIndicator.SetBusy();

            OfferteBestelllisteDataSource.ProjId = _projekt_id;
            KanbanDataSource.ProjstruktId = ProjstruktId;
            KanbanDataSource.LoadReport();

            var p = new ReportWindow();
            Print.RepViewer = p.RepViewer;
            var rep = new KanbanReport();

            p.SetReportDocument(rep);

            Utils.SendProjId = _projekt_id;
            Utils.SendEz = false;
            Utils.SendDateiName = "Kanban";
            Utils.ReportFileName = null;
            Utils.SendReport = rep;

            p.ShowDialog();
        }

        /// <summary>
        /// Depth-first walk over Childs and Komponenten, not Ausmasse, that appends every work-type
        /// row to _arbeitsarten under its name. Rows sharing a name share one list. Nothing is
        /// cleared here, so repeated calls add the rows again.
        /// </summary>
        private void GetArbeitsartenRek(ObservableCollection<ProjektArtikelListItem> list)
        {
            foreach (var item in list)
            {
                if (item.Arbeitsart)
                {
                    if (!_arbeitsarten.TryGetValue(item.ProjartikelName, out var artlist))
                    {
                        artlist = new List<ProjektArtikelListItem>();
                        _arbeitsarten.Add(item.ProjartikelName, artlist);
                    }
                    artlist.Add(item);
                }
                GetArbeitsartenRek(item.Childs);
                GetArbeitsartenRek(item.Komponenten);
            }
        }

        /// <summary>
        /// Walks up the parents until a row with a margin is found. Example: an article and its
        /// position have no margin and the section has 15, so the result is 15. With no margin
        /// anywhere the result is 0.
        /// </summary>
        private double GetMarge(ProjektArtikelListItem row)
        {
            while (row != null && !row.Gewinnmarge.HasValue)
            {
                row = row.Parent;
            }
            if (row != null && row.Gewinnmarge.HasValue) return (double)row.Gewinnmarge;
            return 0;
        }

        /// <summary>
        /// Cancelling the input does nothing. The text is parsed with double.TryParse in the
        /// current culture, and unparsable input only shows a message. Every given item gets the
        /// rate, whether or not it is a work type, unlike ReplaceEkpRec.
        /// </summary>
        private void ReplaceEkp(List<ProjektArtikelListItem> items)
        {
            string str = "";
            if (BDEMessage.ShowInput("EKP ersetzen", "Bitte geben Sie den neuen EKP Stundensatz sein:", ref str))
            {
                double val;
                if (double.TryParse(str, out val))
                {
                    foreach (var item in items)
                        item.ProjartikelEkp = val;
                    UpdateGridListKosten(ProjektArtikel.FirstOrDefault());
                }
                else
                {
                    BDEMessage.ShowInfo("Bitte geben Sie einen gültigen Wert für den EKP Stundensatz ein!");
                }
            }
        }

        private void ReplaceAbschnittEkp(ProjektArtikelListItem item)
        {
            string str = "";
            if (BDEMessage.ShowInput("EKP ersetzen", "Bitte geben Sie den neuen EKP Stundensatz sein:", ref str))
            {
                double val;
                if (double.TryParse(str, out val))
                {
                    // Climbs to the enclosing Abschnitt so the whole section is covered, even when
                    // a nested row was selected; this relies on the item lying under an Abschnitt.
                    while (item.ItemType != ProjektArtikelListItemType.Abschnitt)
                        item = item.Parent;
                    ReplaceEkpRec(item, val);
                    UpdateGridListKosten(ProjektArtikel.FirstOrDefault());
                }
                else
                {
                    BDEMessage.ShowInfo("Bitte geben Sie einen gültigen Wert für den EKP Stundensatz ein!");
                }
            }
        }

        private void ReplaceAllEkp()
        {
            string str = "";
            if (BDEMessage.ShowInput("EKP ersetzen", "Bitte geben Sie den neuen EKP Stundensatz sein:", ref str))
            {
                double val;
                if (double.TryParse(str, out val))
                {
                    // Starts from the first top-level row, so the whole tree is processed.
                    ReplaceEkpRec(ProjektArtikel.FirstOrDefault(), val);
                    UpdateGridListKosten(ProjektArtikel.FirstOrDefault());
                }
                else
                {
                    BDEMessage.ShowInfo("Bitte geben Sie einen gültigen Wert für den EKP Stundensatz ein!");
                }
            }
        }

        /// <summary>
        /// Post-order walk over Childs and Komponenten where only rows marked Arbeitsart get the
        /// new rate; a null start does nothing.
        /// </summary>
        private void ReplaceEkpRec(ProjektArtikelListItem parent, double val)
        {
            if (parent != null)
            {
                foreach (var item in parent.Childs)
                {
                    ReplaceEkpRec(item, val);
                }
                foreach (var item in parent.Komponenten)
                {
                    ReplaceEkpRec(item, val);
                }
                if (parent.Arbeitsart)
                    parent.ProjartikelEkp = val;
            }
        }

        private void ChangeStdEvent(std item)
        {
            // Marks the Regie cache stale so LoadRegieArtikel rebuilds it.
            _relaodRegieArtikel = true;
        }

        private void DeleteStdEvent(int stdid, int? regieartikelid)
        {
            // Only deletions tied to a Regie article make the cache stale.
            if (regieartikelid != null)
                _relaodRegieArtikel = true;
        }

        /// <summary>
        /// Writes the tree's rows to the database under the projartikel lock and returns the
        /// entities, or an empty list when nothing changed or saving failed. Placeholder and
        /// reference rows are skipped. Rows without an entity, or all rows when insertNew is set,
        /// get a new projartikel. The others are updated. The Bemerkung event flag is switched off
        /// here and not restored in this method.
        /// </summary>
        private List<projartikel> SaveProjektartikel(bool insertNew, int projstruktId, IEnumerable<ProjektArtikelListItem> alleProjektArtikel, Dictionary<int, List<std>> artBuchungen = null)
        {
            var collection = new List<object> { };
            ConsumeBemerkungChangeEvents = false;

            var returnList = new List<projartikel>();
            var neueArtikel = new List<ProjektArtikelListItem>();

            lock (TableLock.projartikel_lock)
            {
                if (!HasChanges) return returnList;
                //Update + save Projektartikel
                foreach (var item in alleProjektArtikel.ToList())
                {
                    if (item.ItemType != ProjektArtikelListItemType.EndPlatzhalter &&
                        item.ItemType != ProjektArtikelListItemType.VerweisArtikel &&
                        item.ItemType != ProjektArtikelListItemType.VerweisPosition)
                    {
                        //Sortierung
                        if (item.Parent != null && item.ItemType != ProjektArtikelListItemType.Abschnitt)
                        {
                            // Order is the row's index in its parent's matching list, e.g. the
                            // second Komponente gets 1. End remarks get 10000 to sort last, and
                            // sections and root rows keep their order.
                            if (item.ItemType == ProjektArtikelListItemType.Komponente)
                                item.ProjartikelOrder = item.Parent.Komponenten.IndexOf(item);

                            else if (item.ItemType == ProjektArtikelListItemType.Ausmass)
                                item.ProjartikelOrder = item.Parent.Ausmasse.IndexOf(item);

                            else if (item.ItemType == ProjektArtikelListItemType.EndBemerkung)
                                item.ProjartikelOrder = 10000;

                            else /*** artikel + positionen ***/
                                item.ProjartikelOrder = item.Parent.Childs.IndexOf(item);
                        }

                        // The non-short-circuit | evaluates both sides with the same result.
                        // insertNew forces new entities for every row, for example when writing
                        // the rows under another projstruktId.
                        if (item.ProjArtikel == null | insertNew)
                        {
                            List<std> buchungen = null;
                            if (artBuchungen != null)
                                artBuchungen.TryGetValue(item.Id, out buchungen);
                            item.ProjArtikel = new projartikel();
                            neueArtikel.Add(item);
                            updateArtikel(item.ProjArtikel, item, projstruktId);
                            returnList.Add(item.ProjArtikel);
                            DBService.BDE.AddToprojartikel(item.ProjArtikel);
                            if (buchungen != null)
                            {
                                foreach (var std in buchungen)
                                {
                                    // Saving before each booking gives the new projartikel its
                                    // database id, which is then written into the booking's
                                    // projartikel_id_regie.
                                    DBService.BDE.SaveChanges();
                                    std.projartikel_id_regie = item.ProjArtikel.id;
                                    DBService.BDE.UpdateObject(std);
                                }
                            }

                        }
                        else
                        {
                            updateArtikel(item.ProjArtikel, item, projstruktId);
                            returnList.Add(item.ProjArtikel);
                            DBService.BDE.UpdateObject(item.ProjArtikel);
                        }
                        collection.Add(item.ProjArtikel);
                    }
                }

                try
                {
                    // ContinueOnError keeps sending the remaining changes when one fails; any
                    // failure still throws, and the catch detaches the newly added entities that
                    // were not stored (id still 0), clears their references and returns an empty
                    // list, so callers treat the whole save as failed.
                    DBService.BDE.SaveChanges(System.Data.Services.Client.SaveChangesOptions.ContinueOnError);
                    // HasChanges is cleared only after a successful save; with insertNew the grid
                    // is reloaded to pick up the new entities.
                    HasChanges = false;
                    if (insertNew)
                        ReloadArtikelGrid();
                }
                catch (System.Exception ex)
                {
                    foreach (var neu in neueArtikel.Where(o => o.ProjArtikel.id == 0))
                    {
                        DBService.BDE.Detach(neu.ProjArtikel);
                        neu.ProjArtikel = null;
                    }

                    BDEMessage.ShowError("Die Artikel konnten nicht gespeichert werden. SaveProjektartikel()", ex);
                    returnList.Clear();
                }

                return returnList;
            }
        }

        /// <summary>
        /// Quantity is the item's IstMenge times every ancestor's IstMenge, with a missing item
        /// value counting as 0 and a missing ancestor value as 1. Example: item 2, position 3,
        /// section empty gives 6. The booking is for the current person, dated today, not released
        /// and not marked regie. It is saved at once and then published through
        /// UpdateEvents.InsertStd.
        /// </summary>
        private void CopyToStd(ProjektArtikelListItem item)
        {
            MELVELIX.Utilities.BusyIndicator.SetBusy();

            var menge = item.ProjartikelIstMenge ?? 0;
            ProjektArtikelListItem parent = item.Parent;
            while (parent != null)
            {
                menge *= parent.ProjartikelIstMenge ?? 1;
                parent = parent.Parent;
            }

            var regieStunden = new std
            {
                per_id = MELVELIX.Utilities.Utils.PerId,
                projstrukt_id = ProjstruktId,
                art_id_projabschnitt = item.ProjAbId,
                art_id_arbeitsart = item.ArtIdfrom,
                projartikel_id_regie = GetArtikelId(item),
                std_datum = DateTime.Today.Date,
                std_anz = menge,
                std_bemerkungen = !string.IsNullOrEmpty(item.ArtBeschreibungPlainText) ? item.ArtBeschreibungPlainText : item.Parent.ArtBeschreibungPlainText,
                std_freigabe = false,
                std_kmgeschaeft = 0,
                std_kmprivat = 0,
                std_mittagessen = false,
                std_regie = false
            };

            DBService.BDE.AddTostd(regieStunden);
            DBService.BDE.SaveChanges();
            MELVELIX.Utilities.UpdateEvents.InsertStd(regieStunden);
        }

        /// <summary>
        /// Findet die Artikel-Id eines Abschnittsinhaltes von dem aus Regiestunden geschrieben werden.
        /// </summary>
        private int? GetArtikelId(ProjektArtikelListItem item)
        {
            if (item == null) return null;
            // A Regie row returns its own entity id.
            if (item.Regie) return item.ProjArtikel.id;

            // An article catalogued as Regie returns its stored id. When it is not stored yet,
            // Save() is called and the id is checked again. Failing that, the search moves to the
            // parent, and past the root the result is null.
            if (TableArt.ArtikelDictionary.TryGetValue(item.ArtIdfrom.GetValueOrDefault(), out Artikel artikel))
            {
                if (artikel.ArtRegie)
                {
                    //Fehlende Regieartikel anlegen
                    if (item.ProjArtikel != null) return item.ProjArtikel.id;
                    Save();
                    if (item.ProjArtikel != null) return item.ProjArtikel.id;
                }
            }
            return GetArtikelId(item.Parent);
        }

        /// <summary>
        /// The image is read from the images folder under the application base directory. An empty
        /// name adds no watermark. The watermark is printed in front, scaled proportionally,
        /// skipped on the first page and shown on the last.
        /// </summary>
        private void SetWatermark(Telerik.Reporting.Report report, string pic, double opacity)
        {
            if (string.IsNullOrEmpty(pic)) return;
            var repPicture = new PictureWatermark
            {
                Image = AppDomain.CurrentDomain.BaseDirectory + "\\images\\" + pic,
                Position = WatermarkPosition.Front,
                PrintOnFirstPage = false,
                PrintOnLastPage = true,
                Sizing = WatermarkSizeMode.ScaleProportional,
                Opacity = opacity
            };
            report.PageSettings.Watermarks.Add(repPicture);
        }


        #endregion

        #region Commands
        private bool CanCreateAusmass()
        {
            // Ausmass rows can only be created while the project is editable and open.
            return !IsReadOnly && !IsProjClosed;
        }

        /// <summary>
        /// Saves first, switches the Ausmass display on, then inserts an empty Ausmass row directly
        /// after every Artikel that has none.
        /// </summary>
        private void CreateAusmassExecute()
        {
            MELVELIX.Utilities.BusyIndicator.SetBusy();

            SaveOfferteEvent(null, EventArgs.Empty);

            if (!ShowAusmass)
                ShowAusmass = true;

            // Iterates a snapshot because insertions change ProjektArtikel. The index is looked up
            // per item since earlier insertions shift later rows by one.
            foreach (var item in ProjektArtikel.ToList())
            {
                if (item.ItemType == ProjektArtikelListItemType.Artikel && !item.Ausmasse.Any())
                {
                    var index = ProjektArtikel.IndexOf(item) + 1;
                    InsertFreeArtikel(index, 0, "", "", ProjektArtikelListItemType.Ausmass, item, false, false, null);
                }
            }
            RebindGrid();
        }
        private void ShowArtikelWindowExecute()
        {
            // Toggles a static flag that all project windows share, then raises the label change
            // on every open window's view model and refocuses this view model's window.
            Utils.isArtikelWindowHidden = !Utils.isArtikelWindowHidden;
            //change label in all projWindow instances
            WindowManager.openProjWindows.ForEach(delegate (WindowHolder w)
            {
                var vm = (ProjektOfferteViewModel)w.projWindow.DataContext;
                if (vm != null)
                {
                    vm.OnPropertyChanged("ShowArtikelWindowLabel");
                }
            });
            //re-focus project window
            WindowManager.openProjWindows.First(w => w.projWindow.DataContext == this).projWindow.Focus();
        }


        /// <summary>
        /// Sums the non-null Ausmass values, e.g. 2.5, 4 and an empty one give 6.5. When no Ausmass
        /// has a value, the planned quantity ProjartikelMenge is used instead.
        /// </summary>
        private void UpdateIstMenge(ProjektArtikelListItem parent)
        {
            double? soll = 0;
            var hasMengen = false;
            foreach (var ausmass in parent.Ausmasse)
            {
                if (ausmass.AusmassValue != null)
                {
                    soll += ausmass.AusmassValue;
                    hasMengen = true;
                }
            }
            if (!hasMengen) soll = parent.ProjartikelMenge;

            parent.ProjartikelIstMenge = soll;
        }

        #endregion
    }
}
