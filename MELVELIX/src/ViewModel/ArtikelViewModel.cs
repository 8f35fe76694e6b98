/*
 * Manages the article catalogue held in TableArt. Nodes are created, copied, moved, activated and
 * deleted through the tree's context menu or drag and drop. The components of the open article,
 * which are references to other materials, are kept in its grid. ActualArtikel is the open
 * article; the view registers an IViewFunctions through SetFocusFunction, so pending input is
 * committed before another article opens. Editing methods check Sec.IsModelReadOnly, save through
 * SaveArtikel or DBService.BDE, and keep ArtikelDictionary and each original's Refs in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using Microsoft.Win32;
using Telerik.Windows.Controls;
using static MELVELIX.Utilities.Constants;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// The article catalogue: the tree of areas, sections, categories and materials in
    /// TableArt.ArtikelTreeList, the detail of the article opened by a double click and its
    /// components (references to other materials) in the grid.
    /// </summary>
    public class ArtikelViewModel : BaseViewModel
    {
        /// <summary>
        /// The article shown in the detail panel and the parent for components dropped on the grid.
        /// </summary>
        private Artikel _actualArtikel;
        /// <summary>
        /// Set by the view; may be null, so every use is null-conditional.
        /// </summary>
        private IViewFunctions _focusFunction;
        /// <summary>
        /// Node remembered by Copy or Cut; nothing is copied or moved until Paste, which clears it
        /// again.
        /// </summary>
        private Artikel _clipboard;
        /// <summary>
        /// True when _clipboard came from Cut, so Paste moves the node instead of copying it.
        /// </summary>
        private bool _cut;
        /// <summary>
        /// The object the text editor works on; only an Artikel has its description read or
        /// written.
        /// </summary>
        private object _rtfBusinessObject;
        private string _rtfEditText;
        private bool _detailWindowImageEnable;
        private Visibility _detailWindowVisibility = Visibility.Collapsed;

        public ArtikelViewModel()
        {
            ViewModelSecName = "ArtikelViewModel";
            LoadSecurity();
        }

        public RadTreeView ArtikelTree { get; set; }

        public Artikel ActualArtikel
        {
            get { return _actualArtikel; }
            set
            {
                // Pending input of the previous article is written before the detail changes.
                _focusFunction?.Commit();
                _actualArtikel = value;
                OnPropertyChanged(() => ActualArtikel);
            }
        }

        public bool DetailWindowImageEnable
        {
            get { return _detailWindowImageEnable; }
            // Raises a change only when the value really differs.
            set
            {
                if (_detailWindowImageEnable != value)
                {
                    _detailWindowImageEnable = value;
                    OnPropertyChanged(() => DetailWindowImageEnable);
                }
            }
        }

        public Visibility DetailWindowVisibility
        {
            get { return _detailWindowVisibility; }
            // Starts collapsed, so the detail panel stays hidden until it is made visible.
            set
            {
                if (_detailWindowVisibility != value)
                {
                    _detailWindowVisibility = value;
                    OnPropertyChanged(() => DetailWindowVisibility);
                }
            }
        }

        /// <summary>
        /// Puts the detail panel of the article window away; the next double click in the tree
        /// brings it back.
        /// </summary>
        public void DetailWindowMove()
        {
            // Both values are reset together; collapsing alone would leave the image control
            // enabled.
            DetailWindowVisibility = Visibility.Collapsed;
            DetailWindowImageEnable = false;
        }

        /// <summary>
        /// Write-only: the article whose description the text editor shows and changes.
        /// </summary>
        public object RTFBusinessObject
        {
            set
            {
                // Any other object is stored as well, but it leaves RTFEditText unchanged and
                // stops later edits from being written back.
                _rtfBusinessObject = value;
                if (_rtfBusinessObject is Artikel artikel)
                    RTFEditText = artikel.Art.art_beschreibung;
            }
        }

        public string RTFEditText
        {
            get { return _rtfEditText; }
            set
            {
                if (_rtfEditText != value)
                {
                    // The text reaches the article only while it differs from the stored text;
                    // writing the same text again changes nothing.
                    _rtfEditText = value;
                    if (_rtfBusinessObject is Artikel artikel)
                        artikel.ArtBeschreibung = _rtfEditText;
                    OnPropertyChanged(() => RTFEditText);
                }
            }
        }

        public void SetFocusFunction(IViewFunctions focusFunction)
        {
            // Replaces any earlier registration; only one view gets the Commit and Focus calls.
            _focusFunction = focusFunction;
        }

        public void LoadArtikel(Artikel artikel)
        {
            // Assigning through the property commits the previous article before the focus moves
            // to the new one.
            ActualArtikel = artikel;
            _focusFunction?.Focus();
        }

        /// <summary>
        /// Areas are fixed in place; everything below them may be dragged by a user with write
        /// right.
        /// </summary>
        public bool CanDragAndDrop(Artikel artikel)
        {
            return artikel != null && !Sec.IsModelReadOnly && artikel.Parent != null;
        }

        /// <summary>
        /// Keeps a renamed node in name order among its siblings.
        /// </summary>
        public void HauptkategorieSort(Artikel artikel)
        {
            // Top-level nodes have no parent, so their siblings are the roots in ArtikelTreeList.
            var list = artikel.Parent?.Childs ?? TableArt.ArtikelTreeList;
            // A node not found in that list is left alone rather than inserted.
            if (!list.Remove(artikel)) return;
            Utils.SortedNameInsert(list, artikel);
        }

        #region components (grid)

        /// <summary>
        /// A material dropped on the grid becomes a component of the open material: a reference
        /// (art_idfrom) with quantity 1 at the drop position.
        /// </summary>
        public void DragAndDropGridArtikel(object dragged, int index)
        {
            var source = dragged as Artikel;
            var parent = ActualArtikel;
            // Both the dropped node and the open node must be materials; a category or section can
            // not become a component.
            if (source == null || parent == null || Sec.IsModelReadOnly || !source.IsArtikel || !parent.IsArtikel) return;
            // A material can not contain itself, directly or through its own components.
            for (var p = parent; p != null; p = p.Parent)
            {
                // Each ancestor is compared by the id of its original, ArtIdFrom for a component
                // and its own art_id otherwise. So a component referring to the source also blocks
                // the drop.
                if (p == source || (p.ArtIdFrom ?? p.Art.art_id) == source.Art.art_id)
                {
                    BDEMessage.ShowInfo("Ein Artikel kann nicht in sich selbst eingefügt werden.");
                    return;
                }
            }
            BusyIndicator.SetBusy();
            // The new row keeps the type of the source; Init with true makes it a reference to the
            // source.
            var component = new Artikel { Art = new art { txt_art_id = source.Art.txt_art_id }, Parent = parent };
            component.Init(source, true);
            component.Art.art_idto = parent.Art.art_id;
            component.Art.art_menge = 1;
            // An out-of-range position appends the component: with 3 components, index 7 or -1
            // becomes 3.
            if (index < 0 || index > parent.Childs.Count) index = parent.Childs.Count;
            parent.Childs.Insert(index, component);
            // Saved only after the row has been inserted into the parent's Childs.
            component.SaveArtikel();
            // The component refers to the first original (Init), so it is one of its references.
            TableArt.ArtikelDictionary[component.ArtIdFrom.Value].Refs.Add(component);
            // The parent's costs and prices are recalculated because a component was added.
            parent.UpdateKostenUndPreise();
        }

        public void DeleteArtikelFromList(IEnumerable<object> items)
        {
            var parent = ActualArtikel;
            // Only components of the open article are taken; other selected objects are ignored.
            var list = items.OfType<Artikel>().Where(o => o.Parent == parent).ToList();
            if (parent == null || Sec.IsModelReadOnly || list.Count == 0) return;
            // One entry is named, several are counted: three give "die 3 Einträge".
            var text = list.Count == 1 ? $"den Eintrag '{list[0].ArtName}'" : $"die {list.Count} Einträge";
            if (!BDEMessage.ShowQuestion($"Wollen Sie wirklich {text} löschen?")) return;
            foreach (var artikel in list)
                if (!Delete(artikel)) break;
            // The costs are recalculated even when some deletions stopped.
            parent.UpdateKostenUndPreise();
        }

        #endregion

        #region tree

        public IEnumerable GetContextMenuItems(Artikel artikel)
        {
            var items = new ObservableCollection<ContextMenuItem>();
            // A read-only user only gets the view filters and, on a node, the info entry.
            if (!Sec.IsModelReadOnly)
            {
                // An empty area of the tree offers only a new area.
                if (artikel == null)
                    items.Add(new ContextMenuItem { Text = "Neuer Bereich", Action = ContextMenuActions.Art_NewBereich, IconPath = "../images/add.ico" });
                else if (artikel.IsBereich)
                {
                    items.Add(new ContextMenuItem { Text = "Neuer Projektabschnitt", Action = ContextMenuActions.Art_NewProjAbschnitt, IconPath = "../images/add.ico" });
                    items.Add(new ContextMenuItem { Text = "Neuer Standardabschnitt", Action = ContextMenuActions.Art_NewDefaultAbschnitt, IconPath = "../images/add.ico" });
                    items.Add(new ContextMenuItem { Text = "Neuer Arbeitsartabschnitt", Action = ContextMenuActions.Art_NewArbeitsartAbschnitt, IconPath = "../images/add.ico" });
                    items.Add(new ContextMenuItem { Text = "Neuer Mobilienabschnitt", Action = ContextMenuActions.Art_NewMobilienAbschnitt, IconPath = "../images/add.ico" });
                }
                else if (!artikel.IsArtikel)
                {
                    items.Add(new ContextMenuItem { Text = "Neue Kategorie", Action = ContextMenuActions.Art_NewKategorie, IconPath = "../images/add.ico" });
                    items.Add(new ContextMenuItem { Text = "Neuer Artikel", Action = ContextMenuActions.Art_NewArtikel, IconPath = "../images/add.ico" });
                }
                if (artikel != null)
                {
                    items.Add(new ContextMenuItem { Text = "Kopieren", Action = ContextMenuActions.Art_Copy });
                    // Areas stand on the top level and can not be cut.
                    if (artikel.Parent != null)
                        items.Add(new ContextMenuItem { Text = "Ausschneiden", Action = ContextMenuActions.Art_Cut });
                    // Paste is offered only on a node that may take children, that is, not on a
                    // material.
                    if (_clipboard != null && !artikel.IsArtikel)
                        items.Add(new ContextMenuItem { Text = $"'{_clipboard.ArtName}' einfügen", Action = ContextMenuActions.Art_Paste });
                    items.Add(artikel.ArtAktiv
                        ? new ContextMenuItem { Text = "Deaktivieren", Action = ContextMenuActions.Art_Deactivate }
                        : new ContextMenuItem { Text = "Aktivieren", Action = ContextMenuActions.Art_Activate, IconPath = "/MELVELIX;component/images/check.ico" });
                    items.Add(new ContextMenuItem { Text = "Löschen", Action = ContextMenuActions.Art_Delete, IconPath = "../images/delete.ico" });
                }
            }
            items.Add(new ContextMenuItem { Text = "Alle anzeigen", Action = ContextMenuActions.Art_ShowAll });
            items.Add(new ContextMenuItem { Text = "Nur aktive anzeigen", Action = ContextMenuActions.Art_ShowActiv });
            if (artikel != null)
                items.Add(new ContextMenuItem { Text = "Info anzeigen", Action = ContextMenuActions.Art_ShowInfo, IconPath = "../images/information2.ico" });
            return items;
        }

        public void MenuItemClick(ContextMenuItem menu, Artikel artikel)
        {
            switch (menu.Action)
            {
                case ContextMenuActions.Art_NewBereich: NewArtikel(null, TableTxt.GetBereichId(), "Neuer Bereich"); break;
                case ContextMenuActions.Art_NewProjAbschnitt: NewArtikel(artikel, TableTxt.GetAbschnittId(), "Neuer Projektabschnitt"); break;
                case ContextMenuActions.Art_NewDefaultAbschnitt: NewArtikel(artikel, TableTxt.GetDefaultAbschnittId(), "Neuer Standardabschnitt"); break;
                case ContextMenuActions.Art_NewArbeitsartAbschnitt: NewArtikel(artikel, TableTxt.GetArbeitsartId(), "Neuer Arbeitsartabschnitt"); break;
                case ContextMenuActions.Art_NewMobilienAbschnitt: NewArtikel(artikel, TableTxt.GetMobilieId(), "Neuer Mobilienabschnitt"); break;
                case ContextMenuActions.Art_NewKategorie: NewArtikel(artikel, TableTxt.GetKatId(), "Neue Kategorie"); break;
                case ContextMenuActions.Art_NewArtikel: NewArtikel(artikel, TableTxt.GetArtId(), "Neuer Artikel"); break;
                case ContextMenuActions.Art_Copy:
                case ContextMenuActions.Art_Cut:
                    // Only a reference is kept; changes to the node before Paste are carried into
                    // the copy.
                    _clipboard = artikel;
                    _cut = menu.Action == ContextMenuActions.Art_Cut;
                    break;
                case ContextMenuActions.Art_Paste:
                    // A cut node pasted into its current parent is left where it is, because the
                    // move returns early.
                    if (_cut) DragAndDropMoveTreeArtikel(_clipboard, artikel);
                    else DragAndDropCopyTreeArtikel(_clipboard, artikel);
                    // The clipboard is cleared after each paste, so one copy gives one paste.
                    _clipboard = null;
                    break;
                case ContextMenuActions.Art_Activate:
                case ContextMenuActions.Art_Deactivate:
                    BusyIndicator.SetBusy();
                    // The new state goes to the whole subtree, children first.
                    SetAktiv(artikel, menu.Action == ContextMenuActions.Art_Activate);
                    break;
                case ContextMenuActions.Art_Delete:
                    if (BDEMessage.ShowQuestion($"Wollen Sie wirklich '{artikel.ArtName}' mit allen Untereinträgen löschen?"))
                        Delete(artikel);
                    break;
                case ContextMenuActions.Art_ShowAll:
                case ContextMenuActions.Art_ShowActiv:
                    // The recycling roots are left out, so their visibility stays as the recycling
                    // page set it.
                    ShowRek(TableArt.ArtikelTreeList.Where(o => !(o is RecVerzeichnis)), menu.Action == ContextMenuActions.Art_ShowAll);
                    break;
                case ContextMenuActions.Art_ShowInfo:
                    new ArtikelInfoWindow { DataContext = new ArtikelInfoViewModel { Art = artikel.Art } }.ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// Moves a node with its subtree below target (null: to the top level). A node can not go
        /// below itself, and only into a node that is not a material.
        /// </summary>
        public void DragAndDropMoveTreeArtikel(object dragged, object target)
        {
            var source = dragged as Artikel;
            var parent = target as Artikel;
            // Moving within the same parent changes nothing, not even the position.
            if (!CanDrop(source, parent) || source.Parent == parent) return;
            BusyIndicator.SetBusy();
            // The node leaves its old sibling list before art_idto and Parent are changed, then
            // joins the new list in name order.
            var oldList = source.Parent?.Childs ?? TableArt.ArtikelTreeList;
            oldList.Remove(source);
            source.Art.art_idto = parent?.Art.art_id;
            source.Parent = parent;
            Utils.SortedNameInsert(parent?.Childs ?? TableArt.ArtikelTreeList, source);
            // Saved once after the move; the subtree follows the node through Parent and Childs
            // without its own saves.
            source.SaveArtikel();
            // The target is expanded so the moved node can be seen.
            if (parent != null) parent.IsExpanded = true;
        }

        /// <summary>
        /// Copies a node with its subtree below target as new rows; a component stays a reference
        /// of its original.
        /// </summary>
        public void DragAndDropCopyTreeArtikel(object dragged, object target)
        {
            var source = dragged as Artikel;
            var parent = target as Artikel;
            // Unlike a move, a copy into the same parent is allowed and adds a second node with
            // the same name.
            if (!CanDrop(source, parent)) return;
            BusyIndicator.SetBusy();
            // CopyRek saves every new row; only the top copy needs to be inserted in name order
            // here.
            var copy = CopyRek(source, parent);
            Utils.SortedNameInsert(parent?.Childs ?? TableArt.ArtikelTreeList, copy);
            if (parent != null) parent.IsExpanded = true;
        }

        private bool CanDrop(Artikel source, Artikel parent)
        {
            // A material can not take children, so it is never a target.
            if (source == null || Sec.IsModelReadOnly || (parent != null && parent.IsArtikel)) return false;
            // Walking up from the target stops a node from going into its own subtree.
            for (var p = parent; p != null; p = p.Parent)
                if (p == source) return false;
            // Only areas stand on the top level.
            return parent != null || source.IsBereich;
        }

        private Artikel CopyRek(Artikel source, Artikel parent)
        {
            var copy = new Artikel { Art = new art { txt_art_id = source.Art.txt_art_id }, Parent = parent };
            // The copy becomes a reference only when the source is one; an ordinary node is copied
            // as an ordinary node.
            copy.Init(source, source.ArtIdFrom != null);
            copy.Art.art_idto = parent?.Art.art_id;
            // Each copy is saved before its children are copied, and each child takes
            // copy.Art.art_id as its art_idto.
            copy.SaveArtikel();
            if (copy.ArtIdFrom != null) TableArt.ArtikelDictionary[copy.ArtIdFrom.Value].Refs.Add(copy);
            // Attached to HauptkategorieSort, as NewArtikel does, so a renamed copy can be placed
            // in name order again.
            copy.SortArtikel += HauptkategorieSort;
            foreach (var child in source.Childs)
                copy.Childs.Add(CopyRek(child, copy));
            return copy;
        }

        private void NewArtikel(Artikel parent, int txtArtId, string name)
        {
            var neu = new Artikel
            {
                Art = new art
                {
                    art_name = name,
                    txt_art_id = txtArtId,
                    art_aktiv = true,
                    art_idto = parent?.Art.art_id,
                    art_arbeitsart = txtArtId == TableTxt.GetArbeitsartId(),
                    art_mobilie = txtArtId == TableTxt.GetMobilieId(),
                    art_lager = false,
                    kunde_id = Utils.isKiKartei ? Utils.KundeId : (int?)null
                },
                Parent = parent
            };
            // The node is inserted into the tree before it is saved.
            Utils.SortedNameInsert(parent?.Childs ?? TableArt.ArtikelTreeList, neu);
            neu.SaveArtikel();
            neu.SortArtikel += HauptkategorieSort;
            if (parent != null) parent.IsExpanded = true;
            // The new node is selected in the tree and opened, ready to be renamed.
            if (ArtikelTree != null) ArtikelTree.SelectedItem = neu;
            LoadArtikel(neu);
        }

        /// <summary>
        /// Deletes the node with its subtree in one save; a node that other materials use as a
        /// component is kept.
        /// </summary>
        private bool Delete(Artikel artikel)
        {
            var nodes = new List<Artikel>();
            // Nodes are collected children first, so the list ends with the node itself.
            CollectRek(artikel, nodes);
            // A reference from inside the subtree does not block, but one from any other material
            // does. Example: deleting material B whose component C lies inside B is allowed, while
            // a component of B used by material A elsewhere stops it.
            if (nodes.Any(o => o.Refs.Any(r => !nodes.Contains(r))))
            {
                BDEMessage.ShowInfo($"'{artikel.ArtName}' wird noch als Komponente verwendet und kann nicht gelöscht werden.");
                return false;
            }
            try
            {
                BusyIndicator.SetBusy();
                // All rows are marked and written in one SaveChanges.
                foreach (var node in nodes) DBService.BDE.DeleteObject(node.Art);
                DBService.BDE.SaveChanges();
                foreach (var node in nodes)
                {
                    // The caches are cleared only after the save has succeeded.
                    TableArt.ArtikelDictionary.Remove(node.Art.art_id);
                    TableArt.AllArtikel.Remove(node.Art);
                    // A component is no longer a reference of its original.
                    if (node.ArtIdFrom != null && TableArt.ArtikelDictionary.TryGetValue(node.ArtIdFrom.Value, out var original))
                        original.Refs.Remove(node);
                }
                (artikel.Parent?.Childs ?? TableArt.ArtikelTreeList).Remove(artikel);
                // The detail panel is cleared if the open article was inside the deleted subtree.
                if (nodes.Contains(ActualArtikel)) ActualArtikel = null;
                return true;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Der Eintrag konnte nicht gelöscht werden", ex);
                foreach (var node in nodes)
                {
                    // After a failed save the rows are detached and attached again, so the context
                    // no longer holds them as deleted, and the tree keeps them.
                    DBService.BDE.Detach(node.Art);
                    DBService.BDE.AttachTo("art", node.Art);
                }
                return false;
            }
        }

        private static void CollectRek(Artikel artikel, List<Artikel> nodes)
        {
            // Children come first, so each parent follows its subtree in the list.
            foreach (var child in artikel.Childs) CollectRek(child, nodes);
            nodes.Add(artikel);
        }

        private static void SetAktiv(Artikel artikel, bool aktiv)
        {
            // The new state is given to the whole subtree regardless of each child's current
            // state.
            foreach (var child in artikel.Childs) SetAktiv(child, aktiv);
            artikel.ArtAktiv = aktiv;
        }

        /// <summary>
        /// The tree list is shared with the recycling page, which filters the roots for its own
        /// mode: the article page and window show the article roots, not the recycling ones.
        /// </summary>
        public void ShowArtikelRoots()
        {
            foreach (var root in TableArt.ArtikelTreeList)
                root.ItemVisibility = root is RecVerzeichnis ? Visibility.Collapsed : Visibility.Visible;
        }

        private static void ShowRek(IEnumerable<Artikel> list, bool all)
        {
            foreach (var artikel in list)
            {
                // With all false, an inactive node is collapsed; its children are still visited
                // and set by their own state.
                artikel.ItemVisibility = all || artikel.ArtAktiv ? Visibility.Visible : Visibility.Collapsed;
                ShowRek(artikel.Childs, all);
            }
        }

        #endregion

        #region picture

        public void NewPictureExecute()
        {
            // Ignored without an open article or for a read-only user; a cancelled dialog leaves
            // the picture unchanged.
            if (ActualArtikel == null || Sec.IsModelReadOnly) return;
            var dialog = new OpenFileDialog { Filter = "Bilder|*.jpg;*.jpeg;*.png;*.bmp;*.gif" };
            if (dialog.ShowDialog() == true)
                LoadNewPicture(dialog.FileName);
        }

        public void LoadNewPicture(string fileName)
        {
            if (ActualArtikel == null || Sec.IsModelReadOnly) return;
            // The whole file is read into the article's picture.
            ActualArtikel.ArtFoto = File.ReadAllBytes(fileName);
        }

        public void DeletePictureExecute()
        {
            // Without a picture no question is asked; the picture is removed only after the user
            // confirms.
            if (ActualArtikel?.ArtFoto == null || Sec.IsModelReadOnly) return;
            if (BDEMessage.ShowQuestion("Wollen Sie das Bild wirklich löschen?"))
                ActualArtikel.ArtFoto = null;
        }

        #endregion
    }
}
