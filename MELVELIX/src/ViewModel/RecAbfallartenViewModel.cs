/*
 * Lists the waste types (Abfallarten) stored as children of the groupings under the recycling
 * raw-material node of the article tree, filtered by SelectedEinteilung, and handles the grid's
 * context menu. Setting SelectedEinteilung reloads the list through LoadAbfallarten, which also
 * picks _selectedArtikel, the parent that entries created from the menu go under. Menu actions
 * write through DBService.BDE and keep the TableArt caches, the tree's Childs and the Abfallarten
 * list in step.
 */
using MELVELIX.Utilities;
using MELVELIX.Service;
using System.Collections.ObjectModel;
using BDEModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Telerik.Windows.Controls;
using static MELVELIX.Utilities.Constants;

namespace MELVELIX.ViewModel
{
    public class RecAbfallartenViewModel : BaseViewModel
    {
        /// <summary>
        /// -1 stands for all groupings; any other value is the art_id of one grouping.
        /// </summary>
        private int _selectedEinteilung;
        private Artikel _selectedArtikel;
        /// <summary>
        /// Raw-material root node, cached once Einteilungen finds it.
        /// </summary>
        private Artikel _einteilungen;
        private RecyclingViewModel _recyclingViewModel;
        private bool _isRibbonVisible;

        public ObservableCollection<Artikel> Abfallarten { get; set; }
        /// <summary>
        /// Set from outside; used to select a new row and open it for editing.
        /// </summary>
        public RadGridView DataGrid { get; set; }

        public RecAbfallartenViewModel(RecyclingViewModel model)
        {
            _recyclingViewModel = model;
            Abfallarten = new ObservableCollection<Artikel>();
        }

        public int SelectedEinteilung
        {
            get { return _selectedEinteilung; }
            set
            {
                _selectedEinteilung = value;
                LoadAbfallarten();
                OnPropertyChanged(() => IsEinteilungVisible);
            }
        }

        public bool IsEinteilungVisible
        {
            // True only while every grouping is listed.
            get { return _selectedEinteilung == -1; }
        }

