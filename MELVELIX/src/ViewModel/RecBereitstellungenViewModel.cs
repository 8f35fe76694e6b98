/*
 * Backs a grid of Bereitstellung articles that hang below one node of the shared article tree,
 * with context-menu actions to add, delete, activate or deactivate an entry and show its price
 * history. The Bereitstellungen list is filled from that node on first read. The node found there
 * is also the parent that new entries are created under, so the list must have been read before
 * the create action can do anything. Create and delete write through DBService.BDE, then update
 * the cached TableArt structures, the node's Childs and this list together.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    public class RecBereitstellungenViewModel : BaseViewModel
    {
        private ObservableCollection<Artikel> _bereitstellungen;
        /// <summary>
        /// The tree node whose TxtArtId equals TableTxt.RecBereitstellungId. It stays null until
        /// Bereitstellungen finds it, and while it is null every read of Bereitstellungen searches
        /// the tree again.
        /// </summary>
        private Artikel _bereitstellungItem;
        private bool _isRibbonVisible;

        /// <summary>
        /// Optional; when set, a newly created entry is selected in it and opened for editing.
        /// </summary>
        public RadGridView DataGrid { get; set; }

        public ObservableCollection<Artikel> Bereitstellungen
        {
            get
            {
                if (_bereitstellungItem == null)
                {
                    if (_bereitstellungen == null) _bereitstellungen = new ObservableCollection<Artikel>();
                    // Filled once, on the first read after the tree is loaded, as a copy of that
                    // node's Childs, so later changes to Childs don't show up here. Create and
                    // delete therefore update both lists. Until the node exists, the list is empty.
                    _bereitstellungItem = TableArt.ArtikelTreeList.Where(o => o.TxtArtId == TableTxt.RecBereitstellungId)
                        .FirstOrDefault();

                    if (_bereitstellungItem != null)
                    {
                        _bereitstellungen.AddRange(_bereitstellungItem.Childs);
                    }
                }

                return _bereitstellungen;
            }
        }

        /// <summary>
        /// The create entry is offered even with no row under the cursor; delete, toggle and price
        /// history need a row. The toggle reads ArtAktiv: an active entry gets the stop icon and
        /// 'deaktivieren', an inactive one the check icon and 'aktivieren'.
        /// </summary>
        public IEnumerable GetMenuItems(RecBereitstellung artikel)
        {
            var menus = new List<ContextMenuItem>();

            menus.Add(new ContextMenuItem()
            {
                Text = "Neue Bereitstellung",
                Action = ContextMenuActions.Art_NewBereitstellung,
                IconPath = "/MELVELIX;component/images/add.ico"
            });

            if (artikel != null)
            {
                menus.Add(new ContextMenuItem()
                {
                    Text = "Bereitstellung löschen",
                    Action = ContextMenuActions.Art_EintragLöschen,
                    IconPath = "../images/delete.ico"
                });

                menus.Add(new ContextMenuItem()
                {
                    Text = artikel.ArtAktiv
                        ? "Bereitstellung deaktivieren"
                        : "Bereitstellung aktivieren",
                    Action = ContextMenuActions.Art_EintragDeaktivieren,
                    IconPath = artikel.ArtAktiv
                        ? "/MELVELIX;component/images/sign_stop.ico"
                        : "/MELVELIX;component/images/check.ico"
                });

                menus.Add(new ContextMenuItem()
                {
                    Text = "Preisverlauf anzeigen",
                    Action = ContextMenuActions.Art_ShowPreisliste,
                    IconPath = "../images/steuern.ico"
                });
            }

            return menus;
        }

        public void MenuClick(ContextMenuItem artikelMenu, RecBereitstellung artikel)
        {
            switch (artikelMenu.Action)
            {
                case ContextMenuActions.Art_NewBereitstellung:
                    // Uses the cached tree node as parent, so nothing is created if
                    // Bereitstellungen has not yet found that node.
                    CreateNewBereitstellung(_bereitstellungItem);
                    break;

                case ContextMenuActions.Art_EintragLöschen:
                    // DeleteArtikel already removes the entry from its parent's Childs, but this
                    // list is a separate copy and has to be updated too.
                    if (DeleteArtikel(artikel))
                        Bereitstellungen.Remove(artikel);

                    break;

                case ContextMenuActions.Art_ShowPreisliste:
                    Utils.ShowPreisliste(artikel);
                    break;

                case ContextMenuActions.Art_EintragDeaktivieren:
                    // Passes the inverse of the current flag, so each click toggles the entry.
                    DeactivateArtikel(artikel, !artikel.ArtAktiv);
                    break;
            }
        }

        public bool IsRibbonVisible
        {
            get => _isRibbonVisible;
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


        private void DeactivateArtikel(RecBereitstellung artikel, bool activ)
        {
            artikel.ArtAktiv = activ;
            DBService.BDE.UpdateObject(artikel.Art);
            DBService.BDE.SaveChanges();
        }

        /// <summary>
        /// Returns true only when the user confirmed and the database delete was saved; MenuClick
        /// uses that to decide whether to drop the row from its list.
        /// </summary>
        public bool DeleteArtikel(Artikel artikel)
        {
            if (!BDEMessage.ShowQuestion($"Wollen Sie die Bereitstellung '{artikel.RecName}' wirklich löschen?"))
                return false;

            // An entry counts as in use when any cached article's art_idfrom points at its art_id.
            // With no match, FirstOrDefault yields a default pair whose Value is null, which is
            // what the next check tests.
            var usedNodes = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == artikel.Art.art_id)
                .FirstOrDefault();

            if (usedNodes.Value != null)
            {
                BDEMessage.ShowInfo(
                    "Die Bereitstellung wird bereits verwendet und kann nicht gelöscht werden. Sie können die Bereitstellung auch deaktivieren anstatt zu löschen.");
                return false;
            }

            try
            {
                BusyIndicator.SetBusy();
                // The delete is saved before the caches are touched, so a failed save leaves
                // TableArt and the tree unchanged.
                DBService.BDE.DeleteObject(artikel.Art);
                DBService.BDE.SaveChanges();
                TableArt.ArtikelDictionary.Remove(artikel.Art.art_id);
                TableArt.AllArtikel.Remove(artikel.Art);
                artikel.Parent.Childs.Remove(artikel);
                return true;
            }
            catch (System.Exception ex)
            {
                BDEMessage.ShowError("Die Bereitstellung konnte nicht gelöscht werden, da sie bereits verwendet wird");
                Utils.LogText("Der Bereitstellung konnte nicht gelöscht werden", ex);
                // Detaching and attaching again under the 'art' entity set drops the pending
                // delete from the context, so a later SaveChanges does not retry it.
                DBService.BDE.Detach(artikel.Art);
                DBService.BDE.AttachTo("art", artikel.Art);
            }

            return false;
        }

        private void CreateNewBereitstellung(Artikel artikel)
        {
            if (artikel == null)
                return;

            // art_idto links the new record to the parent's art_id. The name starts empty and is
            // filled in through the grid editor opened below.
            var newArtikel = new RecBereitstellung()
            {
                Art = new art()
                {
                    art_name = "",
                    txt_art_id = TableTxt.RecBereitstellungItemId,
                    art_aktiv = true,
                    art_idto = artikel.Art.art_id,
                    art_arbeitsart = false,
                    art_mobilie = false,
                    art_lager = false,
                    art_auto = false,
                    art_gebinde = false
                },
                Parent = artikel
            };

            Utils.SortedNameInsert(artikel.Childs, newArtikel);
            newArtikel.SaveArtikel();
            // Put at the top of the grid list so the row being edited is in view, while the tree
            // copy was placed by name.
            Bereitstellungen.Insert(0, newArtikel);

            if (DataGrid != null)
            {
                DataGrid.SelectedItem = newArtikel;
                DataGrid.CurrentItem = newArtikel;
                DataGrid.CurrentColumn = DataGrid.Columns[0];
                // Selecting it, making it current and choosing the first column before BeginEdit
                // puts the cursor into that cell of the new row.
                DataGrid.BeginEdit();
            }
        }
    }
}
