/*
 * Refreshes a project tab from the cached panelbar project list and the project's document
 * records, and rebuilds the print menu to match. The print menu depends on whether the structure
 * is an offer ("offertstatus") or an order, on whether documents are already in Versand status,
 * and on whether the project is closed. The view-mode properties all work the same way: each
 * setter saves the offer first, then pushes the new mode to every item in _alleProjektArtikel and
 * raises change notifications. RegieArtikel reloads itself lazily while _relaodRegieArtikel is
 * set. InsertIntoProjekt merges offer sections into this project and stamps the new ones with one
 * shared NachtragOrder.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Documents.Proofing;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using ContextMenuItem = MELVELIX.Utilities.ContextMenuItem;

namespace MELVELIX.ViewModel
{
    public partial class ProjektOfferteViewModel : BaseViewModel
    {
        public void ReloadTab(bool reloadView = true)
        {
            // Picks the panelbar project whose structure id matches; if none is found, every
            // cached header field below keeps the value from the previous reload.
            var proj = Service.TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == ProjstruktId).FirstOrDefault();

            if (proj != null)
            {
                _offerteName = proj.projstrukt_name;
                // A missing status is stored as 0, so IsProjClosed compares against 0 in that
                // case.
                _txt_teilprojstatus_id = proj.txt_teilprojstatus_id ?? 0;
                _projektTypSys = proj.teilprojekt_type;
                _regie = proj.proj_regie;
                _projstruktIdfrom = proj.projstrukt_idfrom;
                _projNr = proj.proj_nr;
                // The currency is only replaced when the project has one; otherwise the previous
                // _währung stays in the EKP/VKP column headers.
                if (proj.txt_id_währung != null) _währung = TableTxt.GetTxt(proj.txt_id_währung).txt_name;
            }

            if (ArtikelGrid != null)
            {
                // Scrolls the reloaded grid back to the first row; this is skipped while the grid
                // is not yet assigned.
                var scrollViewer = ArtikelGrid.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();
                scrollViewer?.ScrollToVerticalOffset(0);
            }

            // _isPrintable is passed into most InitPrintMenu calls below, so it gates nearly every
            // document entry.
            _isPrintable = TableProj.IsProjektDocEnable(ProjstruktId);

            // Materialised once so the two checks below and the Akonto and Mahnung loops all reuse
            // the same list instead of querying again.
            var projektDokList = DBService.BDE.dok.Where(o => o.projstrukt_id == ProjstruktId).ToList();
            // True as soon as any offer document of this structure is in Versand status; it is
            // then combined into the flag passed for the Offerte entry.
            var haveOfferte = projektDokList.Where(o =>
                o.txt_doktype_id == TableTxt.GetOfferteDokId() && o.txt_status_id == TableTxt.GetDokStatusVersandId()).FirstOrDefault() != null;
            // Same check for invoices; a sent invoice feeds into the flags for Akonto dates, new
            // Akonto and Rechnung.
            var haveRechnung = projektDokList.Where(o =>
                o.txt_doktype_id == TableTxt.GetRechnungDokId() && o.txt_status_id == TableTxt.GetDokStatusVersandId()).FirstOrDefault() != null;

            // Cleared first so repeated reloads do not append duplicate entries.
            PrintMenu.Clear();

            // Only the exact type string selects the offer menu; any other value, including null,
            // builds the order menu.
            if (_projektTypSys == "offertstatus")
            {
                _offerte = true;

                var artikelMenu = new ContextMenuItem() { Text = "Offerte", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintOfferte_Template };
                InitPrintMenu(artikelMenu, TableTxt.GetOfferteDokId(), MELVELIX.Utilities.Constants.ContextMenuActions.PrintOfferte_Offerte, _isPrintable && !haveOfferte);
                PrintMenu.Add(artikelMenu);

                artikelMenu = new ContextMenuItem() { Text = "Devis", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintOfferte_Template };
                InitPrintMenu(artikelMenu, TableTxt.GetDeviDokId(), MELVELIX.Utilities.Constants.ContextMenuActions.PrintOfferte_Offerte, _isPrintable);
                PrintMenu.Add(artikelMenu);
            }
            else
            {
                _offerte = false;

                // When _projstruktIdfrom is set, the Akonto entry is added disabled and gets no
                // sub items or InitPrintMenu call.
                var artikelMenu = new ContextMenuItem() { Text = "Akontozahlung", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintAkonto_Template, IsEnabled = _projstruktIdfrom == null };
                if (_projstruktIdfrom == null)
                {
                    var akontoDokId = TableTxt.GetAkontoDokId();
                    // One sub item per Akonto document, ordered by invoice date ascending, each
                    // carrying its dok_id and record in Id and Data. Its flag requires
                    // printability, the document not yet in Versand status, and no sent invoice.
                    foreach (var dok in projektDokList.Where(o => o.txt_doktype_id == akontoDokId).OrderBy(o => o.dok_rechnungsDatum).ToList())
                    {
                        var dateAkontoMenu = new ContextMenuItem() { Text = $"{dok.dok_rechnungsDatum:dd.MM.yyyy}", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintAkonto_Date, Id = dok.dok_id, Data = dok };
                        artikelMenu.SubItems.Add(dateAkontoMenu);
                        InitPrintMenu(dateAkontoMenu, akontoDokId, MELVELIX.Utilities.Constants.ContextMenuActions.PrintAkonto_ShowAkonto, _isPrintable && dok.txt_status_id != TableTxt.GetDokStatusVersandId() && !haveRechnung);
                    }


                    // Added after the loop, so "Neue Akontorechnung" is always the last sub item,
                    // below the dated entries.
                    var headerAkontoMenu = new ContextMenuItem() { Text = "Neue Akontorechnung", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintAkonto_NewHeader };
                    artikelMenu.SubItems.Add(headerAkontoMenu);
                    InitPrintMenu(headerAkontoMenu, akontoDokId, MELVELIX.Utilities.Constants.ContextMenuActions.PrintAkonto_NewAkonto, _isPrintable && !haveRechnung);
                }

                PrintMenu.Add(artikelMenu);

                // For a closed project the Regierapport entry is disabled and InitPrintMenu is
                // skipped.
                artikelMenu = new ContextMenuItem() { Text = "Regierapport", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintRegie_Template, IsEnabled = !IsProjClosed };
                if (!IsProjClosed) InitPrintMenu(artikelMenu, TableTxt.GetRegieRapportDokId(), MELVELIX.Utilities.Constants.ContextMenuActions.PrintRegie_Template, _isPrintable);

                PrintMenu.Add(artikelMenu);

                // Rechnung follows the same _projstruktIdfrom rule as Akonto. Its flag turns false
                // once any invoice is in Versand status.
                artikelMenu = new ContextMenuItem() { Text = "Rechnung", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintOfferte_Template, IsEnabled = _projstruktIdfrom == null };
                if (_projstruktIdfrom == null) InitPrintMenu(artikelMenu, TableTxt.GetRechnungDokId(), MELVELIX.Utilities.Constants.ContextMenuActions.PrintOfferte_Offerte, _isPrintable && !haveRechnung);

                PrintMenu.Add(artikelMenu);


                artikelMenu = new ContextMenuItem() { Text = "Mahnung", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintMahnung_Template, IsEnabled = _projstruktIdfrom == null };
                if (_projstruktIdfrom == null)
                {
                    var mahnungDokId = TableTxt.GetMahnungDokId();
                    foreach (var dok in projektDokList.Where(o => o.txt_doktype_id == mahnungDokId).OrderBy(o => o.dok_rechnungsDatum).ToList())
                    {
                        var dateMahnungMenu = new ContextMenuItem() { Text = $"{dok.dok_rechnungsDatum:dd.MM.yyyy}", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintMahnung_Date, Id = dok.dok_id, Data = dok };
                        artikelMenu.SubItems.Add(dateMahnungMenu);
                        // Unlike Akonto, the Mahnung flags ignore _isPrintable and depend only on
                        // the closed state and the document's own status.
                        InitPrintMenu(dateMahnungMenu, mahnungDokId, MELVELIX.Utilities.Constants.ContextMenuActions.PrintMahnung_ShowMahnung, !IsProjClosed && dok.txt_status_id != TableTxt.GetDokStatusVersandId());
                    }

                    // Appended after the dated reminders, mirroring the Akonto layout.
                    var headerMahnungMenu = new ContextMenuItem() { Text = "Neue Mahnung", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintMahnung_NewHeader };
                    artikelMenu.SubItems.Add(headerMahnungMenu);
                    InitPrintMenu(headerMahnungMenu, mahnungDokId, MELVELIX.Utilities.Constants.ContextMenuActions.PrintMahnung_NewMahnung, !IsProjClosed);
                }

                PrintMenu.Add(artikelMenu);

                // IsEnabled follows the closed state, while InitPrintMenu is only called when
                // _projstruktIdfrom is null.
                artikelMenu = new ContextMenuItem() { Text = "Ausmass", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintOfferte_Template, IsEnabled = !IsProjClosed };
                if (_projstruktIdfrom == null) InitPrintMenu(artikelMenu, TableTxt.GetAusmassDokId(), MELVELIX.Utilities.Constants.ContextMenuActions.PrintOfferte_Ausmass, !IsProjClosed);

                PrintMenu.Add(artikelMenu);

            }


            // Added for both offers and orders, after the branch-specific entries.
            var artikelMenu1 = new ContextMenuItem() { Text = "Auftragsbestägung", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintOfferte_Template };
            InitPrintMenu(artikelMenu1, TableTxt.GetBestaetigungDokId(), MELVELIX.Utilities.Constants.ContextMenuActions.PrintOfferte_Offerte, _isPrintable);
            PrintMenu.Add(artikelMenu1);

            // These four list prints are added unconditionally and without InitPrintMenu, so they
            // carry only their action and icon.
            PrintMenu.Add(new ContextMenuItem { Text = "Bestellliste nach Artikelnummer", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintOfferte_BestelllisteNummer, IconPath = "/MELVELIX;component/images/artikelliste.png" });
            PrintMenu.Add(new ContextMenuItem { Text = "Bestellliste", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintOfferte_BestelllisteId, IconPath = "/MELVELIX;component/images/artikelliste.png" });
            PrintMenu.Add(new ContextMenuItem { Text = "Fremdmaterial", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintOfferte_Fremdmaterial, IconPath = "/MELVELIX;component/images/artikelliste.png" });
            PrintMenu.Add(new ContextMenuItem { Text = "Kanban", Action = MELVELIX.Utilities.Constants.ContextMenuActions.PrintOfferte_Kanban, IconPath = "/MELVELIX;component/images/Kanban.png" });


            // Tooltips are refreshed only when Regie data is due for reload.
            if (_relaodRegieArtikel)
            {
                LoadRegieArtikel();

                foreach (var projArtikel in _alleProjektArtikel)
                {
                    // A null ProjArtikel or an id of 0 or less skips the lookup and clears the
                    // tooltip. For example, anz 3.5 shows "Gebuchte Stunden: 3.50" in the current
                    // culture's number format.
                    if (projArtikel.ProjArtikel?.id > 0 && RegieArtikel.TryGetValue(projArtikel.ProjArtikel.id, out var regieArtikel))
                    {
                        projArtikel.Tooltip = $"Gebuchte Stunden: {regieArtikel?.anz:N2}";
                    }
                    else
                    {
                        projArtikel.Tooltip = null;
                    }
                }
            }
        }


        /// <summary>
        /// Lazy accessor: it reloads via LoadRegieArtikel while the flag is set, then returns the
        /// cached dictionary keyed by project article id.
        /// </summary>
        public Dictionary<int, v_summeRegieArtikel> RegieArtikel
        {
            get
            {
                if (_relaodRegieArtikel)
                {
                    LoadRegieArtikel();
                }
                return _regieArtikel;
            }
        }

        /// <summary>
        /// Hides the ribbon while this view is inactive; EnableRibbonCommands shows it again.
        /// </summary>
        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }

        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }

        public int ProjstruktId { get; set; }

        /// <summary>
        /// Uses the status cached by ReloadTab, so it only reflects the database after a reload
        /// that found the project.
        /// </summary>
        public bool IsProjClosed
        {
            get
            {
                return _txt_teilprojstatus_id == TableTxt.GetAuftragStatusGeschlossenId();
            }
        }

        /// <summary>
        /// The effective value also turns true when Sec.IsModelReadOnly is set. The setter compares
        /// and stores only the local flag, so a change there does not raise a notification.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly || Sec.IsModelReadOnly;
            }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    OnPropertyChanged(() => IsReadOnly);
                }
            }
        }
        /// <summary>
        /// Column header labels with the cached currency, e.g. _währung "CHF" gives "EKP [CHF]".
        /// They raise no notification of their own when the currency changes.
        /// </summary>
        public string EkpWährung => $"EKP [{_währung}]";
        public string SelbstkostenWährung => $"Selbstkosten [{_währung}]";
        public string VkpWährung => $"VKP [{_währung}]";
        public string TotalWährung => $"Total [{_währung}]";

        public DocumentSpellChecker SpellChecker
        {
            get { return _spellCheker; }
            set
            {
                _spellCheker = value;
            }
        }

        /// <summary>
        /// Selected grid item
        /// </summary>
        public ProjektArtikelListItem SelectedArtikel
        {
            get { return _selectedArtikel; }
            set
            {
                _selectedArtikel = value;
            }
        }

        /// <summary>
        /// Built fresh on every read by scanning the temp directory, so newly written rescue files
        /// appear without a reload.
        /// </summary>
        public List<ContextMenuItem> RescueMenu
        {
            get
            {
                var retval = new List<ContextMenuItem>();

                var rescueDir = new DirectoryInfo(Utils.GetTmpPath());

                var rescuePrefix = $"rescue{ProjstruktId}_";
                int rescueLength = rescuePrefix.Length;

                var backupPrefix = $"{ProjstruktId}_";
                int backupLength = backupPrefix.Length;

                foreach (FileInfo f in rescueDir.GetFiles())
                {
                    // Accepts names that start with either prefix and are longer than it. For
                    // ProjstruktId 42 this matches "rescue42_a" and "42_b", but not "420_b",
                    // because the underscore must follow the id directly.
                    if (f.Name.Length > rescueLength && f.Name.Substring(0, rescueLength) == rescuePrefix
                        || f.Name.Length > backupLength && f.Name.Substring(0, backupLength) == backupPrefix)
                    {
                        // The entry text is the file's creation time, and Data holds the full path
                        // that RescueMenuAction later hands to Rescue. Entries are disabled in
                        // read-only mode.
                        retval.Add(new ContextMenuItem() { Text = $"{f.CreationTime:dd.MM.yy HH:mm:ss}", Data = f.FullName, IsEnabled = !IsReadOnly });
                    }
                }

                return retval.OrderByDescending(o => o.Text).ToList();
            }
        }

        /// <summary>
        /// Restores from the file path stored in the menu item's Data by RescueMenu.
        /// </summary>
        public void RescueMenuAction(ContextMenuItem artikelMenu)
        {
            Rescue(artikelMenu.Data.ToString());
        }

        /// <summary>
        /// The setter copies the value into every loaded item so each row switches, then notifies
        /// the dependent title and icon properties.
        /// </summary>
        public bool ShowArtikelNummer
        {
            get
            {
                return _showArtikelNummer;
            }
            set
            {
                if (_showArtikelNummer != value)
                {
                    _showArtikelNummer = value;

                    foreach (var projartikel in _alleProjektArtikel)
                    {
                        projartikel.ShowArtikelNummer = value;
                    }

                    OnPropertyChanged(() => ShowArtikelNummer);
                    OnPropertyChanged(() => ShowArtikelNummerTitel);
                    OnPropertyChanged(() => ShowArtikelNummerIcon);
                }
            }
        }

        public string ShowArtikelNummerTitel
        {
            get { return ShowArtikelNummer ? "Artikelnummern ausblenden" : "Artikelnummern anzeigen"; }
        }
        public string ShowArtikelNummerIcon
        {
            get { return ShowArtikelNummer ? "../images/barcode_delete.ico" : "../images/barcode_add.ico"; }
        }



        /// <summary>
        /// Same pattern as ShowArtikelNummer, toggling every item between the offer view and the
        /// customer view.
        /// </summary>
        public bool ShowOffertView
        {
            get
            {
                return _offerteView;
            }
            set
            {
                if (_offerteView != value)
                {
                    _offerteView = value;

                    foreach (var projartikel in _alleProjektArtikel)
                    {
                        projartikel.ShowOffertView = value;
                    }

                    OnPropertyChanged(() => ShowOffertView);
                    OnPropertyChanged(() => ShowOffertViewTitel);
                    OnPropertyChanged(() => ShowOffertViewIcon);
                }
            }
        }

        public string ShowOffertViewTitel
        {
            get { return ShowOffertView ? "Offertsicht" : "Kundensicht"; }
        }

        public string ShowOffertViewIcon
        {
            get { return ShowOffertView ? "/MELVELIX;component/images/table_column.ico" : "/MELVELIX;component/images/table_person.ico"; }
        }
        /// <summary>
        /// The setter ignores the incoming value and always selects the configured mode, clearing
        /// the description and component flags like a radio option. The offer is saved before the
        /// view changes.
        /// </summary>
        public bool ConfiguredDescription
        {
            get { return _configuredDescription; }
            set
            {
                BusyIndicator.SetBusy();
                SaveOfferteEvent(null, EventArgs.Empty);

                _configuredDescription = true;
                _showDescription = false;
                _hideDescription = false;
                _showKomponenten = false;
                _hideKomponenten = false;

                // Ausmass state is captured before clearing so the branch below knows whether the
                // grid was in Ausmass mode.
                var showAusmass = _showAusmass;
                _showAusmass = false;

                OnPropertyChanged(() => ShowDescription);
                OnPropertyChanged(() => HideDescription);
                OnPropertyChanged(() => ShowKomponenten);
                OnPropertyChanged(() => HideKomponenten);
                OnPropertyChanged(() => ShowAusmass);
                OnPropertyChanged(() => ConfiguredDescription);

                // Leaving Ausmass restores component view on every item and reloads the whole tab
                // through UpdateTab.
                if (showAusmass)
                {
                    foreach (var projartikel in _alleProjektArtikel)
                    {
                        projartikel.KomonentenSicht = true;
                    }

                    LoadConfiguredArtikelBeschreibungVisibility();

                    UpdateTab(_projekt_id, ProjstruktId);
                }
                else
                {
                    //Change between boolean flags does not trigger a refresh
                    //Explicit reload required
                    LoadConfiguredArtikelBeschreibungVisibility();
                    LoadConfiguredKomponenten();
                }
            }
        }

        /// <summary>
        /// Ignores the value and forces the show mode. It saves first, then makes every description
        /// visible via UpdateArtikelBeschreibungVisibility(true).
        /// </summary>
        public bool ShowDescription
        {
            get { return _showDescription; }
            set
            {
                _showDescription = true;
                _configuredDescription = false;
                _hideDescription = false;

                BusyIndicator.SetBusy();

                SaveOfferteEvent(null, EventArgs.Empty);

                UpdateArtikelBeschreibungVisibility(true);

                OnPropertyChanged(() => ConfiguredDescription);
                OnPropertyChanged(() => HideDescription);
                OnPropertyChanged(() => ShowDescription);
            }
        }


        /// <summary>
        /// Mirror of ShowDescription: forces hide mode and passes false.
        /// </summary>
        public bool HideDescription
        {
            get { return _hideDescription; }
            set
            {
                _hideDescription = true;
                _configuredDescription = false;
                _showDescription = false;

                BusyIndicator.SetBusy();

                SaveOfferteEvent(null, EventArgs.Empty);

                UpdateArtikelBeschreibungVisibility(false);

                OnPropertyChanged(() => ConfiguredDescription);
                OnPropertyChanged(() => ShowDescription);
                OnPropertyChanged(() => HideDescription);
            }
        }

        /// <summary>
        /// Ignores the value. When leaving Ausmass the grid is fully reloaded; otherwise only the
        /// configured components are reloaded.
        /// </summary>
        public bool ShowKomponenten
        {
            get { return _showKomponenten; }
            set
            {
                _showKomponenten = true;
                _configuredDescription = false;
                _hideKomponenten = false;

                BusyIndicator.SetBusy();

                SaveOfferteEvent(null, EventArgs.Empty);

                if (_showAusmass)
                {
                    _showAusmass = false;
                    ReloadArtikelGrid();
                }
                else
                {
                    LoadConfiguredKomponenten();
                }

                OnPropertyChanged(() => ConfiguredDescription);
                OnPropertyChanged(() => HideKomponenten);
                OnPropertyChanged(() => ShowAusmass);
                OnPropertyChanged(() => ShowKomponenten);
            }
        }

        /// <summary>
        /// Same flow as ShowKomponenten with the hide flag set instead.
        /// </summary>
        public bool HideKomponenten
        {
            get { return _hideKomponenten; }
            set
            {
                _hideKomponenten = true;
                _configuredDescription = false;
                _showKomponenten = false;

                BusyIndicator.SetBusy();

                SaveOfferteEvent(null, EventArgs.Empty);

                if (_showAusmass)
                {
                    _showAusmass = false;
                    ReloadArtikelGrid();
                }
                else
                {
                    LoadConfiguredKomponenten();
                }

                OnPropertyChanged(() => ConfiguredDescription);
                OnPropertyChanged(() => ShowKomponenten);
                OnPropertyChanged(() => ShowAusmass);
                OnPropertyChanged(() => HideKomponenten);
            }
        }

        /// <summary>
        /// Ignores the value and forces Ausmass mode. Since _showAusmass is now true, every item
        /// gets KomonentenSicht false. ArtikelGrid must be assigned here, because Rebind is called
        /// on it.
        /// </summary>
        public bool ShowAusmass
        {
            get { return _showAusmass; }
            set
            {
                _showAusmass = true;
                _configuredDescription = false;
                _showKomponenten = false;
                _hideKomponenten = false;

                BusyIndicator.SetBusy();

                SaveOfferteEvent(null, EventArgs.Empty);

                foreach (var projartikel in _alleProjektArtikel)
                {
                    projartikel.KomonentenSicht = !_showAusmass;
                }

                OnPropertyChanged(() => ShowAusmass);
                OnPropertyChanged(() => ConfiguredDescription);
                OnPropertyChanged(() => ShowKomponenten);
                OnPropertyChanged(() => HideKomponenten);

                ArtikelGrid.Rebind();
            }
        }

        /// <summary>
        /// Fetched from TableTxt on every read; nothing is cached here.
        /// </summary>
        public List<BDEModel.txt> Einheiten
        {
            get
            {
                return Service.TableTxt.GetEinheiten();
            }
        }

        /// <summary>
        /// Merges the top-level sections of an offer into this project. Every section it creates
        /// gets the same NachtragOrder, one above the current highest; for example, a highest value
        /// of 3 stamps 4 on all of them.
        /// </summary>
        public void InsertIntoProjekt(int offerteStruktId, List<ProjektArtikelListItem> offerteList, int auftragStruktId)
        {
            var maxNachtragOrder = ProjektArtikel.Max(obj => obj.NachtragOrder) + 1;

            foreach (var offertArtikel in offerteList.Where(o => o.ItemType == Utilities.Constants.ProjektArtikelListItemType.Abschnitt))
            {
                // A section with the same ProjAbId is reused, so an existing section keeps its own
                // NachtragOrder and ProjstruktIdNachtrag.
                var projektArtikel = ProjektArtikel.Where(o => o.ItemType == offertArtikel.ItemType && o.ProjAbId == offertArtikel.ProjAbId).FirstOrDefault();

                if (projektArtikel == null)
                {
                    // A null ProjAbId or order is passed as 0; the new section is then tagged with
                    // the shared order and the order structure id.
                    projektArtikel = InsertProjektAbschnitt(offertArtikel.ProjAbId.GetValueOrDefault(),
                        offertArtikel.ProjartikelName, offertArtikel.ProjartikelOrder.GetValueOrDefault(), offertArtikel.ProjartikelPos, offertArtikel.Gewinnmarge);

                    projektArtikel.NachtragOrder = maxNachtragOrder;
                    projektArtikel.ProjstruktIdNachtrag = auftragStruktId;
                }
                // Called for reused and new sections alike, passing the target section, the order
                // stamp and the order structure id.
                InsertIntoProjektRek(offertArtikel, projektArtikel, maxNachtragOrder, auftragStruktId, null);
            }

            // Costs are recalculated once, starting from the first project item, before the grid
            // is rebound to show the inserted rows.
            UpdateGridListKosten(ProjektArtikel.FirstOrDefault());

            RebindGrid(ArtikelGrid);
        }

    }
}
