/*
 * Restores a project's article list from an XML file and moves or copies article nodes inside the
 * offer grid. Each ProjektArtikelListItem sits in three structures at once: its parent's Childs,
 * Komponenten or Ausmasse collection, a Prev/Next chain among siblings, and the flat
 * ProjektArtikel list that the grid shows (components go into a holder's AlleKomponenten instead).
 * Every move or copy updates all three, then renumbers positions, recalculates costs, rebinds the
 * grid and sets HasChanges. Copies are built recursively with new ids and RowState inserted, and
 * are also added to _alleProjektArtikel.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Services.Client;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;

namespace MELVELIX.ViewModel
{
    public partial class ProjektOfferteViewModel : BaseViewModel
    {
        #region Restore

        /// <summary>
        /// Asks for confirmation first and does nothing if the user declines. It deserializes the
        /// file, deletes every projartikel row of the current ProjstruktId from the database, then
        /// saves the deserialized list as the new article set. Any exception along the way,
        /// including a missing or unreadable file, ends in the error message below.
        /// </summary>
        private void Rescue(string file)
        {
            try
            {
                if (!BDEMessage.ShowQuestion("Wollen Sie die Daten wirklich wiederherstellen?"))
                    return;

                BusyIndicator.SetBusy();
                // The serializer must target exactly ObservableCollection<ProjektArtikelListItem>,
                // the type the cast below expects. The two handlers report XML that does not match
                // the type, and deserialization carries on past it instead of failing.
                System.Xml.Serialization.XmlSerializer serializer = new(typeof(ObservableCollection<ProjektArtikelListItem>));
                serializer.UnknownNode += new System.Xml.Serialization.XmlNodeEventHandler(UnknownNodes);
                serializer.UnknownAttribute += new System.Xml.Serialization.XmlAttributeEventHandler(UnknownAttributes);
                ObservableCollection<ProjektArtikelListItem> lst;
                // FileMode.Open throws if the file does not exist, which lands in the catch block.
                using (FileStream fileStream = new(file, FileMode.Open))
                {
                    lst = (ObservableCollection<ProjektArtikelListItem>)serializer.Deserialize(fileStream);
                }

                //projartikel löschen, std's behalten und diese nach dem neu einfügen dem neuen projartikel zuordnen

                //alle std-Einträge, die zu der projektstrukur gehören
                Dictionary<int, List<std>> stds = new();
                // Only std rows that carry a projartikel_id_regie are loaded, so the int casts
                // below never see null.
                var allStds = DBService.BDE.std.Where(o => o.projstrukt_id == ProjstruktId && o.projartikel_id_regie != null).ToList();
                foreach (var std in allStds)
                {
                    // Groups std rows by projartikel_id_regie; for example rows pointing at 7, 7
                    // and 9 give {7: [a, b], 9: [c]}.
                    if (!stds.TryGetValue((int)std.projartikel_id_regie, out var lstStd))
                    {
                        lstStd = new();
                        stds.Add((int)std.projartikel_id_regie, lstStd);
                    }

                    lstStd.Add(std);
                }

                var stdsGeloescht = new Dictionary<int, List<std>>();
                // Deletion and its SaveChanges run under the shared projartikel_lock, so other
                // code that takes the same lock cannot interleave with them.
                lock (TableLock.projartikel_lock)
                {
                    var projArtikel = DBService.BDE.projartikel.Where(o => o.projstrukt_id == ProjstruktId).ToList();
                    foreach (var art in projArtikel)
                    {
                        // Only deleted articles that had std rows are recorded, keyed by their old
                        // id, so SaveProjektartikel receives the std lists of exactly the rows
                        // removed here.
                        if (stds.TryGetValue(art.id, out var lstStd))
                            stdsGeloescht.Add(art.id, lstStd);

                        DBService.BDE.DeleteObject(art);
                    }

                    // A single SaveChanges commits all deletions at once.
                    DBService.BDE.SaveChanges();
                }

                // The in-memory list is replaced before saving because SaveProjektartikel receives
                // its items from _alleProjektArtikel.
                _alleProjektArtikel = lst;
                HasChanges = true;
                SaveProjektartikel(false, ProjstruktId, _alleProjektArtikel.ToList(), stdsGeloescht);

                UpdateTab();
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Daten konnten leider nicht mehr wiederhergestellt werden", ex);
            }
        }

        /// <summary>
        /// Called by the serializer for each unknown attribute. The message is posted to the UI
        /// dispatcher with BeginInvoke, so it appears asynchronously and does not block
        /// deserialization.
        /// </summary>
        private void UnknownAttributes(object sender, System.Xml.Serialization.XmlAttributeEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Action(() => BDEMessage.ShowInfo(string.Format("Das Attribut '{0}' ist unbekannt.", e.Attr))));
        }

        /// <summary>
        /// Same as UnknownAttributes but for unknown elements. One info message is queued per
        /// unknown node.
        /// </summary>
        private void UnknownNodes(object sender, System.Xml.Serialization.XmlNodeEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Action(() => BDEMessage.ShowInfo(string.Format("Der Knoten '{0}' ist unbekannt.", e.Name))));
        }

        #endregion Restore

        #region Artikel

        /// <summary>
        /// On a section row (Abschnitt) the new position becomes the first child, placed in the
        /// grid directly after that row and numbered "1". On any other row it becomes the next
        /// sibling: its grid index is the one GetLastGridIndex returns for the clicked row, its
        /// child index is one past the row, and its number comes from getSameLevelPos.
        /// </summary>
        private ProjektArtikelListItem CreateNewPosition(ProjektArtikelListItem gridRow, string posName, bool insertAutoPos)
        {
            // ein neuer Artikel wird IMMER unter dem letzten Unterartikel angehängt
            if (gridRow.ItemType == Constants.ProjektArtikelListItemType.Abschnitt)
            {
                //wird als erste position im abschnitt angelegt
                return InsertFreeArtikel(ProjektArtikel.IndexOf(gridRow) + 1, 0, "1", posName,
                    Constants.ProjektArtikelListItemType.Position, (ProjektArtikelListItem)gridRow, insertAutoPos, true);
            }
            else
            {
                // For a non-section row the new item shares the clicked row's parent.
                var projAb = gridRow.Parent;
                return InsertFreeArtikel(GetLastGridIndex(gridRow), projAb.Childs.IndexOf(gridRow) + 1,
                   getSameLevelPos(gridRow.ProjartikelPos), posName,
                    Constants.ProjektArtikelListItemType.Position, projAb, insertAutoPos, true);
            }
        }

        #region Check Artikel Actions

        /// <summary>
        /// Walks up the Parent chain until it reaches a node with IsBereich or the root, and
        /// returns that node's ArtFreePos. If no ancestor is a Bereich, the root decides.
        /// </summary>
        private bool CheckIsMaterial(Artikel node)
        {
            Artikel artikel = node;
            while (artikel.Parent != null && !artikel.IsBereich)
            {
                artikel = artikel.Parent;
            }

            if (artikel != null && artikel.ArtFreePos)
                return true;

            return false;
        }

        /// <summary>
        /// Walks up to the nearest IsKategorie ancestor, or to the root. posName always receives
        /// that node's ArtName, even when the method returns false.
        /// </summary>
        private bool CheckInsertPos(Artikel node, ProjektArtikelListItem artikel, out string posName)
        {
            Artikel position = node;
            while (position.Parent != null && !position.IsKategorie)
            {
                position = position.Parent;
            }

            var isDefinedPosName = position != null && position.ArtInsertPos;
            posName = position == null ? "" : position.ArtName;

            // True only when the category demands a fixed position name (ArtInsertPos), the row
            // was not auto-inserted, and its name differs. For example, with ArtInsertPos set,
            // posName "Material" and a manual row named "Montage", the result is true.
            return isDefinedPosName && !artikel.AutoInserted && artikel.ProjartikelName != posName;
        }

        #endregion Check Artikel Actions

        #region Move Actions

        /// <summary>
        /// Moves movingArtikel, with its subtree, to directly after destArtikel. It assumes both
        /// sit in the same parent collection, since the item is removed from and reinserted into
        /// that one list.
        /// </summary>
        private void MoveSameLevel(ProjektArtikelListItem movingArtikel, ProjektArtikelListItem destArtikel, Telerik.Windows.Controls.RadGridView gridView)
        {
            //die gesamte Node muss verschoben werden
            try
            {
                //kurz den alten Platz merken
                ObservableCollection<ProjektArtikelListItem> lstOldParent;
                // The source collection is chosen from the moving item's type: Komponenten for
                // components, Childs otherwise.
                if (movingArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                    lstOldParent = movingArtikel.Parent.Komponenten;
                else
                    lstOldParent = movingArtikel.Parent.Childs;

                //neue Verknüpfungen setzen
                if (movingArtikel.Next != null)
                    movingArtikel.Next.Prev = movingArtikel.Prev;

                // The item is unlinked first so its old neighbours join up. With siblings A,B,C
                // and C moved after A: B.Next becomes null, then A.Next=C, C.Next=B and B.Prev=C,
                // giving A,C,B.
                if (movingArtikel.Prev != null)
                    movingArtikel.Prev.Next = movingArtikel.Next;

                // dest.Next is saved before being overwritten; it becomes the moved item's Next.
                var nextDest = destArtikel.Next;
                movingArtikel.Prev = destArtikel;
                destArtikel.Next = movingArtikel;
                movingArtikel.Next = nextDest;

                if (nextDest != null)
                    nextDest.Prev = movingArtikel;

                // aus der Liste rausschmeissen und unter dem gewähltem Artikel einfügen
                lstOldParent.Remove(movingArtikel);

                // The index is read after removal, so it is correct even if the item used to sit
                // before dest.
                var destIndex = lstOldParent.IndexOf(destArtikel);
                lstOldParent.Insert(destIndex + 1, movingArtikel);

                //Gridlist bzw die GUI anpassen
                var gridListItems = new List<ProjektArtikelListItem>();
                // The moved item's grid rows are taken out and gathered in gridListItems, then
                // reinserted as a block at newIndex.
                RemoveListItems(movingArtikel, gridListItems);

                var newIndex = 0;

                // Components live in the holder's AlleKomponenten rather than in ProjektArtikel,
                // so their index is measured there. If no holder is found, newIndex stays 0.
                if (destArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                {
                    var kompHolder = GetKomponentenHolder(destArtikel);

                    if (kompHolder != null)
                        newIndex = kompHolder.AlleKomponenten.IndexOf(GetLastChild(destArtikel)) + 1;
                }
                else
                {
                    // The block lands after dest's deepest last descendant. For example, if dest's
                    // last descendant is at grid row 7, newIndex is 8. The lookup runs after
                    // removal, so the index already reflects the removed rows.
                    newIndex = ProjektArtikel.IndexOf(GetLastChild(destArtikel)) + 1;
                }

                InsertListItems(gridListItems, newIndex);
                // Renumbers positions under the parent, then recalculates costs starting from the
                // grid's first row (null when the grid is empty).
                UpdateGridListPos(movingArtikel.Parent);
                UpdateGridListKosten(ProjektArtikel.FirstOrDefault());
                RebindGrid(gridView);
                HasChanges = true;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Aktion konnte nicht durchgeführt werden", ex);
            }
        }

        /// <summary>
        /// Inserts a full copy of movingArtikel's subtree directly after destArtikel, in dest's
        /// parent collection and in the grid after dest's last descendant.
        /// </summary>
        private void CopySameLevel(ProjektArtikelListItem movingArtikel, ProjektArtikelListItem destArtikel, Telerik.Windows.Controls.RadGridView gridView)
        {
            try
            {
                //die gesamte Node muss verschoben werden
                var indexList = movingArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente ?
                     destArtikel.Parent.Komponenten.IndexOf(destArtikel) + 1 :
                     destArtikel.Parent.Childs.IndexOf(destArtikel) + 1;

                // Offline Positionen die Kopie Hinter den destArtikel stellen
                var prevArtikel = destArtikel;
                // dest's current Next is captured before CopyElement inserts anything, because the
                // copy must be linked between dest and this item.
                var nextArtikel = destArtikel.Next;

                // Grid index just below dest's whole subtree. CopyElement advances this index
                // through ref while it inserts descendants.
                var indexGui = ProjektArtikel.IndexOf(GetLastChild(destArtikel)) + 1;

                //Artikel kopieren
                var newArtikel = CopyElement(movingArtikel, destArtikel.Parent, indexList, ref indexGui);

                // prevArtikel is destArtikel and never null, so its Next can be set without a
                // check.
                newArtikel.Prev = prevArtikel;
                prevArtikel.Next = newArtikel;
                newArtikel.Next = nextArtikel;

                if (nextArtikel != null)
                    nextArtikel.Prev = newArtikel;

                //GUI aktualisiern - nach der Kopierfunktion ist der neue Artikel in der globlen ProjektArtikel-List vorhanden
                //die Gridlistgehört zur aktuellen Ansicht -> diese muss geupdated werden
                UpdateGridListPos(movingArtikel.Parent);
                UpdateGridListKosten(ProjektArtikel.FirstOrDefault());
                RebindGrid(gridView);
                HasChanges = true;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Aktion konnte nicht durchgeführt werden", ex);
            }
        }

        /// <summary>
        /// Moves movingArtikel under a different parent, but only within the same section
        /// (ProjAbId); otherwise it shows a message and changes nothing.
        /// </summary>
        private void MoveOtherLevel(ProjektArtikelListItem movingArtikel, ProjektArtikelListItem destArtikel, int columnIndex, Telerik.Windows.Controls.RadGridView gridView)
        {
            //die gesamte Node muss verschoben werden
            try
            {
                // Items from different sections are rejected before anything is changed.
                if (movingArtikel.ProjAbId != destArtikel.ProjAbId)
                {
                    BDEMessage.ShowInfo("Verschieben ist nur im gleichen Abschnitt erlaubt.");
                    return;
                }

                //neuer Index im Grid
                var newIndex = 0;

                //Normale Positionen sollen als Childs des Hauptartikels sortiert werden
                if (columnIndex == 0)
                {
                    // With columnIndex 0 the item becomes the next sibling of dest, placed one
                    // past dest in dest's parent. For any other column it becomes the first child
                    // of dest (newIndex 0).
                    newIndex = destArtikel.Parent.Childs.IndexOf(destArtikel) + 1;
                    destArtikel = destArtikel.Parent;
                }

                //aus der alten Listen löschen
                var isKomponente = movingArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente;

                // The item leaves its old collection before its new neighbours are looked up.
                if (isKomponente)
                    movingArtikel.Parent.Komponenten.Remove(movingArtikel);
                else
                    movingArtikel.Parent.Childs.Remove(movingArtikel);

                //aus der Verknüpfung der Artikel herausnehmen
                if (movingArtikel.Next != null)
                    movingArtikel.Next.Prev = movingArtikel.Prev;

                // Its old neighbours are joined so the old chain stays intact.
                if (movingArtikel.Prev != null)
                    movingArtikel.Prev.Next = movingArtikel.Next;

                //neuer Parent
                movingArtikel.Parent = destArtikel;
                // ProjIdto follows the new parent's ProjartikelId so the stored parent reference
                // matches the tree.
                movingArtikel.ProjIdto = movingArtikel.Parent.ProjartikelId;

                if (isKomponente)
                {
                    // The bounds checks make Prev null when the item goes first and Next null when
                    // it goes last. The neighbours are read before Insert, so they are the items
                    // at newIndex-1 and newIndex.
                    movingArtikel.Prev = newIndex - 1 >= 0 && newIndex - 1 < destArtikel.Komponenten.Count ? destArtikel.Komponenten[newIndex - 1] : null;
                    movingArtikel.Next = newIndex >= destArtikel.Komponenten.Count ? null : destArtikel.Komponenten[newIndex];

                    if (movingArtikel.Prev != null)
                        movingArtikel.Prev.Next = movingArtikel;

                    if (movingArtikel.Next != null)
                        movingArtikel.Next.Prev = movingArtikel;

                    // The Insert comes after the links are set, so index newIndex still referred
                    // to the future Next item.
                    destArtikel.Komponenten.Insert(newIndex, movingArtikel);
                }
                else
                {
                    // Same neighbour lookup as for components, applied to Childs.
                    movingArtikel.Prev = newIndex - 1 >= 0 && newIndex - 1 < destArtikel.Childs.Count ? destArtikel.Childs[newIndex - 1] : null;
                    movingArtikel.Next = newIndex >= destArtikel.Childs.Count ? null : destArtikel.Childs[newIndex];

                    if (movingArtikel.Prev != null)
                        movingArtikel.Prev.Next = movingArtikel;

                    if (movingArtikel.Next != null)
                        movingArtikel.Next.Prev = movingArtikel;

                    destArtikel.Childs.Insert(newIndex, movingArtikel);
                }

                //Children inkl. des Artikels aus der GUI entfernen
                var gridListItems = new List<ProjektArtikelListItem>();
                // Collects the moved subtree's grid rows for reinsertion below.
                RemoveListItems(movingArtikel, gridListItems);

                if (isKomponente)
                {
                    var kompHolder = GetKomponentenHolder(destArtikel);

                    if (kompHolder != null)
                    {
                        // If there is a preceding component, the rows go after its deepest last
                        // descendant in AlleKomponenten; otherwise they go directly after dest.
                        // Nothing is reinserted when no holder exists.
                        var idx = newIndex - 1 >= 0 ? kompHolder.AlleKomponenten.IndexOf(GetLastChild(destArtikel.Komponenten[newIndex - 1])) + 1 : kompHolder.AlleKomponenten.IndexOf(destArtikel) + 1;
                        //Komponenten ganz zum Schuss einfügen
                        InsertListItems(gridListItems, idx);
                    }
                }
                else
                {
                    // Same placement rule in the main grid: after the previous sibling's subtree,
                    // or directly after the new parent.
                    var idx = newIndex - 1 >= 0 ? ProjektArtikel.IndexOf(GetLastChild(destArtikel.Childs[newIndex - 1])) + 1 : ProjektArtikel.IndexOf(destArtikel) + 1;
                    InsertListItems(gridListItems, idx);
                }

                UpdateGridListPos(movingArtikel.Parent);
                UpdateGridListKosten(ProjektArtikel.FirstOrDefault());
                RebindGrid();
                HasChanges = true;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Aktion konnte nicht durchgeführt werden", ex);
            }
        }

        /// <summary>
        /// Copies movingArtikel's subtree under another level. fromOtherWindow skips the
        /// same-section check, so items from another window can be pasted into any section.
        /// </summary>
        private void CopyOtherLevel(ProjektArtikelListItem movingArtikel, ProjektArtikelListItem destArtikel, int columnIndex, bool fromOtherWindow = false)
        {
            try
            {
                // Within one window, copies across sections are refused.
                if (!fromOtherWindow && movingArtikel.ProjAbId != destArtikel.ProjAbId)
                {
                    BDEMessage.ShowInfo("Verschieben ist nur im gleichen Abschnitt erlaubt.");
                    return;
                }

                //neuer Index im Grid
                var newIndex = 0;

                //Normale Positionen sollen als Childs des Hauptartikels sortiert werden
                if (columnIndex == 0)
                {
                    // With columnIndex 0 the copy takes dest's own index in its parent, so it
                    // lands before dest and dest shifts down. For any other column it becomes
                    // dest's first child (index 0).
                    newIndex = destArtikel.Parent.Childs.IndexOf(destArtikel);
                    destArtikel = destArtikel.Parent;
                }

                //Index in der Gui
                var indexGui = newIndex == 0 ? ProjektArtikel.IndexOf(GetLastKomponente(destArtikel)) + 1 : ProjektArtikel.IndexOf(GetLastChild(destArtikel.Childs[newIndex - 1])) + 1;

                // The target collection follows the copied item's type.
                var lstDest = movingArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente ? destArtikel.Komponenten : destArtikel.Childs;
                // Neighbours are read before CopyElement inserts, so they are the items on either
                // side of the insertion slot; either may be null.
                var prevArtikel = newIndex == 0 ? null : lstDest[newIndex - 1];
                var nextArtikel = newIndex >= lstDest.Count ? null : lstDest[newIndex];

                //Artikel kopieren
                var newArtikel = CopyElement(movingArtikel, destArtikel, newIndex, ref indexGui);

                // The copy is spliced into the sibling chain, with null checks at both ends.
                newArtikel.Prev = prevArtikel;

                if (prevArtikel != null)
                    prevArtikel.Next = newArtikel;

                newArtikel.Next = nextArtikel;

                if (nextArtikel != null)
                    nextArtikel.Prev = newArtikel;

                //GUI aktualisiern - nach der Kopierfunktion ist der neue Artikel in der globlen ProjektArtikel-List vorhanden
                //die Gridlistgehört zur aktuellen Ansicht -> diese muss geupdated werden
                UpdateGridListPos(destArtikel.Parent);
                UpdateGridListKosten(ProjektArtikel.FirstOrDefault());
                RebindGrid();
                HasChanges = true;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Aktion konnte nicht durchgeführt werden", ex);
            }
        }

        #endregion Move Actions

        #region Copy Actions

        /// <summary>
        /// Startet das Kopieren eines Artikels.
        /// </summary>
        /// <param name="orig">Ursprungsartikel, der kopiert werden soll</param>
        private ProjektArtikelListItem CopyElement(ProjektArtikelListItem orig, ProjektArtikelListItem parent, int indexList, ref int indexGui)
        {
            //Den neuen Artikel hinzufügen und in allen verlinkten Objekten rekursiv hinzufügen
            //Die alte und neue node verknüpfen
            var copy = CreateCopy(orig, parent);

            //laut dem Index die Copy der Liste hinzufügen
            if (orig.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                parent.Komponenten.Insert(indexList, copy);
            else
                parent.Childs.Insert(indexList, copy);

            //die copy in das Grid einfügen
            if (copy.ItemType == Constants.ProjektArtikelListItemType.Komponente)
            {
                // A copied component is appended to the end of its holder's AlleKomponenten,
                // whatever indexList is. If no holder is found, it appears in no grid list.
                var holder = GetKomponentenHolder(copy);

                if (holder != null)
                    holder.AlleKomponenten.Add(copy);
            }
            else
            {
                // Any non-component copy goes into the grid at indexGui.
                ProjektArtikel.Insert(indexGui, copy);
            }

            // Every copy, at every depth, is also added to _alleProjektArtikel, which Rescue
            // assigns and passes to SaveProjektartikel.
            _alleProjektArtikel.Add(copy);

            //Alle childs im BDE kopieren
            var index = 0;
            // prev tracks the previous copied sibling so each new copy can be linked to it. The
            // first copy's Prev stays null.
            ProjektArtikelListItem prev = null;

            // Components are copied first, at indexes 0, 1, 2…. They do not advance indexGui
            // because they are not in ProjektArtikel.
            foreach (ProjektArtikelListItem child in orig.Komponenten)
            {
                var cpy = CopyElement(child, copy, index, ref indexGui);
                cpy.Prev = prev;

                if (prev != null)
                    prev.Next = cpy;

                prev = cpy;
                index++;
            }

            index = 0;
            prev = null;

            // Children follow the components. index and prev are reset so the Childs chain starts
            // fresh.
            foreach (ProjektArtikelListItem child in orig.Childs)
            {
                // indexGui is incremented before each child and passed by ref, so descendants push
                // later siblings further down. For example, with the copy at row 10, child A goes
                // to 11, A's child to 12, and the next child B to 13.
                indexGui++;
                var cpy = CopyElement(child, copy, index, ref indexGui);

                cpy.Prev = prev;

                if (prev != null)
                    prev.Next = cpy;

                prev = cpy;
                index++;
            }

            // The last copied sibling's Next is not set here, so it keeps whatever CreateCopy gave
            // it.
            return copy;
        }

        /// <summary>
        /// Erzeugt eine Kopie der Artikelstruktur
        /// </summary>
        /// <param name="orig">Zu kopierende Artikelstruktur</param>
        private ProjektArtikelListItem CreateCopy(ProjektArtikelListItem orig, ProjektArtikelListItem parent)
        {
            // Builds one unlinked node: a new id, RowState inserted, ProjIdto and
            // ProjartikelMainPos taken from the new parent, and all other data copied from orig.
            // DetailTableIdto points to the new parent only if orig had one. FirstKomponente is
            // true when a component goes under a non-component, otherwise null. Children and
            // Prev/Next are left for CopyElement.
            ProjektArtikelListItem copy = new()
            {
                ProjartikelId = getNewProjektArtikelId(),
                ProjStruktId = orig.ProjStruktId,
                ProjAbId = orig.ProjAbId,
                ProjIdto = parent.ProjartikelId,
                ProjartikelPos = orig.ProjartikelPos,
                ProjartikelMainPos = parent.ProjartikelMainPos,
                ArtIdfrom = orig.ArtIdfrom,
                ProjartikelName = orig.ProjartikelName,
                ArtBeschreibung = orig.ArtBeschreibung,
                ProjartikelEkp = orig.ProjartikelEkp,
                ProjartikelGkz = orig.ProjartikelGkz,
                ProjartikelMenge = orig.ProjartikelMenge,
                ProjartikelIstMenge = orig.ProjartikelIstMenge,
                Gewinnmarge = orig.Gewinnmarge,
                Selbstkosten = orig.Selbstkosten,
                ProjartikelPreis = orig.ProjartikelPreis,
                ProjartikelTotal = orig.ProjartikelTotal,
                EinheitId = orig.EinheitId,
                RowState = Constants.RowState.inserted,
                Parent = parent,
                ItemType = orig.ItemType,
                ArtikelBeschreibungIsVisible = orig.ArtikelBeschreibungIsVisible,
                Arbeitsart = orig.Arbeitsart,
                NachtragOrder = orig.NachtragOrder,
                ProjstruktIdNachtrag = orig.ProjstruktIdNachtrag,
                ProjartikelNummer = orig.ProjartikelNummer,
                DetailTableIdto = orig.DetailTableIdto == null ? null : parent.ProjartikelId,
                AutoInserted = orig.AutoInserted,
                FirstKomponente = parent.ItemType != Constants.ProjektArtikelListItemType.Komponente &&
                        orig.ItemType == Constants.ProjektArtikelListItemType.Komponente ? true : null,
                Regie = orig.Regie,
                Tooltip = orig.Tooltip,
                AbschnittPos = orig.AbschnittPos,
                OffertModel = this,
                PrireroType = orig.PrireroType,
                PrireroPosName = orig.PrireroPosName
            };

            var res = copy;
            // Subscribes ArtikelPropertyChanged so later edits to the copy reach the view model
            // like edits to loaded items.
            res.PropertyChanged += new PropertyChangedEventHandler(ArtikelPropertyChanged);
            return res;
        }

        #endregion Copy Actions

        #endregion Artikel

        #region Helper

        /// <summary>
        /// Depth-first search by ProjartikelId: true if artikel is dest itself or any item below it
        /// through Childs or Komponenten. Ausmasse are not searched.
        /// </summary>
        private bool FindElement(ProjektArtikelListItem artikel, ProjektArtikelListItem dest)
        {
            // Artikel gefunden?
            if (artikel.ProjartikelId == dest.ProjartikelId)
                return true;

            foreach (ProjektArtikelListItem child in dest.Childs)
            {
                if (FindElement(artikel, child))
                    return true;
            }

            foreach (ProjektArtikelListItem child in dest.Komponenten)
            {
                if (FindElement(artikel, child))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Follows the last element down to the deepest descendant: through Komponenten for
        /// components, through Childs otherwise. A component's Childs and a non-component's
        /// Komponenten are ignored. A leaf returns itself.
        /// </summary>
        private ProjektArtikelListItem GetLastChild(ProjektArtikelListItem item)
        {
            if (item.ItemType == Constants.ProjektArtikelListItemType.Komponente)
            {
                if (item.Komponenten.Any())
                    return GetLastChild(item.Komponenten[item.Komponenten.Count - 1]);
            }
            else if (item.Childs.Any())
                return GetLastChild(item.Childs[item.Childs.Count - 1]);

            return item;
        }

        /// <summary>
        /// Returns the deepest last descendant of the last component, or the item itself if it has
        /// no components; the result is used as the insertion point before the item's children.
        /// </summary>
        private ProjektArtikelListItem GetLastKomponente(ProjektArtikelListItem item)
        {
            if (item.Komponenten.Any())
                return GetLastChild(item.Komponenten[item.Komponenten.Count - 1]);
            else
                return item;
        }

        /// <summary>
        /// Treats two times as equal when they are less than 10 ms apart in either direction. For
        /// example, 5 ms apart gives true and exactly 10 ms gives false.
        /// </summary>
        private bool SameTimeStamp(DateTime t1, DateTime t2)
        {
            var dif = t1 - t2;
            dif = dif.Duration();
            return dif.TotalMilliseconds < 10;
        }

        /// <summary>
        /// Adds one submenu entry per active document template (dokvorlage) of typeId, sorted by
        /// name. Each entry carries the same action and enabled state, and its Id is the template
        /// id. If no template matches, nothing is added.
        /// </summary>
        private void InitPrintMenu(ContextMenuItem menu, int typeId, Constants.ContextMenuActions action, bool isEnable)
        {
            // ToList runs the query once, before any menu items are created.
            foreach (dokvorlage dok in DBService.BDE.dokvorlage.Where(o => o.txt_doktype_id == typeId && !o.dokvorlage_deactivated)
                .OrderBy(o => o.dokvorlage_name).ToList())
            {
                ContextMenuItem subMenu = new()
                {
                    Text = dok.dokvorlage_name,
                    Action = action,
                    Id = dok.dokvorlage_id,
                    IconPath = "/MELVELIX;component/images/gear.png",
                    Parent = menu,
                    IsEnabled = isEnable
                };

                menu.SubItems.Add(subMenu);
            }
        }

        /// <summary>
        /// Recreates parent's subtree under newParent, visiting Childs, then Komponenten, then
        /// Ausmasse, each recursively. The collections are copied with ToList so that additions
        /// made during the walk do not disturb the enumeration.
        /// </summary>
        private void InsertIntoProjektRek(ProjektArtikelListItem parent, ProjektArtikelListItem newParent, int nachtragOrder, int projstruktIdNachtrag, ProjektArtikelListItem kompHolder)
        {
            foreach (ProjektArtikelListItem child in parent.Childs.ToList())
            {
                var artikel = InsertIntoProjektArtikel(child, newParent, nachtragOrder, projstruktIdNachtrag);
                InsertIntoProjektRek(child, artikel, nachtragOrder, projstruktIdNachtrag, kompHolder);
            }

            foreach (ProjektArtikelListItem child in parent.Komponenten.ToList())
            {
                var artikel = InsertIntoProjektArtikel(child, newParent, nachtragOrder, projstruktIdNachtrag);

                // A node marked as first component makes its new parent the holder for itself and
                // the components that follow. The holder is also passed down to nested levels.
                if (artikel.FirstKomponente.GetValueOrDefault())
                    kompHolder = artikel.Parent;

                // When no holder is known yet, the component is not added to any AlleKomponenten
                // list.
                kompHolder?.AlleKomponenten.Add(artikel);
                InsertIntoProjektRek(child, artikel, nachtragOrder, projstruktIdNachtrag, kompHolder);
            }

            foreach (ProjektArtikelListItem child in parent.Ausmasse.ToList())
            {
                var artikel = InsertIntoProjektArtikel(child, newParent, nachtragOrder, projstruktIdNachtrag);
                InsertIntoProjektRek(child, artikel, nachtragOrder, projstruktIdNachtrag, kompHolder);
            }
        }

        /// <summary>
        /// Returns the node in the target that corresponds to artikel. A Position under a parent
        /// with ProjstruktIdNachtrag 0 reuses the first existing child of the same type and name,
        /// so repeated imports merge. Otherwise a new node is created with the given Nachtrag
        /// values and the view model's ProjstruktId.
        /// </summary>
        private ProjektArtikelListItem InsertIntoProjektArtikel(ProjektArtikelListItem artikel, ProjektArtikelListItem parent, int nachtragOrder, int projstruktIdNachtrag)
        {
            ProjektArtikelListItem artikelTo = null;

            // Merging applies only to positions under a non-Nachtrag parent; every other case
            // creates a new node.
            if (artikel.ItemType == Constants.ProjektArtikelListItemType.Position && parent.ProjstruktIdNachtrag == 0)
            {
                artikelTo = parent.Childs.
                    Where(o => o.ItemType == artikel.ItemType && o.ProjartikelName == artikel.ProjartikelName).FirstOrDefault();
            }

            // A reused node is returned as it is, without being relinked or added to any list
            // again.
            if (artikelTo == null)
            {
                artikelTo = new ProjektArtikelListItem()
                {
                    ProjartikelId = getNewProjektArtikelId(),
                    ProjStruktId = ProjstruktId,
                    ProjAbId = parent.ProjAbId,
                    ProjIdto = parent.ProjartikelId,
                    ProjartikelPos = artikel.ProjartikelPos,
                    ProjartikelMainPos = artikel.ProjartikelMainPos,
                    ArtIdfrom = artikel.ArtIdfrom,
                    ProjartikelName = artikel.ProjartikelName,
                    ArtBeschreibung = artikel.ArtBeschreibung,
                    ProjartikelEkp = artikel.ProjartikelEkp,
                    ProjartikelGkz = artikel.ProjartikelGkz,
                    ProjartikelMenge = artikel.ProjartikelMenge,
                    ProjartikelIstMenge = artikel.ProjartikelIstMenge,
                    Gewinnmarge = artikel.Gewinnmarge,
                    Selbstkosten = artikel.Selbstkosten,
                    ProjartikelPreis = artikel.ProjartikelPreis,
                    ProjartikelTotal = artikel.ProjartikelTotal,
                    EinheitId = artikel.EinheitId,
                    RowState = Constants.RowState.inserted,
                    Parent = parent,
                    ItemType = artikel.ItemType,
                    ArtikelBeschreibungIsVisible = artikel.ArtikelBeschreibungIsVisible,
                    Arbeitsart = artikel.Arbeitsart,
                    NachtragOrder = nachtragOrder,
                    ProjstruktIdNachtrag = projstruktIdNachtrag,
                    ProjartikelNummer = artikel.ProjartikelNummer,
                    AutoInserted = artikel.AutoInserted,
                    Regie = artikel.Regie,
                    AbschnittPos = artikel.AbschnittPos,
                    IsExpanded = artikel.IsExpanded,
                    OffertModel = this,
                    KomonentenSicht = artikel.KomonentenSicht,
                    KomponentenGuiIsVisible = artikel.KomponentenGuiIsVisible,
                    KomponentenIsVisible = artikel.KomponentenIsVisible,
                    FirstKomponente = artikel.FirstKomponente,
                    PrireroType = artikel.PrireroType,
                    PrireroPosName = artikel.PrireroPosName
                };

                // Components and Ausmass rows are appended to their lists and get DetailTableIdto
                // set to the parent id. They are not inserted into ProjektArtikel here.
                if (artikel.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                {
                    SetArtikelLinks(parent.Komponenten, parent.Komponenten.Count, artikelTo);
                    artikelTo.DetailTableIdto = artikelTo.ProjIdto;
                }
                else if (artikel.ItemType == Constants.ProjektArtikelListItemType.Ausmass)
                {
                    SetArtikelLinks(parent.Ausmasse, parent.Ausmasse.Count, artikelTo);
                    artikelTo.DetailTableIdto = artikelTo.ProjIdto;
                }
                else
                {
                    SetArtikelLinks(parent.Childs, parent.Childs.Count, artikelTo);

                    // A regular child goes into the grid at the index GetLastGridIndex returns for
                    // its previous sibling. If SetArtikelLinks left it without a Prev, it goes
                    // directly below its parent.
                    var idx = artikelTo.Prev != null ? GetLastGridIndex(artikelTo.Prev) : ProjektArtikel.IndexOf(artikelTo.Parent) + 1;
                    ProjektArtikel.Insert(idx, artikelTo);
                }

                // New nodes are recorded in _alleProjektArtikel and subscribed for change
                // tracking; reused nodes are not.
                _alleProjektArtikel.Add(artikelTo);

                artikelTo.PropertyChanged += new PropertyChangedEventHandler(ArtikelPropertyChanged);
            }

            return artikelTo;
        }

        #endregion Helper

        #region Offers

        /// <summary>
        /// Only the exact status "aktiv" makes the offer editable; any other value, including null,
        /// makes it read-only. Nothing happens if the read-only state is unchanged.
        /// </summary>
        private void SetNewProjektStatus(string projektStatus)
        {
            bool isReadOnly = projektStatus == "aktiv" ? false : true;

            if (isReadOnly != IsReadOnly)
            {
                IsReadOnly = isReadOnly;

                // alle Artikel sperren
                foreach (ProjektArtikelListItem artikel in ProjektArtikel)
                {
                    // Every grid row is enabled or disabled to match, and IsReadOnly is
                    // re-announced so bindings refresh.
                    artikel.IsEnabled = !IsReadOnly;
                    artikel.OnPropertyChanged(() => artikel.IsReadOnly);
                }
            }
        }

        #endregion Offers
    }
}
