/*
 * Provides tree-node and grid view models for article records, each reading and writing its fields
 * straight through to the underlying art row and its prices. RecArtikelList offers price choices
 * in a context menu, stores the chosen supplier and packaging IDs on its art row and pushes that
 * price down to every article derived from it. RecBereitstellung edits a current and a future
 * price and promotes the future price to current once its start date is today or earlier.
 * RecGebinde copies weight and volume to linked transport items, and RecGebindeViewModel lists,
 * creates, deactivates and deletes packaging under the first packaging root. All of them share the
 * DBService.BDE context and the TableArt caches, and find linked records by matching art_idfrom to
 * the source art_id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel {
    /// <summary>
    /// Article-list node whose context menu chooses which supplier price applies to the article,
    /// saving the choice and copying the price into derived customer articles.
    /// </summary>
    public class RecArtikelList : Artikel {
        public override string Icon {
            // The icon comes from the text record referenced by the row's txt_art_id.
            get { return TableTxt.GetTxt(Art.txt_art_id).txt_icon; }
        }

        
        /// <summary>
        /// Setter writes only when the value differs, then saves the row at once and notifies.
        /// Assigning the same name saves nothing.
        /// </summary>
        public override string RecName {
            get { return Art.art_name; }
            set {
                if (Art.art_name != value) {
                    Art.art_name = value;
                    SaveArtikel();
                    OnPropertyChanged(() => RecName);
                }
            }
        }

        
        public override string RecNr {
            get { return Art.art_nr; }
            set {
                if (Art.art_nr != value) {
                    Art.art_nr = value;
                    SaveArtikel();
                    OnPropertyChanged(() => RecNr);
                }
            }
        }

        
        /// <summary>
        /// A null artikel yields an empty list. Otherwise three entries follow: "lowest" is enabled
        /// only when TiefsterAbnehmer is set, "confirm" unless Backcolor is WhiteSmoke, and
        /// "reselect" only with more than one price option.
        /// </summary>
        public IEnumerable GetMenuItems(RecArtikel artikel) {
            var contextMenuItems = new List<ContextMenuItem>();

            if (artikel != null) {
                contextMenuItems.Add(new ContextMenuItem {
                    Text = "Tiefster Preis auswählen",
                    Action = Constants.ContextMenuActions.Art_TiefsteAuswahl,
                    IconPath = "/MELVELIX;component/images/arrow_down_red.ico",
                    IsEnabled = artikel.TiefsterAbnehmer != null
                });
                contextMenuItems.Add(new ContextMenuItem {
                    Text = "Aktuelle Auswahl bestätigen",
                    Action = Constants.ContextMenuActions.Art_AktuelleAuswahl,
                    IconPath = "/MELVELIX;component/images/check.ico",
                    IsEnabled = !Equals(artikel.Backcolor, Brushes.WhiteSmoke)
                });
                var autoSubItems = new ContextMenuItem {
                    Text = "Neu auswählen",
                    IconPath = "/MELVELIX;component/images/auswahl.ico",
                    IsEnabled = artikel.Preisauswahl.Count > 1
                };
                contextMenuItems.Add(autoSubItems);
                // Options are listed by ascending ActPreis. For prices 12.5 and 9, the 9.00 CHF
                // entry comes first. Each one carries its PreisHelper in Data, which MenuClick
                // reads back. Sub-items are built even when the parent entry is disabled.
                foreach (var preisHelper in artikel.Preisauswahl.OrderBy(o => o.ActPreis)) {
                        autoSubItems.SubItems.Add(new ContextMenuItem {
                            Text = $"{preisHelper.Abnehmer} ({preisHelper.Gebinde}): {preisHelper.ActPreis:N2} CHF",
                            Action = Constants.ContextMenuActions.Art_NeueAuswahl,
                            Data = preisHelper
                        });
                }
            }
            return contextMenuItems;
        }

        public void MenuClick(ContextMenuItem menu, RecArtikel artikel) {
            switch (menu.Action) {
                
                case Constants.ContextMenuActions.Art_TiefsteAuswahl:
                    // Expects TiefsterArtikel to be set. It becomes the selection and is then
                    // cleared so it is no longer offered. Its IDs are stored and saved before
                    // derived customer articles get the new price.
                    artikel.GewählterArtikel = artikel.TiefsterArtikel;
                    artikel.TiefsterArtikel = null;
                    artikel.Art.art_id_abnehmer = artikel.GewählterArtikel.ArtikelId;
                    artikel.Art.art_id_gebinde = artikel.GewählterArtikel.GebindeId;
                    artikel.Art.art_herstellerAuswahldatum = DateTime.Today;
                    DBService.BDE.UpdateObject(artikel.Art);
                    DBService.BDE.SaveChanges();
                    UpdateKundenArtikel(artikel, artikel.GewählterArtikel);
                    break;
                case Constants.ContextMenuActions.Art_AktuelleAuswahl:
                    // Confirming keeps the current selection and only refreshes the selection
                    // date. Backcolor is re-announced so the row colour is read again.
                    artikel.Art.art_herstellerAuswahldatum = DateTime.Today;
                    artikel.OnPropertyChanged(() => artikel.Backcolor);
                    DBService.BDE.UpdateObject(artikel.Art);
                    DBService.BDE.SaveChanges();
                    break;
                case Constants.ContextMenuActions.Art_NeueAuswahl:
                    if (menu.Data is PreisHelper preisHelper) {
                        // Remembered only when no lower alternative is pending. If A was selected
                        // and B is picked, A becomes TiefsterArtikel afterwards.
                        var forceUpdate = artikel.TiefsterArtikel == null ? artikel.GewählterArtikel : null;

                        artikel.GewählterArtikel = preisHelper;
                        artikel.Art.art_id_abnehmer = preisHelper.ArtikelId;
                        artikel.Art.art_id_gebinde = preisHelper.GebindeId;
                        artikel.Art.art_herstellerAuswahldatum = DateTime.Today;
                        DBService.BDE.UpdateObject(artikel.Art);
                        DBService.BDE.SaveChanges();

                        // ReferenceEquals compares instances, so only the exact helper held in
                        // TiefsterArtikel clears it. A separate helper with equal values does not.
                        if (ReferenceEquals(artikel.GewählterArtikel, artikel.TiefsterArtikel)) artikel.TiefsterArtikel = null;
                        else if (forceUpdate != null) artikel.TiefsterArtikel = forceUpdate;

                        UpdateKundenArtikel(artikel, artikel.GewählterArtikel);
                    }

                    break;
            }
        }

        /// <summary>
        /// The list is rebuilt on every read by flattening Childs, so callers get a fresh snapshot
        /// each time.
        /// </summary>
        public List<Artikel> Artikelliste {
            get {
                var itemList = new List<Artikel>();
                GetArtikelRek(Childs, itemList);
                return itemList;
            }
        }

        /// <summary>
        /// Category nodes are only descended into and never added. Any other node is added without
        /// visiting its own children.
        /// </summary>
        private void GetArtikelRek(ObservableCollection<Artikel> childs, List<Artikel> res) {
            foreach (var artikel in childs) {
                if (artikel.TxtArtId == TableTxt.RecArtikelKategorieId)
                    GetArtikelRek(artikel.Childs, res);
                else
                    res.Add(artikel);
            }
        }

        /// <summary>
        /// All supplier article prices are recalculated for today first, so the price options
        /// rebuilt next see current values. Entries that are not RecArtikel are skipped by the
        /// as-cast.
        /// </summary>
        public void UpdateArtikel() {
            Utils.UpdateAllAbnehmerArtikelPreise(DateTime.Today);
            foreach (var artikel in Artikelliste) {
                (artikel as RecArtikel)?.UpdatePreisauswahl();
            }
        }

        public void UpdateKundenArtikel(RecArtikel artikel, PreisHelper ph) {
            // Scans the whole dictionary for articles whose art_idfrom equals this article's
            // art_id.
            foreach (var artikelKVP in TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == artikel.Art.art_id)) {
                var kundenArtikel = artikelKVP.Value;
                // Each derived article gets a fresh in-memory price with art_id -1 that is not
                // added to the context here. ChangeDate falls back to today when the helper has
                // none.
                kundenArtikel.Preis = new Preis {
                    ActualPreis = new preis {
                        art_id = -1,
                        preis_bereinigt = ph.ActPreis,
                        preis_datumVon = ph.GültigAb,
                        preis_changeDate = ph.ChangeDate ?? DateTime.Today
                    }
                };
                (artikelKVP.Value.Parent as RecKundeArtikel)?.UpdatePreis(true);
            }
        }
    }

    /// <summary>
    /// Provision node with an editable current and future price. Its menu only offers deletion,
    /// passing its own art_id and itself.
    /// </summary>
    public class RecBereitstellung : Artikel {
        public override string Icon
        {
            get { return "/MELVELIX;component/images/leer.png"; }
        }

        public override IEnumerable GetMenuItems() {
            var contextMenuItems = new List<ContextMenuItem>();

            contextMenuItems.Add(new ContextMenuItem {
                Text = "Bereitstellung löschen",
                Action = Constants.ContextMenuActions.Art_Delete,
                Id = Art.art_id,
                Data = this,
                IconPath = "/MELVELIX;component/images/delete.ico"
            });
            return contextMenuItems;
        }

        public override string RecName {
            get { return Art.art_name; }
            set {
                if (Art.art_name != value) {
                    Art.art_name = value;
                    SaveArtikel();
                    OnPropertyChanged(() => RecName);
                }
            }
        }

        public override string RecNr {
            get { return Art.art_nr; }
            set {
                if (Art.art_nr != value) {
                    Art.art_nr = value;
                    SaveArtikel();
                    OnPropertyChanged(() => RecNr);
                }
            }
        }

        /// <summary>
        /// Both values read the raw preis_value and date, and are null when there is no Preis or no
        /// actual price.
        /// </summary>
        public double? ActPreis => Preis?.ActualPreis?.preis_value;
        public DateTime? ActGültigAb => Preis?.ActualPreis?.preis_datumVon;

        
        /// <summary>
        /// Setter creates Preis and FuturePreis on demand. It stores the value in francs with
        /// today's rate and sets preis_bereinigt to value times rate, so 100 at rate 1.0 gives 100,
        /// and null gives null.
        /// </summary>
        public double? FuturePreis {
            get => Preis?.FuturePreis?.preis_value;
            set {
                if (Preis?.FuturePreis?.preis_value != value) {
                    if (Preis == null) Preis = new Preis { FuturePreis = new preis {art_id = Art.art_id}};
                    if (Preis.FuturePreis == null) Preis.FuturePreis = new preis { art_id = Art.art_id };
                        Preis.FuturePreis.preis_value = value;
                    Preis.FuturePreis.txt_id_waehrung = TableTxt.GetWährungFranken();
                    Preis.FuturePreis.preis_kurs = TableKurs.GetActualKurs(Preis.FuturePreis.txt_id_waehrung);
                    Preis.FuturePreis.preis_bereinigt = value * Preis.FuturePreis.preis_kurs;
                    Preis.FuturePreis.preis_changeDate = DateTime.Today;
                    // preis_id 0 marks a row not yet stored. It is added to the context and
                    // PreisList with a new log, while a stored row gets one more log line
                    // appended.
                    if (Preis.FuturePreis.preis_id == 0) {
                        Preis.FuturePreis.preis_log = Utils.GetPreisLog(value, Preis.FuturePreis.preis_kurs);
                        DBService.BDE.AddTopreis(Preis.FuturePreis);
                        Preis.PreisList.Add(Preis.FuturePreis);
                    } else {
                        Preis.FuturePreis.preis_log += "\n" + Utils.GetPreisLog(value, Preis.FuturePreis.preis_kurs);
                        DBService.BDE.UpdateObject(Preis.FuturePreis);
                    }

                    // A single save commits the new or changed row, both the value and the log.
                    DBService.BDE.SaveChanges();
                    OnPropertyChanged(() => FuturePreis);
                }
            }
        }

        
        public DateTime? FutureGültigAb {
            // DateTime.MinValue stands for an unset date and is shown as null.
            get => Preis?.FuturePreis?.preis_datumVon == DateTime.MinValue
                ? null
                :  Preis?.FuturePreis?.preis_datumVon;
            set {
                if (Preis?.FuturePreis?.preis_datumVon != value) {
                    // Rejects a date that is not after a stored current price's date. An unsaved
                    // future price is discarded, and a stored one moves to the day after the
                    // current date, so current day D gives D+1. Nothing is saved on this path.
                    if (Preis?.ActualPreis != null && Preis?.ActualPreis.preis_id != 0 &&
                        value <= Preis.ActualPreis.preis_datumVon) {
                        BDEMessage.ShowInfo("Das 'Gültig ab'- Datum muss grösser sein als das Datum des aktuellen Preises. Um den aktuellen Preis zu ändern, öffnen Sie bitte den Preisverlauf");
                        if (Preis?.FuturePreis?.preis_id == 0) Preis.FuturePreis = null;
                        else if (Preis?.FuturePreis != null) Preis.FuturePreis.preis_datumVon = Preis.ActualPreis.preis_datumVon.AddDays(1);
                    }
                    else {
                        if (Preis == null ) Preis = new Preis { FuturePreis = new preis {art_id = Art.art_id}};
                        if (Preis.FuturePreis == null) Preis.FuturePreis = new preis { art_id = Art.art_id };
                        // A null date becomes today, which then triggers the promotion below.
                        Preis.FuturePreis.preis_datumVon = value ?? DateTime.Today;
                        Preis.FuturePreis.preis_changeDate = DateTime.Today;
                        if (Preis.FuturePreis.preis_id == 0) {
                            Preis.FuturePreis.preis_log = Utils.GetPreisLog(Preis.FuturePreis.preis_value, Preis.FuturePreis.preis_kurs);
                            DBService.BDE.AddTopreis(Preis.FuturePreis);
                            Preis.PreisList.Add(Preis.FuturePreis);
                        } else {
                            Preis.FuturePreis.preis_log += "\n" + Utils.GetPreisLog(Preis.FuturePreis.preis_value, Preis.FuturePreis.preis_kurs);
                            DBService.BDE.UpdateObject(Preis.FuturePreis);
                        }

                        DBService.BDE.SaveChanges();

                        // Once the start date is reached, the future price becomes current. Every
                        // derived article is given this same Preis object, and the supplier
                        // article prices are recalculated from it.
                        if (Preis?.FuturePreis?.preis_datumVon <= DateTime.Today) {
                            Preis.ActualPreis = Preis.FuturePreis;
                            Preis.FuturePreis = null;
                            var choosenArtikelList = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == Art.art_id).ToList();
                            foreach (var artikel in choosenArtikelList) {
                                artikel.Value.Preis = Preis;
                                // The as-cast result is passed on unchanged, whatever its type.
                                var abnehmerArtikelItem = artikel.Value as RecAbnehmerArtikelItem;
                                Utils.UpdateAbnehmerArtikelPreise(abnehmerArtikelItem);
                            }
                        }
                    }

                    // All four values are announced because a promotion or rejection can change
                    // any of them.
                    OnPropertyChanged(() => FutureGültigAb);
                    OnPropertyChanged(() => FuturePreis);
                    OnPropertyChanged(() => ActPreis);
                    OnPropertyChanged(() => ActGültigAb);
                }
            }
        }

        
        /// <summary>
        /// Re-announces all four price fields so bound inputs re-read them after Preis changed
        /// elsewhere.
        /// </summary>
        public void ShowInput() {
            OnPropertyChanged(() => ActPreis);
            OnPropertyChanged(() => ActGültigAb);
            OnPropertyChanged(() => FuturePreis);
            OnPropertyChanged(() => FutureGültigAb);
        }
    }

    /// <summary>
    /// Packaging node whose weight and volume are mirrored into transport items derived from it.
    /// </summary>
    public class RecGebinde : Artikel {
        public override string Icon {
            get { return "/MELVELIX;component/images/leer.png"; }
        }

        public override IEnumerable GetMenuItems() {
            var contextMenuItems = new List<ContextMenuItem>();

            contextMenuItems.Add(new ContextMenuItem {
                Text = "Gebinde löschen",
                Action = Constants.ContextMenuActions.Art_Delete,
                Id = Art.art_id,
                Data = this,
                IconPath = "/MELVELIX;component/images/delete.ico"
            });
            return contextMenuItems;
        }

        
        public override string RecName {
            get { return Art.art_name; }
            set {
                if (Art.art_name != value) {
                    Art.art_name = value;
                    SaveArtikel();
                    OnPropertyChanged(() => RecName);
                }
            }
        }

        public override string RecNr {
            get { return Art.art_nr; }
            set {
                if (Art.art_nr != value) {
                    Art.art_nr = value;
                    SaveArtikel();
                    OnPropertyChanged(() => RecNr);
                }
            }
        }

        /// <summary>
        /// Transport items are updated before SaveArtikel, so the rows marked there are pending
        /// when the save runs.
        /// </summary>
        public double? Taxgewicht {
            get { return Art.art_taxgewicht; }
            set {
                if (Art.art_taxgewicht != value) {
                    Art.art_taxgewicht = value;
                    OnPropertyChanged(() => Taxgewicht);
                    UpdateAbnehmerTransporte(this);
                    SaveArtikel();
                }
            }
        }

        public double? Volumen {
            get { return Art.art_volumen; }
            set {
                if (Art.art_volumen != value) {
                    Art.art_volumen = value;
                    OnPropertyChanged(() => Volumen);
                    UpdateAbnehmerTransporte(this);
                    SaveArtikel();
                }
            }
        }

        /// <summary>
        /// Copies both weight and volume, even when only one changed, to every derived transport
        /// item. It only marks rows with UpdateObject and does not save them.
        /// </summary>
        public void UpdateAbnehmerTransporte(Artikel item) {

            foreach (var artikel in TableArt.ArtikelDictionary.Where(o=>o.Value.Art.art_idfrom == item.Art.art_id && o.Value.TxtArtId ==  TableTxt.RecAbnehmerTransportItemId)) {
                artikel.Value.Art.art_taxgewicht = item.Art.art_taxgewicht;
                artikel.Value.Art.art_volumen = item.Art.art_volumen;
                DBService.BDE.UpdateObject(artikel.Value.Art);
            }

        }
    }

    /// <summary>
    /// Grid view model listing packaging entries and handling their context menu.
    /// </summary>
    public class RecGebindeViewModel : BaseViewModel {
        /// <summary>
        /// Optional. When set, a newly created entry is selected and opened for editing.
        /// </summary>
        public RadGridView DataGrid { get; set; }
        private ObservableCollection<Artikel> _gebinde;
        /// <summary>
        /// The packaging root node, null until Gebinde is first read and a root exists. New entries
        /// are created under it.
        /// </summary>
        private Artikel _gebindeItem;


        /// <summary>
        /// Filled once, on the first access after the tree is loaded, from the children of the first
        /// packaging root node; stays empty while no such node exists.
        /// </summary>
        public ObservableCollection<Artikel> Gebinde {
            get {
                if (_gebindeItem == null) {
                    if (_gebinde == null) _gebinde = new ObservableCollection<Artikel>();
                    _gebindeItem = TableArt.ArtikelTreeList.Where(o => o.TxtArtId == TableTxt.RecGebindeId)
                        .FirstOrDefault();
                    if (_gebindeItem != null) {
                        // The children are copied once, so later tree changes are not mirrored.
                        // Create and delete therefore update both this list and the tree.
                        _gebinde.AddRange(_gebindeItem.Childs);
                    }
                }

                return _gebinde;
            }
        }

        /// <summary>
        /// "New" is always offered. Delete and the activate toggle appear only with a selected
        /// entry, and the toggle's text and icon follow ArtAktiv.
        /// </summary>
        public IEnumerable GetMenuItems(RecGebinde artikel) {
            var contextMenuItems = new List<ContextMenuItem>();

            contextMenuItems.Add(new ContextMenuItem {
                Text = "Neues Gebinde",
                Action = Constants.ContextMenuActions.Art_NewBereitstellung,
                IconPath = "/MELVELIX;component/images/add.ico"
            });
            if (artikel != null) {
                contextMenuItems.Add(new ContextMenuItem {
                    Text = "Gebinde löschen",
                    Action = Constants.ContextMenuActions.Art_EintragLöschen,
                    IconPath = "/MELVELIX;component/images/delete.ico"
                });
                contextMenuItems.Add(new ContextMenuItem {
                    Text = artikel.ArtAktiv ? "Gebinde deaktivieren" : "Gebinde aktivieren",
                    Action = Constants.ContextMenuActions.Art_EintragDeaktivieren,
                    IconPath = artikel.ArtAktiv
                        ? "/MELVELIX;component/images/sign_stop.ico"
                        : "/MELVELIX;component/images/check.ico"
                });
            }

            return contextMenuItems;
        }

        public void MenuClick(ContextMenuItem artikelMenu, RecGebinde artikel) {
            switch (artikelMenu.Action) {
                #region Bereitstellung

                case Constants.ContextMenuActions.Art_NewBereitstellung:
                    // If Gebinde was never read or no root exists, _gebindeItem is null and
                    // nothing is created.
                    CreateNewGebinde( _gebindeItem);
                    break;
                case Constants.ContextMenuActions.Art_EintragLöschen:
                    // The entry leaves the grid list only when the delete went through.
                    if (DeleteArtikel(artikel)) {
                        Gebinde.Remove(artikel);
                    }

                    break;
                case Constants.ContextMenuActions.Art_EintragDeaktivieren:
                    DeactivateArtikel(artikel, !artikel.ArtAktiv);
                    break;

                #endregion
            }
        }


        private bool _isRibbonVisible;
        /// <summary>
        /// Bound to ribbon visibility, and notifies only on an actual change.
        /// </summary>
        public bool IsRibbonVisible {
            get => _isRibbonVisible;
            set {
                if (_isRibbonVisible != value) {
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
        /// Sets the flag as given and saves immediately. MenuClick passes the negated current
        /// state, so each click toggles it.
        /// </summary>
        private void DeactivateArtikel(RecGebinde artikel, bool activ) {
            artikel.ArtAktiv = activ;
            DBService.BDE.UpdateObject(artikel.Art);
            DBService.BDE.SaveChanges();
        }

        private void CreateNewGebinde(Artikel artikel) {
            if (artikel == null) return;

            // New entries start with an empty name, active, linked to the root through art_idto,
            // and with only the gebinde flag set.
            var newGebinde = new RecGebinde {
                Art = new art {
                    art_name = "",
                    txt_art_id = TableTxt.RecGebindeItemId,
                    art_aktiv = true,
                    art_idto = artikel.Art.art_id,
                    art_arbeitsart = false,
                    art_mobilie = false,
                    art_lager = false,
                    art_auto = false,
                    art_gebinde = true
                },
                Parent = artikel
            };
            // The tree keeps its sorted order, while the grid list gets the entry at the top so it
            // is visible for editing.
            Utils.SortedNameInsert(artikel.Childs, newGebinde);

            // Saved before it is shown, so it has a stored row even if editing is abandoned.
            newGebinde.SaveArtikel();
            Gebinde.Insert(0, newGebinde);

            if (DataGrid != null) {
                DataGrid.SelectedItem = newGebinde;
                DataGrid.CurrentItem = newGebinde;
                // Focuses the first column and enters edit mode so the user can type the name
                // straight away.
                DataGrid.CurrentColumn = DataGrid.Columns[0];
                DataGrid.BeginEdit();
            }
        }
        /// <summary>
        /// Returns true only after confirmation, a check that no article is derived from it, and a
        /// successful delete.
        /// </summary>
        public bool DeleteArtikel(RecGebinde artikel) {
            if (!BDEMessage.ShowQuestion("Wollen Sie das Gebinde '" + artikel.RecName + "' wirklich löschen?"))
                return false;

            var kundenArtikel = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == artikel.Art.art_id)
                .FirstOrDefault();
            // FirstOrDefault on the dictionary returns a default pair with a null Value when
            // nothing matches, hence the Value check.
            if (kundenArtikel.Value != null) {
                BDEMessage.ShowInfo("Das Gebinde wird bereits verwendet und kann nicht gelöscht werden. Sie können das gebinde auch deaktivieren anstatt zu löschen.");
                return false;
            }

            try {
                BusyIndicator.SetBusy();

                // The caches and tree are changed only after the database save succeeds, so a
                // failure leaves them intact.
                DBService.BDE.DeleteObject(artikel.Art);
                DBService.BDE.SaveChanges();
                TableArt.ArtikelDictionary.Remove(artikel.Art.art_id);
                TableArt.AllArtikel.Remove(artikel.Art);
                artikel.Parent.Childs.Remove(artikel);

                return true;
            }
            catch (Exception ex) {
                BDEMessage.ShowError("Das Gebinde konnte nicht gelöscht werden, da sie bereits verwendet wird");
                Utils.LogText("Das Gebinde konnte nicht gelöscht werden", ex);
                // Detaching and re-attaching puts the entity back unchanged, which drops the
                // pending delete so later saves do not repeat it.
                DBService.BDE.Detach(artikel.Art);
                DBService.BDE.AttachTo("art", artikel.Art);
            }

            return false;
        }
    }
}
