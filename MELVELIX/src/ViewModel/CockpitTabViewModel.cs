/*
 * Builds the cockpit tree of costs, income and profit for one project, with one tree per
 * sub-project (projstrukt) and a grand total row at the top. UpdateTab reads every related row for
 * the project into the private lists once. It then calls CreateCockbitItems for each sub-project.
 * That method derives target figures from the article tree through InitSollKosten and
 * FindSollKostenRek, adds section rows (separate or merged, depending on _summe), appendix rows,
 * invoice rows and the income target. Rows whose open hours or open material can be edited get
 * ChangeOffen attached, which recomputes the figures, pushes the sums up through UpdateVIstRek and
 * saves to the database. _updating mutes that handler while a tree is being built, and the context
 * menu flips _alleTeilprojekte or _summe and rebuilds everything.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using MELVELIX.View;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// View model behind the cockpit tab. It owns CockpitList and the caches that UpdateTab fills;
    /// every other method reads those caches, so UpdateTab must run before any menu action or edit.
    /// </summary>
    public class CockpitTabViewModel : BaseViewModel
    {
        /// <summary>
        /// Project loaded by the last UpdateTab; the menu actions rebuild the tab with this id.
        /// </summary>
        private int _projektId;
        /// <summary>
        /// Every article of the project except item type 9, ordered by sub-project.
        /// FindSollKostenRek walks this list as a tree through projartikel_idto, and InitGkz and
        /// InitSollKosten take their root article (projartikel_idto == null) from it.
        /// </summary>
        private List<v_projartikel> _allArtikel;
        /// <summary>
        /// True while UpdateTab builds the tree. ChangeOffen ignores all events while it is set, so
        /// assigning totals to freshly wired rows does not write to the database.
        /// </summary>
        private bool _updating;
        /// <summary>
        /// Sub-projects in the fixed status order built in UpdateTab. Appendices are found here
        /// through projstrukt_idfrom, so a sub-project whose status is not loaded also never
        /// appears as an appendix.
        /// </summary>
        private List<projstrukt> _allProjStrukt;
        /// <summary>
        /// Section articles only: txt_sys "abschnitt" with projartikel_idto == 1.
        /// </summary>
        private List<v_projartikel> _allAbschnitte;
        /// <summary>
        /// Deductions ordered by abzug_pos, because CreateCockbitItems applies them one after
        /// another to a running total.
        /// </summary>
        private List<v_abzug> _allAbzuege;
        /// <summary>
        /// Released hour bookings only (std_freigabe), ordered by work type; the section builders
        /// filter them per sub-project, section and work type.
        /// </summary>
        private List<v_std> _allBuchung;
        private List<v_kreditor> _allKreditoren;
        private List<v_stuecklisteEinteilung> _allLager;
        private List<v_mobilie> _allMobilien;
        /// <summary>
        /// Invoice and down-payment documents; the invoice rows under Einnahmen come from these.
        /// </summary>
        private List<dok> _allRechnungen;
        /// <summary>
        /// Item-type-0 articles; their projartikel_total values add up to the income target of each
        /// sub-project.
        /// </summary>
        private List<v_projartikel> _allTotal;
        /// <summary>
        /// Project discount used as a fraction: the income target is multiplied by (1 - _rabatt),
        /// so 0.05 removes 5 percent. It is 0 when the project is not found.
        /// </summary>
        private double _rabatt;
        /// <summary>
        /// False shows every section as its own row (CreateAbschnitte). True merges all sections
        /// into one row (CreateAbschnitteSumme).
        /// </summary>
        private bool _summe;
        private readonly Brush _disableBrush = BrushesExt.ReadOnlyBrush;
        /// <summary>
        /// True shows every loaded sub-project. False hides closed, cancelled and converted offers.
        /// The config text "AktiveTeilprojekte" can switch it off at start, and the context menu
        /// toggles it later.
        /// </summary>
        private bool _alleTeilprojekte = true;

        /// <summary>
        /// Sets the tab flag and security section name before LoadSecurity, so security is loaded
        /// for the cockpit tab. It then reads the start mode from the config text.
        /// </summary>
        public CockpitTabViewModel()
        {
            CockpitList = new ObservableCollectionExt<CockbitItem>();
            IsProjektTabView = true;
            ViewModelSecName = ProjektTabs.cockpitTab.ToString();
            LoadSecurity();
            // Compared in lower case, so "Ja" or "JA" also starts the tab in active-only mode.
            if (TableTxt.GetTxt("config", "AktiveTeilprojekte").txt_name.ToLower() == "ja")
                _alleTeilprojekte = false;
        }

        /// <summary>
        /// Rebuilds the whole cockpit for a project from the database. Load every related table
        /// into the caches, order the sub-projects, build one tree per visible sub-project, replace
        /// CockpitList and put a grand total row first. Any edit state in the old rows is dropped.
        /// </summary>
        public void UpdateTab(int projektId)
        {
            BusyIndicator.SetBusy();
            _projektId = projektId;
            // Set before any row is built; from here until it is cleared, ChangeOffen returns at
            // once for every row.
            _updating = true;
            // projartikel_idto == 1 limits this to the section articles directly under the article
            // tree, not nested ones.
            _allAbschnitte = DBService.BDE.v_projartikel.Where(o => o.proj_id == _projektId && o.txt_sys == "abschnitt" && o.projartikel_idto == 1).ToList();
            _allBuchung = DBService.BDE.v_std.Where(o => o.proj_id == _projektId && o.std_freigabe).OrderBy(o => o.art_id_arbeitsart).ToList();
            _allLager = DBService.BDE.v_stuecklisteEinteilung.Where(o => o.proj_id == _projektId).ToList();
            _allMobilien = DBService.BDE.v_mobilie.Where(o => o.proj_id == _projektId).ToList();
            _allKreditoren = DBService.BDE.v_kreditor.Where(o => o.proj_id == _projektId).ToList();
            // The ordering groups articles of one sub-project together, but FindSollKostenRek
            // filters by id anyway, so the result does not depend on this order.
            _allArtikel = DBService.BDE.v_projartikel.Where(o => o.proj_id == _projektId).Where(o => o.projartikel_itemtype != 9).OrderBy(o => o.projstrukt_id).ToList();
            // Two document types are collected: invoices and down-payment invoices. Both feed the
            // invoice and payment sums of the Einnahmen row.
            _allRechnungen = DBService.BDE.dok.Where(o => o.proj_id == _projektId && (o.txt_doktype_id == TableTxt.GetRechnungDokId() || o.txt_doktype_id == TableTxt.GetAkontoDokId())).OrderBy(o => o.dok_id).ToList();
            // Filtered from the already loaded articles, so item type 9 is excluded here too.
            _allTotal = _allArtikel.Where(o => o.projartikel_itemtype == 0).ToList();
            _allAbzuege = DBService.BDE.v_abzug.Where(o => o.proj_id == _projektId).OrderBy(o => o.abzug_pos).ToList();

            var proj = TableProj.GetProjekt(_projektId);
            // A missing project gives a discount of 0, so the income target is left unchanged.
            _rabatt = proj?.proj_rabatt ?? 0;
            // Sub-projects are gathered in a fixed status order: active orders, active offers,
            // calculation, billing, payment received, closed, cancelled offers. Within each group
            // they are sorted by name. Sub-projects with any other status are not loaded at all.
            _allProjStrukt = new List<projstrukt>();
            foreach (projstrukt x in DBService.BDE.projstrukt.Where(p => p.proj_id == _projektId && p.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId()).OrderBy(p => p.projstrukt_name))
                _allProjStrukt.Add(x);
            foreach (projstrukt x in DBService.BDE.projstrukt.Where(p => p.proj_id == _projektId && p.txt_projstatus_id == TableTxt.GetOfferteStatusAktivId()).OrderBy(p => p.projstrukt_name))
                _allProjStrukt.Add(x);
            foreach (projstrukt x in DBService.BDE.projstrukt.Where(p => p.proj_id == _projektId && p.txt_projstatus_id == TableTxt.GetAuftragStatusKalkulationId()).OrderBy(p => p.projstrukt_name))
                _allProjStrukt.Add(x);
            foreach (projstrukt x in DBService.BDE.projstrukt.Where(p => p.proj_id == _projektId && p.txt_projstatus_id == TableTxt.GetAuftragStatusAbrechnungId()).OrderBy(p => p.projstrukt_name))
                _allProjStrukt.Add(x);
            foreach (projstrukt x in DBService.BDE.projstrukt.Where(p => p.proj_id == _projektId && p.txt_projstatus_id == TableTxt.GetAuftragStatusZahlungseingangId()).OrderBy(p => p.projstrukt_name))
                _allProjStrukt.Add(x);
            foreach (projstrukt x in DBService.BDE.projstrukt.Where(p => p.proj_id == _projektId && p.txt_projstatus_id == TableTxt.GetAuftragStatusGeschlossenId()).OrderBy(p => p.projstrukt_name))
                _allProjStrukt.Add(x);
            foreach (projstrukt x in DBService.BDE.projstrukt.Where(p => p.proj_id == _projektId && p.txt_projstatus_id == TableTxt.GetOfferteStatusAbsageId()).OrderBy(p => p.projstrukt_name))
                _allProjStrukt.Add(x);

            // One tree per sub-project, in the order of _allProjStrukt. The grand total is
            // inserted at index 0 later.
            var list = new List<CockbitItem>();
            foreach (var item in _allProjStrukt)
            {
                // In active-only mode, closed sub-projects, converted offers and cancelled offers
                // are skipped. An active offer always passes, whatever the mode.
                if (!_alleTeilprojekte && item.txt_projstatus_id != TableTxt.GetOfferteStatusAktivId() &&
                    (item.txt_projstatus_id == TableTxt.GetAuftragStatusGeschlossenId() ||
                    item.txt_projstatus_id == TableTxt.GetOfferteStatusAuftragId() ||
                    item.txt_projstatus_id == TableTxt.GetOfferteStatusAbsageId()))
                    continue;

                // Offer sub-projects get their overhead surcharges recomputed from the article
                // tree before their rows are built. CreateCockbitItems then reads the new
                // projstrukt_stdGKZ and projstrukt_matGKZ values.
                if (item.txt_projstatus_id == TableTxt.GetOfferteStatusAktivId() ||
                    item.txt_projstatus_id == TableTxt.GetOfferteStatusAuftragId() ||
                    item.txt_projstatus_id == TableTxt.GetOfferteStatusAbsageId())
                    InitGkz(item);

                // withEvent true attaches ChangeOffen to the editable rows of this tree. Trees
                // built elsewhere without the flag stay passive.
                list.Add(CreateCockbitItems(item, true));
            }

            // Building is done, so edits may save again. The old rows are then unwired through
            // RemoveChangeEvent before the list is cleared, so discarded rows can no longer reach
            // ChangeOffen.
            _updating = false;

            //Change Events entfernen
            foreach (var x in CockpitList.Select(o => o))
                RemoveChangeEvent(x);

            //Liste leeren
            CockpitList.Clear();

            // Grand total row. It is built without handlers, so edits to it are never saved.
            CockbitItem summe = new CockbitItem();
            summe.Icon = "/MELVELIX;component/images/summe.ico";
            summe.Name = "Total über alle Teilprojekte";
            summe.IsExpanded = true;

            // Cost sums over all counted sub-projects, one per column of the Kosten row.
            double allIstH = 0;
            double allIstF = 0;
            double allVIstH = 0;
            double allVIstF = 0;
            double allVIstMat = 0;
            double allVIst = 0;
            double allSollH = 0;
            double allSollF = 0;
            double allGewinn = 0;

            // Income sums over the same sub-projects, for the Einnahmen row.
            double allKIstF = 0;
            double allKVIstF = 0;
            double allKSollF = 0;
            double allKGewinn = 0;

            // Only rows with IsInCalc count: non-offer sub-projects without a parent. Appendices
            // are already added into their parent's cost rows by InsertAnhang, and offers are not
            // actual business.
            foreach (var item in list.Where(z => z.IsInCalc))
            {
                // The direct children of a sub-project row are its Kosten and Einnahme rows; any
                // other item type is ignored by the switch.
                foreach (var k in item.Childs)
                {
                    switch (k.ItemType)
                    {
                        case CockbitItemType.Kosten:
                            allIstH += k.IstH ?? 0;
                            allIstF += k.IstF;
                            allVIstH += k.OffenStdH ?? 0;
                            allVIstF += k.OffenStdF ?? 0;
                            allVIstMat += k.OffenMat ?? 0;
                            allVIst += k.VIst ?? 0;
                            allSollH += k.SollH ?? 0;
                            allSollF += k.SollF;
                            allGewinn += k.Gewinn ?? 0;
                            break;
                        case CockbitItemType.Einnahme:
                            allKIstF += k.IstF;
                            allKVIstF += k.VIst ?? 0;
                            allKSollF += k.SollF;
                            allKGewinn += k.Gewinn ?? 0;
                            break;
                    }
                }
            }

            // The total Kosten and Einnahmen rows are level 1 children of the total row, mirroring
            // the shape of a sub-project tree.
            CockbitItem kosten = new CockbitItem { Level = 1, ItemType = CockbitItemType.Kosten, Name = "Kosten", IstH = allIstH, IstF = allIstF, OffenStdH = allVIstH, OffenStdF = allVIstF, OffenMat = allVIstMat, VIst = allVIst, SollH = allSollH, SollF = allSollF, Gewinn = allGewinn };
            summe.Childs.Add(kosten);
            kosten.Parent = summe;
            CockbitItem einnahmen = new CockbitItem { Level = 1, ItemType = CockbitItemType.Einnahme, Name = "Einnahmen", IstF = allKIstF, VIst = allKVIstF, SollF = allKSollF, Gewinn = allKGewinn };
            summe.Childs.Add(einnahmen);
            einnahmen.Parent = summe;
            // Actual result = income minus cost. The percentage is relative to cost: income 120000
            // and cost 100000 give 20000 and "20%". It stays empty when cost is 0, so there is no
            // division by zero.
            summe.IstF = einnahmen.IstF - kosten.IstF;
            if (kosten.IstF != 0) summe.IstProzent = $"{summe.IstF / kosten.IstF * 100:N0}%";
            summe.VIst = einnahmen.VIst - kosten.VIst;
            // The forecast percentage is only shown when both the forecast result and the cost
            // forecast are non-zero.
            if (summe.VIst != 0 && kosten.VIst != 0) summe.VIstProzent = $"{summe.VIst / kosten.VIst * 100:N0}%";
            summe.SollF = einnahmen.SollF - kosten.SollF;
            // Target result and percentage follow the same rule: target income minus target cost,
            // relative to target cost.
            if (kosten.SollF != 0) summe.SollProzent = $"{summe.SollF / kosten.SollF * 100:N0}%";
            // The total row goes first, then the sub-project trees in status order.
            list.Insert(0, summe);
            CockpitList.AddRange(list);
        }

        /// <summary>
        /// Top-level rows bound to the cockpit tree. Replaced as a whole by each UpdateTab.
        /// </summary>
        public ObservableCollectionExt<CockbitItem> CockpitList { get; set; }

        private bool _isRibbonVisible;

        /// <summary>
        /// Raises the change notification only when the value really changes.
        /// </summary>
        public bool IsRibbonVisible
        {
            get { return _isRibbonVisible; }
            set { if (_isRibbonVisible != value) { _isRibbonVisible = value; OnPropertyChanged(() => IsRibbonVisible); } }
        }

        /// <summary>
        /// Hides the ribbon; the base class calls this override.
        /// </summary>
        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }

        /// <summary>
        /// Shows the ribbon again; the counterpart of DisableRibbonCommands.
        /// </summary>
        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }

        /// <summary>
        /// Column tooltips. Each getter looks up its text in the config table by key whenever the
        /// binding reads it.
        /// </summary>
        public string TooltipIstH
        {
            get { return TableTxt.GetTxt("config", "TooltipIstH").txt_name; }
        }

        public string TooltipIstFr
        {
            get { return TableTxt.GetTxt("config", "TooltipIstFr").txt_name; }
        }

        public string TooltipOffenStdH
        {
            get { return TableTxt.GetTxt("config", "TooltipOffenStdH").txt_name; }
        }

        public string TooltipOffenStdFr
        {
            get { return TableTxt.GetTxt("config", "TooltipOffenStdFr").txt_name; }
        }

        public string TooltipOffenMatFr
        {
            get { return TableTxt.GetTxt("config", "TooltipOffenMatFr").txt_name; }
        }

        public string TooltipVIstFr
        {
            get { return TableTxt.GetTxt("config", "TooltipVIstFr").txt_name; }
        }

        public string TooltipSollH
        {
            get { return TableTxt.GetTxt("config", "TooltipSollH").txt_name; }
        }

        public string TooltipSollFr
        {
            get { return TableTxt.GetTxt("config", "TooltipSollFr").txt_name; }
        }

        /// <summary>
        /// The calculation column has no header tooltip here; the rows carry their own
        /// TooltipCalcFr, which UpdateCalc refreshes.
        /// </summary>
        public string TooltipCalcFr
        {
            get { return ""; }
        }

        public string TooltipGewinnFr
        {
            get { return TableTxt.GetTxt("config", "TooltipGewinnFr").txt_name; }
        }

        /// <summary>
        /// Builds the context menu for a row. The two view toggles are always present, even for a
        /// null row or read-only access. The surcharge entry is added only for offer sub-project
        /// rows when editing is allowed.
        /// </summary>
        public IEnumerable GetCockbitMenu(CockbitItem ci)
        {
            ObservableCollection<ContextMenuItem> list = new ObservableCollection<ContextMenuItem>();
            // The entry offers the opposite of the current mode, so choosing it flips
            // _alleTeilprojekte.
            if (_alleTeilprojekte)
            {
                list.Add(new ContextMenuItem()
                {
                    Text = "Aktive Teilprojekte anzeigen",
                    Action = ContextMenuActions.Cockbit_ShowActive,
                    IconPath = "../images/worker.ico"
                });
            }
            else
            {
                list.Add(new ContextMenuItem()
                {
                    Text = "Alle Teilprojekte anzeigen",
                    Action = ContextMenuActions.Cockbit_ShowAll,
                    IconPath = "../images/worker.ico"
                });
            }
            // The same pattern for sections: with merged sections the menu offers the separate
            // view, otherwise it offers merging.
            if (_summe)
            {
                list.Add(new ContextMenuItem()
                {
                    Text = "Alle Abschnitte anzeigen",
                    Action = ContextMenuActions.Cockbit_AlleAbschnitte,
                    IconPath = "../images/documen.ico"
                });
            }
            else
            {
                list.Add(new ContextMenuItem()
                {
                    Text = "Abschnitte zusammenfassen",
                    Action = ContextMenuActions.Cockbit_SummeAbschnitte,
                    IconPath = "../images/document.ico"
                });
            }
            // Read-only access, or a click outside any row, ends the menu after the view toggles.
            if (Sec.IsModelReadOnly || ci == null) return list;

            // Surcharges can only be changed on the level 0 row of an offer.
            if (ci.ItemType == CockbitItemType.Teilprojekt && ci.IsOfferte)
            {
                ContextMenuItem item = new ContextMenuItem { Text = "Gemeinkostenzuschläge ändern", Action = ContextMenuActions.Cockbit_GKZ, IconPath = "/MELVELIX;component/images/refresh.png" };
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Runs a menu choice. The view toggles set their flag and rebuild from the database
        /// through UpdateTab. The surcharge choice updates the calculated column in place without a
        /// rebuild.
        /// </summary>
        public void CockbitMenuAction(ContextMenuItem menuItem, CockbitItem ci)
        {
            BusyIndicator.SetBusy();
            switch (menuItem.Action)
            {
                case ContextMenuActions.Cockbit_ShowAll:
                    _alleTeilprojekte = true;
                    UpdateTab(_projektId);
                    break;
                case ContextMenuActions.Cockbit_ShowActive:
                    _alleTeilprojekte = false;
                    UpdateTab(_projektId);
                    break;
                case ContextMenuActions.Cockbit_SummeAbschnitte:
                    _summe = true;
                    UpdateTab(_projektId);
                    break;
                case ContextMenuActions.Cockbit_AlleAbschnitte:
                    _summe = false;
                    UpdateTab(_projektId);
                    break;
                case ContextMenuActions.Cockbit_GKZ:
                    // The dialog opens with the row's current hour and material surcharges.
                    InputWindow win = new InputWindow(ci.StdGKZ, ci.MatGKZ);
                    win.ShowDialog();
                    // When the dialog reports values, the new surcharges are pushed to the row and
                    // all its descendants. A temporary tree for the same sub-project is then
                    // built, and its CalcF values are copied into the visible rows.
                    if (win.GetValues(out double stdGkz, out double matGkz))
                    {
                        UpdateCalc(ci, stdGkz, matGkz);
                        // Built without withEvent, so none of the temporary rows is wired to
                        // ChangeOffen. The temporary tree is dropped after the copy.
                        CockbitItem tmp = CreateCockbitItems(ci.TeilProjekt);
                        // The copy pairs rows by child position. This relies on the temporary tree
                        // having the same shape, which holds while the data and _summe are
                        // unchanged.
                        UpdateCockpitItems(ci, tmp);
                    }
                    win.Close();
                    break;
            }
        }

        /// <summary>
        /// Public entry that builds one sub-project tree without change handlers.
        /// </summary>
        public CockbitItem CreateCockpitItems(projstrukt item)
        {
            return CreateCockbitItems(item);
        }

        /// <summary>
        /// Derives an offer's overhead surcharges in percent as (cost price / purchase price - 1) ×
        /// 100, separately for material and hours. Purchase 1000 and cost price 1250 give 25. The
        /// results are written onto the projstrukt entity.
        /// </summary>
        private void InitGkz(projstrukt p)
        {
            // The root article of the sub-project. If there is none, FindSollKostenRek returns at
            // once, the sums stay 0 and both surcharges become 0.
            v_projartikel abschnitt = _allArtikel.Where(o => o.projartikel_idto == null && o.projstrukt_id == p.projstrukt_id).FirstOrDefault();

            // Surcharges of 0 are passed below, because only the purchase and cost-price sums are
            // read here, and those do not depend on the surcharges.
            List<CockbitBuchung> sollkostenArbeitsarten = new List<CockbitBuchung>();

            //Sollkosten holen
            FindSollKostenRek(new CockpitArtikel { Artikel = abschnitt }, sollkostenArbeitsarten, 0, 0);

            double sollEkpMat = 0;
            double sollEkpStd = 0;
            double selbstkMat = 0;
            double selbstkStd = 0;
            foreach (var ta in sollkostenArbeitsarten)
            {
                sollEkpMat += ta.SollEkpMat;
                sollEkpStd += ta.SollEkpStd;
                selbstkMat += ta.SollSelbstkMat;
                selbstkStd += ta.SollSelbstkStd;
            }
            // A purchase sum of 0 gives a surcharge of 0 instead of a division by zero.
            p.projstrukt_matGKZ = sollEkpMat != 0 ? ((selbstkMat / sollEkpMat) - 1) * 100 : 0;
            p.projstrukt_stdGKZ = sollEkpStd != 0 ? ((selbstkStd / sollEkpStd) - 1) * 100 : 0;
        }

        /// <summary>
        /// Copies CalcF from a matching tree, children first, pairing children by index up to the
        /// shorter list. ChangeOffen ignores CalcF changes, so this copy saves nothing.
        /// </summary>
        private void UpdateCockpitItems(CockbitItem orig, CockbitItem tmp)
        {
            for (int i = 0; i < orig.Childs.Count && i < tmp.Childs.Count; i++)
                UpdateCockpitItems(orig.Childs[i], tmp.Childs[i]);
            orig.CalcF = tmp.CalcF;
        }

        /// <summary>
        /// Sets the new surcharges on a row and every descendant, and raises TooltipCalcFr so the
        /// tooltip text is read again.
        /// </summary>
        private void UpdateCalc(CockbitItem ci, double stdGKZ, double matGKZ)
        {
            ci.StdGKZ = stdGKZ;
            ci.MatGKZ = matGKZ;
            // ChangeOffen returns early for TooltipCalcFr, so this notification does not write to
            // the database.
            ci.OnPropertyChanged(() => ci.TooltipCalcFr);
            UpdateChilds(ci.Childs, stdGKZ, matGKZ);
        }

        /// <summary>
        /// Depth-first walk that applies the same surcharges to every row below the starting row.
        /// </summary>
        private void UpdateChilds(IEnumerable<CockbitItem> childs, double stdGKZ, double matGKZ)
        {
            foreach (var ci in childs)
            {
                ci.StdGKZ = stdGKZ;
                ci.MatGKZ = matGKZ;
                ci.OnPropertyChanged(() => ci.TooltipCalcFr);
                UpdateChilds(ci.Childs, stdGKZ, matGKZ);
            }
        }

        /// <summary>
        /// Builds the tree of one sub-project: a level 0 result row with a Kosten and an Einnahmen
        /// child. Kosten holds the section rows and appendices, Einnahmen holds the invoices. Costs
        /// are filled first, because the result row and the percentages are computed from the
        /// finished Kosten and Einnahmen rows.
        /// </summary>
        private CockbitItem CreateCockbitItems(projstrukt item, bool withEvent = false)
        {
            // The per-work-type target entries are filled by InitSollKosten. It also returns the
            // average target hourly rate, which converts open hours into open amounts throughout
            // this tree.
            List<CockbitBuchung> sollkostenArbeitsarten = new List<CockbitBuchung>();

            //Stundenansatz berechnen
            double stundensatz = InitSollKosten(item.projstrukt_id, sollkostenArbeitsarten, item.projstrukt_stdGKZ ?? 0, item.projstrukt_matGKZ ?? 0);

            bool expanded = false;

            // Sort key. For an appendix the text "parent.id" is parsed as a double, so parent 12
            // and id 34 give 12.34 and sort after 12. A failed parse leaves 0, since TryParse sets
            // its out value to 0.
            double sortId = item.projstrukt_id;
            if (item.projstrukt_idfrom != null) double.TryParse(item.projstrukt_idfrom + "." + item.projstrukt_id.ToString(), out sortId);
            bool isOfferte = Utils.IsOfferte(item.txt_projstatus_id);

            CockbitItem citem0T = new CockbitItem
            {
                Level = 0,
                ItemType = CockbitItemType.Teilprojekt,
                Name = item.projstrukt_name + " Gewinn / Verlust",
                ProjStruktId = item.projstrukt_id,
                ProjId = _projektId,
                Icon = Utils.GetProjektIcon(item.txt_projstatus_id, null, false),
                IsExpanded = expanded,
                TooltipIst = TableTxt.GetTxt("config", "TooltipIstTP").txt_name,
                TooltipVIst = TableTxt.GetTxt("config", "TooltipVIstTP").txt_name,
                TooltipSoll = TableTxt.GetTxt("config", "TooltipSollTP").txt_name,
                Sec = Sec,
                ExcelAusgabe = true,
                IsOfferte = isOfferte,
                IsInCalc = !isOfferte && item.projstrukt_idfrom == null,
                SortId = sortId,
                MatGKZ = item.projstrukt_matGKZ ?? 0,
                StdGKZ = item.projstrukt_stdGKZ ?? 0,
                TeilProjekt = item
            };

            // True when no loaded sub-project names this one as its parent, so it has no
            // appendices. That decides whether the Kosten row's open values can be edited.
            bool isFirstTp = _allProjStrukt.Where(o => o.projstrukt_idfrom == item.projstrukt_id).FirstOrDefault() == null;

            CockbitItem citem1K = new CockbitItem
            {
                Level = 1,
                ItemType = CockbitItemType.Kosten,
                Name = "Kosten",
                ProjStruktId = item.projstrukt_id,
                ProjId = _projektId,
                VIstStdBackColor = _disableBrush,
                VIstMatBackColor = _disableBrush,
                OffenStdH = item.projstrukt_vist_std,
                OffenStdF = Utils.Round05(item.projstrukt_vist_std * stundensatz),
                OffenMat = item.projstrukt_vist_mat,
                Projstrukt = item,
                TooltipIst = TableTxt.GetTxt("config", "TooltipIstKosten").txt_name,
                TooltipVIst = TableTxt.GetTxt("config", "TooltipVIstKosten").txt_name,
                TooltipSoll = TableTxt.GetTxt("config", "TooltipSollKosten").txt_name,
                TooltipOffenStd = TableTxt.GetTxt("config", "TooltipOffenStdKosten").txt_name,
                TooltipOffenMat = TableTxt.GetTxt("config", "TooltipOffenMatKosten").txt_name,
                Sec = Sec,
                ExcelAusgabe = true,
                IsOfferte = isOfferte,
                MatGKZ = item.projstrukt_matGKZ ?? 0,
                StdGKZ = item.projstrukt_stdGKZ ?? 0
            };
            citem0T.Childs.Add(citem1K);
            citem1K.Parent = citem0T;

            // Editable open values and the change handler are given only to a Kosten row without
            // appendices. With appendices the row shows read-only values.
            if (isFirstTp)
            {
                citem1K.IsStdEditVisible = true;
                citem1K.IsMatEditVisible = true;

                if (withEvent)
                {
                    citem1K.HasChangeEvent = true;
                    // The hourly rate is stored on the row so that ChangeOffen can turn typed
                    // hours into an amount.
                    citem1K.Stundensatz = stundensatz;
                    citem1K.PropertyChanged += ChangeOffen;
                }
            }
            else
            {
                citem1K.IsStdReadOnlyVisible = true;
                citem1K.IsMatReadOnlyVisible = true;
            }
            // True when the sub-project itself has no open hours or material stored. Then the
            // section values are shown and summed into this row instead. So the Kosten row shows
            // either its own values or the section sums, never both added together.
            bool isEmpty = citem1K.OffenStdH == null && citem1K.OffenMat == null;

            CockbitItem citem1E = new CockbitItem { Level = 1, ItemType = CockbitItemType.Einnahme, Name = "Einnahmen", ProjStruktId = item.projstrukt_id, ProjId = _projektId, VIstStdBackColor = _disableBrush, VIstMatBackColor = _disableBrush, TooltipIst = TableTxt.GetTxt("config", "TooltipIstEinnahmen").txt_name, TooltipVIst = TableTxt.GetTxt("config", "TooltipVIstEinnahmen").txt_name, TooltipSoll = TableTxt.GetTxt("config", "TooltipSollEinnahmen").txt_name, Sec = Sec, ExcelAusgabe = true, IsOfferte = isOfferte, MatGKZ = item.projstrukt_matGKZ ?? 0, StdGKZ = item.projstrukt_stdGKZ ?? 0 };
            citem0T.Childs.Add(citem1E);
            citem1E.Parent = citem0T;

            double allIstH = 0;
            double allIstF = 0;
            double? allVIstStdH = 0;
            double? allVIstStdF = 0;
            double? allVIstMat = 0;
            double allSollH = 0;
            double allSollF = 0;
            double allCalcF = 0;
            // Merged or separate section rows. Both fill the same accumulators and add the
            // appendices.
            if (_summe)
                CreateAbschnitteSumme(item, isOfferte, isEmpty, stundensatz, citem1K, withEvent, sollkostenArbeitsarten, ref allIstH, ref allIstF, ref allVIstStdH, ref allVIstStdF, ref allVIstMat, ref allSollH, ref allSollF, ref allCalcF);
            else
                CreateAbschnitte(item, isOfferte, isEmpty, stundensatz, citem1K, withEvent, sollkostenArbeitsarten, ref allIstH, ref allIstF, ref allVIstStdH, ref allVIstStdF, ref allVIstMat, ref allSollH, ref allSollF, ref allCalcF);

            citem1K.IstH = allIstH;
            citem1K.IstF = allIstF;
            // Open values are taken from the section sums only when the sub-project had none of
            // its own.
            if (isEmpty) citem1K.OffenStdH = allVIstStdH;
            if (isEmpty) citem1K.OffenStdF = allVIstStdF;
            if (isEmpty) citem1K.OffenMat = allVIstMat;
            citem1K.SollH = allSollH;
            citem1K.SollF = allSollF;
            citem1K.CalcF = allCalcF;
            // Profit = target − actual − open hours amount − open material. Target 50000, actual
            // 30000, open hours 8000 and open material 5000 give 7000.
            citem1K.Gewinn = citem1K.SollF - citem1K.IstF - (citem1K.OffenStdF ?? 0) - (citem1K.OffenMat ?? 0);

            // Invoices of this sub-project are listed by invoice date. Both invoice and payment
            // amounts are converted to net before they are summed.
            double sumRechnungSumme = 0;
            double sumZahlungSumme = 0;
            //Rechnungen
            foreach (var rg in _allRechnungen.Where(o => o.projstrukt_id == item.projstrukt_id).OrderBy(o => o.dok_rechnungsDatum).ToList())
            {
                // The VAT rate valid at the invoice date. Dividing by (1 + rate/100) turns gross
                // into net, so 1081 at 8.1 percent gives 1000 before Utils.Round05.
                double mwSt = Utils.GetMWST(_projektId, rg.dok_rechnungsDatum);
                CockbitItem citem2RE = new CockbitItem
                {
                    Level = 2,
                    ItemType = CockbitItemType.Einnahme,
                    Name = rg.dok_name,
                    ProjStruktId = rg.projstrukt_id ?? 0,
                    ProjId = _projektId,
                    RechnungDatum = rg.dok_rechnungsDatum,
                    RechnungBetrag = Utils.Round05((rg.dok_rechnungsBetrag ?? 0) / (1 + mwSt / 100)),
                    ZahlungDatum = rg.dok_zahlungsDatum,
                    ZahlungBetrag = Utils.Round05((rg.dok_zahlungsBetrag ?? 0) / (1 + mwSt / 100)),
                    Sec = Sec
                };
                // A missing invoice or payment amount counts as 0.
                sumRechnungSumme += (citem2RE.RechnungBetrag ?? 0);
                sumZahlungSumme += (citem2RE.ZahlungBetrag ?? 0);

                citem1E.Childs.Add(citem2RE);
                citem2RE.Parent = citem1E;
            }
            // Actual income is what was paid, forecast income is what was invoiced. Their
            // difference is shown as the Einnahmen profit and is negative while invoices are
            // unpaid.
            citem1E.IstF = sumZahlungSumme;
            citem1E.VIst = sumRechnungSumme;
            citem1E.Gewinn = citem1E.IstF - citem1E.VIst;
            // Actual result = paid minus actual cost. The forecast result = invoiced minus actual
            // cost minus open material minus open hours amount; UpdateVIstRek recomputes the same
            // formula after edits.
            citem0T.IstF = citem1E.IstF - citem1K.IstF;
            citem0T.VIst = citem1E.VIst - citem1K.IstF - (citem1K.OffenMat ?? 0) - (citem1K.OffenStdF ?? 0);

            //Total
            double totalSum = 0;
            // The income target adds the item-type-0 totals of this sub-project and of its
            // appendices, leaving out appendix articles with an offer status.
            foreach (var abschnitt in _allTotal.Where(o => o.projstrukt_id == item.projstrukt_id || (o.projstrukt_idfrom == item.projstrukt_id && !Utils.IsOfferte(o.txt_projstatus_id))))
                totalSum += abschnitt.projartikel_total ?? 0;
            // Deductions are applied in abzug_pos order on the running total. A fixed deduction
            // subtracts its value; any other subtracts that percent of the current total. 10000
            // with 2 percent gives 9800, then 5 percent gives 9310.
            foreach (var abzug in _allAbzuege.Where(o => o.projstrukt_id == item.projstrukt_id).OrderBy(o => o.abzug_pos))
                totalSum += abzug.abzug_fix ? -abzug.abzug_value : Utils.Round05(totalSum * -(abzug.abzug_value / 100));
            // The project discount applies after all deductions: 9310 with a discount of 0.05
            // gives 8844.5 before Utils.Round05.
            totalSum = Utils.Round05(totalSum * (1 - _rabatt));

            citem1E.SollF = totalSum;

            // Target result = target income minus target cost.
            citem0T.SollF = citem1E.SollF - citem1K.SollF;
            // Offers also get a calculated result that uses the surcharge-based cost (CalcF)
            // instead of the cost price.
            if (isOfferte) citem0T.CalcF = citem1E.SollF - citem1K.CalcF;

            // The percentages are relative to the matching cost value. Each is left empty when
            // that cost is 0.
            if (citem1K.IstF != 0) citem0T.IstProzent = $"{citem0T.IstF / citem1K.IstF * 100:N0}%";
            if (citem1K.VIst != null && citem0T.VIst != 0 && citem1K.VIst != 0) citem0T.VIstProzent = $"{citem0T.VIst / citem1K.VIst * 100:N0}%";
            if (citem1K.SollF != 0) citem0T.SollProzent = $"{citem0T.SollF / citem1K.SollF * 100:N0}%";
            return citem0T;
        }

        /// <summary>
        /// One level 2 row per section, each with Stunden and Material children. Stunden holds a
        /// row per work type with its bookings; Material holds stock, movable items and creditor
        /// rows. Section totals are added into the caller's accumulators, then the appendices
        /// follow.
        /// </summary>
        private void CreateAbschnitte(projstrukt item, bool isOfferte, bool vIstAbschnitt, double stundensatz, CockbitItem citem1K, bool withEvent, List<CockbitBuchung> sollkostenArbeitsarten, ref double allIstH, ref double allIstF, ref double? allVIstStdH, ref double? allVIstStdF, ref double? allVIstMat, ref double allSollH, ref double allSollF, ref double allCalcF)
        {
            // Sections of this sub-project only, sorted by article name.
            foreach (var abs in _allAbschnitte.Where(o => o.projstrukt_id == item.projstrukt_id).OrderBy(o => o.art_name))
            {
                CockbitItem citem2AK = new CockbitItem { Level = 2, ItemType = CockbitItemType.Abschnitt, Name = abs.projartikel_name, ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = abs.art_id_projabschnitt ?? 0, Sec = Sec, ExcelAusgabe = true, IsOfferte = isOfferte, MatGKZ = item.projstrukt_matGKZ ?? 0, StdGKZ = item.projstrukt_stdGKZ ?? 0 };
                // vIstAbschnitt is the caller's isEmpty. Only then do section rows carry open
                // values; otherwise they stay null.
                if (vIstAbschnitt)
                {
                    citem2AK.OffenStdH = abs.projartikel_vist_std ?? 0;
                    citem2AK.OffenStdF = Utils.Round05(citem2AK.OffenStdH * stundensatz);
                }
                if (vIstAbschnitt) citem2AK.OffenMat = abs.projartikel_vist_mat ?? 0;
                citem1K.Childs.Add(citem2AK);
                citem2AK.Parent = citem1K;

                // Section rows react to edits only in trees built with withEvent; UpdateVIstRek
                // reaches them when a child changes.
                if (withEvent)
                {
                    citem2AK.HasChangeEvent = true;
                    citem2AK.Stundensatz = stundensatz;
                    citem2AK.PropertyChanged += ChangeOffen;
                }

                // The Stunden row always shows the section's stored open hours and is editable.
                // Its Id is the section article id, which ChangeOffen uses to find the projartikel
                // to save.
                CockbitItem citem3KS = new CockbitItem { Level = 3, ItemType = CockbitItemType.Stunden, Name = "Stunden", ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = abs.art_id_projabschnitt ?? 0, OffenStdH = abs.projartikel_vist_std, OffenStdF = Utils.Round05(abs.projartikel_vist_std * stundensatz), OffenMat = null, Id = abs.id, VIstStdBackColor = _disableBrush, VIstMatBackColor = _disableBrush, IsStdEditVisible = true, IsOfferte = isOfferte, TooltipOffenStd = TableTxt.GetTxt("config", "TooltipStdOffenAbschnitt").txt_name, Sec = Sec, MatGKZ = item.projstrukt_matGKZ ?? 0, StdGKZ = item.projstrukt_stdGKZ ?? 0 };
                citem2AK.Childs.Add(citem3KS);
                citem3KS.Parent = citem2AK;

                if (withEvent)
                {
                    citem3KS.HasChangeEvent = true;
                    citem3KS.Stundensatz = stundensatz;
                    citem3KS.PropertyChanged += ChangeOffen;
                }


                //Stunden
                double? citem3KSIstH = 0;
                double citem3KSIstF = 0;
                double? citem3KSSollH = 0;
                double citem3KSSollF = 0;
                double citem3KSCalc = 0;
                // Work-type target entries of this section, by name. Bookings are listed only
                // under work types that have a target entry here.
                foreach (var ta in sollkostenArbeitsarten.Where(o => o.AbschnittId == abs.art_id_projabschnitt && o.ArbeitsArtId != null).OrderBy(o => o.ArbeitsArtName))
                {
                    // Released bookings for this sub-project, section and work type, by date and
                    // then by name.
                    ta.Buchung = _allBuchung.Where(o => o.projstrukt_id == item.projstrukt_id && o.art_id_projabschnitt == abs.art_id_projabschnitt && o.art_id_arbeitsart == ta.ArbeitsArtId).OrderBy(o => o.std_datum).ThenBy(o => o.proj_guiname).ToList();
                    CockbitItem citem4SAA = new CockbitItem { Level = 4, ItemType = CockbitItemType.StundenBuchungArbeitsart, Name = ta.ArbeitsArtName, ArbeitsartId = ta.ArbeitsArtId, ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = abs.art_id_projabschnitt ?? 0, IstH = ta.IstH, IstF = ta.IstF, SollH = ta.SollH, SollF = ta.SollF, CalcF = ta.CalcF, Gewinn = ta.SollF - ta.IstF, Sec = Sec };
                    citem3KS.Childs.Add(citem4SAA);
                    citem4SAA.Parent = citem3KS;

                    foreach (var x in ta.Buchung)
                    {
                        // A booking's amount is hours × Stundenlohn, with a missing wage counted
                        // as 0: 8 h × 95 gives 760.
                        CockbitItem citem5SB = new CockbitItem { Level = 5, ItemType = CockbitItemType.StundenBuchung, Name = x.per_guiname, StdBuchungAnzahl = x.std_anz, StdBuchungBemerkung = x.std_bemerkungen, StdBuchungDatum = x.std_datum, StdBuchungFreigabe = x.std_freigabe, StdBuchungKMG = x.std_kmgeschaeft, StdBuchungKMP = x.std_kmprivat, StdBuchungMittag = x.std_mittagessen, RegieArtikelId = x.projartikel_id_regie, ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = abs.art_id_projabschnitt ?? 0, IstH = x.std_anz, IstF = x.std_anz * (double)(x.Stundenlohn ?? 0), Sec = Sec };
                        citem4SAA.Childs.Add(citem5SB);
                        citem5SB.Parent = citem4SAA;
                    }
                    // The Stunden totals add up the work-type rows, with a missing CalcF counted
                    // as 0.
                    citem3KSIstH += citem4SAA.IstH;
                    citem3KSIstF += citem4SAA.IstF;
                    citem3KSSollH += citem4SAA.SollH;
                    citem3KSSollF += citem4SAA.SollF;
                    citem3KSCalc += citem4SAA.CalcF ?? 0;
                }

                citem3KS.IstH = citem3KSIstH;
                citem3KS.IstF = citem3KSIstF;
                citem3KS.SollH = citem3KSSollH;
                citem3KS.SollF = citem3KSSollF;
                citem3KS.CalcF = citem3KSCalc;
                // Open material is null on a Stunden row, so its profit only subtracts the open
                // hours amount.
                citem3KS.Gewinn = citem3KS.SollF - citem3KS.IstF - (citem3KS.OffenStdF ?? 0) - (citem3KS.OffenMat ?? 0);

                //Material
                //Sollkosten
                var sollkosten = sollkostenArbeitsarten.Where(o => o.AbschnittId == abs.art_id_projabschnitt && o.ArbeitsArtId == null).OrderBy(o => o.ArbeitsArtName).FirstOrDefault();
                // The material target is the entry with no work type for this section; without
                // one, target and calculated amounts are 0. The row shows the stored open material
                // and is editable.
                CockbitItem citem3KM = new CockbitItem { Level = 3, ItemType = CockbitItemType.Material, Name = "Material", ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = abs.art_id_projabschnitt ?? 0, OffenStdH = null, OffenStdF = null, OffenMat = abs.projartikel_vist_mat, SollH = null, SollF = sollkosten != null ? sollkosten.SollF : 0, CalcF = sollkosten != null ? sollkosten.CalcF : 0, Id = abs.id, VIstStdBackColor = _disableBrush, VIstMatBackColor = _disableBrush, IsMatEditVisible = true, IsOfferte = isOfferte, TooltipOffenMat = TableTxt.GetTxt("config", "TooltipOffenMatAbschnitt").txt_name, Sec = Sec, MatGKZ = item.projstrukt_matGKZ ?? 0, StdGKZ = item.projstrukt_stdGKZ ?? 0 };
                citem2AK.Childs.Add(citem3KM);
                citem3KM.Parent = citem2AK;

                if (withEvent)
                {
                    citem3KM.HasChangeEvent = true;
                    citem3KM.Stundensatz = stundensatz;
                    citem3KM.PropertyChanged += ChangeOffen;
                }

                //Lager
                CockbitItem citem4LT = new CockbitItem { Level = 4, ItemType = CockbitItemType.StücklisteTitel, Name = "Lagermaterial  ", ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = abs.art_id_projabschnitt ?? 0, Sec = Sec };
                // Stock, movable-item and creditor title rows each sum their own children; the
                // material actual is the sum of all three.
                citem3KM.Childs.Add(citem4LT);
                citem4LT.Parent = citem3KM;

                double citem4LTIstF = 0;
                double citem3KMIstF = 0;
                foreach (var lager in _allLager.Where(o => o.projstrukt_id == item.projstrukt_id && o.art_id_projabschnitt == abs.art_id_projabschnitt).OrderBy(o => o.stuecklistehead_datum).ThenBy(o => o.stuecklistehead_name).ThenBy(o => o.stuecklistehead_id))
                {
                    // A stock allocation row has its value as actual amount and no hours.
                    CockbitItem citem5LI = new CockbitItem { Level = 5, ItemType = CockbitItemType.StücklisteEinteilung, StkHeadDatum = lager.stuecklistehead_datum, Name = lager.stuecklistehead_name, IstH = null, IstF = lager.stuecklisteEinteilung_value, ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = abs.art_id_projabschnitt ?? 0, Sec = Sec };
                    citem4LTIstF += lager.stuecklisteEinteilung_value;
                    citem4LT.Childs.Add(citem5LI);
                    citem5LI.Parent = citem4LT;
                }
                citem4LT.IstH = null;
                citem4LT.IstF = citem4LTIstF;
                citem3KMIstF += citem4LTIstF;

                //Mobilien
                double citem4MTIstF = 0;
                CockbitItem citem4MT = new CockbitItem { Level = 4, ItemType = CockbitItemType.MobilienTitel, Name = "Mobilien", ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = abs.art_id_projabschnitt ?? 0, Sec = Sec };
                citem3KM.Childs.Add(citem4MT);
                citem4MT.Parent = citem3KM;
                foreach (var mobil in _allMobilien.Where(o => o.projstrukt_id == item.projstrukt_id && o.art_id_projabschnitt == abs.art_id_projabschnitt).OrderBy(o => o.mobilie_datum).ThenBy(o => o.art_name))
                {
                    // A movable item costs ekp × (1 + art_gkz), with art_gkz a fraction shown ×100
                    // as percent. Purchase 200 with 0.15 gives 230, and 3 pieces give 690. A
                    // missing count gives a total of 0.
                    CockbitItem citem5MI = new CockbitItem
                    {
                        Level = 5,
                        ItemType = CockbitItemType.Mobilie,
                        Name = mobil.art_name,
                        MobilieDatum = mobil.mobilie_datum,
                        MobilieEinheit = mobil.txt_name,
                        ProjStruktId = item.projstrukt_id,
                        ProjId = _projektId,
                        AbschnittId = abs.art_id_projabschnitt ?? 0,
                        IstH = null,
                        MobilieEKP = mobil.mobilie_ekp,
                        MobilieGKZ = mobil.art_gkz * 100,
                        MobilieBetrag = Utils.Round05(mobil.mobilie_ekp * (1 + mobil.art_gkz)),
                        MobilieAnzahl = mobil.mobilie_anzahl,
                        MobilieTotal = (mobil.mobilie_anzahl ?? 0) * Utils.Round05(mobil.mobilie_ekp * (1 + mobil.art_gkz)),
                        Sec = Sec
                    };
                    citem4MTIstF += citem5MI.MobilieTotal;
                    citem4MT.Childs.Add(citem5MI);
                    citem5MI.Parent = citem4MT;

                    citem3KMIstF += citem5MI.MobilieTotal;
                }
                citem4MT.IstH = null;
                citem4MT.IstF = citem4MTIstF;

                //Kreditoren
                double citem4KTIstF = 0;
                CockbitItem citem4KT = new CockbitItem { Level = 4, ItemType = CockbitItemType.KreditorenTitel, Name = "Kreditoren", ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = abs.art_id_projabschnitt ?? 0, Sec = Sec };
                citem3KM.Childs.Add(citem4KT);
                citem4KT.Parent = citem3KM;
                foreach (var kredit in _allKreditoren.Where(o => o.projstrukt_id == item.projstrukt_id && o.art_id_projabschnitt == abs.art_id_projabschnitt).OrderBy(o => o.kreditorhead_nr).ThenBy(o => o.kreditorhead_datum))
                {
                    // The creditor gross amount is converted to net with the VAT rate at the
                    // creditor date. The total then adds KreditorGKZ percent and removes the cash
                    // discount fraction: 1081 at 8.1 percent gives 1000, +10 percent gives 1100,
                    // −0.02 gives 1078.
                    double kreditBrutto = Utils.Round05(kredit.kreditor_bruttobetrag / (1 + Utils.GetMWST(_projektId, kredit.kreditorhead_datum) / 100));
                    CockbitItem citem5KI = new CockbitItem
                    {
                        Level = 5,
                        ItemType = CockbitItemType.Kreditor,
                        Name = kredit.kreditorhead_nr,
                        KreditorHeadDatum = kredit.kreditorhead_datum,
                        KreditorHeadKunde = kredit.kundenName,
                        KreditorBrutto = kreditBrutto,
                        KreditorGKZ = TableTxt.KreditorGKZ(),
                        KreditorSkonto = kredit.kreditorhead_skonto * 100,
                        ProjStruktId = item.projstrukt_id,
                        ProjId = _projektId,
                        AbschnittId = abs.art_id_projabschnitt ?? 0,
                        KreditorTotal = Utils.Round05((kreditBrutto * (1 + TableTxt.KreditorGKZ() / 100)) * (1 - (kredit.kreditorhead_skonto ?? 0))),
                        KreditorBemerkung = kredit.kreditor_bemerkung,
                        Sec = Sec
                    };
                    citem4KTIstF += citem5KI.KreditorTotal;
                    citem4KT.Childs.Add(citem5KI);
                    citem5KI.Parent = citem4KT;

                    citem3KMIstF += citem5KI.KreditorTotal;
                }
                citem4KT.IstH = null;
                citem4KT.IstF = citem4KTIstF;

                citem3KM.IstH = null;
                citem3KM.IstF = citem3KMIstF;
                // The material profit subtracts open material; its open hours amount is null.
                citem3KM.Gewinn = citem3KM.SollF - citem3KM.IstF - (citem3KM.OffenStdF ?? 0) - (citem3KM.OffenMat ?? 0);

                citem2AK.IstH = citem3KM.IstH ?? 0 + citem3KS.IstH ?? 0;
                // The section actual and target amounts add the Material and Stunden rows.
                citem2AK.IstF = citem3KM.IstF + citem3KS.IstF;
                citem2AK.SollH = citem3KM.SollH ?? 0 + citem3KS.SollH ?? 0;
                citem2AK.SollF = citem3KM.SollF + citem3KS.SollF;
                citem2AK.CalcF = citem3KM.CalcF + citem3KS.CalcF;
                citem2AK.Gewinn = citem2AK.SollF - citem2AK.IstF - (citem2AK.OffenStdF ?? 0) - (citem2AK.OffenMat ?? 0);

                //Summen
                allIstH += citem2AK.IstH ?? 0;
                // The section values go into the caller's sums. When vIstAbschnitt is false the
                // open values are null, so these nullable sums turn null. CreateCockbitItems only
                // reads them when the flag was true.
                allIstF += citem2AK.IstF;
                allVIstStdH += citem2AK.OffenStdH;
                allVIstStdF += citem2AK.OffenStdF;
                allVIstMat += citem2AK.OffenMat;
                allSollH += citem2AK.SollH ?? 0;
                allSollF += citem2AK.SollF;
                allCalcF += citem2AK.CalcF ?? 0;
            }
            // Appendices are added after the sections as further level 2 rows and into the same
            // sums.
            InsertAnhang(citem1K, item.projstrukt_id, ref allIstH, ref allIstF, ref allVIstStdH, ref allVIstStdF, ref allVIstMat, ref allSollH, ref allSollF);
        }

        /// <summary>
        /// Merged view: the first section creates one level 2 row "Projektabschnitte" (AbschnittId
        /// −1) with its Stunden and Material rows, and each further section adds into them.
        /// Work-type rows are merged by name across sections through arbeitsartenDic. The merged
        /// rows are read-only, and appendices are merged as well.
        /// </summary>
        private void CreateAbschnitteSumme(projstrukt item, bool isOfferte, bool vIstAbschnitt, double stundensatz, CockbitItem citem1K, bool withEvent, List<CockbitBuchung> sollkostenArbeitsarten, ref double allIstH, ref double allIstF, ref double? allVIstStdH, ref double? allVIstStdF, ref double? allVIstMat, ref double allSollH, ref double allSollF, ref double allCalcF)
        {
            Dictionary<string, CockbitItem> arbeitsartenDic = new Dictionary<string, CockbitItem>();
            bool isFirst = true;
            CockbitItem citem2AK = null;
            CockbitItem citem3KS = null;
            CockbitItem citem3KM = null;
            CockbitItem citem4LT = null;
            CockbitItem citem4MT = null;
            CockbitItem citem4KT = null;
            foreach (var abs in _allAbschnitte.Where(o => o.projstrukt_id == item.projstrukt_id).OrderBy(o => o.art_name))
            {
                // Created only once; isFirst turns false at the end of the first loop pass.
                if (isFirst)
                {
                    citem2AK = new CockbitItem { Level = 2, ItemType = CockbitItemType.Abschnitt, Name = "Projektabschnitte", ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = -1, Sec = Sec, ExcelAusgabe = true, IsOfferte = isOfferte, MatGKZ = item.projstrukt_matGKZ ?? 0, StdGKZ = item.projstrukt_stdGKZ ?? 0 };
                    citem2AK.ZusammengefassterAbschnitt = true;
                    citem1K.Childs.Add(citem2AK);
                    citem2AK.Parent = citem1K;

                    if (withEvent)
                    {
                        citem2AK.HasChangeEvent = true;
                        citem2AK.Stundensatz = stundensatz;
                        citem2AK.PropertyChanged += ChangeOffen;
                    }
                }
                else
                {
                    citem2AK.MatGKZ += item.projstrukt_matGKZ ?? 0;
                    citem2AK.StdGKZ += item.projstrukt_stdGKZ ?? 0;
                }
                if (vIstAbschnitt)
                {
                    // Open values are added per section with null counted as 0. With several
                    // sections, 10 h and 6 h give 16 h.
                    citem2AK.OffenStdH = (citem2AK.OffenStdH ?? 0) + (abs.projartikel_vist_std ?? 0);
                    citem2AK.OffenStdF = (citem2AK.OffenStdF ?? 0) + Utils.Round05((abs.projartikel_vist_std ?? 0) * stundensatz);
                }
                if (vIstAbschnitt)
                {
                    citem2AK.OffenMat = (citem2AK.OffenMat ?? 0) + (abs.projartikel_vist_mat ?? 0);
                }
                if (isFirst)
                {
                    // The merged Stunden row shows read-only values (IsStdEditVisible false), and
                    // its Id is the first section's article.
                    citem3KS = new CockbitItem { Level = 3, ItemType = CockbitItemType.Stunden, Name = "Stunden", ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = abs.art_id_projabschnitt ?? 0, OffenStdH = abs.projartikel_vist_std, OffenStdF = Utils.Round05(abs.projartikel_vist_std * stundensatz), OffenMat = null, Id = abs.id, VIstStdBackColor = _disableBrush, VIstMatBackColor = _disableBrush, IsStdEditVisible = false, IsStdReadOnlyVisible = true, IsOfferte = isOfferte, TooltipOffenStd = TableTxt.GetTxt("config", "TooltipStdOffenAbschnitt").txt_name, Sec = Sec, MatGKZ = item.projstrukt_matGKZ ?? 0, StdGKZ = item.projstrukt_stdGKZ ?? 0 };
                    citem2AK.Childs.Add(citem3KS);
                    citem3KS.Parent = citem2AK;

                    if (withEvent)
                    {
                        citem3KS.HasChangeEvent = true;
                        citem3KS.Stundensatz = stundensatz;
                        citem3KS.PropertyChanged += ChangeOffen;
                    }
                }
                else
                {
                    // Later sections add their open hours. A missing value adds nothing to the
                    // hours; the amount comes from Utils.Round05 of the lifted product.
                    citem3KS.OffenStdH += abs.projartikel_vist_std ?? 0;
                    citem3KS.OffenStdF += Utils.Round05(abs.projartikel_vist_std * stundensatz);
                    citem3KS.MatGKZ += item.projstrukt_matGKZ ?? 0;
                    citem3KS.StdGKZ += item.projstrukt_stdGKZ ?? 0;
                }

                //Stunden
                double? citem3KSIstH = 0;
                double citem3KSIstF = 0;
                double? citem3KSSollH = 0;
                double citem3KSSollF = 0;
                double citem3KSCalc = 0;
                foreach (var ta in sollkostenArbeitsarten.Where(o => o.AbschnittId == abs.art_id_projabschnitt && o.ArbeitsArtId != null).OrderBy(o => o.ArbeitsArtName))
                {
                    ta.Buchung = _allBuchung.Where(o => o.projstrukt_id == item.projstrukt_id && o.art_id_projabschnitt == abs.art_id_projabschnitt && o.art_id_arbeitsart == ta.ArbeitsArtId).OrderBy(o => o.std_datum).ThenBy(o => o.proj_guiname).ToList();
                    CockbitItem arbeitsArtHead;
                    // Work types are matched by name, so equal names in different sections share
                    // one level 4 row, with figures added and bookings appended.
                    if (!arbeitsartenDic.TryGetValue(ta.ArbeitsArtName, out arbeitsArtHead))
                    {
                        arbeitsArtHead = new CockbitItem { Level = 4, ItemType = CockbitItemType.StundenBuchungArbeitsart, Name = ta.ArbeitsArtName, ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = -1, IstH = ta.IstH, IstF = ta.IstF, SollH = ta.SollH, SollF = ta.SollF, CalcF = ta.CalcF, Gewinn = ta.SollF - ta.IstF, Sec = Sec };
                        citem3KS.Childs.Add(arbeitsArtHead);
                        arbeitsArtHead.Parent = citem3KS;

                        arbeitsartenDic.Add(ta.ArbeitsArtName, arbeitsArtHead);
                    }
                    else
                    {
                        arbeitsArtHead.IstH += ta.IstH;
                        arbeitsArtHead.IstF += ta.IstF;
                        arbeitsArtHead.SollH += ta.SollH;
                        arbeitsArtHead.SollF += ta.SollF;
                        arbeitsArtHead.CalcF += ta.CalcF;
                        arbeitsArtHead.Gewinn += ta.SollF - ta.IstF;
                    }

                    foreach (var x in ta.Buchung)
                    {
                        CockbitItem citem5SB = new CockbitItem { Level = 5, ItemType = CockbitItemType.StundenBuchung, Name = x.per_guiname, StdBuchungAnzahl = x.std_anz, StdBuchungBemerkung = x.std_bemerkungen, StdBuchungDatum = x.std_datum, StdBuchungFreigabe = x.std_freigabe, StdBuchungKMG = x.std_kmgeschaeft, StdBuchungKMP = x.std_kmprivat, StdBuchungMittag = x.std_mittagessen, RegieArtikelId = x.projartikel_id_regie, ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = abs.art_id_projabschnitt ?? 0, IstH = x.std_anz, IstF = x.std_anz * (double)(x.Stundenlohn ?? 0), Sec = Sec };
                        arbeitsArtHead.Childs.Add(citem5SB);
                        citem5SB.Parent = arbeitsArtHead;
                    }

                    // These local sums are not read afterwards; the Stunden row takes its totals
                    // from the dictionary below.
                    citem3KSIstH += arbeitsArtHead.IstH;
                    citem3KSIstF += arbeitsArtHead.IstF;
                    citem3KSSollH += arbeitsArtHead.SollH;
                    citem3KSSollF += arbeitsArtHead.SollF;
                    citem3KSCalc += arbeitsArtHead.CalcF ?? 0;
                }
                // Recomputed from every work-type row after each section, so the Stunden row holds
                // the totals of all sections so far.
                citem3KS.IstH = arbeitsartenDic.Values.Sum(o => o.IstH ?? 0);
                citem3KS.IstF = arbeitsartenDic.Values.Sum(o => o.IstF);
                citem3KS.SollH = arbeitsartenDic.Values.Sum(o => o.SollH ?? 0);
                citem3KS.SollF = arbeitsartenDic.Values.Sum(o => o.SollF);
                citem3KS.CalcF = arbeitsartenDic.Values.Sum(o => o.CalcF ?? 0);
                citem3KS.Gewinn = citem3KS.SollF - citem3KS.IstF - (citem3KS.OffenStdF ?? 0) - (citem3KS.OffenMat ?? 0);

                //Material
                var sollkosten = sollkostenArbeitsarten.Where(o => o.AbschnittId == abs.art_id_projabschnitt && o.ArbeitsArtId == null).OrderBy(o => o.ArbeitsArtName).FirstOrDefault();
                // The first section creates the material row and its three title rows. Later
                // sections only add their open material, target and calculated amounts.
                if (isFirst)
                {
                    //Sollkosten
                    citem3KM = new CockbitItem { Level = 3, ItemType = CockbitItemType.Material, Name = "Material", ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = -1, OffenStdH = null, OffenStdF = null, OffenMat = abs.projartikel_vist_mat, SollH = null, SollF = sollkosten != null ? sollkosten.SollF : 0, CalcF = sollkosten != null ? sollkosten.CalcF : 0, Id = abs.id, VIstStdBackColor = _disableBrush, VIstMatBackColor = _disableBrush, IsMatEditVisible = false, IsMatReadOnlyVisible = true, IsOfferte = isOfferte, TooltipOffenMat = TableTxt.GetTxt("config", "TooltipOffenMatAbschnitt").txt_name, Sec = Sec, MatGKZ = item.projstrukt_matGKZ ?? 0, StdGKZ = item.projstrukt_stdGKZ ?? 0 };
                    citem2AK.Childs.Add(citem3KM);
                    citem3KM.Parent = citem2AK;

                    if (withEvent)
                    {
                        citem3KM.HasChangeEvent = true;
                        citem3KM.Stundensatz = stundensatz;
                        citem3KM.PropertyChanged += ChangeOffen;
                    }

                    //Lager
                    citem4LT = new CockbitItem { Level = 4, ItemType = CockbitItemType.StücklisteTitel, Name = "Lagermaterial  ", ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = -1, Sec = Sec };
                    citem3KM.Childs.Add(citem4LT);
                    citem4LT.Parent = citem3KM;

                    //Mobilien
                    citem4MT = new CockbitItem { Level = 4, ItemType = CockbitItemType.MobilienTitel, Name = "Mobilien", ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = -1, Sec = Sec };
                    citem3KM.Childs.Add(citem4MT);
                    citem4MT.Parent = citem3KM;

                    //Kreditoren
                    citem4KT = new CockbitItem { Level = 4, ItemType = CockbitItemType.KreditorenTitel, Name = "Kreditoren", ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = -1, Sec = Sec };
                    citem3KM.Childs.Add(citem4KT);
                    citem4KT.Parent = citem3KM;
                }
                else
                {
                    citem3KM.OffenMat += abs.projartikel_vist_mat ?? 0;
                    if (sollkosten != null) citem3KM.SollF += sollkosten.SollF;
                    if (sollkosten != null) citem3KM.CalcF += sollkosten.CalcF;
                    citem3KM.MatGKZ += item.projstrukt_matGKZ ?? 0;
                    citem3KM.StdGKZ += item.projstrukt_stdGKZ ?? 0;
                }

                // Each title row's IstF grows with +=, so after the last section it holds the sum
                // over all sections.
                double folgeTotal = 0;
                foreach (var lager in _allLager.Where(o => o.projstrukt_id == item.projstrukt_id && o.art_id_projabschnitt == abs.art_id_projabschnitt).OrderBy(o => o.stuecklistehead_datum).ThenBy(o => o.stuecklistehead_name).ThenBy(o => o.stuecklistehead_id))
                {
                    CockbitItem citem5LI = new CockbitItem { Level = 5, ItemType = CockbitItemType.StücklisteEinteilung, StkHeadDatum = lager.stuecklistehead_datum, Name = lager.stuecklistehead_name, IstH = null, IstF = lager.stuecklisteEinteilung_value, ProjStruktId = item.projstrukt_id, ProjId = _projektId, AbschnittId = abs.art_id_projabschnitt ?? 0, Sec = Sec };
                    citem4LT.Childs.Add(citem5LI);
                    citem5LI.Parent = citem4LT;
                    folgeTotal += lager.stuecklisteEinteilung_value;
                }
                citem4LT.IstH = null;
                citem4LT.IstF += folgeTotal;

                double citem4MTIstH = 0;
                foreach (var mobil in _allMobilien.Where(o => o.projstrukt_id == item.projstrukt_id && o.art_id_projabschnitt == abs.art_id_projabschnitt).OrderBy(o => o.mobilie_datum).ThenBy(o => o.art_name))
                {
                    CockbitItem citem5MI = new CockbitItem
                    {
                        Level = 5,
                        ItemType = CockbitItemType.Mobilie,
                        Name = mobil.art_name,
                        MobilieDatum = mobil.mobilie_datum,
                        MobilieEinheit = mobil.txt_name,
                        ProjStruktId = item.projstrukt_id,
                        ProjId = _projektId,
                        AbschnittId = abs.art_id_projabschnitt ?? 0,
                        IstH = null,
                        MobilieEKP = mobil.mobilie_ekp,
                        MobilieGKZ = mobil.art_gkz * 100,
                        MobilieBetrag = Utils.Round05(mobil.mobilie_ekp * (1 + mobil.art_gkz)),
                        MobilieAnzahl = mobil.mobilie_anzahl,
                        MobilieTotal = (mobil.mobilie_anzahl ?? 0) * Utils.Round05(mobil.mobilie_ekp * (1 + mobil.art_gkz)),
                        Sec = Sec
                    };
                    citem4MTIstH += citem5MI.MobilieTotal;
                    citem4MT.Childs.Add(citem5MI);
                    citem5MI.Parent = citem4MT;
                }
                citem4MT.IstH = null;
                citem4MT.IstF += citem4MTIstH;

                double citem4KTIstH = 0;
                foreach (var kredit in _allKreditoren.Where(o => o.projstrukt_id == item.projstrukt_id && o.art_id_projabschnitt == abs.art_id_projabschnitt).OrderBy(o => o.kreditorhead_nr).ThenBy(o => o.kreditorhead_datum))
                {
                    double kreditBrutto = Utils.Round05(kredit.kreditor_bruttobetrag / (1 + Utils.GetMWST(_projektId, kredit.kreditorhead_datum) / 100));
                    CockbitItem citem5KI = new CockbitItem
                    {
                        Level = 5,
                        ItemType = CockbitItemType.Kreditor,
                        Name = kredit.kreditorhead_nr,
                        KreditorHeadDatum = kredit.kreditorhead_datum,
                        KreditorHeadKunde = kredit.kundenName,
                        KreditorBrutto = kreditBrutto,
                        KreditorGKZ = TableTxt.KreditorGKZ(),
                        KreditorSkonto = kredit.kreditorhead_skonto * 100,
                        ProjStruktId = item.projstrukt_id,
                        ProjId = _projektId,
                        AbschnittId = abs.art_id_projabschnitt ?? 0,
                        KreditorBemerkung = kredit.kreditor_bemerkung,
                        KreditorTotal = Utils.Round05((kreditBrutto * (1 + TableTxt.KreditorGKZ() / 100)) * (1 - (kredit.kreditorhead_skonto ?? 0))),
                        Sec = Sec
                    };
                    citem4KTIstH += citem5KI.KreditorTotal;
                    citem4KT.Childs.Add(citem5KI);
                    citem5KI.Parent = citem4KT;
                }
                citem4KT.IstH = null;
                citem4KT.IstF += citem4KTIstH;

                citem3KM.IstH = null;
                // The material actual is rebuilt from the three cumulative title rows on every
                // pass.
                citem3KM.IstF = citem4LT.IstF + citem4MT.IstF + citem4KT.IstF;
                citem3KM.Gewinn = citem3KM.SollF - citem3KM.IstF - (citem3KM.OffenStdF ?? 0) - (citem3KM.OffenMat ?? 0);

                // The merged row's figures come from its children, which already include all
                // sections so far.
                citem2AK.IstH = citem3KM.IstH ?? 0 + citem3KS.IstH ?? 0;
                citem2AK.IstF = citem3KM.IstF + citem3KS.IstF;
                citem2AK.SollH = citem3KM.SollH ?? 0 + citem3KS.SollH ?? 0;
                citem2AK.SollF = citem3KM.SollF + citem3KS.SollF;
                citem2AK.CalcF = citem3KM.CalcF + citem3KS.CalcF;
                citem2AK.Gewinn = citem2AK.SollF - citem2AK.IstF - (citem2AK.OffenStdF ?? 0) - (citem2AK.OffenMat ?? 0);

                //Summen
                allIstH = citem2AK.IstH ?? 0;
                // Assigned, not added: the merged row already holds the running totals, so after
                // the last section the accumulators equal its figures.
                allIstF = citem2AK.IstF;
                allVIstStdH = citem2AK.OffenStdH;
                allVIstStdF = citem2AK.OffenStdF;
                allVIstMat = citem2AK.OffenMat;
                allSollH = citem2AK.SollH ?? 0;
                allSollF = citem2AK.SollF;
                allCalcF = citem2AK.CalcF ?? 0;

                // From the next section on, the existing rows are extended instead of created.
                isFirst = false;
            }
            // Appendices are merged into the same combined rows, and their work types into the
            // shared work type rows. Without sections there are no combined rows, so appendices
            // get their own rows as in the section view.
            if (citem2AK == null)
                InsertAnhang(citem1K, item.projstrukt_id, ref allIstH, ref allIstF, ref allVIstStdH, ref allVIstStdF, ref allVIstMat, ref allSollH, ref allSollF);
            else
                InsertAnhangSumme(citem2AK, citem3KS, citem3KM, item.projstrukt_id, arbeitsartenDic, ref allIstH, ref allIstF, ref allVIstStdH, ref allVIstStdF, ref allVIstMat, ref allSollH, ref allSollF);
        }

        /// <summary>
        /// Adds each non-offer appendix of a sub-project as a level 2 row with summary Stunden and
        /// Material rows and no booking detail. Open values combine the appendix's own values with
        /// those of its sections. Open hours are priced at the appendix's own target hourly rate.
        /// </summary>
        private void InsertAnhang(CockbitItem citem1K, int projstruktId, ref double allIstH, ref double allIstF, ref double? allVIstStdH, ref double? allVIstStdF, ref double? allVIstMat, ref double allSollH, ref double allSollF)
        {
            foreach (var anh in _allProjStrukt.Where(o => o.projstrukt_idfrom == projstruktId))
            {
                if (!Utils.IsOfferte(anh.txt_projstatus_id))
                {
                    //Sollkosten holen
                    List<CockbitBuchung> sollkostenArbeitsarten = new List<CockbitBuchung>();
                    // The returned value is the appendix's average target hourly rate, even though
                    // the variable is named sollkosten.
                    double sollkosten = InitSollKosten(anh.projstrukt_id, sollkostenArbeitsarten, anh.projstrukt_stdGKZ ?? 0, anh.projstrukt_matGKZ ?? 0);
                    double vistMat = anh.projstrukt_vist_mat ?? 0;
                    double vistStd = anh.projstrukt_vist_std ?? 0;

                    // Section open values are added on top of the appendix's own open values.
                    var vistAbschnitt = _allAbschnitte.Where(o => o.projstrukt_id == anh.projstrukt_id).ToList();
                    foreach (var abs in vistAbschnitt)
                    {
                        vistMat += abs.projartikel_vist_mat ?? 0;
                        vistStd += abs.projartikel_vist_std ?? 0;
                    }

                    double citem3KSSollH = 0;
                    double citem3KSSollF = 0;
                    double citem3KSIstH = 0;
                    double citem3KSIstF = 0;
                    double citem3KMSollF = 0;
                    // Entries without a work type are material targets; the others carry hour
                    // targets and get their bookings from this appendix and section.
                    foreach (var ta in sollkostenArbeitsarten)
                    {
                        if (ta.ArbeitsArtId == null)
                        {
                            citem3KMSollF += ta.SollF;
                        }
                        else
                        {
                            ta.Buchung = _allBuchung.Where(o => o.projstrukt_id == anh.projstrukt_id && o.art_id_arbeitsart == ta.ArbeitsArtId && o.art_id_projabschnitt == ta.AbschnittId).OrderBy(o => o.std_datum).ThenBy(o => o.proj_guiname).ToList();
                            citem3KSIstH += ta.IstH;
                            citem3KSIstF += ta.IstF;
                            citem3KSSollH += ta.SollH;
                            citem3KSSollF += ta.SollF;
                        }
                    }

                    double citem3KMIstF = 0;
                    // The appendix material actual adds stock values, mobilie_total and creditor
                    // amounts. A creditor amount is rechnungsbetrag × (1 + KreditorGKZ/100) × (1 −
                    // skonto): 1000, 10 percent and 0.02 give 1078.
                    foreach (var lager in _allLager.Where(o => o.projstrukt_id == anh.projstrukt_id))
                        citem3KMIstF += lager.stuecklisteEinteilung_value;
                    foreach (var mobil in _allMobilien.Where(o => o.projstrukt_id == anh.projstrukt_id))
                        citem3KMIstF += mobil.mobilie_total ?? 0;
                    foreach (var kredit in _allKreditoren.Where(o => o.projstrukt_id == anh.projstrukt_id))
                        citem3KMIstF += (kredit.kreditorhead_rechnungsbetrag ?? 0) * (1 + TableTxt.KreditorGKZ() / 100) * (1 - (kredit.kreditorhead_skonto ?? 0));

                    // Profit = (hours + material target) − (hours + material actual) − open hours
                    // amount − open material.
                    CockbitItem citem2AK = new CockbitItem { Level = 2, ItemType = CockbitItemType.Abschnitt, Name = anh.projstrukt_name, ProjStruktId = anh.projstrukt_id, ProjId = _projektId, AbschnittId = 0, OffenStdH = vistStd, OffenStdF = Utils.Round05(vistStd * sollkosten), OffenMat = vistMat, IstH = citem3KSIstH, IstF = citem3KSIstF + citem3KMIstF, SollH = citem3KSSollH, SollF = citem3KSSollF + citem3KMSollF, Gewinn = (citem3KSSollF + citem3KMSollF) - (citem3KSIstF + citem3KMIstF) - Utils.Round05((vistStd * sollkosten)) - vistMat, Sec = Sec, ExcelAusgabe = true, IsOfferte = false, MatGKZ = anh.projstrukt_matGKZ ?? 0, StdGKZ = anh.projstrukt_stdGKZ ?? 0 };
                    citem1K.Childs.Add(citem2AK);
                    citem2AK.Parent = citem1K;

                    // Appendix rows are read-only and get no change handler.
                    CockbitItem citem2KS = new CockbitItem { Level = 3, ItemType = CockbitItemType.Stunden, Name = "Stunden", ProjStruktId = anh.projstrukt_id, ProjId = _projektId, AbschnittId = 0, OffenStdH = vistStd, OffenStdF = Utils.Round05(vistStd * sollkosten), OffenMat = null, IstH = citem3KSIstH, IstF = citem3KSIstF, SollH = citem3KSSollH, SollF = citem3KSSollF, VIstStdBackColor = _disableBrush, VIstMatBackColor = _disableBrush, IsStdReadOnlyVisible = true, IsOfferte = false, TooltipOffenStd = TableTxt.GetTxt("config", "TooltipStdOffenAnhang").txt_name, Sec = Sec, MatGKZ = anh.projstrukt_matGKZ ?? 0, StdGKZ = anh.projstrukt_stdGKZ ?? 0 };
                    citem2AK.Childs.Add(citem2KS);
                    citem2KS.Parent = citem2AK;

                    //Material
                    CockbitItem citem2KM = new CockbitItem { Level = 3, ItemType = CockbitItemType.Material, Name = "Material", ProjStruktId = anh.projstrukt_id, ProjId = _projektId, AbschnittId = 0, OffenStdH = null, OffenStdF = null, OffenMat = vistMat, IstF = citem3KMIstF, SollH = null, SollF = citem3KMSollF, VIstStdBackColor = _disableBrush, VIstMatBackColor = _disableBrush, IsMatReadOnlyVisible = true, IsOfferte = false, TooltipOffenMat = TableTxt.GetTxt("config", "TooltipOffenMatAbschnitt").txt_name, Sec = Sec, MatGKZ = anh.projstrukt_matGKZ ?? 0, StdGKZ = anh.projstrukt_stdGKZ ?? 0 };
                    citem2AK.Childs.Add(citem2KM);
                    citem2KM.Parent = citem2AK;

                    //Summen
                    allIstH += citem2AK.IstH ?? 0;
                    // No calculated amount is passed back, so appendices do not change the Kosten
                    // row's CalcF.
                    allIstF += citem2AK.IstF;
                    allVIstStdH += citem2AK.OffenStdH;
                    allVIstStdF += citem2AK.OffenStdF;
                    allVIstMat += citem2AK.OffenMat;
                    allSollH += citem2AK.SollH ?? 0;
                    allSollF += citem2AK.SollF;
                }
            }
        }

        /// <summary>
        /// Merged-view version of InsertAnhang. It computes the same appendix figures but adds them
        /// into the merged section, Stunden and Material rows instead of creating new ones. Its
        /// work types join the shared rows by name.
        /// </summary>
        private void InsertAnhangSumme(CockbitItem citem2AK, CockbitItem citem3KS, CockbitItem citem3KM, int projstruktId, Dictionary<string, CockbitItem> arbeitsartenDic, ref double allIstH, ref double allIstF, ref double? allVIstStdH, ref double? allVIstStdF, ref double? allVIstMat, ref double allSollH, ref double allSollF)
        {
            foreach (var anh in _allProjStrukt.Where(o => o.projstrukt_idfrom == projstruktId))
            {
                if (!Utils.IsOfferte(anh.txt_projstatus_id))
                {
                    //Sollkosten holen
                    List<CockbitBuchung> sollkostenArbeitsarten = new List<CockbitBuchung>();
                    double sollkosten = InitSollKosten(anh.projstrukt_id, sollkostenArbeitsarten, anh.projstrukt_stdGKZ ?? 0, anh.projstrukt_matGKZ ?? 0);
                    double vistMat = anh.projstrukt_vist_mat ?? 0;
                    double vistStd = anh.projstrukt_vist_std ?? 0;

                    var vistAbschnitt = _allAbschnitte.Where(o => o.projstrukt_id == anh.projstrukt_id).ToList();
                    foreach (var abs in vistAbschnitt)
                    {
                        vistMat += abs.projartikel_vist_mat ?? 0;
                        vistStd += abs.projartikel_vist_std ?? 0;
                    }

                    double citem3KSSollH = 0;
                    double citem3KSSollF = 0;
                    double citem3KSIstH = 0;
                    double citem3KSIstF = 0;
                    double citem3KMSollF = 0;
                    foreach (var ta in sollkostenArbeitsarten)
                    {
                        if (ta.ArbeitsArtId == null)
                        {
                            citem3KMSollF += ta.SollF;
                        }
                        else
                        {
                            // Bookings are loaded into ta.Buchung, but no booking rows are added
                            // here.
                            ta.Buchung = _allBuchung.Where(o => o.projstrukt_id == anh.projstrukt_id && o.art_id_arbeitsart == ta.ArbeitsArtId && o.art_id_projabschnitt == ta.AbschnittId).OrderBy(o => o.std_datum).ThenBy(o => o.proj_guiname).ToList();
                            citem3KSIstH += ta.IstH;
                            citem3KSIstF += ta.IstF;
                            citem3KSSollH += ta.SollH;
                            citem3KSSollF += ta.SollF;

                            CockbitItem arbeitsArtHead;
                            // An appendix work type with a new name gets its own level 4 row; an
                            // existing name adds into the row from the sections.
                            if (!arbeitsartenDic.TryGetValue(ta.ArbeitsArtName, out arbeitsArtHead))
                            {
                                arbeitsArtHead = new CockbitItem { Level = 4, ItemType = CockbitItemType.StundenBuchungArbeitsart, Name = ta.ArbeitsArtName, ProjStruktId = anh.projstrukt_id, ProjId = _projektId, AbschnittId = -1, IstH = ta.IstH, IstF = ta.IstF, SollH = ta.SollH, SollF = ta.SollF, CalcF = ta.CalcF, Sec = Sec };
                                citem3KS.Childs.Add(arbeitsArtHead);
                                arbeitsArtHead.Parent = citem3KS;

                                arbeitsartenDic.Add(ta.ArbeitsArtName, arbeitsArtHead);
                            }
                            else
                            {
                                arbeitsArtHead.IstH += ta.IstH;
                                arbeitsArtHead.IstF += ta.IstF;
                                arbeitsArtHead.SollH += ta.SollH;
                                arbeitsArtHead.SollF += ta.SollF;
                                arbeitsArtHead.CalcF += ta.CalcF;
                            }
                        }
                    }

                    double citem3KMIstF = 0;
                    foreach (var lager in _allLager.Where(o => o.projstrukt_id == anh.projstrukt_id))
                    {
                        citem3KMIstF += lager.stuecklisteEinteilung_value;
                    }
                    foreach (var mobil in _allMobilien.Where(o => o.projstrukt_id == anh.projstrukt_id))
                        citem3KMIstF += mobil.mobilie_total ?? 0;
                    foreach (var kredit in _allKreditoren.Where(o => o.projstrukt_id == anh.projstrukt_id))
                        citem3KMIstF += (kredit.kreditorhead_rechnungsbetrag ?? 0) * (1 + TableTxt.KreditorGKZ() / 100) * (1 - (kredit.kreditorhead_skonto ?? 0));

                    // The merged section row absorbs the appendix's open values, actuals, targets
                    // and profit.
                    citem2AK.OffenStdH += vistStd;
                    citem2AK.OffenStdF += Utils.Round05(vistStd * sollkosten);
                    citem2AK.OffenMat += vistMat;
                    citem2AK.IstH += citem3KSIstH;
                    citem2AK.IstF += citem3KSIstF + citem3KMIstF;
                    citem2AK.SollH += citem3KSSollH;
                    citem2AK.SollF += citem3KSSollF + citem3KMSollF;
                    citem2AK.Gewinn += (citem3KSSollF + citem3KMSollF) - (citem3KSIstF + citem3KMIstF) - Utils.Round05(vistStd * sollkosten) - vistMat;
                    citem2AK.MatGKZ += anh.projstrukt_matGKZ ?? 0;
                    citem2AK.StdGKZ += anh.projstrukt_stdGKZ ?? 0;

                    // The Stunden row takes the hour part; the Material row below takes the
                    // material part.
                    citem3KS.OffenStdH += vistStd;
                    citem3KS.OffenStdF += Utils.Round05(vistStd * sollkosten);
                    citem3KS.IstH += citem3KSIstH;
                    citem3KS.IstF += citem3KSIstF;
                    citem3KS.SollH += citem3KSSollH;
                    citem3KS.SollF += citem3KSSollF;
                    citem3KS.MatGKZ += anh.projstrukt_matGKZ ?? 0;
                    citem3KS.StdGKZ += anh.projstrukt_stdGKZ ?? 0;

                    citem3KM.OffenMat += vistMat;
                    citem3KM.IstF += citem3KMIstF;
                    citem3KM.SollF += citem3KMSollF;
                    citem3KM.MatGKZ += anh.projstrukt_matGKZ ?? 0;
                    citem3KM.StdGKZ += anh.projstrukt_stdGKZ ?? 0;

                    //Summen
                    allIstH += citem3KSIstH;
                    // Added on top of the merged totals that CreateAbschnitteSumme left in the
                    // accumulators.
                    allIstF += citem3KSIstF + citem3KMIstF;
                    allVIstStdH += vistStd;
                    allVIstStdF += Utils.Round05(vistStd * sollkosten);
                    allVIstMat += vistMat;
                    allSollH += citem3KSSollH;
                    allSollF += citem3KSSollF + citem3KMSollF;
                }
            }
        }

        /// <summary>
        /// Depth-first walk that detaches ChangeOffen from every row flagged with HasChangeEvent
        /// and clears the flag.
        /// </summary>
        private void RemoveChangeEvent(CockbitItem item)
        {
            foreach (var child in item.Childs)
                RemoveChangeEvent(child);
            if (item.HasChangeEvent)
            {
                item.PropertyChanged -= ChangeOffen;
                item.HasChangeEvent = false;
            }
        }

        /// <summary>
        /// Handles an edit of a wired row. Income rows drop any open values, and Material or
        /// Stunden rows drop the column that does not belong to them. A Kosten row saves its open
        /// values on the sub-project. A Stunden or Material row saves them on its section article.
        /// Both then push the new sums up through UpdateVIstRek and save.
        /// </summary>
        private void ChangeOffen(object sender, PropertyChangedEventArgs e)
        {
            // CalcF and tooltip refreshes come from UpdateCockpitItems and UpdateCalc, not from
            // user edits, so they are ignored.
            if (e.PropertyName == nameof(CockbitItem.CalcF) || e.PropertyName == nameof(CockbitItem.TooltipCalcFr)) return;
            CockbitItem item = sender as CockbitItem;
            // Ignored while UpdateTab is building.
            if (item != null && !_updating)
            {
                // Open values are cleared on an income row, and each cleared property re-enters
                // this handler.
                if (item.ItemType == CockbitItemType.Einnahme)
                {
                    item.OffenStdH = null;
                    item.OffenStdF = null;
                    item.OffenMat = null;
                }
                else if (item.ItemType == CockbitItemType.Material && item.OffenStdF != null)
                {
                    // A Material row keeps no open hours amount.
                    item.OffenStdF = null;
                }
                else if (item.ItemType == CockbitItemType.Stunden && item.OffenMat != null)
                {
                    item.OffenMat = null;
                }
                else if (item.ItemType == CockbitItemType.Kosten)
                {
                    // Only the first section row is checked for open values before the user is
                    // asked.
                    var child = item.Childs.FirstOrDefault();
                    // warnung in Abschnitt gesetzte Werte löschen
                    if (child != null && (child.OffenStdH != null || child.OffenMat != null))
                    {
                        // warnung wenn Abschnitt Werte enthält
                        if (!BDEMessage.ShowQuestion("Sollen wirklich alle Werte der Abschnitte überschrieben werden?"))
                            return; // abbruch
                        // On confirmation, every section's open values are cleared in the rows and
                        // on their articles. On refusal the method returns before anything is
                        // written, and the row keeps the typed value.
                        ClearVistRek(item);
                    }

                    // Set for every Kosten row built by CreateCockbitItems, but not for the grand
                    // total's Kosten row, which therefore never saves.
                    if (item.Projstrukt != null)
                    {
                        // Detached so that setting OffenStdF and Gewinn does not re-enter this
                        // handler.
                        if (item.HasChangeEvent)
                            item.PropertyChanged -= ChangeOffen;
                        if (e.PropertyName == nameof(item.OffenStdH))
                        {
                            // The open hours amount is hours × Stundensatz: 40 h at 90 gives 3600.
                            // Cleared hours give null.
                            item.OffenStdF = item.OffenStdH * item.Stundensatz;
                        }
                        item.Gewinn = item.SollF - item.IstF - (item.OffenStdF ?? 0) - (item.OffenMat ?? 0);
                        if (item.HasChangeEvent)
                            item.PropertyChanged += ChangeOffen;
                        // The row's open values become the sub-project's own values, and
                        // UpdateVIstRek updates the result row above.
                        item.Projstrukt.projstrukt_vist_std = item.OffenStdH;
                        item.Projstrukt.projstrukt_vist_mat = item.OffenMat;
                        UpdateVIstRek(item.Parent, CockpitUpdateType.Alle);
                        DBService.BDE.UpdateObject(item.Projstrukt);
                        DBService.BDE.SaveChanges();
                    }
                }
                else if (item.ItemType == CockbitItemType.Stunden || item.ItemType == CockbitItemType.Material)
                {
                    projartikel pa;
                    // The article is read under the shared projartikel lock.
                    lock (TableLock.projartikel_lock) { pa = DBService.BDE.projartikel.Where(o => o.id == item.Id).FirstOrDefault(); }
                    if (pa != null)
                    {
                        // Hour edits also recompute the amount from the stored hourly rate, then
                        // update the section and the rows above for the hours columns only.
                        if (e.PropertyName == nameof(item.OffenStdH))
                        {
                            if (item.HasChangeEvent)
                                item.PropertyChanged -= ChangeOffen;
                            item.OffenStdF = item.OffenStdH * item.Stundensatz;
                            item.Gewinn = item.SollF - item.IstF - (item.OffenStdF ?? 0) - (item.OffenMat ?? 0);
                            if (item.HasChangeEvent)
                                item.PropertyChanged += ChangeOffen;
                            pa.projartikel_vist_std = item.OffenStdH;
                            UpdateVIstRek(item.Parent, CockpitUpdateType.Stunden);
                        }
                        // Material edits only recompute the profit before the sums above are
                        // updated.
                        if (e.PropertyName == nameof(item.OffenMat))
                        {
                            if (item.HasChangeEvent)
                                item.PropertyChanged -= ChangeOffen;
                            item.Gewinn = item.SollF - item.IstF - (item.OffenStdF ?? 0) - (item.OffenMat ?? 0);
                            if (item.HasChangeEvent)
                                item.PropertyChanged += ChangeOffen;
                            pa.projartikel_vist_mat = item.OffenMat;
                            UpdateVIstRek(item.Parent, CockpitUpdateType.Material);
                        }
                        // Saved for every accepted property change of these rows, including names
                        // other than the two handled above.
                        DBService.BDE.UpdateObject(pa);
                        DBService.BDE.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the open values of every descendant row. Section articles of Stunden and Material
        /// rows that had values get both columns set to null; they are stored by the SaveChanges
        /// that ChangeOffen calls afterwards.
        /// </summary>
        private void ClearVistRek(CockbitItem item)
        {
            foreach (var child in item.Childs)
            {
                if (child.ItemType == CockbitItemType.Stunden || child.ItemType == CockbitItemType.Material)
                {
                    if (child.OffenMat != null || child.OffenStdH != null)
                    {
                        projartikel pa;
                        lock (TableLock.projartikel_lock) { pa = DBService.BDE.projartikel.Where(o => o.id == child.Id).FirstOrDefault(); }
                        if (pa != null)
                        {
                            pa.projartikel_vist_std = null;
                            pa.projartikel_vist_mat = null;
                            DBService.BDE.UpdateObject(pa);
                        }
                    }
                }
                // The handler is detached while the row is cleared, so clearing does not save
                // again or re-enter ChangeOffen.
                if (child.HasChangeEvent)
                    child.PropertyChanged -= ChangeOffen;
                child.OffenMat = null;
                child.OffenStdH = null;
                child.OffenStdF = null;
                if (child.HasChangeEvent)
                    child.PropertyChanged += ChangeOffen;
                // Recursion reaches every level below the Kosten row.
                ClearVistRek(child);
            }
        }

        /// <summary>
        /// Walks from the given row up to the top and recomputes each row from its direct children:
        /// the open sums and profit, or the forecast result on the sub-project row. Reaching a
        /// Kosten row clears the sub-project's own open values, since they now come from the
        /// sections.
        /// </summary>
        private void UpdateVIstRek(CockbitItem parent, CockpitUpdateType type)
        {
            // Stops above the top row, whose Parent is null.
            if (parent == null) return;

            double? sumStdH = 0;
            double? sumStdF = 0;
            double? sumMat = 0;
            // Null values count as 0, so a child without open values adds nothing.
            foreach (var child in parent.Childs)
            {
                sumStdH += child.OffenStdH ?? 0;
                sumStdF += child.OffenStdF ?? 0;
                sumMat += child.OffenMat ?? 0;
            }
            // Detached so these property sets do not come back into ChangeOffen as edits.
            if (parent.HasChangeEvent)
                parent.PropertyChanged -= ChangeOffen;
            if (parent.ItemType == CockbitItemType.Teilprojekt)
            {
                // The sub-project row gets the forecast result: invoiced amount minus actual cost
                // minus open hours cost and open material.
                var kostenChild = parent.Childs.FirstOrDefault(o => o.ItemType == CockbitItemType.Kosten);
                var einnahmeChild = parent.Childs.FirstOrDefault(o => o.ItemType == CockbitItemType.Einnahme);
                // Invoiced 100000, actual cost 60000, open hours 15000 and open material 10000
                // give a forecast of 15000. An income row has no open values, so the sums come
                // from the Kosten row.
                parent.VIst = (einnahmeChild?.VIst ?? 0) - (kostenChild?.IstF ?? 0) - sumStdF - sumMat;
            }
            else
            {
                // The update type limits the columns that are overwritten. A material edit keeps
                // the hour sums, and a Kosten edit (Alle) refreshes both.
                if (type == CockpitUpdateType.Stunden || type == CockpitUpdateType.Alle)
                {
                    parent.OffenStdH = sumStdH;
                    parent.OffenStdF = sumStdF;
                }
                if (type == CockpitUpdateType.Material || type == CockpitUpdateType.Alle)
                {
                    parent.OffenMat = sumMat;
                }
                // Profit is recomputed with the same formula used when the rows are built.
                parent.Gewinn = parent.SollF - parent.IstF - (parent.OffenStdF ?? 0) - (parent.OffenMat ?? 0);
            }
            if (parent.HasChangeEvent)
                parent.PropertyChanged += ChangeOffen;

            // A Kosten row always carries its projstrukt here. The cleared values are written by
            // the SaveChanges in ChangeOffen.
            if (parent.ItemType == CockbitItemType.Kosten)
            {
                parent.Projstrukt.projstrukt_vist_mat = null;
                parent.Projstrukt.projstrukt_vist_std = null;
                DBService.BDE.UpdateObject(parent.Projstrukt);
            }
            // Continues up to the parent, so every ancestor is refreshed in one pass.
            UpdateVIstRek(parent.Parent, type);
        }

        /// <summary>
        /// Fills the target entries for one sub-project from its root article and returns the
        /// average target hourly rate.
        /// </summary>
        private double InitSollKosten(int projStruktId, List<CockbitBuchung> sollkostenArbeitsarten, double stdGKZ, double matGKZ)
        {
            v_projartikel abschnitt = _allArtikel.Where(o => o.projartikel_idto == null && o.projstrukt_id == projStruktId).FirstOrDefault();

            //Sollkosten holen
            FindSollKostenRek(new CockpitArtikel { Artikel = abschnitt }, sollkostenArbeitsarten, stdGKZ, matGKZ);

            double stundensatz = InitStundenSatz(sollkostenArbeitsarten);
            return stundensatz;

        }

        /// <summary>
        /// Hourly rate = sum of SollFoMarge / sum of target hours over the entries with a work type
        /// other than null or 0. 9000 for 100 h plus 4500 for 50 h gives 13500 / 150 = 90. It is 0
        /// when there are no target hours.
        /// </summary>
        private double InitStundenSatz(List<CockbitBuchung> sollkostenArbeitsarten)
        {
            double stundenSatz = 0;
            double sollH = 0;
            double sollFBet = 0;
            foreach (var ta in sollkostenArbeitsarten.Where(o=>o.ArbeitsArtId!=null && o.ArbeitsArtId!=0))
            {
                sollH += ta.SollH;
                sollFBet += ta.SollFoMarge;
            }
            if (sollH != 0)
                stundenSatz = sollFBet / sollH;
            return stundenSatz;
        }


        /// <summary>
        /// Depth-first walk over the article tree of one sub-project. A child points to its parent
        /// through projartikel_idto. Only leaf articles produce values; each value is multiplied by
        /// the quantities of all its ancestors and added to the entry for its section and work
        /// type. An entry with a null work type holds the material values.
        /// </summary>
        private void FindSollKostenRek(CockpitArtikel parent, List<CockbitBuchung> sollkostenArbeitsarten, double stdGKZ, double matGKZ)
        {
            // A null root, as when a sub-project has no root article, adds nothing.
            if (parent == null || parent.Artikel == null) return;

            // Stays true when the article has no children, so only leaves fill entries.
            bool firstLevel = true;
            foreach (var item in _allArtikel.Where(o => o.projartikel_idto == parent.Artikel.projartikel_id && o.projstrukt_id == parent.Artikel.projstrukt_id).ToList())
            {
                firstLevel = false;
                CockpitArtikel x = new CockpitArtikel { Artikel = item, Parent = parent };
                parent.Childs.Add(x);
                FindSollKostenRek(x, sollkostenArbeitsarten, stdGKZ, matGKZ);
            }

            if (firstLevel)
            {
                bool isPerEH = TableTxt.IsPerEinheit(parent.Artikel.txt_einheit_id);
                // Articles priced per unit (IsPerEinheit) contribute no quantity or cost.
                double sollMenge = parent.Artikel.projartikel_istmenge != null && !isPerEH ? (double)parent.Artikel.projartikel_istmenge : 0;

                double selbstkMat = parent.Artikel.proartikel_selbstkosten != null && !isPerEH ? (double)parent.Artikel.proartikel_selbstkosten : 0;

                double sollCalc = 0;
                double sollEkpMat = 0;
                double sollEkpStd = 0;
                double sollSelbstkMat = 0;
                double sollSelbstkStd = 0;
                // Calculated amount = ekp × quantity × (1 + surcharge/100), using the material or
                // hour surcharge depending on projartikel_arbeitsart. Purchase 50, quantity 10 and
                // 20 percent give 600.
                if (parent.Artikel.projartikel_ekp != null && parent.Artikel.projartikel_istmenge != null && !isPerEH)
                {
                    if (!parent.Artikel.projartikel_arbeitsart)
                    {
                        sollCalc = (double)((parent.Artikel.projartikel_ekp * parent.Artikel.projartikel_istmenge) * (1 + matGKZ / 100));
                        sollEkpMat = (double)(parent.Artikel.projartikel_ekp * parent.Artikel.projartikel_istmenge);
                        sollSelbstkMat = parent.Artikel.proartikel_selbstkosten ?? 0;
                    }
                    else
                    {
                        sollCalc = (double)((parent.Artikel.projartikel_ekp * parent.Artikel.projartikel_istmenge) * (1 + stdGKZ / 100));
                        sollEkpStd = (double)(parent.Artikel.projartikel_ekp * parent.Artikel.projartikel_istmenge);
                        sollSelbstkStd = parent.Artikel.proartikel_selbstkosten ?? 0;
                    }
                }
                // The amount behind the hourly rate starts from the leaf's cost price.
                double sollFoMarge = selbstkMat;

                // Scales the leaf values by each ancestor up to the root. Quantity, cost price and
                // calculated amount use istmenge; SollFoMarge and the purchase and cost-price sums
                // use projartikel_menge. A missing quantity counts as 1, so a leaf quantity of 2.5
                // under a group with istmenge 4 gives 10.
                CockpitArtikel citem = parent.Parent;
                while (citem != null)
                {
                    if (!TableTxt.IsPerEinheit(citem.Artikel.txt_einheit_id))
                    {
                        sollMenge = Math.Round(sollMenge * (citem.Artikel.projartikel_istmenge ?? 1), 2);
                        selbstkMat = Utils.Round05(selbstkMat * (citem.Artikel.projartikel_istmenge ?? 1));
                        sollCalc = Utils.Round05(sollCalc * (citem.Artikel.projartikel_istmenge ?? 1));
                        sollFoMarge = Utils.Round05(sollFoMarge * (citem.Artikel.projartikel_menge ?? 1));
                        sollEkpMat = sollEkpMat * (citem.Artikel.projartikel_menge ?? 1);
                        sollEkpStd = sollEkpStd * (citem.Artikel.projartikel_menge ?? 1);
                        sollSelbstkMat = sollSelbstkMat * (citem.Artikel.projartikel_menge ?? 1);
                        sollSelbstkStd = sollSelbstkStd * (citem.Artikel.projartikel_menge ?? 1);
                    }
                    else
                    {
                        // A per-unit ancestor zeroes all leaf values, and later ancestors keep
                        // them at zero.
                        sollMenge = 0;
                        selbstkMat = 0;
                        sollCalc = 0;
                        sollFoMarge = 0;
                        sollEkpMat = 0;
                        sollEkpStd = 0;
                        sollSelbstkMat = 0;
                        sollSelbstkStd = 0;
                    }
                    citem = citem.Parent;
                }

                int? arbeitsArtId = null;
                // Only work-type articles get a work-type id; all other leaves go into the
                // material entry of their section.
                if (parent.Artikel.art_arbeitsart == true) arbeitsArtId = parent.Artikel.art_id;
                // Entries are keyed by section and work type. An existing entry gets the leaf's
                // values added, otherwise a new one is created.
                CockbitBuchung ta = sollkostenArbeitsarten.Where(o => o.AbschnittId == parent.Artikel.art_id_projabschnitt && o.ArbeitsArtId == arbeitsArtId).FirstOrDefault();
                if (ta != null)
                {
                    ta.SollH += sollMenge;
                    ta.SollF += selbstkMat;
                    ta.CalcF += sollCalc;
                    ta.SollFoMarge += sollFoMarge;
                    ta.SollEkpMat += sollEkpMat;
                    ta.SollEkpStd += sollEkpStd;
                    ta.SollSelbstkMat += sollSelbstkMat;
                    ta.SollSelbstkStd += sollSelbstkStd;
                }
                else
                {
                    // A new entry takes the leaf's article name as its work-type name; a missing
                    // section id is stored as 0.
                    sollkostenArbeitsarten.Add(new CockbitBuchung { AbschnittId = parent.Artikel.art_id_projabschnitt ?? 0, ArbeitsArtId = arbeitsArtId, ArbeitsArtName = parent.Artikel.art_name, SollH = sollMenge, SollF = selbstkMat, CalcF = sollCalc, SollFoMarge = sollFoMarge, SollEkpMat = sollEkpMat, SollEkpStd = sollEkpStd, SollSelbstkMat = sollSelbstkMat, SollSelbstkStd = sollSelbstkStd });
                }
            }
        }
    }
}
