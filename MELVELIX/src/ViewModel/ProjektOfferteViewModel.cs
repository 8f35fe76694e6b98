/*
 * Builds and holds the flat row list that a Telerik grid shows for one offer of a project,
 * together with ribbon commands, print menu and currency settings. The constructor wires commands,
 * subscribes to the application-wide UpdateEvents and starts a two-minute timer that raises
 * SaveOfferteEvent. UpdateTab(proj_id, projstrukt_id) is the load path: it copies header data from
 * the panel-bar entry, reads the node's projartikel rows under a lock, and expands them into
 * _tempHelpList. It then splices in the rows of each referenced (Verweis) node and publishes
 * everything into ProjektArtikel. The item-level PropertyChanged handler and the _loading flag are
 * the state that ties the loaded rows back to this view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Services.Client;
using System.Linq;
using System.Windows;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using GalaSoft.MvvmLight.CommandWpf;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    public partial class ProjektOfferteViewModel : BaseViewModel
    {
        private int _projekt_id;
        private string _offerteName;
        /// <summary>
        /// Reset to 0 on every UpdateTab before new rows are created.
        /// </summary>
        private int _lastProjektArtikelId;
        /// <summary>
        /// Every projartikel row of the current node, including child rows whose projartikel_idto
        /// is set.
        /// </summary>
        private List<projartikel> _allProjArtikels;
        private bool _updateGridListKostenStarted;
        /// <summary>
        /// ArtikelPropertyChanged is subscribed on loaded items, so only the items held here are
        /// detached again on the next UpdateTab.
        /// </summary>
        private bool _hasChanges;
        private bool _offerteView;
        private bool _configuredDescription;
        private bool _showDescription;
        private bool _showKomponenten;
        private bool _isRibbonVisible;
        private bool _hideDescription;
        private bool _hideKomponenten;
        private bool _showAusmass;
        private bool _isReadOnly;
        private bool _isPrintable;
        private string _projektTypSys;
        private ProjektArtikelListItem _selectedArtikel;
        private Telerik.Windows.Documents.Proofing.DocumentSpellChecker _spellCheker;
        private bool _showArtikelNummer;
        private bool _regie;
        /// <summary>
        /// True from the start of UpdateTab until the node's own rows and the end placeholders are
        /// built.
        /// </summary>
        private bool _loading;
        private bool _offerte;
        private DateTime _projstruktChangedTime;
        private int? _projstruktIdfrom;
        private int _txt_teilprojstatus_id;
        private List<v_projektartikelUsed> _usedProjektartikel;
        private bool _relaodRegieArtikel;
        private bool _saveOnFile;
        private Dictionary<string, List<ProjektArtikelListItem>> _arbeitsarten;
        private string _projNr;
        private bool _euro;
        private int? _rechnungsadresseId;
        private object _rtfBusinessObject;
        private string _rtfEditText;

        #region Properties
        public ObservableCollectionExt<ProjektArtikelListItem> ProjektArtikel { get; set; }

        /// <summary>
        /// Static, so the value is shared by every instance of this view model.
        /// </summary>
        public static ExpandAll ExpandAllFunction { get; set; }
        public static CollapseAll CollapseAllFunction { get; set; }
        public RelayCommand ExpandTreeRibbonCommand { get; set; }

        public RelayCommand CollapseTreeRibbonCommand { get; set; }

        public RelayCommand CreateAusmassRibbonCommand { get; set; }
        public RelayCommand ShowArtikelWindowCommand { get; set; }

        /// <summary>
        /// Static like the expand and collapse delegates, so the last assignment applies to all
        /// instances.
        /// </summary>
        public static Telerik.Windows.Controls.RadGridView ArtikelGrid { get; set; }

        /// <summary>
        /// Items collected here get ArtikelPropertyChanged attached, and UpdateTab detaches it from
        /// them before clearing.
        /// </summary>
        private ObservableCollection<ProjektArtikelListItem> _alleProjektArtikel = new ObservableCollection<ProjektArtikelListItem>();

        public ObservableCollection<ContextMenuItem> PrintMenu { get; set; }
        /// <summary>
        /// Staging list that UpdateTab fills completely before adding it to ProjektArtikel in one
        /// AddRange call.
        /// </summary>
        private List<ProjektArtikelListItem> _tempHelpList = new List<ProjektArtikelListItem>();
        private readonly Dictionary<int, v_summeRegieArtikel> _regieArtikel = new Dictionary<int, v_summeRegieArtikel>();

        public bool ConsumeBemerkungChangeEvents { get; set; }

        /// <summary>
        /// Stays at its default, or at the previous node's value, when the loaded panel-bar entry
        /// has no currency id.
        /// </summary>
        private string _währung = "CHF";

        public bool RechnungadresseBemIsVisible { get; set; }
        public string RechnungsadresseBem { get; set; }


        #endregion

        /// <summary>
        /// The offer view starts visible with article numbers hidden and the configured description
        /// on, before any data is loaded.
        /// </summary>
        public ProjektOfferteViewModel()
        {
            ProjektArtikel = new ObservableCollectionExt<ProjektArtikelListItem>();
            PrintMenu = new ObservableCollection<ContextMenuItem>();

            ExpandTreeRibbonCommand =
                new RelayCommand(ExpandTreeRibbonExecute, CanExpandTreeRibbonCommand);
            CollapseTreeRibbonCommand = new RelayCommand(CollapseTreeRibbonExecute, CanCollapseTreeRibbonExecute);

            CreateAusmassRibbonCommand = new RelayCommand(CreateAusmassExecute, CanCreateAusmass);

            ShowArtikelWindowCommand = new RelayCommand(ShowArtikelWindowExecute);
            ShowOffertView = true;
            ShowArtikelNummer = false;
            ConfiguredDescription = true;

            // These subscriptions let changes made elsewhere (structure, project, hours, billing
            // address, address remarks) reach this view model.
            UpdateEvents.ChangeProjektStruktEvent += ChangeProjektStruk;
            UpdateEvents.ChangeProjekteEvent += ChangeProjekt;
            UpdateEvents.ChangeStdEvent += ChangeStdEvent;
            UpdateEvents.DeleteStdEvent += DeleteStdEvent;
            UpdateEvents.ChangeRechnungsadresseEvent += ChangeRechnungsadresse;
            UpdateEvents.ChangeAdrBemerkungEvent += ChangeAdrBemerkung;
            ViewModelSecName = "ProjektOfferteViewModel";
            LoadSecurity();

            //setup timer für save offerte
            System.Timers.Timer timer = new System.Timers.Timer
            {
                //Set the Interval to 2 minutes (120 seconds).
                Interval = 2 * 60 * 1000,
                Enabled = true
            };
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so SaveOfferteEvent does
            // not run on the UI thread.
            timer.Elapsed += SaveOfferteEvent;
        }



        /// <summary>
        /// Loads the offer of node projstrukt_id in project proj_id and rebuilds the grid rows,
        /// including the rows pulled in from nodes that Verweis rows point to.
        /// </summary>
        public void UpdateTab(int proj_id, int projstrukt_id)
        {
            if (_usedProjektartikel != null)
            {
                _usedProjektartikel.Clear();
                _usedProjektartikel = null;
            }

            var statusStr = "";

            // Header data comes from the cached panel-bar list. If no entry matches, the previous
            // name, type and currency fields stay unchanged and the status string is empty.
            var potm = TableProj.AllePanelbarProjekte
                .Where(o => o.projstrukt_id == projstrukt_id)
                .FirstOrDefault();

            if (potm != null)
            {
                _offerteName = potm.projstrukt_name;
                statusStr = potm.teilprojekt_status;
                _txt_teilprojstatus_id = potm.txt_teilprojstatus_id ?? 0;
                _projektTypSys = potm.teilprojekt_type;
                _regie = potm.proj_regie;
                _projstruktIdfrom = potm.projstrukt_idfrom;
                _projNr = potm.proj_nr;
                if (potm.txt_id_währung != null)
                {
                    _währung = TableTxt.GetTxt(potm.txt_id_währung).txt_name;
                    // The euro flag is true only when the currency id equals the one returned by
                    // TableTxt.GetWährungEuro.
                    _euro = potm.txt_id_währung == TableTxt.GetWährungEuro();
                }
            }

            _loading = true;
            _projekt_id = proj_id;
            // ProjstruktId is already switched to the new node before Save and ReloadTab run.
            ProjstruktId = projstrukt_id;
            var projstrukt = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == ProjstruktId).FirstOrDefault();
            // DateTime.MinValue stands in when the node is not found in the database.
            _projstruktChangedTime = projstrukt?.projstrukt_changedTime ?? DateTime.MinValue;

            ConsumeBemerkungChangeEvents = false;
            Save();
            ReloadTab(false);

            SetNewProjektStatus(statusStr);
            _relaodRegieArtikel = true;

            //proj artikel loading
            lock (TableLock.projartikel_lock)
            {
                // Read under the shared projartikel lock, then filtered in memory from this list.
                _allProjArtikels =
                    DBService.BDE.projartikel.Where(o => o.projstrukt_id == ProjstruktId).ToList();
            }

            // Only top-level rows (projartikel_idto null) in projartikel_order order.
            // LoadArtikelRecursiv descends from each of them.
            IOrderedEnumerable<projartikel> alleProjektArtikel = _allProjArtikels.Where(o => o.projstrukt_id == ProjstruktId && o.projartikel_idto == null).OrderBy(o => o.projartikel_order);
            // Detaching the handler stops the old rows from calling this view model after they are
            // cleared.
            foreach (ProjektArtikelListItem projekt_artikel in _alleProjektArtikel)
            {
                projekt_artikel.PropertyChanged -= ArtikelPropertyChanged;
            }
            _alleProjektArtikel.Clear();
            ProjektArtikel.Clear();
            _lastProjektArtikelId = 0;
            _tempHelpList.Clear();
            //Kein ProjArtikel vorhanden
            if (alleProjektArtikel.FirstOrDefault() == null)
            {
                //TotalOfferten Artikel
                ProjektArtikelListItem totalProjektArtikel = new ProjektArtikelListItem()
                {
                    ProjartikelId = getNewProjektArtikelId(),
                    ProjStruktId = ProjstruktId,
                    ProjartikelOrder = 0,
                    ItemType = Constants.ProjektArtikelListItemType.Total,
                    ProjartikelName = "Gesamtkosten " + _offerteName,
                    RowState = Constants.RowState.inserted,
                    Parent = null,
                    IsEnabled = !IsReadOnly,
                    OffertModel = this
                };
                totalProjektArtikel.PropertyChanged += ArtikelPropertyChanged;
                _tempHelpList.Add(totalProjektArtikel);
                _alleProjektArtikel.Add(totalProjektArtikel);
            }
            else //ProjArtikel vorhanden
            {
                // Es kommen nur Artikel um 1 Stufe drunter
                foreach (var allProjektArtikel in alleProjektArtikel)
                {
                    // Called with null list arguments, while the Verweis pass below passes
                    // artiList and the referenced node's rows.
                    LoadArtikelRecursiv(allProjektArtikel, null, null, "", null, null, null);
                }
            }
            //End Abschluss +++++++++++++++++++++++++++++++++++++
            for (int i = 0; i < 30; i++)
            {
                _tempHelpList.Add(new ProjektArtikelListItem()
                {
                    ItemType = Constants.ProjektArtikelListItemType.EndPlatzhalter,
                    ProjartikelName = " ",
                    OffertModel = this
                });
            }

            _loading = false;
            var artiList = new List<ProjektArtikelListItem>();
            // For each Verweis row, the referenced node (ProjstruktIdNachtrag) is loaded: its
            // top-level rows start the recursion, and its full row list is passed along as the
            // source for children.
            foreach (ProjektArtikelListItem verweis in _tempHelpList.Where(p =>
                p.ItemType == Constants.ProjektArtikelListItemType.Verweis).ToList())
            {
                var eav = DBService.BDE.projartikel
                    .Where(o => o.projstrukt_id == verweis.ProjstruktIdNachtrag && o.projartikel_idto == null)
                    .OrderBy(o => o.projartikel_order).ToList();
                var alleArtikelNachtrag = DBService.BDE.projartikel
                    .Where(o => o.projstrukt_id == verweis.ProjstruktIdNachtrag)
                    .OrderBy(o => o.projartikel_order).ToList();

                foreach (var p in eav)
                {
                    LoadArtikelRecursiv(p, null, null, "", null, artiList, alleArtikelNachtrag);
                }
            }

            // Referenced rows are retyped: Total and Abschnitt keep their type, Position becomes
            // VerweisPosition, and every other type becomes VerweisArtikel.
            foreach (ProjektArtikelListItem art in artiList)
            {
                if (art.ItemType == Constants.ProjektArtikelListItemType.Total ||
                    art.ItemType == Constants.ProjektArtikelListItemType.Abschnitt)
                    continue;
                if (art.ItemType == Constants.ProjektArtikelListItemType.Position)
                {
                    art.ItemType = Constants.ProjektArtikelListItemType.VerweisPosition;
                }
                else
                {
                    art.ItemType = Constants.ProjektArtikelListItemType.VerweisArtikel;
                }
            }

            ProjektArtikel.AddRange(_tempHelpList);
            // Taken after AddRange, so only rows already in ProjektArtikel are matched here.
            List<ProjektArtikelListItem> verweise = ProjektArtikel
                .Where(p => p.ItemType == Constants.ProjektArtikelListItemType.Verweis ||
                            p.ItemType == Constants.ProjektArtikelListItemType.VerweisPosition).ToList();
            foreach (ProjektArtikelListItem verweis in verweise)
            {
                int index = ProjektArtikel.IndexOf(verweis);
                bool hatArtikel = false;
                List<string> projektIds = new List<string>();
                // Only referenced rows that belong to this Verweis's target node are spliced in,
                // in the order they were loaded.
                foreach (ProjektArtikelListItem art in artiList.Where(v =>
                           (v.ItemType == Constants.ProjektArtikelListItemType.VerweisArtikel ||
                            v.ItemType == Constants.ProjektArtikelListItemType.VerweisPosition) &&
                           v.ProjStruktId == verweis.ProjstruktIdNachtrag).ToList())
                {
                    // Rows with no parent, or whose parent is not a VerweisPosition, are attached
                    // to the Verweis row's own parent. Rows under a VerweisPosition stay under it.
                    if (art.Parent == null || (art.Parent != null &&
                                               art.Parent.ItemType !=
                                               Constants.ProjektArtikelListItemType.VerweisPosition))
                    {
                        verweis.Parent.Childs.Add(art);
                    }

                    // Each row is inserted right after the previous one, so the block keeps its
                    // order directly below the Verweis row.
                    ProjektArtikel.Insert(index + 1, art);
                    // The position gets the Verweis position as prefix, e.g. Verweis "3.2" and row
                    // "1" gives "3.2.1". The sort order is copied from the Verweis row.
                    art.ProjartikelPos = verweis.ProjartikelPosGui + "." + art.ProjartikelPos;
                    art.ProjartikelOrder = verweis.ProjartikelOrder;
                    ++index;
                    hatArtikel = true;
                }
                if (!hatArtikel)
                    continue;

                // Next points to the first VerweisArtikel or VerweisPosition in the whole
                // artiList, not filtered by target node.
                verweis.Next = artiList.Where(v =>
                    v.ItemType == Constants.ProjektArtikelListItemType.VerweisArtikel ||
                    v.ItemType == Constants.ProjektArtikelListItemType.VerweisPosition).First();
                // After the loop, index is at the last inserted row, so the row that follows the
                // block gets that row as Prev.
                ProjektArtikel[(index + 1)].Prev = ProjektArtikel[index];
            }

            if (verweise.Any())
            {
                // Costs are recalculated from the first row only when reference rows exist.
                UpdateGridListKosten(ProjektArtikel.First());
            }

            // Runs after the rows are built, with the billing address that GetRechnungsAdresse
            // returns.
            ChangeRechnungsadresse(_projekt_id, GetRechnungsAdresse());
        }

        /// <summary>
        /// Reloads the current node using the project and node ids stored by the last
        /// UpdateTab(proj_id, projstrukt_id) call.
        /// </summary>
        public void UpdateTab()
        {
            UpdateTab(_projekt_id, ProjstruktId);
        }
    }
}
