/*
 * Runs the recycling article tree. It remembers the current node for each tree mode and reacts to
 * context-menu actions, to drag-and-drop onto the current node, and to deletions and text
 * searches. Every new node goes through InsertArtikel, which fills a new art record, places it
 * among its parent's children and saves it. The buyer, customer and price structures are built as
 * chains of such inserts. A deletion gathers every affected article, marks each one deleted in
 * DBService.BDE and saves once. It then drops them from the TableArt caches, or re-attaches them
 * if the save throws. The search commands share a match list and a cursor kept in fields.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;

using GalaSoft.MvvmLight.CommandWpf;
using MELVELIX.View;
using Telerik.Windows.Controls;
using static MELVELIX.Utilities.Constants;
using System.Windows.Forms;
using System.Reflection.Emit;

namespace MELVELIX.ViewModel
{
    public class RecyclingViewModel : BaseViewModel
    {
        private Artikel _selectedArtikel;
        private Artikel _actualArtikel;
        /// <summary>
        /// Holds the last current node for each tree mode (Utils.RecyclingTreeMode). Switching
        /// modes can then restore the node through SetLastActualArtikel. Each mode keeps at most
        /// one entry, because the ActualArtikel setter replaces it.
        /// </summary>
        private readonly Dictionary<OutlookBarActions, Artikel> _actualArtikelDik = new Dictionary<OutlookBarActions, Artikel>();
        private bool _isRibbonVisible;
        private string _artikelFilter;
        private bool _keepOpenFilter;
        /// <summary>
        /// Search state shared by the filter commands. _findpos -1 means the match list must be
        /// rebuilt before the next step. Any other value is the index of the match selected last.
        /// </summary>
        private List<Artikel> _findlist = new List<Artikel>();
        private int _findpos = -1;

        public RelayCommand CreateKundenPreislisteCommand
        {
            get;
            set;
        }

        public RelayCommand ExecuteFilter
        {
            get;
            set;
        }

        public RelayCommand RedoFilter
        {
            get;
            set;
        }

        public RelayCommand CancelFilter
        {
            get;
            set;
        }

        /// <summary>
        /// The view's tree control. RedoFilterAction selects each search hit in it and scrolls the
        /// hit into view.
        /// </summary>
        public RadTreeView ArtikelTree
        {
            get;
            set;
        }

        public string FilterAbfallarten
        {
            get;
            set;
        }

        public RecyclingViewModel()
        {
            // The price-list command works on the current node cast to RecKunde. It is only
            // enabled while that node is a customer item (TxtArtId RecKundeItemId).
            this.CreateKundenPreislisteCommand = new RelayCommand(() => this.CreateKundenPreislisteExecute(this.ActualArtikel as RecKunde), new Func<bool>(this.CanCreateKundenPreislisteExecute));
            this.ExecuteFilter = new RelayCommand(new Action(this.ExecuteFilterAction), null);
            this.RedoFilter = new RelayCommand(new Action(this.RedoFilterAction), null);
            this.CancelFilter = new RelayCommand(new Action(this.CancelFilterAction), null);

            // The security name is assigned before LoadSecurity runs.
            ViewModelSecName = "RecyclingViewModel";
            LoadSecurity();
        }

        public Artikel SelectedArtikel
        {
            get
            {
                return this._selectedArtikel;
            }
            set
            {
                if (this._selectedArtikel != value)
                {
                    this._selectedArtikel = value;
                    base.OnPropertyChanged<Artikel>(() => this.SelectedArtikel);
                }
            }
        }

        /// <summary>
        /// If nothing was stored for the current tree mode, TryGetValue leaves lastArtikel null.
        /// The current node is then cleared.
        /// </summary>
        public void SetLastActualArtikel()
        {
            _actualArtikelDik.TryGetValue(Utils.RecyclingTreeMode, out Artikel lastArtikel);
            this.ActualArtikel = lastArtikel;
        }

        public Artikel ActualArtikel
        {
            get
            {
                return this._actualArtikel;
            }
            set
            {
                // There is no equality check. Assigning the same node again still refreshes its
                // data and raises the change notification.
                BusyIndicator.SetBusy();
                this._actualArtikel = value;
                // Remove comes before Add because Dictionary.Add throws on an existing key. A null
                // node is stored like any other value.
                _actualArtikelDik.Remove(Utils.RecyclingTreeMode);
                _actualArtikelDik.Add(Utils.RecyclingTreeMode, value);

                (this._actualArtikel as RecArtikel)?.UpdateArtikel();
                (this._actualArtikel as RecArtikelList)?.UpdateArtikel();

                // A customer's prices are refreshed in two steps. The buyer article prices are
                // recomputed for today first, and then every RecKundeArtikel child updates its
                // price from them.
                if (this._actualArtikel is RecKunde)
                {
                    Utils.UpdateAllAbnehmerArtikelPreise(DateTime.Today);

                    foreach (var item in this._actualArtikel.Childs)
                    {
                        (item as RecKundeArtikel)?.UpdatePreis(true);
                    }
                }

                // A single customer article gets the same refresh: all buyer prices for today
                // first, then only this article's price.
                if (this._actualArtikel is RecKundeArtikel)
                {
                    Utils.UpdateAllAbnehmerArtikelPreise(DateTime.Today);
                    (this._actualArtikel as RecKundeArtikel).UpdatePreis(true);
                }

                base.OnPropertyChanged<Artikel>(() => this.ActualArtikel);
            }
        }

        public string ArtikelFilter
        {
            get
            {
                return this._artikelFilter;
            }
            set
            {
                if (_artikelFilter != value)
                {
                    _artikelFilter = value;
                    base.OnPropertyChanged<string>(() => this.ArtikelFilter);
                }
            }
        }

        /// <summary>
        /// This property has no setter. EnableRibbonCommands raises its change by hand so that the
        /// ribbon reads the current tree mode again.
        /// </summary>
        public bool KundenPreislisteVisible
        {
            get { return Utils.RecyclingTreeMode == OutlookBarActions.Recycling_Kunden; }
        }

        public bool IsRibbonVisible
        {
            get
            {
                return this._isRibbonVisible;
            }
            set
            {
                if (!(this._isRibbonVisible == value))
                {
                    this._isRibbonVisible = value;
                    base.OnPropertyChanged<bool>(() => this.IsRibbonVisible);
                }
            }
        }

        public override void DisableRibbonCommands()
        {
            this.IsRibbonVisible = false;
        }

        public override void EnableRibbonCommands()
        {
            this.IsRibbonVisible = true;
            base.OnPropertyChanged<bool>(() => this.KundenPreislisteVisible);
        }

        /// <summary>
        /// Returns null when no node is given.
        /// </summary>
        public IEnumerable GetMenuItems(Artikel artikel)
        {
            return artikel?.GetMenuItems();
        }

        /// <summary>
        /// Dispatches a tree context-menu action to the node it was opened on. Actions not listed
        /// in the switch do nothing.
        /// </summary>
        public void MenuClick(ContextMenuItem menu, Artikel artikel)
        {
            switch (menu.Action)
            {
                case ContextMenuActions.Art_NewAbnehmerArtikel:
                    this.CreateNewAbnehmerArtikel(artikel, (menu.Data as Artikel), true);
                    break;
                case ContextMenuActions.Art_Deactivate:
                    this.UpdateArtikelActivating(artikel, false);
                    break;
                case ContextMenuActions.Art_Activate:
                    this.UpdateArtikelActivating(artikel, true);
                    break;
                case ContextMenuActions.Art_Delete:
                    this.DeleteArtikel(artikel);
                    break;
                case ContextMenuActions.Art_EintragLöschen:
                    {
                        // Both ids are read before the delete, because DeleteArtikel asks for
                        // confirmation and may also remove other records. A null raw material id
                        // becomes key 0.
                        var id = artikel.Art.art_id;
                        var idRoh = artikel.Art.art_id_rohmaterial;
                        // Cached buyer prices are only dropped when the user confirmed the delete,
                        // it succeeded, and the current node is a buyer article item. The customer
                        // article price below is refreshed in every case.
                        if (this.DeleteArtikel(artikel) && this.ActualArtikel is RecAbnehmerArtikelItem)
                        {
                            Utils.DeleteAbnehmerArtikelPreise(idRoh.GetValueOrDefault(), id);
                        }
                        (this.ActualArtikel as RecKundeArtikel)?.UpdatePreis(true);
                    }
                    break;
                case ContextMenuActions.Art_ShowPreisliste:
                    Utils.ShowPreisliste(artikel);
                    break;
                case ContextMenuActions.Art_ResetMarge:
                    {
                        RecKundeArtikel kundeArtikel = artikel as RecKundeArtikel;
                        if (kundeArtikel != null)
                        {
                            // Clearing the margin to null resets it. How null is interpreted is up
                            // to RecKundeArtikel.
                            kundeArtikel.MargeProzent = null;
                        }
                    }
                    break;
                case ContextMenuActions.Art_CreatePreisliste:
                    this.CreateKundenPreislisteExecute(artikel as RecKunde);
                    break;

                case ContextMenuActions.Art_ShowAll:
                    this.ShowAll(artikel, true);
                    break;
                case ContextMenuActions.Art_ShowActiv:
                    this.ShowAll(artikel, false);
                    break;
            }
        }

        /// <summary>
        /// Only touches direct children. With active true every child is shown. With false,
        /// inactive children are collapsed and active ones stay visible.
        /// </summary>
        private void ShowAll(Artikel artikel, bool active)
        {
            foreach (var item in artikel.Childs)
            {
                if (active || item.ArtAktiv)
                {
                    item.ItemVisibility = Visibility.Visible;
                }
                else
                {
                    item.ItemVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Inserts SelectedArtikel (the dragged node) under ActualArtikel (the drop target). The
        /// node built depends on the target's TxtArtId. CheckDragAndDrop first rejects every
        /// pairing not on its list.
        /// </summary>
        public void DragAndDropGridArtikel(int pos)
        {
            if (!CheckDragAndDrop(SelectedArtikel))
            {
                return;
            }

            Artikel newArtikel;
            int txt;
            // Dropping a recycling article on a customer creates a customer article. Under it goes
            // a component that carries the current price of the article's raw material.
            if (this.ActualArtikel.TxtArtId == TableTxt.RecKundeItemId)
            {
                {
                    newArtikel = new RecKundeArtikel(this);
                    InsertArtikel(SelectedArtikel.RecName, newArtikel, this.ActualArtikel, TableTxt.RecKundeArtikelId, false, null, SelectedArtikel.Art.art_id_rohmaterial, null, null, null, null);
                    Artikel rohArt;

                    Preis preis = null;
                    // The price is looked up under the raw material id, with 0 when there is none.
                    // If no article or price is found, the component gets a null Preis.
                    if (TableArt.PriceArtikelDictionary.TryGetValue(SelectedArtikel.Art.art_id_rohmaterial.GetValueOrDefault(), out rohArt))
                    {
                        var price = Utils.GetArtikelPrice(rohArt);
                        if (price != null)
                        {
                            preis = new Preis();
                            preis.ActualPreis = new BDEModel.preis()
                            {
                                art_id = -1,
                                preis_bereinigt = price.ActPreis,
                                preis_datumVon = price.GültigAb,
                                preis_changeDate = price.ChangeDate ?? DateTime.Today
                            };
                        }
                    }

                    var artikelKomp = new RecKundeArtikelKomponente()
                    {
                        Preis = preis
                    };

                    // The component links back to the dragged article through idFrom. It keeps the
                    // raw material id, so InsertArtikel gives it no sort position and it is placed
                    // by name.
                    InsertArtikel(SelectedArtikel.RecName, artikelKomp, newArtikel, TableTxt.RecKundeArtikelKomponenteId, false, null, SelectedArtikel.Art.art_id_rohmaterial, SelectedArtikel.Art.art_id, null, null, null);

                    // Every customer article under the customer is repriced, not just the new one.
                    foreach (var item in this._actualArtikel.Childs)
                    {
                        (item as RecKundeArtikel)?.UpdatePreis(true);
                    }
                }
            }
            else
            {
                if (this.ActualArtikel.TxtArtId == TableTxt.RecAbnehmerRohpreisId)
                {
                    // A buyer's price folder gets raw materials. The matching
                    // Bereitstellungskosten folder is the sibling with TxtArtId
                    // RecAbnehmerArtikelId, which CreateNewAbnehmer creates. Each new price item
                    // also gets a buyer article there.
                    Artikel artikelDir = this.ActualArtikel.Parent.Childs.Where(o => o.TxtArtId == TableTxt.RecAbnehmerArtikelId).FirstOrDefault();
                    // The existing price items are keyed by their raw material id to detect
                    // duplicates. ToDictionary throws if two children share an id or one has none.
                    var rohmatDic = this.ActualArtikel.Childs.ToDictionary(o=>o.Art.art_id_rohmaterial);

                    // A dropped category adds all raw materials beneath it, at any depth.
                    // Materials already present are skipped silently.
                    if (SelectedArtikel.TxtArtId == TableTxt.RecRohmaterialKategorieId)
                    {
                        InsertRohmaterialRek(SelectedArtikel, artikelDir, rohmatDic);
                    }
                    else if (!rohmatDic.ContainsKey(SelectedArtikel.Art.art_id))
                    {
                        newArtikel = new RecAbnehmerRohpreisItem();
                        // Both idFrom and the raw material id point at the dragged raw material.
                        // The first positional argument after the parent is gebinde, then addrId
                        // (null) follows.
                        InsertArtikel(SelectedArtikel.RecName, newArtikel, this.ActualArtikel, TableTxt.RecAbnehmerRohpreisItemId, SelectedArtikel.Art.art_gebinde.GetValueOrDefault(), null, SelectedArtikel.Art.art_id, SelectedArtikel.Art.art_id, SelectedArtikel.Art.art_volumen, SelectedArtikel.Art.art_taxgewicht, SelectedArtikel.Art.art_schuettdichte, false, SelectedArtikel.Art.art_nr);

                        if (artikelDir != null)
                        {
                            this.CreateNewAbnehmerArtikel(artikelDir, newArtikel, false);
                        }
                    }
                    else
                    {
                        // A single raw material that is already present is refused with a message,
                        // and nothing is inserted.
                        BDEMessage.ShowInfo("Der Abfallstoff wurde bereits hinzugefügt.");
                        return;
                    }

                    if (this.ActualArtikel is RecAbnehmerArtikelItem)
                    {
                        Utils.UpdateAbnehmerArtikelPreise((RecAbnehmerArtikelItem)this.ActualArtikel);
                    }
                }
                else
                {
                    if (this.ActualArtikel.TxtArtId == TableTxt.RecAbnehmerTransportId)
                    {
                        // A Gebinde already linked to this transport folder (same art_idfrom) is
                        // refused.
                        var dropItem = this.ActualArtikel.Childs.Where(o => o.Art.art_idfrom == SelectedArtikel.Art.art_id).FirstOrDefault();
                        if (dropItem != null)
                        {
                            BDEMessage.ShowInfo("Dieses Gebinde wurde bereits hinzugefügt.");
                            return;
                        }

                        txt = TableTxt.RecAbnehmerTransportItemId;
                        newArtikel = new RecAbnehmerTransportItem();
                    }
                    else if (this.ActualArtikel.TxtArtId == TableTxt.RecKundeArtikelId)
                    {
                        // Dropping a Bereitstellung item on a customer article adds a component
                        // that takes over the dragged item's Preis.
                        txt = TableTxt.RecKundeArtikelKomponenteId;
                        newArtikel = new RecKundeArtikelKomponente()
                        {
                            Preis = SelectedArtikel?.Preis
                        };
                    }
                    else if (this.ActualArtikel.TxtArtId == TableTxt.RecKundeId)
                    {
                        // Dropping on the customer root creates a customer for the dragged
                        // address. The address list is then refreshed.
                        CreateNewKunde(this.ActualArtikel, SelectedArtikel.Art.adr_id, SelectedArtikel.RecName);
                        this.ActualArtikel.OnPropertyChanged("AdressList");
                        return;
                    }
                    else if (this.ActualArtikel.TxtArtId == TableTxt.RecAbnehmerId)
                    {
                        // Dropping on the buyer root creates a buyer with its three subfolders, as
                        // CreateNewAbnehmer builds them.
                        CreateNewAbnehmer(this.ActualArtikel, SelectedArtikel.Art.adr_id, SelectedArtikel.RecName);
                        this.ActualArtikel.OnPropertyChanged("AdressList");
                        return;
                    }
                    else
                    {
                        // The remaining allowed target is a buyer article item, which receives a
                        // Bereitstellung or transport item as a component. The price-change event
                        // is raised before the component is inserted.
                        txt = TableTxt.RecAbnehmerArtikelItemKomponenteId;
                        newArtikel = new RecAbnehmerArtikelItemKomponente()
                        {
                            Preis = SelectedArtikel?.Preis
                        };
                        UpdateEvents.AbnehmerartikelPreisChanged(ActualArtikel.Art.art_id);
                    }

                    // The component's art_sort follows InsertArtikel. It is 1 with a raw material
                    // id, 2 for a Gebinde and 3 otherwise. For example, a transport item without
                    // raw material but with art_gebinde true lands at position 2.
                    InsertArtikel(SelectedArtikel?.RecName, newArtikel, this.ActualArtikel, txt, SelectedArtikel?.Art.art_gebinde ?? false, null, SelectedArtikel?.Art.art_id_rohmaterial, SelectedArtikel?.Art.art_id, SelectedArtikel?.Art.art_volumen, SelectedArtikel?.Art.art_taxgewicht, SelectedArtikel?.Art.art_schuettdichte, false);

                    if (this.ActualArtikel is RecAbnehmerArtikelItem)
                    {
                        Utils.UpdateAbnehmerArtikelPreise((RecAbnehmerArtikelItem)this.ActualArtikel);
                    }

                    (this.ActualArtikel as RecKundeArtikel)?.UpdatePreis(true);

                    // Tells the target to recompute its price sum after the new component.
                    ActualArtikel?.OnPropertyChanged("RecPreisSumme");
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, then deletes the node, its subtree and the records that reference
        /// it, depending on its type. Returns true only when the save succeeded. The pending
        /// deletions are kept in deleteLis so that the caches can be cleared afterwards, or the
        /// deletions undone.
        /// </summary>
        public bool DeleteArtikel(Artikel artikel)
        {
            if (!BDEMessage.ShowQuestion($"Wollen Sie den Eintrag '{artikel.RecName}' wirklich löschen?"))
            {
                return false;
            }

            // Every article whose art has been marked deleted in the context. After the save each
            // one is removed from TableArt. On failure each one is re-attached.
            List<Artikel> deleteLis = new List<Artikel>();
            int? preiseRohId = null;
            try
            {
                if (artikel.TxtArtId == TableTxt.RecAbnehmerItemId)
                {
                    // For a buyer, the articles in its Bereitstellungskosten folder are checked.
                    // If any cached article names one of them as art_id_abnehmer, a second
                    // confirmation is needed. The loop breaks after the first hit, so the question
                    // comes at most once.
                    Artikel rohmatArtikel = artikel.Childs.Where(o => o.TxtArtId == TableTxt.RecAbnehmerArtikelId).FirstOrDefault();
                    if (rohmatArtikel != null)
                    {
                        foreach (var item in rohmatArtikel.Childs)
                        {
                            if(TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_id_abnehmer == item.Art.art_id).FirstOrDefault().Value != null)
                            {
                                if (!BDEMessage.ShowQuestion("Es werden bereits Abfallarten dieses Abnehmers verwendet, wollen Sie ihn trotzdem löschen?"))
                                {
                                    return false;
                                }

                                break;
                            }
                        }
                    }

                    // The whole buyer subtree is marked deleted, children before parents.
                    this.DeleteRek(artikel.Childs, deleteLis);
                }
                else if (artikel.TxtArtId == TableTxt.RecAbnehmerRohpreisItemId)
                {
                    // An article whose art_idfrom points at this price item is the component that
                    // CreateNewAbnehmerArtikel created for it. If one exists, the price item is
                    // removed at once. Deletion then moves on to the component's parent, the buyer
                    // article item, so that item and its components go too.
                    var gebinde = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == artikel.Art.art_id).FirstOrDefault();
                    if (gebinde.Value != null)
                    {
                        DBService.BDE.DeleteObject(artikel.Art);
                        deleteLis.Add(artikel);
                        artikel.Parent.Childs.Remove(artikel);

                        // From here on, artikel is the buyer article item. The common steps below
                        // delete it and remove it from its parent.
                        artikel = gebinde.Value.Parent;

                        this.DeleteRek(artikel.Childs, deleteLis);
                    }
                }
                else if (artikel.TxtArtId == TableTxt.RecAbnehmerArtikelItemId)
                {
                    // A buyer article item that other articles use as art_id_abnehmer needs a
                    // second confirmation.
                    var abnehmerArtikel = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_id_abnehmer == artikel.Art.art_id).FirstOrDefault();
                    if (abnehmerArtikel.Value != null)
                    {
                        if (!BDEMessage.ShowQuestion("Der Abnehmer für diese Abfallart wird bereits verwendet, wollen Sie ihn trotzdem löschen?"))
                        {
                            return false;
                        }
                    }

                    // The first component with a raw material id leads to the price item it came
                    // from, through its art_idfrom. That price item is deleted as well, the
                    // reverse of the case above.
                    Artikel refRohArt = artikel.Childs.Where(o => o.Art.art_id_rohmaterial.HasValue).FirstOrDefault();
                    if (refRohArt != null)
                    {
                        var refArt = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_id == refRohArt.Art.art_idfrom).FirstOrDefault();
                        if (refArt.Value != null)
                        {
                            DBService.BDE.DeleteObject(refArt.Value.Art);
                            deleteLis.Add(refArt.Value);
                            refArt.Value.Parent.Childs.Remove(refArt.Value);
                        }
                    }

                    // When no component has a raw material id, key 0 is used, so only a cached
                    // entry under 0 would be touched; the entry is removed after the save.
                    preiseRohId = refRohArt?.Art.art_id_rohmaterial ?? 0;

                    this.DeleteRek(artikel.Childs, deleteLis);
                }
                else if (artikel.TxtArtId == TableTxt.RecKundeArtikelId)
                {
                    this.DeleteRek(artikel.Childs, deleteLis);
                }
                else if (artikel.TxtArtId == TableTxt.RecRohmaterialKategorieId)
                {
                    // For a raw material category, the article that references the category
                    // through art_idfrom is deleted with its children. The category's own subtree
                    // follows.
                    var dropItem = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == artikel.Art.art_id).FirstOrDefault();
                    if (dropItem.Value != null)
                    {
                        this.DeleteRek(dropItem.Value.Childs, deleteLis);

                        DBService.BDE.DeleteObject(dropItem.Value.Art);
                        dropItem.Value.Parent.Childs.Remove(dropItem.Value);
                        deleteLis.Add(dropItem.Value);
                    }

                    this.DeleteRek(artikel.Childs, deleteLis);
                }
                else if (artikel.TxtArtId == TableTxt.RecRohmaterialItemId)
                {
                    // For a single raw material, only the article that references it through
                    // art_idfrom is deleted. Nothing below the raw material is touched.
                    var dropItem = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == artikel.Art.art_id).FirstOrDefault();
                    if (dropItem.Value != null)
                    {
                        DBService.BDE.DeleteObject(dropItem.Value.Art);
                        dropItem.Value.Parent.Childs.Remove(dropItem.Value);
                        deleteLis.Add(dropItem.Value);
                    }
                }
                else if (artikel.TxtArtId == TableTxt.RecAbnehmerTransportItemId)
                {
                    // A transport item still used as a component in any buyer article cannot be
                    // deleted. The user is told to remove those components first.
                    if (TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == artikel.Art.art_id && o.Value.TxtArtId == TableTxt.RecAbnehmerArtikelItemKomponenteId).FirstOrDefault().Value != null)
                    {
                        BDEMessage.ShowInfo("Die Transportart wird bereits verwendet. Löschen Sie zuerst den Transport bei den entsprechenden Artikeln.");
                        return false;
                    }
                }


                DBService.BDE.DeleteObject(artikel.Art);
                deleteLis.Add(artikel);

                // A single SaveChanges commits every deletion marked above. The caches are only
                // updated once it returns.
                DBService.BDE.SaveChanges();
                foreach (var item in deleteLis)
                {
                    TableArt.ArtikelDictionary.Remove(item.Art.art_id);
                    TableArt.AllArtikel.Remove(item.Art);
                }
                // Set only in the buyer article item branch. The cached prices are then dropped
                // under that raw material id and the item's own id.
                if (preiseRohId.HasValue)
                    Utils.DeleteAbnehmerArtikelPreise(preiseRohId.Value, artikel.Art.art_id);

                // Removing the top node from its parent also takes its subtree out of the tree.
                // DeleteRek does not remove children from their collections.
                artikel.Parent.Childs.Remove(artikel);

                (this.ActualArtikel as RecVerzeichnis)?.OnPropertyChanged(() => ((RecVerzeichnis)this.ActualArtikel).AdressList);

                (this.ActualArtikel as RecAbnehmerArtikelItem)?.OnPropertyChanged(() => ((RecAbnehmerArtikelItem)this.ActualArtikel).RecPreisSumme);

                return true;
            }
            catch (Exception ex)
            {
                // On failure every article collected so far is detached and attached again. The
                // context then no longer holds it as deleted, so a later save does not repeat the
                // attempt.
                BDEMessage.ShowError("Der Eintrag konnte nicht gelöscht werden, da er bereits referenziert wird");
                Utils.LogText("Der Eintrag konnte nicht gelöscht werden", ex);
                foreach (var item in deleteLis)
                {
                    DBService.BDE.Detach(item.Art);
                    DBService.BDE.AttachTo("art", item.Art);
                }
                return false;
            }
        }

        /// <summary>
        /// Copies a raw material's name to every cached article that refers to it by
        /// art_id_rohmaterial. Each one whose name differs is marked updated. If none exists, a
        /// recycling article is created automatically instead.
        /// </summary>
        public void UpdateRohmaterialNamen(Artikel item)
        {
            bool b = false;
            foreach (var a in TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_id_rohmaterial == item.Art.art_id))
            {
                if (a.Value.RecName != item.RecName)
                {
                    a.Value.RecName = item.RecName;
                    DBService.BDE.UpdateObject(a.Value.Art);
                }

                b = true;
            }

            // b is set for every referencing article, even one whose name already matched.
            // Creation only happens when there is no reference at all.
            if (!b)
            {
                RecArtikel recArtikel = new RecArtikel(this);
                // The target category is the article category whose ArtIdFrom equals the raw
                // material's parent id (art_idto). If no such category exists, nothing is created.
                var artikel = TableArt.ArtikelDictionary.Where(o => o.Value.TxtArtId == TableTxt.RecArtikelKategorieId && o.Value.ArtIdFrom == item.Art.art_idto).FirstOrDefault();

                if (artikel.Value != null)
                {
                    InsertArtikel(item.RecName, recArtikel, artikel.Value, TableTxt.RecArtikelItemId, idFrom: item.Art.art_id, rohmaterialId: item.Art.art_id, expandTree: false, auto: true);
                }
            }
        }

        /// <summary>
        /// Copies the raw material's bulk density to every buyer price item made from it. Only
        /// items whose value differs are marked updated.
        /// </summary>
        public void UpdateSchüttdichte(Artikel item)
        {
            foreach (var a in TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_id_rohmaterial == item.Art.art_id && o.Value.TxtArtId == TableTxt.RecAbnehmerRohpreisItemId))
            {
                if (a.Value.Art.art_schuettdichte != item.Art.art_schuettdichte)
                {
                    a.Value.Art.art_schuettdichte = item.Art.art_schuettdichte;
                    DBService.BDE.UpdateObject(a.Value.Art);
                }
            }
        }

        /// <summary>
        /// Creates the art record for newArtikel, hangs it under parent and saves it. The record
        /// points at the parent through art_idto, and the optional ids and measures are copied
        /// unchanged.
        /// </summary>
        public void InsertArtikel(string name, Artikel newArtikel, Artikel parent, int txtArtId, bool gebinde = false, int? addrId = null, int? rohmaterialId = null, int? idFrom = null, double? vol = null, double? tax = null, double? schuett = null, bool expandTree = true, string ArtNr = null, bool auto = false)
        {
            BusyIndicator.SetBusy();
            int? artSort = null;
            // Only the three buyer subfolders and buyer article components get a fixed position.
            // For example, CreateNewAbnehmer gets Transport at 1, Abnehmer Preise at 2 and
            // Bereitstellungskosten at 3. All other nodes have no position.
            if (txtArtId == TableTxt.RecAbnehmerTransportId) artSort = 1;
            else if (txtArtId == TableTxt.RecAbnehmerRohpreisId) artSort = 2;
            else if (txtArtId == TableTxt.RecAbnehmerArtikelId) artSort = 3;
            else if (txtArtId == TableTxt.RecAbnehmerArtikelItemKomponenteId)
            {
                // A component with a raw material goes first, a Gebinde second and everything else
                // last. The raw material wins when both apply.
                if (rohmaterialId != null) artSort = 1;
                else if (gebinde) artSort = 2;
                else artSort = 3;
            }
            newArtikel.Art = new art()
            {
                art_name = name,
                art_nr = ArtNr,
                txt_art_id = txtArtId,
                art_aktiv = true,
                art_idto = parent.Art.art_id,
                art_arbeitsart = false,
                art_mobilie = false,
                art_lager = false,
                art_auto = auto,
                art_gebinde = gebinde,
                adr_id = addrId,
                art_id_rohmaterial = rohmaterialId,
                art_idfrom = idFrom,
                art_volumen = vol,
                art_taxgewicht = tax,
                art_schuettdichte = schuett,
                art_sort = artSort
            };

            newArtikel.Parent = parent;

            // Nodes without a position are inserted in name order. Nodes with one are inserted by
            // position.
            if (artSort == null)
                Utils.SortedNameInsert(parent.Childs, newArtikel);
            else Utils.SortedPosInsert(parent.Childs, newArtikel);

            // The parent's expansion is set either way, so expandTree false collapses a parent
            // that was open.
            parent.IsExpanded = expandTree;
            newArtikel.SaveArtikel();
            // A recycling article is found for the prices of its raw material, as the load
            // registers it.
            if (newArtikel is RecArtikel && rohmaterialId.HasValue)
                TableArt.PriceArtikelDictionary[rohmaterialId.Value] = newArtikel;
        }

        public void OpenTree(bool b)
        {
            this.OpenTreeRek(TableArt.ArtikelTreeList, b);
        }

        /// <summary>
        /// Expands or collapses the whole subtree, deepest nodes first.
        /// </summary>
        private void OpenTreeRek(ObservableCollection<Artikel> list, bool open)
        {
            foreach (var item in list)
            {
                OpenTreeRek(item.Childs, open);
                item.IsExpanded = open;
            }
        }

        public bool KeepOpenFilter
        {
            get { return this._keepOpenFilter; }
            set
            {
                this._keepOpenFilter = value;
                base.OnPropertyChanged<bool>(() => KeepOpenFilter);
            }
        }

        /// <summary>
        /// Marks every visible match with a grey background and expands its ancestors. The cursor
        /// goes back to -1 so that the next redo rebuilds the match list.
        /// </summary>
        public void ExecuteFilterAction()
        {
            this._findpos = -1;
            this.FindArtikelRek(TableArt.ArtikelTreeList, false);

            this.KeepOpenFilter = false;
        }

        /// <summary>
        /// Steps to the next match and selects it. It wraps to the first match after the last. For
        /// example, with 3 matches the cursor runs -1, 0, 1, 2, 0. With no matches nothing is
        /// selected.
        /// </summary>
        private void RedoFilterAction()
        {
            this.KeepOpenFilter = true;

            // The list is only rebuilt after an execute or a cancel. A filter changed in between
            // keeps the old matches.
            if (this._findpos == -1)
            {
                this._findlist.Clear();
                this.FindArtikelRek(TableArt.ArtikelTreeList, true);                
            }

            this._findpos++;

            if (this._findpos >= this._findlist.Count)
            {
                this._findpos = 0;
            }

            if (this._findpos < this._findlist.Count)
            {
                // Expands the match itself and its ancestors before selecting it, so the tree
                // control can show it.
                this.OpenParents(this._findlist[this._findpos]);
                this.ArtikelTree.SelectedItem = this._findlist[this._findpos];
            
                this.ArtikelTree?.BringItemIntoView(this.ActualArtikel);
            }

        }

        /// <summary>
        /// Walks the visible, named nodes and matches ArtikelFilter case-insensitively as a
        /// substring. With redo true the matches are collected. With redo false they are
        /// highlighted. An empty filter does nothing.
        /// </summary>
        private void FindArtikelRek(ObservableCollection<Artikel> list, bool redo)
        {
            if (string.IsNullOrEmpty(this.ArtikelFilter))
            {
                return;
            }

            foreach (var item in list)
            {
                if (item.ItemVisibility == Visibility.Visible  && !string.IsNullOrEmpty(item.RecName))
                {
                    // Buyer article items, buyer price folders, transport folders and customer
                    // articles are tested themselves. Their children are not searched.
                    if (!(item is RecAbnehmerArtikelItem) &&
                        !(item is RecAbnehmerRohpreis)     &&
                        !(item is RecAbnehmerTransport) &&
                        !(item is RecKundeArtikel))
                    {
                        // Children are searched before their parent is tested. In redo mode the
                        // match list is therefore in post-order, deepest hits first.
                        this.FindArtikelRek(item.Childs, redo);
                    }

                    if ((item.RecName ?? "").ToLower().Contains(this.ArtikelFilter.ToLower()))
                    {
                        // In collect mode the background of a match is left as it is. Non-matches
                        // are still reset to white below.
                        if (redo)
                        {
                            this._findlist.Add(item);
                        }
                        else
                        {
                            // Only the ancestors are expanded here. The matching node itself keeps
                            // its expansion state.
                            this.OpenParents(item.Parent);
                            item.Background = BrushesExt.Gainsboro05;
                        }
                    }
                    else
                    {
                        item.Background = Brushes.White;
                    }
                }
            }
        }

        /// <summary>
        /// Expands upward and stops at the first node that is already expanded. Nodes above that
        /// one are left as they are.
        /// </summary>
        private void OpenParents(Artikel item)
        {
            if (item != null && !item.IsExpanded)
            {
                item.IsExpanded = true;
                this.OpenParents(item.Parent);
            }
        }

        private void CancelFilterAction()
        {
            this._findpos = -1;
            this.KeepOpenFilter = false;
            this.CancelArtikelRek(TableArt.ArtikelTreeList);
        }

        /// <summary>
        /// Resets the background of visible nodes. Collapsed branches are neither reset nor
        /// searched.
        /// </summary>
        private void CancelArtikelRek(ObservableCollection<Artikel> list)
        {
            foreach (var item in list)
            {
                if (item.ItemVisibility == Visibility.Visible)
                {
                    this.CancelArtikelRek(item.Childs);
                    item.Background = Brushes.White;
                }
            }
        }

        /// <summary>
        /// A new buyer always gets three child folders. They are placed in a fixed order through
        /// the sort positions that InsertArtikel assigns. The buyer itself is placed by name.
        /// </summary>
        private void CreateNewAbnehmer(Artikel artikel, int? addrId, string name)
        {
            RecAbnehmer recAb = new RecAbnehmer();
            this.InsertArtikel(name, recAb, artikel, TableTxt.RecAbnehmerItemId, addrId: addrId);

            RecAbnehmerTransport recTransport = new RecAbnehmerTransport(this);
            this.InsertArtikel("Transport", recTransport, recAb, TableTxt.RecAbnehmerTransportId);

            RecAbnehmerRohpreis recRoh = new RecAbnehmerRohpreis(this);
            this.InsertArtikel("Abnehmer Preise", recRoh, recAb, TableTxt.RecAbnehmerRohpreisId);

            RecVerzeichnis recDir = new RecVerzeichnis(TableTxt.RecAbnehmerArtikelId, this);
            this.InsertArtikel("Bereitstellungskosten", recDir, recAb, TableTxt.RecAbnehmerArtikelId);
        }

        /// <summary>
        /// A customer is a single node, placed by name and linked to its address.
        /// </summary>
        private void CreateNewKunde(Artikel artikel, int? addrId, string name)
        {
            RecKunde recKunde = new RecKunde(this);
            this.InsertArtikel(name, recKunde, artikel, TableTxt.RecKundeItemId, addrId: addrId);
        }

        private bool CanCreateKundenPreislisteExecute()
        {
            return this.ActualArtikel?.TxtArtId == TableTxt.RecKundeItemId;
        }

        /// <summary>
        /// Lets the user pick a target file, overwrites it with a copy of the template found in the
        /// application folder, and has Office write the customer's price list into the copy.
        /// </summary>
        private void CreateKundenPreislisteExecute(RecKunde kunde)
        {
            SaveFileDialog sfd = new SaveFileDialog()
            {
                Title = "Preisliste Erstellung",
                DefaultExt = "*.xlsx",
                RestoreDirectory = true,
                AddExtension = true,
                Filter = "Excel |*.xlsx"
            };

            string fileNameExcel;
            using (sfd)
            {
                DialogResult result = sfd.ShowDialog();
                // Only Cancel stops the export. Any other dialog result goes ahead with the chosen
                // file name.
                if (result == DialogResult.Cancel)
                {               
                    return;
                }

                fileNameExcel = sfd.FileName;
            }
            
            // File.Copy does not overwrite, so an existing file is deleted first.
            if (File.Exists(fileNameExcel)) File.Delete(fileNameExcel);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KundenPreislisteTemplate.xlsx"), fileNameExcel);

            BusyIndicator.SetBusy();
            // A customer taken from the tree menu may never have been selected: its prices and
            // Gebinde are refreshed here as a selection refreshes them.
            Utils.UpdateAllAbnehmerArtikelPreise(DateTime.Today);
            foreach (var item in kunde.Childs)
            {
                (item as RecKundeArtikel)?.UpdatePreis(true);
            }
            Office.WriteKundenPreisliste(fileNameExcel, kunde);
        }

        /// <summary>
        /// Sets the active flag on the whole subtree after a confirmation. When a buyer article
        /// item is deactivated, its cached price entry is also dropped. Reactivating does not
        /// restore that entry here.
        /// </summary>
        private void UpdateArtikelActivating(Artikel artikel, bool aktiv)
        {
            if (!BDEMessage.ShowQuestion($"Wollen Sie wirklich den Eintrag '{artikel.RecName}' wirklich {(aktiv ? "aktivieren" : "dekativieren")}?"))
            {
                return;
            }

            UpdateArtikelActivatingRek(artikel, aktiv);

            if (!aktiv && artikel.TxtArtId == TableTxt.RecAbnehmerArtikelItemId)
            {
                // The cached prices are keyed by raw material id (0 when there is none) and then
                // by the article id.
                if (Utils.AbnehmerArtikelPreise.TryGetValue(artikel.Art.art_id_rohmaterial.GetValueOrDefault(), out var aa))
                {
                    aa.Remove(artikel.Art.art_id);
                }
            }
        }

        private void UpdateArtikelActivatingRek(Artikel artikel, bool aktiv)
        {
            foreach (var item in artikel.Childs)
            {
                this.UpdateArtikelActivatingRek(item, aktiv);
            }

            artikel.ArtAktiv = aktiv;
        }

        /// <summary>
        /// Post-order: the children's records are marked deleted before their parent's. Each
        /// article is added to the list right after its own delete.
        /// </summary>
        private void DeleteRek(ObservableCollection<Artikel> childs, List<Artikel> deletedArtikel)
        {

            foreach (var item in childs)
            {
                if (item.Childs.Any()) this.DeleteRek(item.Childs, deletedArtikel);
                DBService.BDE.DeleteObject(item.Art);
                deletedArtikel.Add(item);
            }
        }

        /// <summary>
        /// Walks a dropped category to any depth. Each raw material missing from rohmatDic becomes
        /// a price item under the current node, plus a buyer article in the Bereitstellungskosten
        /// folder when that folder exists.
        /// </summary>
        private void InsertRohmaterialRek(Artikel artikel, Artikel artikelDir, Dictionary<int?, Artikel> rohmatDic)
        {
            foreach (var item in artikel.Childs)
            {
                if (item.TxtArtId == TableTxt.RecRohmaterialKategorieId)
                {
                    InsertRohmaterialRek(item, artikelDir, rohmatDic);
                }
                else if (!rohmatDic.ContainsKey(item.Art.art_id))
                {
                    RecAbnehmerRohpreisItem newArt = new RecAbnehmerRohpreisItem();
                    InsertArtikel(item.RecName, newArt, this.ActualArtikel, TableTxt.RecAbnehmerRohpreisItemId, item.Art.art_gebinde.GetValueOrDefault(), idFrom: item.Art.art_id, rohmaterialId: item.Art.art_id, vol: item.Art.art_volumen, tax: item.Art.art_taxgewicht, schuett: item.Art.art_schuettdichte, expandTree: false, ArtNr: item.Art.art_nr);

                    if (artikelDir != null)
                    {
                        this.CreateNewAbnehmerArtikel(artikelDir, newArt, false);
                    }
                }
            }
        }

        /// <summary>
        /// A whitelist of (drop target, dragged node) pairs by TxtArtId. Any other pair shows a
        /// message and returns false. A transport item already used in the target buyer article is
        /// refused as well.
        /// </summary>
        private bool CheckDragAndDrop(Artikel artikel)
        {

            if (this.ActualArtikel.TxtArtId == TableTxt.RecAbnehmerRohpreisId && (artikel.TxtArtId == TableTxt.RecRohmaterialKategorieId || artikel.TxtArtId == TableTxt.RecRohmaterialItemId))
            {
                return true;
            }

            else if (this.ActualArtikel.TxtArtId == TableTxt.RecAbnehmerTransportId && artikel.TxtArtId == TableTxt.RecGebindeItemId)
            {
                return true;
            }

            else if (this.ActualArtikel.TxtArtId == TableTxt.RecAbnehmerArtikelItemId && artikel.TxtArtId == TableTxt.RecBereitstellungItemId)
            {
                return true;
            }

            else if (this.ActualArtikel.TxtArtId == TableTxt.RecAbnehmerArtikelItemId && artikel.TxtArtId == TableTxt.RecAbnehmerTransportItemId)
            {
                if (this.ActualArtikel.Childs.Where(o => o.Art.art_idfrom == artikel.Art.art_id).FirstOrDefault() != null)
                {
                    BDEMessage.ShowInfo("Dieses Gebinde wurde bereits hinzugefügt.");
                    return false;
                }
                return true;
            }

            else if (this.ActualArtikel.TxtArtId == TableTxt.RecKundeArtikelId && artikel.TxtArtId == TableTxt.RecBereitstellungItemId)
            {
                return true;
            }

            else if (this.ActualArtikel.TxtArtId == TableTxt.RecKundeItemId && artikel.TxtArtId == TableTxt.RecArtikelItemId)
            {
                return true;
            }

            else if (this.ActualArtikel.TxtArtId == TableTxt.RecKundeId && artikel.TxtArtId == TableTxt.RecKundeId)
            {
                return true;
            }

            else if (this.ActualArtikel.TxtArtId == TableTxt.RecAbnehmerId && artikel.TxtArtId == TableTxt.RecAbnehmerId)
            {
                return true;
            }

            BDEMessage.ShowInfo("Dieser Vorgang ist nicht erlaubt.");
            return false;
        }

        /// <summary>
        /// Builds a buyer article from a buyer price item. Nothing happens if no price item is
        /// given.
        /// </summary>
        private void CreateNewAbnehmerArtikel(Artikel parent, Artikel rohArtikel, bool selectNewArtikel)
        {
            if (rohArtikel != null)
            {
                var createItem = new RecAbnehmerArtikelItem(this);
                this.InsertArtikel(rohArtikel.RecName, createItem, parent, TableTxt.RecAbnehmerArtikelItemId, rohmaterialId: rohArtikel.Art.art_id_rohmaterial, expandTree: false, ArtNr: rohArtikel.Art.art_nr);

                // Selecting the new item runs the ActualArtikel setter before its component
                // exists.
                if (selectNewArtikel) this.ActualArtikel = createItem;

                RecAbnehmerArtikelItemKomponente kantArtikel = new RecAbnehmerArtikelItemKomponente()
                {
                    Preis = rohArtikel.Preis
                };
                // The component keeps the raw material id, so it takes sort position 1. Its idFrom
                // points at the price item, and that link lets DeleteArtikel remove the pair
                // together.
                this.InsertArtikel(rohArtikel.RecName, kantArtikel, createItem, TableTxt.RecAbnehmerArtikelItemKomponenteId, rohmaterialId: rohArtikel.Art.art_id_rohmaterial, idFrom: rohArtikel.Art.art_id, schuett: rohArtikel.Art.art_schuettdichte);

                // The buyer prices are recomputed once the item has its component.
                Utils.UpdateAbnehmerArtikelPreise(createItem);
            }
        }
    }
}
