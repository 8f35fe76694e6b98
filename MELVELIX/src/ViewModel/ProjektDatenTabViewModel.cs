/*
 * Backs the project data tab: it exposes the fields of one loaded proj record for binding, writes
 * each edited field straight back to the database through SaveProj, and raises UpdateEvents so
 * other views refresh. UpdateTab must run first, because it loads the project's addresses, offer
 * and order totals and the proj entity, and the Proj-backed getters dereference Proj. Project
 * addresses sit in ProjektAdressen as ProjAdrHolder wrappers. The grid commands RowValidating and
 * RowDeleting save or delete them, and the context menu is built by GetContextHeadMenuItems and
 * carried out by HeadMenuAction. SelectedKatId drives the KatIntern and AdressenAuswahl lists, and
 * InsertProjektAdresse stores a new address under both selected categories.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Telerik.Windows.Controls;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using System.Windows;
using System.Windows.Threading;
using System.Printing;

namespace MELVELIX.ViewModel
{
    public class ProjektDatenTabViewModel : BaseViewModel
    {
        /// <summary>
        /// Menu entries shared with the caller; UpdateProjekte renames the entry whose ProjId
        /// equals the loaded project.
        /// </summary>
        private readonly ObservableCollection<OutlookBarItem> _menuItems;
        private List<txt> _objektBezeichnungen;
        private List<mwsthead> _mehrwertsteuer;
        private List<txt> _objektArten;
        private List<txt> _projektStatus;
        private List<kat> _hauptKat;
        private ProjAdrHolder _selectedProjAdr;
        private proj _proj;
        /// <summary>
        /// Id of the project shown in the tab. It stays 0 until UpdateTab loads a different id, and
        /// it scopes new addresses, incoming events and exports.
        /// </summary>
        private int _projId;
        private bool _isRibbonVisible;
        private double _projektbetrag;
        private double _offertbetrag;
        private double _auftragsbetrag;
        private double? _kostenOhneStunden;
        private double? _produktiveStunden;
        private double? _stundensatz;
        private double? _zahlungsbetrag;
        private int? _selectedKatId;
        private int? _selectedKatInternId;

        #region PropertyChanged EventHandler
        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }
        public RelayCommand ExportProjektAdressenCommand { get; set; }
        #endregion

        /// <summary>
        /// Lookup lists are read once here and are not reloaded later. The txt lists are picked by
        /// txt_art and sorted by name, and VAT heads come straight from the data context.
        /// </summary>
        public ProjektDatenTabViewModel(ObservableCollection<OutlookBarItem> menuItems)
        {
            _menuItems = menuItems;

            ObjektBezeichnungen = TableTxt.Txt.Where(o => o.txt_art == "objbez")
                .OrderBy(o => o.txt_name).ToList();

            Mehrwertsteuer = DBService.BDE.mwsthead
                .OrderBy(o => o.mwsthead_name).ToList();

            ObjektArten = TableTxt.Txt.Where(o => o.txt_art == "objektart")
                .OrderBy(o => o.txt_name).ToList();

            ProjektStatus = TableTxt.Txt.Where(o => o.txt_art == "projstatus")
                .OrderBy(o => o.txt_name).ToList();

            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
            ExportProjektAdressenCommand = new RelayCommand(ExportProjektAdressen);

            // Top-level categories are those with no parent (kat_idto is null).
            HauptKat = TableKat.Kat.Where(o => o.kat_idto == null).ToList();

            ProjektAdressen = new ObservableCollection<ProjAdrHolder>();

            // Both handlers act only on the loaded project: one renames its menu entry, the other
            // copies a billing address's default payment term.
            UpdateEvents.ChangeProjekteEvent += UpdateProjekte;
            UpdateEvents.ChangeRechnungsadresseEvent += UpdateRechnungsadresse;

            IsProjektTabView = true;
            // The section name is the enum member's name, projektdatenTab, and it is set before
            // LoadSecurity runs.
            ViewModelSecName = ProjektTabs.projektdatenTab.ToString();
            LoadSecurity();
        }

        /// <summary>
        /// Loading the id already shown returns at once, so nothing is reloaded. Because _projId
        /// starts at 0, a first call with 0 also does nothing and Proj stays null.
        /// </summary>
        public void UpdateTab(int projekt_id)
        {
            if (projekt_id == _projId) return;

            Utils.ProjektdatenLoaded = true;
            _projId = projekt_id;
            // Cleared before refilling so that addresses of the previously shown project do not
            // remain in the grid.
            ProjektAdressen.Clear();

            // ToList runs the query once before the loop adds holders, each pointing back to this
            // view model through Parent.
            foreach (projadr projadr in DBService.BDE.projadr.Where(o => o.proj_id == _projId).ToList())
            {
                ProjektAdressen.Add(new ProjAdrHolder { ProjAdr = projadr, Parent = this });
            }

            // Reset first, so a project without a row in v_kostenAufuOff shows 0 instead of the
            // previous project's totals.
            Offertbetrag = 0;
            Auftragsbetrag = 0;

            v_kostenAufuOff kosten = DBService.BDE.v_kostenAufuOff.Where(o => o.proj_id == projekt_id)
                .FirstOrDefault();

            if (kosten != null)
            {
                // A null total in the view row becomes 0.
                Offertbetrag = kosten.offertkosten.GetValueOrDefault();
                Auftragsbetrag = kosten.auftragskosten.GetValueOrDefault();
            }

            // Set last, so the Proj setter's notifications refresh every bound field once the
            // totals and addresses are in place.
            Proj = TableProj.GetProjekt(_projId);
        }

        public proj Proj
        {
            get { return _proj; }
            set
            {
                // Reference comparison: if the same instance is assigned again, no notifications
                // are raised.
                if (_proj != value)
                {
                    _proj = value;

                    // Views bind to the wrapper properties rather than to Proj, so each wrapper is
                    // announced. This includes the field-backed values such as Zahlungsbetrag,
                    // which simply re-read their unchanged fields.
                    OnPropertyChanged(() => ProjNr);
                    OnPropertyChanged(() => ObjArtId);
                    OnPropertyChanged(() => Regie);
                    OnPropertyChanged(() => Erstelldatum);
                    OnPropertyChanged(() => StatusId);
                    OnPropertyChanged(() => MwstHeadId);
                    OnPropertyChanged(() => Rabatt);
                    OnPropertyChanged(() => FristRg);
                    OnPropertyChanged(() => ProjName);
                    OnPropertyChanged(() => BestellDatum);
                    OnPropertyChanged(() => UpdateDatum);
                    OnPropertyChanged(() => Skonto);
                    OnPropertyChanged(() => FristSkonto);
                    OnPropertyChanged(() => KurzBez);
                    OnPropertyChanged(() => OnlyPl);
                    OnPropertyChanged(() => Zahlungsbetrag);
                    OnPropertyChanged(() => KostenOhneStunden);
                    OnPropertyChanged(() => ProduktiveStunden);
                    OnPropertyChanged(() => Stundensatz);
                    OnPropertyChanged(() => StundensatzRegie);
                    OnPropertyChanged(() => MandantId);
                    OnPropertyChanged(() => WährungId);
                    OnPropertyChanged(() => Währung);
                    OnPropertyChanged(() => Bestellwahrscheinlichkeit);
                    OnPropertyChanged(() => Inbetriebnahme);
                }
            }
        }

        /// <summary>
        /// Read live from TableTxt on every access; no change notification is raised for it here.
        /// </summary>
        public bool IsPrirero
        {
            get { return TableTxt.Prirero; }
        }

        /// <summary>
        /// A new main category refreshes the dependent category and address lists. It also resets
        /// the inner category to the same id, which KatIntern always contains because it matches
        /// kat_id as well as kat_idto.
        /// </summary>
        public int? SelectedKatId
        {
            get { return _selectedKatId; }
            set
            {
                if (_selectedKatId != value)
                {
                    _selectedKatId = value;
                    OnPropertyChanged(() => KatIntern);
                    OnPropertyChanged(() => AdressenAuswahl);
                    SelectedKatInternId = value;
                }
            }
        }

        public int? SelectedKatInternId
        {
            get { return _selectedKatInternId; }
            set
            {
                if (_selectedKatInternId != value)
                {
                    _selectedKatInternId = value;
                    OnPropertyChanged(() => SelectedKatInternId);
                }
            }
        }

        /// <summary>
        /// Recomputed on every read with the same top-level filter as HauptKat, unlike HauptKat,
        /// which is cached.
        /// </summary>
        public List<kat> Kat
        {
            get
            {
                return TableKat.Kat.Where(o => o.kat_idto == null).ToList();
            }
        }

        /// <summary>
        /// Returns the selected main category itself together with its direct children, that is,
        /// entries whose kat_idto equals the selection.
        /// </summary>
        public List<kat> KatIntern
        {
            get
            {
                return TableKat.Kat.Where(o => o.kat_idto == SelectedKatId || o.kat_id == SelectedKatId)
                    .ToList();
            }
        }

        /// <summary>
        /// Builds the address choices for the selected category, asking for category 0 when none is
        /// selected. Inactive addresses are dropped. For the personnel category an address must
        /// also appear in AktivePersonalAdressen. Name nests firm, last name and first name through
        /// GetLabelTextWithSpace, and the result is ordered by each item's gui_name.
        /// </summary>
        public List<ComboBoxItem> AdressenAuswahl
        {
            get
            {
                List<ComboBoxItem> items = new List<ComboBoxItem>();
                foreach (adr adr in TableAdr.GetKatAdressen(SelectedKatId.GetValueOrDefault()))
                {
                    bool found = true;
                    if (SelectedKatId == TableKat.PersonalId)
                    {
                        found = TableAdr.AktivePersonalAdressen.Where(o => o.adr_id == adr.adr_id).FirstOrDefault() != null;
                    }
                    if (found && adr.adr_activ)
                    {
                        items.Add(new ComboBoxItem
                        {
                            Name = Utils.GetLabelTextWithSpace(adr.adr_firma, Utils.GetLabelTextWithSpace(adr.adr_nachname, adr.adr_vorname)),
                            Strasse = adr.adr_strasse,
                            PlzOrt = Utils.GetLabelTextWithSpace(adr.adr_plz, adr.adr_wohnort),
                            id = adr.adr_id
                        });
                    }
                }

                List<ComboBoxItem> resultItems = items.OrderBy(o => o.gui_name).ToList();
                return resultItems;
            }
        }

        /// <summary>
        /// With no category selected, kat_id is stored as 0, while kat_id_intern keeps the nullable
        /// inner selection.
        /// </summary>
        public void InsertProjektAdresse(ComboBoxItem item)
        {
            projadr padr = new projadr
            {
                proj_id = _projId,
                kat_id = SelectedKatId.GetValueOrDefault(),
                adr_id = item.id,
                kat_id_intern = SelectedKatInternId,
            };

            DBService.BDE.AddToprojadr(padr);
            try
            {
                // On failure the new entity is detached so it does not stay pending for the next
                // SaveChanges, and the exception is rethrown to the caller.
                DBService.BDE.SaveChanges();
            }
            catch
            {
                DBService.BDE.Detach(padr);
                throw;
            }

            // Added to the grid only after a successful save, so this path never shows an unsaved
            // row.
            ProjektAdressen.Add(new ProjAdrHolder { ProjAdr = padr, Parent = this });
        }

        public double? StundensatzRegie
        {
            get
            {
                return Proj.proj_stundensatzRegie;
            }
            set
            {
                // Each Proj-backed setter follows the same steps: write the entity, raise the
                // change, persist through SaveProj, then notify other views. This one notifies
                // through UpdateProjektView.
                if (Proj.proj_stundensatzRegie != value)
                {
                    Proj.proj_stundensatzRegie = value;
                    OnPropertyChanged(() => StundensatzRegie);
                    SaveProj(Proj);
                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        /// <summary>
        /// Unlike the Proj-backed properties, this value and the next three live in fields: they
        /// are never saved and are not reset when UpdateTab loads another project.
        /// </summary>
        public double? Zahlungsbetrag
        {
            get { return _zahlungsbetrag; }
            set
            {
                if (_zahlungsbetrag != value)
                {
                    _zahlungsbetrag = value;
                    OnPropertyChanged(() => Zahlungsbetrag);
                }
            }
        }

        public double? KostenOhneStunden
        {
            get { return _kostenOhneStunden; }
            set
            {
                if (_kostenOhneStunden != value)
                {
                    _kostenOhneStunden = value;
                    OnPropertyChanged(() => KostenOhneStunden);
                }
            }
        }

        public double? ProduktiveStunden
        {
            get { return _produktiveStunden; }
            set
            {
                if (_produktiveStunden != value)
                {
                    _produktiveStunden = value;
                    OnPropertyChanged(() => ProduktiveStunden);
                }
            }
        }

        public double? Stundensatz
        {
            get { return _stundensatz; }
            set
            {
                if (_stundensatz != value)
                {
                    _stundensatz = value;
                    OnPropertyChanged(() => Stundensatz);
                }
            }
        }

        /// <summary>
        /// Number fields use ChangeProjekte with insert set to true; UpdateProjekte, subscribed to
        /// that event, rebuilds the menu entry from proj_nr and proj_name.
        /// </summary>
        public string ProjNr
        {
            get { return Proj.proj_nr; }
            set
            {
                if (Proj.proj_nr != value)
                {
                    Proj.proj_nr = value;
                    // Longer input is cut to 15 characters: an 18-character entry keeps its first
                    // 15. The change notification that follows pushes the shortened text back to
                    // the control.
                    if (Proj.proj_nr != null && Proj.proj_nr.Length > 15) Proj.proj_nr = Proj.proj_nr.Substring(0, 15);
                    OnPropertyChanged(() => ProjNr);
                    SaveProj(Proj);

                    UpdateEvents.ChangeProjekte(item: Proj, insert: true);
                }
            }
        }

        public string ProjName
        {
            get { return Proj.proj_name; }
            set
            {
                if (Proj.proj_name != value)
                {
                    Proj.proj_name = value;
                    // Names are cut to 50 characters, in the same way as the project number.
                    if (Proj.proj_name != null && Proj.proj_name.Length > 50) Proj.proj_name = Proj.proj_name.Substring(0, 50);
                    OnPropertyChanged(() => ProjName);
                    SaveProj(Proj);

                    UpdateEvents.ChangeProjekte(item: Proj, insert: true);
                }
            }
        }

        /// <summary>
        /// Uses ChangeProjekte rather than UpdateProjektView, like number, name and short name.
        /// </summary>
        public bool Regie
        {
            get
            {
                return Proj.proj_regie;
            }
            set
            {
                if (Proj.proj_regie != value)
                {
                    Proj.proj_regie = value;
                    OnPropertyChanged(() => Regie);
                    SaveProj(Proj);
                    UpdateEvents.ChangeProjekte(item: Proj, insert: true);
                }
            }
        }

        public bool OnlyPl
        {
            get
            {
                return Proj.proj_onlyPl;
            }
            set
            {
                if (Proj.proj_onlyPl != value)
                {
                    Proj.proj_onlyPl = value;
                    OnPropertyChanged(() => OnlyPl);
                    SaveProj(Proj);
                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        public string KurzBez
        {
            get { return Proj.proj_kurzbez; }
            set
            {
                if (Proj.proj_kurzbez != value)
                {
                    Proj.proj_kurzbez = value;
                    OnPropertyChanged(() => KurzBez);
                    SaveProj(Proj);

                    UpdateEvents.ChangeProjekte(item: Proj, insert: true);
                }
            }
        }

        public int? ObjArtId
        {
            get { return Proj.txt_objart_id; }
            set
            {
                if (Proj.txt_objart_id != value)
                {
                    Proj.txt_objart_id = value;
                    OnPropertyChanged(() => ObjArtId);
                    SaveProj(Proj);
                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        /// <summary>
        /// Besides saving, the cached panel bar rows for this project get the new mandant_id, so
        /// lists built from them see it without a reload.
        /// </summary>
        public int? MandantId
        {
            get { return Proj.mandant_id; }
            set
            {
                if (Proj.mandant_id != value)
                {
                    Proj.mandant_id = value;
                    OnPropertyChanged(() => MandantId);
                    SaveProj(Proj);

                    foreach (v_projekteInPanelbar item in 
                        TableProj.AllePanelbarProjekte.Where(o => o.proj_id == Proj.proj_id))
                    {
                        item.mandant_id = Proj.mandant_id;
                    }

                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        /// <summary>
        /// Fetched from TableTxt on every read by the art "währung".
        /// </summary>
        public List<txt> Währungen
        {
            get
            {
                return TableTxt.GetArtAuswahl("währung");
            }
        }

        /// <summary>
        /// Looks up the currency text for WährungId, passing 0 when no currency is set. It is
        /// refreshed by the WährungId setter.
        /// </summary>
        public string Währung
        {
            get
            {
                return TableTxt.GetTxt(WährungId.GetValueOrDefault()).txt_name;
            }
        }

        public int? WährungId
        {
            get { return Proj.txt_id_währung; }
            set
            {
                if (Proj.txt_id_währung != value)
                {
                    Proj.txt_id_währung = value;
                    OnPropertyChanged(() => WährungId);
                    OnPropertyChanged(() => Währung);
                    SaveProj(Proj);

                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        public DateTime? Erstelldatum
        {
            get { return Proj.proj_erstelldatum; }
            set
            {
                if (Proj.proj_erstelldatum != value)
                {
                    Proj.proj_erstelldatum = value;
                    OnPropertyChanged(() => Erstelldatum);
                    SaveProj(Proj);

                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        /// <summary>
        /// Switching to the passive status is refused while any sub-project row of this project
        /// (projstrukt_id not 0) has a status other than order closed, offer declined or offer
        /// turned into order.
        /// </summary>
        public int? StatusId
        {
            get { return Proj.txt_projstatus_id; }
            set
            {
                if (Proj.txt_projstatus_id != value)
                {
                    if (value == TableTxt.GetProjektStatusPassivId())
                    {
                        v_projekteInPanelbar offeneTeilprojekt = TableProj.AllePanelbarProjekte
                            .Where(o => o.proj_id == Proj.proj_id && o.projstrukt_id != 0 && 
                                o.txt_teilprojstatus_id != TableTxt.GetAuftragStatusGeschlossenId() && 
                                o.txt_teilprojstatus_id != TableTxt.GetOfferteStatusAbsageId() &&
                                o.txt_teilprojstatus_id != TableTxt.GetOfferteStatusAuftragId()).FirstOrDefault();

                        if (offeneTeilprojekt != null)
                        {
                            // The message names the passive status by its text from TableTxt.
                            BDEMessage.ShowInfo(string.Format("Das Projekt kann nicht auf '{0}' gesetzt werden, da noch offene Teilprojekte existieren. Bitte schliessen Sie diese Teilprojekte und wiederholen Sie den Vorgang.",
                                TableTxt.GetTxt(TableTxt.GetProjektStatusPassivId()).txt_name));

                            // The change is raised through the dispatcher so it arrives after the
                            // binding has finished writing, letting the control read back the
                            // unchanged stored status.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => OnPropertyChanged(() => StatusId)));
                            return;
                        }
                    }

                    Proj.txt_projstatus_id = value;
                    OnPropertyChanged(() => StatusId);
                    SaveProj(Proj);
                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        public int? MwstHeadId
        {
            get { return Proj.mwsthead_id; }
            set
            {
                if (Proj.mwsthead_id != value)
                {
                    Proj.mwsthead_id = value;
                    OnPropertyChanged(() => MwstHeadId);
                    SaveProj(Proj);
                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        public double? Rabatt
        {
            get { return Proj.proj_rabatt; }
            set
            {
                if (Proj.proj_rabatt != value)
                {
                    Proj.proj_rabatt = value;
                    OnPropertyChanged(() => Rabatt);
                    SaveProj(Proj);
                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        /// <summary>
        /// Payment term in days for normal payment. It must differ from the discount term: with a
        /// discount term of 10, entering 10 shows an error and nothing is stored. Two nulls also
        /// count as equal, since null == null is true for int?.
        /// </summary>
        public int? FristRg
        {
            get { return Proj.proj_fristrg; }
            set
            {
                if (Proj.proj_fristrg != value)
                {
                    if (value == Proj.proj_fristskonto)
                    {
                        BDEMessage.ShowError("Die Zahlungsfristen für Skonto/normal dürfen nicht identisch sein!");
                        return;
                    }

                    Proj.proj_fristrg = value;
                    OnPropertyChanged(() => FristRg);
                    SaveProj(Proj);
                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        public DateTime? BestellDatum
        {
            get { return Proj.proj_bestelldatum; }
            set
            {
                if (Proj.proj_bestelldatum != value)
                {
                    Proj.proj_bestelldatum = value;
                    OnPropertyChanged(() => BestellDatum);
                    SaveProj(Proj);
                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        public string Inbetriebnahme
        {
            get { return Proj.proj_inbetriebnahme; }
            set
            {
                if (Proj.proj_inbetriebnahme != value)
                {
                    Proj.proj_inbetriebnahme = value;
                    OnPropertyChanged(() => Inbetriebnahme);
                    SaveProj(Proj);
                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        public double? Bestellwahrscheinlichkeit
        {
            get { return Proj.proj_bestellwahrscheinlichkeit; }
            set
            {
                if (Proj.proj_bestellwahrscheinlichkeit != value)
                {
                    Proj.proj_bestellwahrscheinlichkeit = value;
                    OnPropertyChanged(() => Bestellwahrscheinlichkeit);
                    SaveProj(Proj);
                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        /// <summary>
        /// SaveProj overwrites proj_updatedatum with the current time before saving, so a value set
        /// here is replaced at once by the save time.
        /// </summary>
        public DateTime? UpdateDatum
        {
            get { return Proj.proj_updatedatum; }
            set
            {
                if (Proj.proj_updatedatum != value)
                {
                    Proj.proj_updatedatum = value;
                    OnPropertyChanged(() => UpdateDatum);
                    SaveProj(Proj);
                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        public double? Skonto
        {
            get { return Proj.proj_skonto; }
            set
            {
                if (Proj.proj_skonto != value)
                {
                    Proj.proj_skonto = value;
                    OnPropertyChanged(() => Skonto);
                    SaveProj(Proj);
                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        /// <summary>
        /// Mirrors FristRg: a discount term equal to the normal term is refused with the same
        /// error, and nothing is saved.
        /// </summary>
        public int? FristSkonto
        {
            get { return Proj.proj_fristskonto; }
            set
            {
                if (Proj.proj_fristskonto != value)
                {
                    if (value == Proj.proj_fristrg)
                    {
                        BDEMessage.ShowError("Die Zahlungsfristen für Skonto/normal dürfen nicht identisch sein!");
                        return;
                    }

                    Proj.proj_fristskonto = value;
                    OnPropertyChanged(() => FristSkonto);
                    SaveProj(Proj);
                    UpdateEvents.UpdateProjektView(Proj);
                }
            }
        }

        public double Projektbetrag
        {
            get { return _projektbetrag; }
            set
            {
                if (_projektbetrag != value)
                {
                    _projektbetrag = value;
                    OnPropertyChanged(() => Projektbetrag);
                }
            }
        }

        /// <summary>
        /// Filled by UpdateTab from the offer costs in v_kostenAufuOff, or 0 when the project has
        /// no row there.
        /// </summary>
        public double Offertbetrag
        {
            get { return _offertbetrag; }
            set
            {
                if (_offertbetrag != value)
                {
                    _offertbetrag = value;
                    OnPropertyChanged(() => Offertbetrag);
                }
            }
        }

        public double Auftragsbetrag
        {
            get { return _auftragsbetrag; }
            set
            {
                if (_auftragsbetrag != value)
                {
                    _auftragsbetrag = value;
                    OnPropertyChanged(() => Auftragsbetrag);
                }
            }
        }

        /// <summary>
        /// Toggled by the ribbon overrides below, which the base class declares.
        /// </summary>
        public bool IsRibbonVisible
        {
            get
            {
                return _isRibbonVisible;
            }
            set
            {
                if (_isRibbonVisible != value)
                {
                    _isRibbonVisible = value;
                    OnPropertyChanged(() => IsRibbonVisible);
                }
            }
        }

        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }

        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }

        /// <summary>
        /// Each holder wraps one projadr entity and keeps this view model as Parent.
        /// </summary>
        public ObservableCollection<ProjAdrHolder> ProjektAdressen { get; set; }

        public List<kat> HauptKat
        {
            get { return _hauptKat; }
            set
            {
                if (_hauptKat != value)
                {
                    _hauptKat = value;
                    OnPropertyChanged(() => HauptKat);
                }
            } 
        }

        public ProjAdrHolder SelectedProjAdr
        {
            get { return _selectedProjAdr; }
            set
            {
                if (_selectedProjAdr != value)
                {
                    _selectedProjAdr = value;
                    OnPropertyChanged(() => SelectedProjAdr);
                }
            }
        }

        /// <summary>
        /// In read-only mode this returns null rather than an empty list. Otherwise "new address"
        /// is always offered, and the other entries appear only when a row is given.
        /// </summary>
        public IEnumerable GetContextHeadMenuItems(ProjAdrHolder padr)
        {
            ObservableCollection<ContextMenuItem> items = new ObservableCollection<ContextMenuItem>();

            if (Sec.IsModelReadOnly)
                return null;

            ContextMenuItem item = new ContextMenuItem { Text = "Neue Projektadresse",
                Action = ContextMenuActions.ProjAdr_NewProjektAdresse, IconPath = "/MELVELIX;component/images/add.ico" };
            items.Add(item);

            if (padr != null)
            {
                item = new ContextMenuItem { Text = "Adresse in der Adressverwaltung anzeigen",
                    Action = ContextMenuActions.ProjAdr_GoToAdress, IconPath = "/MELVELIX;component/images/redo.png" };
                items.Add(item);

                item = new ContextMenuItem { Text = "Projektadresse löschen",
                    Action = ContextMenuActions.ProjAdr_DeleteProjektAdresse, IconPath = "/MELVELIX;component/images/delete.ico" };
                items.Add(item);

                Dictionary<string, int> hash = new Dictionary<string, int>();

                if (!string.IsNullOrEmpty(padr.MailG))
                {
                    items.Add(new ContextMenuItem
                    {
                        Text = "Mail an '" + padr.MailG + "'",
                        Action = ContextMenuActions.ProjAdr_Mail,
                        IconPath = "../images/mail.png",
                        Data = padr.MailG
                    });
                    // The first field needs no duplicate check because the set is still empty
                    // here.
                    hash.Add(padr.MailG, 0);
                }
                if (!string.IsNullOrEmpty(padr.MailP) && !hash.ContainsKey(padr.MailP))
                {
                    items.Add(new ContextMenuItem
                    {
                        Text = "Mail an '" + padr.MailP + "'",
                        Action = ContextMenuActions.ProjAdr_Mail,
                        IconPath = "../images/mail.png",
                        Data = padr.MailP
                    });
                    hash.Add(padr.MailP, 0);
                }

                if (!string.IsNullOrEmpty(padr.AnsprechMailG) && !hash.ContainsKey(padr.AnsprechMailG))
                {
                    items.Add(new ContextMenuItem
                    {
                        Text = "Mail an '" + padr.AnsprechMailG + "'",
                        Action = ContextMenuActions.ProjAdr_Mail,
                        IconPath = "../images/mail.png",
                        Data = padr.AnsprechMailG
                    });
                    hash.Add(padr.AnsprechMailG, 0);
                }

                if (!string.IsNullOrEmpty(padr.AnsprechMailP) && !hash.ContainsKey(padr.AnsprechMailP))
                {
                    items.Add(new ContextMenuItem
                    {
                        Text = "Mail an '" + padr.AnsprechMailP + "'",
                        Action = ContextMenuActions.ProjAdr_Mail,
                        IconPath = "../images/mail.png",
                        Data = padr.AnsprechMailP
                    });
                    hash.Add(padr.AnsprechMailP, 0);
                }

                if (!string.IsNullOrEmpty(padr.Homepage))
                    items.Add(new ContextMenuItem
                    {
                        Text = string.Format("Homepage '{0}' öffnen", padr.Homepage),
                        Action = ContextMenuActions.ProjAdr_OpenHomepage,
                        IconPath = "../images/website.ico",
                        Data = padr.Homepage
                    });

                // The contact's homepage is listed only when it differs from the address's own
                // homepage.
                if (!string.IsNullOrEmpty(padr.AnsprechHomepage) && padr.AnsprechHomepage != padr.Homepage)
                {
                    items.Add(new ContextMenuItem
                    {
                        Text = string.Format("Homepage '{0}' öffnen", padr.AnsprechHomepage),
                        Action = ContextMenuActions.ProjAdr_OpenHomepage,
                        IconPath = "../images/website.ico",
                        Data = padr.AnsprechHomepage
                    });
                }
            }

            return items;
        }

        /// <summary>
        /// Carries out a menu choice from GetContextHeadMenuItems; padr may be null for the "new"
        /// entry.
        /// </summary>
        public void HeadMenuAction(MainWindowViewModel model, ContextMenuItem menu, ProjAdrHolder padr)
        {
            BusyIndicator.SetBusy();

            switch (menu.Action)
            {
                case ContextMenuActions.ProjAdr_NewProjektAdresse:
                    // The new address is added to the context but not saved, and it is shown at
                    // the top of the grid. Because proj_id is set, RowValidatingExecute later
                    // updates this tracked entity instead of adding it again.
                    projadr projAdr = new projadr
                    {
                        proj_id = _projId
                    };

                    DBService.BDE.AddToprojadr(projAdr);
                    ProjektAdressen.Insert(0, new ProjAdrHolder { ProjAdr = projAdr, Parent = this });
                    break;
                case ContextMenuActions.ProjAdr_DeleteProjektAdresse:
                    DeleteProjAdress(padr);
                    break;
                case ContextMenuActions.ProjAdr_GoToAdress:
                    // Navigation needs both the main window model and a selected row; otherwise
                    // the choice does nothing.
                    if (model != null && padr != null)
                        model.GoToAdress(padr.AdrId, padr.KatId, padr.KatIdIntern);
                    break;
                case ContextMenuActions.ProjAdr_Mail:
                    // A missing address becomes "", and "mailto:" is prefixed unless already
                    // present, so the shell opens the default mail handler with it.
                    string email = menu.Data as string ?? "";
                    if (!email.Contains("mailto:")) email = "mailto:" + email;
                    Process.Start(email);
                    break;
                case ContextMenuActions.ProjAdr_OpenHomepage:
                    // The homepage string goes to the shell as it is; "" is used when Data is not
                    // a string.
                    Process.Start(menu.Data as string ?? "");
                    break;
            }
        }

        /// <summary>
        /// Bound lookup lists filled once by the constructor; their setters notify without checking
        /// for equality.
        /// </summary>
        public List<txt> ObjektBezeichnungen
        {
            get { return _objektBezeichnungen; }
            set
            {
                _objektBezeichnungen = value;
                OnPropertyChanged(() => ObjektBezeichnungen);
            }
        }

        public List<mwsthead> Mehrwertsteuer
        {
            get { return _mehrwertsteuer; }
            set
            {
                _mehrwertsteuer = value;
                OnPropertyChanged(() => Mehrwertsteuer);
            }
        }

        public List<txt> ProjektStatus
        {
            get { return _projektStatus; }
            set
            {
                _projektStatus = value;
                OnPropertyChanged(() => ProjektStatus);
            }
        }

        public List<txt> ObjektArten
        {
            get { return _objektArten; }
            set
            {
                _objektArten = value;
                OnPropertyChanged(() => ObjektArten);
            }
        }

        #region TableProperties
        public List<mandant> Mandanten
        {
            get { return TableMandant.Mandanten; }
        }

        #endregion

        /// <summary>
        /// Takes the first address of the loaded project in category katId, taken from
        /// ProjektAdressen rather than from projId, and builds the customer name from its adr
        /// record. That name goes into every cached panel bar row of projId, and it is empty when
        /// no such address or adr exists.
        /// </summary>
        public void UpdateProjektnamen(int projId, int katId)
        {
            String name = "";
            ProjAdrHolder kunde = ProjektAdressen.Where(o => o.KatId == katId).FirstOrDefault();
            if (kunde != null) {
                adr adr = TableAdr.AlleAdressen.Where(o => o.adr_id == kunde.ProjAdr.adr_id).FirstOrDefault();
                if (adr != null) name = Utils.GetKundenName(adr.adr_firma, adr.adr_vorname, adr.adr_nachname, adr.adr_wohnort);
            }
            v_projekteInPanelbar v = null;
            foreach (v_projekteInPanelbar p in TableProj.AllePanelbarProjekte.Where(o => o.proj_id == projId))
            {
                p.kundenName = name;
                v = p;
            }
            // The change event is raised once, with the last matching row, and only when at least
            // one row was found.
            if (v != null) UpdateEvents.ChangeKundenName(v);

        }

        private void UpdateRechnungsadresse(int projId, adr a)
        {
            // Only for the loaded project and only when the address has a default term. It goes
            // through the FristRg setter, so the equality check with the discount term and the
            // save both apply.
            if (_projId == projId && a.adr_DefaultZahlungsfrist.HasValue) FristRg = a.adr_DefaultZahlungsfrist;
        }

        private void ExportProjektAdressen()
        {
            Office.ExportProjektAdressen(ProjName, _projId);
        }

        /// <summary>
        /// Runs when a grid row is committed; it saves the edited or new project address and
        /// reports errors back to the grid.
        /// </summary>
        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            ProjAdrHolder row = args.Row.Item as ProjAdrHolder;
            if (row == null) return;

            try
            {
                // A proj_id of 0, or an unsaved row the context no longer tracks, marks a row not
                // yet known to the context, so it is added; otherwise the existing row is updated.
                if (row.ProjAdr.proj_id == 0 ||
                    (row.ProjAdr.projadr_id == 0 && DBService.BDE.GetEntityDescriptor(row.ProjAdr) == null))
                    DBService.BDE.AddToprojadr(row.ProjAdr);
                else
                    DBService.BDE.UpdateObject(row.ProjAdr);

                DBService.BDE.SaveChanges();

                // Saving a customer row refreshes the customer name shown in project lists.
                if (TableKat.GetKat("Kunde").kat_id == row.ProjAdr.kat_id) UpdateProjektnamen(row.ProjAdr.proj_id, row.ProjAdr.kat_id);

                // A personnel row with no address, or with the address equal to Utils.AdrId,
                // raises ChangeProjektAdressen for its project.
                if (row.ProjAdr.kat_id == TableKat.PersonalId && (!row.ProjAdr.adr_id.HasValue || row.ProjAdr.adr_id == Utils.AdrId))
                {
                    UpdateEvents.ChangeProjektAdressen(row.ProjAdr.proj_id);
                }
            }
            catch (Exception ex)
            {
                // Once detached, a retried new row (projadr_id 0) has no entity descriptor and
                // takes the add path again.
                DBService.BDE.Detach(row.ProjAdr);

                args.IsValid = false;
                // The exception text is shown against the AdrId column and the row is marked
                // invalid, so the grid keeps it in edit mode.
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = ex.Message,
                    PropertyName = "AdrId"
                });
            }
        }

        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            // Cancelled first, so the grid removes nothing unless a single-row delete below
            // succeeds. Read-only mode and multi-row selections therefore leave every row in
            // place.
            args.Cancel = true;

            if (Sec.IsModelReadOnly)
                return;

            if (args.Items.Count() == 1)
            {
                ProjAdrHolder padr = args.Items.FirstOrDefault() as ProjAdrHolder;
                // DeleteProjAdress already removes the holder from ProjektAdressen; Cancel becomes
                // false only when it reports success.
                args.Cancel = !DeleteProjAdress(padr);
            }
        }

        /// <summary>
        /// Both arguments are ignored: the entry for the loaded project is renamed from the current
        /// Proj, for example proj_nr "1234" and name "Halle" give "1234, Halle".
        /// </summary>
        private void UpdateProjekte(proj item, bool insert)
        {
            OutlookBarItem menuItem = _menuItems.Where(o => o.ProjId == _projId).FirstOrDefault();
            if (menuItem != null) menuItem.Name = Proj.proj_nr + ", " + Proj.proj_name;
        }

        /// <summary>
        /// Stamps the update time, marks the entity modified and saves. On failure the entity is
        /// detached and an error is shown without rethrowing, so the calling setter still raises
        /// its update events.
        /// </summary>
        private void SaveProj(proj p)
        {
            try
            {
                p.proj_updatedatum = DateTime.Now;
                DBService.BDE.UpdateObject(p);
                DBService.BDE.SaveChanges();
            }
            catch (Exception ex)
            {
                DBService.BDE.Detach(p);
                BDEMessage.ShowError("Die Projektdaten konnten nicht gespeichert werden: Save()", ex);
            }
        }

        /// <summary>
        /// Asks for confirmation and returns false if it is declined. A row whose inner category is
        /// the project leader gets a warning about permissions instead of the plain question.
        /// </summary>
        private bool DeleteProjAdress(ProjAdrHolder padr)
        {
            if (TableKat.GetKat("projleiter").kat_id == padr.ProjAdr.kat_id_intern)
            {
                if (!BDEMessage.ShowQuestion("Achtung diese Änderung wirkt sich auf die Berechtigungen aus. Wollen Sie trotzdem den Projektleiter löschen?"))
                {
                    return false;
                }
            }
            else
            {
                if (!BDEMessage.ShowQuestion("Wollen Sie die Projektadresse '" + padr.GuiAddress + "' wirklich löschen?"))
                {
                    return false;
                }
            }

            // Rows with projadr_id 0 were never saved, so they are only removed from the list and
            // nothing is sent to the database.
            if (padr.ProjAdr.projadr_id != 0)
            {
                try
                {
                    DBService.BDE.DeleteObject(padr.ProjAdr);
                    DBService.BDE.SaveChanges();
                }
                catch (Exception ex)
                {
                    // On failure the row stays in the grid and the entity is detached, so the
                    // pending delete is not retried by a later SaveChanges.
                    BDEMessage.ShowError("Die Projektadresse konnte nicht gelöscht werden!", ex);
                    DBService.BDE.Detach(padr.ProjAdr);
                    return false;
                }
            }

            ProjektAdressen.Remove(padr);
            // Other views are told the project's addresses changed, and removing a customer row
            // recomputes the customer name, which becomes empty if no other customer address
            // remains.
            UpdateEvents.ChangeProjektAdressen(padr.ProjAdr.proj_id);
            if (TableKat.GetKat("Kunde").kat_id == padr.ProjAdr.kat_id) UpdateProjektnamen(padr.ProjAdr.proj_id, padr.ProjAdr.kat_id);

            return true;
        }
    }
}