        public bool IsRibbonVisible
        {
            get { return _isRibbonVisible; }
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

        public ObservableCollection<Artikel> Einteilungen
        {
            get
            {
                // The lookup repeats until the node is found; without it the property returns null
                // instead of a collection.
                if (_einteilungen == null)
                    _einteilungen = TableArt.ArtikelTreeList.Where(o => o.TxtArtId == TableTxt.RecRohmaterialId).FirstOrDefault();
                return _einteilungen?.Childs;
            }
        }
        
        public IEnumerable GetMenuItems(RecRohmaterial artikel)
        {
            // Creating is always offered; delete and the activation toggle need a clicked row, and
            // the toggle's text and icon follow ArtAktiv.
            List<ContextMenuItem> items = new List<ContextMenuItem>();
            items.Add(new ContextMenuItem() { Text = "Neue Abfallart", Action = ContextMenuActions.Art_NewBereitstellung, IconPath = "/MELVELIX;component/images/add.ico" });

            if (artikel != null)
            {
                items.Add(new ContextMenuItem() { Text = "Abfallart löschen", Action = ContextMenuActions.Art_EintragLöschen, IconPath = "/MELVELIX;component/images/delete.ico" });
                items.Add(new ContextMenuItem() { Text = artikel.ArtAktiv ? "Abfallart deaktivieren" : "Abfallart aktivieren", Action = ContextMenuActions.Art_EintragDeaktivieren, IconPath = artikel.ArtAktiv ? "/MELVELIX;component/images/sign_stop.ico" : "/MELVELIX;component/images/check.ico" });
            }

            return items;
        }

        /// <summary>
        /// New entries go under _selectedArtikel, which LoadAbfallarten sets to the chosen grouping
        /// or, with -1, to the first grouping; its Einteilung column lets the user move the entry.
        /// </summary>
        public void MenuClick(ContextMenuItem artikelMenu, RecRohmaterial artikel)
        {
            switch (artikelMenu.Action)
            {
                case ContextMenuActions.Art_NewBereitstellung:
                    CreateNewAbfallart(_selectedArtikel);
                    break;
                case ContextMenuActions.Art_EintragLöschen:
                    // The row leaves the grid only when the database delete succeeded.
                    if (DeleteArtikel(artikel))
                    {
                        Abfallarten.Remove(artikel);
                    }
                    break;
                case ContextMenuActions.Art_EintragDeaktivieren:
                    ActivateArtikel(artikel, !artikel.ArtAktiv);
                    break;
            }
        }

        private void ActivateArtikel(RecRohmaterial artikel, bool activ)
        {
            artikel.ArtAktiv = activ;
            DBService.BDE.UpdateObject(artikel.Art);
            DBService.BDE.SaveChanges();
        }

        private void CreateNewAbfallart(Artikel artikel)
        {
            // Happens before any grouping has been loaded or when no grouping exists.
            if (artikel == null)
                return;

            // Linked to the grouping through art_idto, active and with an empty name for the user
            // to fill in.
            RecRohmaterial newtemp = new RecRohmaterial(_recyclingViewModel)
            {
                Art = new BDEModel.art
                {
                    art_name = "",
                    txt_art_id = TableTxt.RecRohmaterialItemId,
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

            // Sorted into the tree's Childs as on the provision and container pages, and put at
            // the top of the grid list for editing.
            Utils.SortedNameInsert(artikel.Childs, newtemp);
            newtemp.SaveArtikel();
            Abfallarten.Insert(0, newtemp);

            // Without a grid the entry is still created and saved, just not opened for editing;
            // editing starts in the first column.
            if (DataGrid != null)
            {
                DataGrid.SelectedItem = newtemp;
                DataGrid.CurrentItem = newtemp;
                DataGrid.CurrentColumn = DataGrid.Columns[0];
                DataGrid.BeginEdit();
            }

        }

        public bool DeleteArtikel(RecRohmaterial artikel)
        {
            if (BDEMessage.ShowQuestion(string.Format("Wollen Sie die Abfallart '{0}' wirklich löschen?", artikel.RecName)))
            {
                // Any article whose art_idfrom points at this one counts as a use; when none does,
                // FirstOrDefault on the dictionary returns a default pair whose Value is null.
                var alreadyUsed = TableArt.ArtikelDictionary.Where(o => o.Value.Art.art_idfrom == artikel.Art.art_id).FirstOrDefault();
                if (alreadyUsed.Value != null)
                {
                    BDEMessage.ShowInfo("Die Abfallart wird bereits verwendet und kann nicht gelöscht werden. Sie können die Abfallart auch deaktivieren anstatt zu löschen.");
                    return false;
                }
                try
                {
                    BusyIndicator.SetBusy();
                    DBService.BDE.DeleteObject(artikel.Art);
                    DBService.BDE.SaveChanges();
                    // Caches and the tree are changed only after SaveChanges succeeds, so a failed
                    // delete leaves them as they were.
                    TableArt.ArtikelDictionary.Remove(artikel.Art.art_id);
                    TableArt.AllArtikel.Remove(artikel.Art);
                    artikel.Parent.Childs.Remove(artikel);
                    return true;
                }
                catch (Exception ex)
                {
                    BDEMessage.ShowError("Die Abfallart konnte nicht gelöscht werden, da sie bereits verwendet wird");
                    Utils.LogText("Die Abfallart konnte nicht gelöscht werden", ex);
                    // Detaching and re-attaching to the art set returns the entity to a tracked,
                    // unchanged state, so the failed delete is not sent again and the row stays
                    // editable.
                    DBService.BDE.Detach(artikel.Art);
                    DBService.BDE.AttachTo("art", artikel.Art);
                    return false;
                }
            }

            return false;
        }

        private void LoadAbfallarten()
        {
            // Rebuilds the list from the tree each time; the root node is the first parent
            // candidate.
            Abfallarten.Clear();
            List<Artikel> artikel = new List<Artikel>();
            _selectedArtikel = TableArt.ArtikelTreeList.Where(o => o.TxtArtId == TableTxt.RecRohmaterialId).FirstOrDefault();
            if (_selectedArtikel != null)
                foreach (Artikel einteilung in _selectedArtikel.Childs)
                {
                    // With -1 every grouping adds its children; otherwise only the one whose
                    // art_id matches, which also becomes the parent for new entries.
                    if (_selectedEinteilung == -1 || _selectedEinteilung == einteilung.Art.art_id)
                    {
                        if (_selectedEinteilung == einteilung.Art.art_id)
                            _selectedArtikel = einteilung;

                        foreach (Artikel item in einteilung.Childs)
                        {
                            artikel.Add(item);
                        }
                    }
                }

            // No root node, or a root without groupings, leaves _selectedArtikel null, and
            // CreateNewAbfallart then does nothing.
            if (_selectedEinteilung == -1)
                _selectedArtikel = _selectedArtikel?.Childs.FirstOrDefault();

            // The collected children are shown ordered by ArtNr across all groupings, not grouped
            // by their parent.
            Abfallarten.AddRange(artikel.OrderBy(o => o.ArtNr));
        }
    }
}
