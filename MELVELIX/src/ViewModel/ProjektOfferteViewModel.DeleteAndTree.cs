/*
 * Deletes articles from an offer's project structure and keeps the article tree and its flat grid
 * lists consistent when rows are inserted or removed. Items form a tree through Parent, Childs,
 * Komponenten and Ausmasse, and siblings are chained through Prev and Next. Main-grid rows sit in
 * ProjektArtikel, component rows sit in the AlleKomponenten list of their holder row, and every
 * item is also tracked in _alleProjektArtikel. A delete first checks the structure's change
 * timestamp and existing bookings, moves bill-of-materials assignments off a section being
 * removed, then deletes and stamps a new change time. The insert helpers create an item, splice it
 * into its sibling chain, and then place it in the right grid list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
    public partial class ProjektOfferteViewModel : BaseViewModel
    {
        #region Artikel

        /// <summary>
        /// Returns true only when the delete completed. It returns false for a stale timestamp, for
        /// a booked subtree, for a section that is the last one and still used by a bill of
        /// materials, and for any exception. The optional grid is rebound afterwards.
        /// </summary>
        private bool DeleteArtikel(ProjektArtikelListItem artikel, RadGridView grid = null)
        {
            try
            {
                var scrollViewer = ArtikelGrid.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();
                double offset = 0;
                if (scrollViewer != null)
                    offset = scrollViewer.VerticalOffset;

                // The structure row is read fresh from the database. If it is missing,
                // DateTime.MinValue is passed to the timestamp comparison instead.
                var currentProjStrukt = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == ProjstruktId).FirstOrDefault();
                var hasChanges = currentProjStrukt?.projstrukt_changedTime ?? DateTime.MinValue;
                // If the structure changed after this view loaded it, nothing is deleted and the
                // tab is reloaded so the user sees the current state.
                if (!SameTimeStamp(hasChanges, _projstruktChangedTime))
                {
                    BDEMessage.ShowInfo(
                        $"Die Artikel können nicht gelöscht werden, da das Teilprojekt am {hasChanges:dd.MM.yyyy hh:mm} geändert wurde. Das Teilprojekt wird nun neu geladen.");

                    ReloadArtikelGrid();
                    return false;
                }

                // The booking list is queried on first need and then reused. IsUsedArbeitsartRek
                // reads it without a null check, so it has to be filled before ArtikelIsUsed runs.
                if (_usedProjektartikel == null)
                    _usedProjektartikel = DBService.BDE.v_projektartikelUsed
                        .Where(o => o.projstrukt_id == ProjstruktId).ToList();

                // The check covers the whole subtree of the article, not just the selected row.
                if (ArtikelIsUsed(artikel))
                {
                    BDEMessage.ShowInfo("Die Artikel können nicht gelöscht werden, da bereits darauf gebucht wurde. Bitte korrigieren Sie diese Buchungen und wiederholen Sie den Löschvorgang.");
                    return false;
                }

                // Bill-of-materials assignments that point at the section do not block the delete.
                // Deletion is refused only when no other section exists to take them over.
                if (artikel.ItemType == Constants.ProjektArtikelListItemType.Abschnitt)
                {
                    var stkEinteilungen = DBService.BDE.v_stuecklisteEinteilung
                               .Where(o => o.projstrukt_id == ProjstruktId && o.art_id_projabschnitt == artikel.ProjAbId).ToList();
                    var stkEinteilung = stkEinteilungen.FirstOrDefault();
                    if (stkEinteilung != null)
                    {
                        // The replacement is the first other section in _alleProjektArtikel order.
                        var otherAbschnitt = _alleProjektArtikel.Where(o => o.ProjAbId != artikel.ProjAbId && o.ItemType == Constants.ProjektArtikelListItemType.Abschnitt).FirstOrDefault();
                        if (otherAbschnitt == null)
                        {
                            BDEMessage.ShowInfo($"Der Projektabschnitt kann nicht gelöscht werden, da er für die Stückliste '{stkEinteilung.stuecklistehead_name}' vom {stkEinteilung.stuecklistehead_datum:dd.MM.yyyy} verwendet wird");
                            ReloadArtikelGrid();
                            return false;
                        }

                        // The view rows supply only ids. Each matching stuecklisteEinteilung
                        // entity is loaded, repointed and saved one at a time.
                        foreach (var einteilung in stkEinteilungen)
                        {
                            var currentStkEinteilung = DBService.BDE.stuecklisteEinteilung
                                   .Where(o => o.stuecklisteEinteilung_id == einteilung.stuecklisteEinteilung_id).FirstOrDefault();
                            if (currentStkEinteilung != null)
                            {
                                // A replacement section without ProjAbId writes 0.
                                currentStkEinteilung.art_id_projabschnitt = otherAbschnitt.ProjAbId ?? 0;
                                DBService.BDE.UpdateObject(currentStkEinteilung);
                                // This save runs after the booking check above has passed.
                                DBService.BDE.SaveChanges();
                            }
                        }
                    }
                }

                // The order matters here. Positions are renumbered starting from the predecessor,
                // or from the parent when the article was the first child. Costs are then
                // recomputed from the root row, and the parent's expand state is refreshed.
                DeleteArtikelRecursiv(artikel);
                UpdateGridListPos(artikel.Prev ?? artikel.Parent);
                UpdateGridListKosten(ProjektArtikel.FirstOrDefault());
                SetExpandState(artikel.Parent);

                // The field and the entity get the same new time, so this view's next delete
                // passes the timestamp check.
                _projstruktChangedTime = DateTime.Now;
                if (currentProjStrukt != null)
                {
                    currentProjStrukt.projstrukt_changedTime = _projstruktChangedTime;
                    DBService.BDE.UpdateObject(currentProjStrukt);
                }
                DBService.DeleteListSave();
                HasChanges = true;
                if(scrollViewer != null)
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => scrollViewer.ScrollToVerticalOffset(offset)));
                if (grid != null)
                    RebindGrid(grid);

                return true;
            }
            catch (Exception e)
            {
                // After a failure, the whole tab is reloaded so no half-updated in-memory tree
                // remains.
                BDEMessage.ShowError("Der Artikel '" + artikel.ProjartikelName + "' konnte nicht gelöscht werden", e);
                BusyIndicator.SetBusy();
                ReloadArtikelGrid();
                return false;
            }
        }

        private bool ArtikelIsUsed(ProjektArtikelListItem artikel)
        {
            if (IsUsedProjektartikelRek(artikel))
                return true;

            if (ArbeitsartMehrfachVorhanden(artikel))
                return false;

            return IsUsedArbeitsartRek(artikel);
        }

        /// <summary>
        /// Climbs to the enclosing section and checks that every row in this subtree has another
        /// row in it with the same ArtIdfrom. With no enclosing section it returns false.
        /// </summary>
        private bool ArbeitsartMehrfachVorhanden(ProjektArtikelListItem artikel)
        {
            // The climb starts at the article itself, so a section that is passed in counts as its
            // own section.
            var currentAbschnitt = artikel;
            while (currentAbschnitt != null && currentAbschnitt.ItemType != Constants.ProjektArtikelListItemType.Abschnitt)
                currentAbschnitt = currentAbschnitt.Parent;

            if (currentAbschnitt != null)
            {
                return SucheAlleArbeitsartRek(currentAbschnitt, artikel);
            }
            return false;
        }

        /// <summary>
        /// This is an all-of check over the article's Childs and Komponenten; Ausmasse are not
        /// visited. The first row without a match ends it with false. A row whose ArtIdfrom is null
        /// never matches, so such a row makes the whole result false.
        /// </summary>
        private bool SucheAlleArbeitsartRek(ProjektArtikelListItem abschnitt, ProjektArtikelListItem artikel)
        {
            if (!ArbeitsartInAbschnittRek(abschnitt, artikel))
                return false;

            foreach (var child in artikel.Childs)
            {
                if (!SucheAlleArbeitsartRek(abschnitt, child))
                    return false;
            }

            foreach (var komp in artikel.Komponenten)
            {
                if (!SucheAlleArbeitsartRek(abschnitt, komp))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// This is an any-of search over the section's subtree. It looks for a row other than the
        /// article (compared by ProjartikelId) with the same non-null ArtIdfrom. The match may be
        /// any row in the section, including other rows of the same subtree.
        /// </summary>
        private bool ArbeitsartInAbschnittRek(ProjektArtikelListItem abschnitt, ProjektArtikelListItem artikel)
        {
            if (abschnitt.ProjartikelId != artikel.ProjartikelId && artikel.ArtIdfrom != null && abschnitt.ArtIdfrom == artikel.ArtIdfrom)
                return true;

            foreach (var child in abschnitt.Childs)
            {
                if (ArbeitsartInAbschnittRek(child, artikel))
                    return true;
            }

            foreach (var komp in abschnitt.Komponenten)
            {
                if (ArbeitsartInAbschnittRek(komp, artikel))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A row counts as used when no other row in its section shares its work type, or when it
        /// has no section, and a booking exists for the same structure, section id and work type.
        /// Children are then checked in turn.
        /// </summary>
        private bool IsUsedArbeitsartRek(ProjektArtikelListItem artikel)
        {
            var abschnitt = GetAbschnittProjArtikel(artikel);
            if ((abschnitt == null || !ArbeitsartInAbschnittRek(abschnitt, artikel)) &&
                _usedProjektartikel.Where(o => o.projstrukt_id == artikel.ProjStruktId &&
                                               o.art_id_projabschnitt == artikel.ProjAbId &&
                                               o.art_id_arbeitsart == artikel.ArtIdfrom)
                                   .FirstOrDefault() != null)
            {
                return true;
            }

            // Iterating over ToArray copies means the recursion never enumerates the live
            // collections.
            foreach (var child in artikel.Childs.ToArray())
            {
                if (IsUsedArbeitsartRek(child))
                    return true;
            }

            foreach (var komp in artikel.Komponenten.ToArray())
            {
                if (IsUsedArbeitsartRek(komp))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A row without ProjArtikel returns false at once, so its children are not examined.
        /// </summary>
        private bool IsUsedProjektartikelRek(ProjektArtikelListItem artikel)
        {
            if (artikel.ProjArtikel == null)
                return false;

            // RegieArtikel is keyed by the database id of the project article.
            if (RegieArtikel.ContainsKey(artikel.ProjArtikel.id))
                return true;

            foreach (var child in artikel.Childs.ToArray())
            {
                if (IsUsedProjektartikelRek(child))
                    return true;
            }

            foreach (var komp in artikel.Komponenten.ToArray())
            {
                if (IsUsedProjektartikelRek(komp))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the whole tab from the current project and structure ids, which drops any
        /// unsaved tree state.
        /// </summary>
        private void ReloadArtikelGrid()
        {
            UpdateTab(_projekt_id, ProjstruktId);
        }

        /// <summary>
        /// Walks one sibling chain through Next and logs each row indented by spaces. It then
        /// recurses into the first component, first Ausmass and first child, each of which starts
        /// its own chain. The output therefore follows the links, not the grid list order.
        /// </summary>
        private void LogOffertBaumRec(ProjektArtikelListItem artikel, string spaces)
        {
            var currentArtikel = artikel;
            while (currentArtikel != null)
            {
                var s = spaces + currentArtikel.ProjartikelPos + " " + currentArtikel.ProjartikelName + " (Type=" + currentArtikel.ItemType.ToString() + ") (Komp=" + currentArtikel.Komponenten.Count().ToString() +
                        " Ausmass=" + currentArtikel.Ausmasse.Count.ToString() +
                        " Childs=" + currentArtikel.Childs.Count.ToString();

                // A 0 in the log means that neighbour is absent.
                s += " Parent=" + (currentArtikel.Parent != null ? currentArtikel.Parent.ProjartikelId : 0).ToString();
                s += " Id=" + currentArtikel.ProjartikelId.ToString();
                s += " Prev=" + (currentArtikel.Prev != null ? currentArtikel.Prev.ProjartikelId : 0).ToString();
                s += " Next=" + (currentArtikel.Next != null ? currentArtikel.Next.ProjartikelId : 0).ToString();
                Utils.LogTree(s + ")");

                if (currentArtikel.Komponenten.Count > 0)
                    LogOffertBaumRec(currentArtikel.Komponenten[0], spaces + "   ");
                if (currentArtikel.Ausmasse.Count > 0)
                    LogOffertBaumRec(currentArtikel.Ausmasse[0], spaces + "   ");
                if (currentArtikel.Childs.Count > 0)
                    LogOffertBaumRec(currentArtikel.Childs[0], spaces + "   ");
                currentArtikel = currentArtikel.Next;
            }
        }

        /// <summary>
        /// Reinserts rows collected by RemoveListItems at consecutive positions starting at
        /// insertPos. The holder found for the first component is reused for all later components.
        /// One counter advances for both lists.
        /// </summary>
        private void InsertListItems(IEnumerable<ProjektArtikelListItem> tmpList, int insertPos)
        {
            ProjektArtikelListItem currentKomponentHolder = null;
            foreach (var item in tmpList)
            {
                if (item.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                {
                    if (currentKomponentHolder == null)
                        currentKomponentHolder = GetKomponentenHolder(item);

                    currentKomponentHolder?.AlleKomponenten.Insert(insertPos++, item);
                }
                else
                {
                    ProjektArtikel.Insert(insertPos++, item);
                }
            }
        }

        /// <summary>
        /// Removes a row and its descendants in pre-order and appends each one to tmpList, so
        /// InsertListItems can restore the same order. A component row follows its Komponenten, and
        /// any other row follows only its Childs.
        /// </summary>
        private void RemoveListItems(ProjektArtikelListItem gridRow, List<ProjektArtikelListItem> tmpList)
        {
            if (gridRow.ItemType == Constants.ProjektArtikelListItemType.Komponente)
            {
                var holder = GetKomponentenHolder(gridRow);
                holder?.AlleKomponenten.Remove(gridRow);
                tmpList.Add(gridRow);
                foreach (var komp in gridRow.Komponenten)
                    RemoveListItems(komp, tmpList);
            }
            else
            {
                ProjektArtikel.Remove(gridRow);
                tmpList.Add(gridRow);
                foreach (var child in gridRow.Childs)
                    RemoveListItems(child, tmpList);
            }
        }

        /// <summary>
        /// Returns the article itself when it is a section. Returns null when no section lies above
        /// it.
        /// </summary>
        private ProjektArtikelListItem GetAbschnittProjArtikel(ProjektArtikelListItem artikel)
        {
            var tmp = artikel;
            while (tmp != null && tmp.ItemType != Constants.ProjektArtikelListItemType.Abschnitt)
                tmp = tmp.Parent;

            return tmp;
        }

        /// <summary>
        /// Does the same climb as GetAbschnittProjArtikel on the Artikel model, using IsAbschnitt.
        /// </summary>
        private Artikel GetAbschnittArtikel(Artikel node)
        {
            var pTmp = node;
            while (pTmp != null && !pTmp.IsAbschnitt)
                pTmp = pTmp.Parent;

            if (pTmp != null)
            {
                return pTmp;
            }

            return null;
        }

        /// <summary>
        /// The collapse command is always enabled.
        /// </summary>
        private bool CanCollapseTreeRibbonExecute()
        {
            return true;
        }

        /// <summary>
        /// The offer is saved before the tree collapses. If no collapse delegate is set, nothing
        /// happens, not even the busy indicator.
        /// </summary>
        private void CollapseTreeRibbonExecute()
        {
            if (CollapseAllFunction != null)
            {
                BusyIndicator.SetBusy();
                SaveOfferteEvent(null, EventArgs.Empty);
                CollapseAllFunction();
            }
        }

        private bool CanExpandTreeRibbonCommand()
        {
            return true;
        }

        /// <summary>
        /// Mirrors the collapse command: it saves first, then expands through the delegate.
        /// </summary>
        private void ExpandTreeRibbonExecute()
        {
            if (ExpandAllFunction != null)
            {
                BusyIndicator.SetBusy();
                SaveOfferteEvent(null, EventArgs.Empty);
                ExpandAllFunction();
            }
        }

        /// <summary>
        /// Only Artikel and Position rows in the main grid are changed. Component rows keep their
        /// flag.
        /// </summary>
        private void UpdateArtikelBeschreibungVisibility(bool isVisible)
        {
            var list = ProjektArtikel.Where(
                        o => o.ItemType == ProjektArtikelListItemType.Artikel || o.ItemType == ProjektArtikelListItemType.Position).ToList();
            foreach (var o in list)
            {
                o.ArtikelGuiBeschreibungIsVisible = isVisible;
            }
        }

        /// <summary>
        /// Copies each row's configured description flag back to its displayed flag.
        /// </summary>
        private void LoadConfiguredArtikelBeschreibungVisibility()
        {
            var list = ProjektArtikel.Where(
                         o => o.ItemType == ProjektArtikelListItemType.Artikel || o.ItemType == ProjektArtikelListItemType.Position).ToList();

            foreach (var o in list)
            {
                o.ArtikelGuiBeschreibungIsVisible = o.ArtikelBeschreibungIsVisible;
            }
        }

        /// <summary>
        /// A row is expandable only when it has components. It opens when ShowKomponenten is set,
        /// or when the row's own IsExpanded and ConfiguredDescription are both true. Example:
        /// IsExpanded true, ConfiguredDescription false, ShowKomponenten false gives a collapsed
        /// row.
        /// </summary>
        private void LoadConfiguredKomponenten()
        {
            foreach (var item in _alleProjektArtikel)
            {
                if (item.GridRow != null)
                {
                    item.GridRow.IsExpandable = item.Komponenten.Count > 0;
                    if (item.GridRow.IsExpandable)
                    {
                        item.ActualExpandState = (item.IsExpanded && ConfiguredDescription) || ShowKomponenten;
                        item.GridRow.IsExpanded = item.ActualExpandState;
                    }
                }
            }
        }

        private void RebindGrid(RadGridView grid)
        {
            // Only a grid that has a RadGridView ancestor, such as a detail grid, is rebound.
            if (grid.ParentOfType<RadGridView>() != null)
            {
                grid.Rebind();
            }
        }

        /// <summary>
        /// Passes ArtikelGrid, which is therefore rebound only if it sits inside another
        /// RadGridView.
        /// </summary>
        private void RebindGrid()
        {
            RebindGrid(ArtikelGrid);
        }

        /// <summary>
        /// Builds an item from the Artikel model and links it between pprev and pnext. It inserts
        /// the item into the matching grid list, registers it, and then adds the model's children
        /// recursively as components. On an exception it returns null, and items already inserted
        /// stay in place.
        /// </summary>
        private ProjektArtikelListItem InsertChildArtikel(Artikel artikel, ProjektArtikelListItem parent, int? projab_id, string artikelPos, int mainPos,
                                                          ProjektArtikelListItem pprev, ProjektArtikelListItem pnext, int childIndex,
                                                          ProjektArtikelListItemType type, double? marge, bool lastIndex = false)
        {
            try
            {
                var newProjArtikel = new ProjektArtikelListItem { OffertModel = this };
                CreateProjArtikel(artikel.Art, newProjArtikel, parent, projab_id,
                    artikelPos, mainPos, childIndex, type, marge);
                newProjArtikel.ProjartikelOrder = childIndex;

                newProjArtikel.Prev = pprev;
                if (pprev != null) pprev.Next = newProjArtikel;
                newProjArtikel.Next = pnext;
                if (pnext != null) pnext.Prev = newProjArtikel;

                // Insert in hauptList
                if (newProjArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente || newProjArtikel.ItemType == Constants.ProjektArtikelListItemType.Ausmass)
                {
                    var currentKomponentHolder = GetKomponentenHolder(newProjArtikel);
                    if (currentKomponentHolder != null)
                    {
                        // The item goes directly after the last grid row of its predecessor's
                        // subtree, or else right after the parent. Example: parent at index 4 with
                        // no predecessor gives index 5. A parent missing from the list gives -1 +
                        // 1 = 0.
                        var index = newProjArtikel.Prev != null
                            ? GetLastGridIndex(newProjArtikel.Prev)
                            : currentKomponentHolder.AlleKomponenten.IndexOf(newProjArtikel.Parent) + 1;

                        currentKomponentHolder.AlleKomponenten.Insert(index == -1 ? 0 : index, newProjArtikel);
                    }
                }
                else
                {
                    var index = newProjArtikel.Prev != null
                            ? GetLastGridIndex(newProjArtikel.Prev)
                            : ProjektArtikel.IndexOf(newProjArtikel.Parent) + 1;

                    // The lastIndex option overrides the computed index with the first empty or
                    // end placeholder row.
                    if (lastIndex)
                        index = GetLastIndex();

                    ProjektArtikel.Insert(index == -1 ? 0 : index, newProjArtikel);
                }

                _alleProjektArtikel.Add(newProjArtikel);

                ProjektArtikelListItem lastChild = null;
                var childPos = 0;
                foreach (var child in artikel.Childs)
                {
                    // Children get an empty position, the parent's main position and orders 0, 1,
                    // 2. Each child is chained after the previous one, and the last child has no
                    // Next.
                    lastChild = InsertChildArtikel(child, newProjArtikel, projab_id, "", mainPos, lastChild, null, childPos,
                        Constants.ProjektArtikelListItemType.Komponente, marge);
                    childPos++;
                }
                return newProjArtikel;
            }
            catch (Exception e)
            {
                BDEMessage.ShowError("Der Artikel konnte nicht eingefügt werden! InsertChildArtikel()" + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns the index of the first empty row or end placeholder, or Count when there is
        /// none, which appends. Example: rows root, A, B, empty give 3.
        /// </summary>
        private int GetLastIndex()
        {
            // letzten freien Index finden

            var index = 0;
            foreach (var item in ProjektArtikel)
            {
                if (item.IsEmptyRow || item.ItemType == Constants.ProjektArtikelListItemType.EndPlatzhalter)
                    return index;

                index++;
            }

            return index;
        }

        /// <summary>
        /// Climbs Parent links until it reaches an item that is in ProjektArtikel. Returns null
        /// when no ancestor is in the main grid. Each step is a linear IndexOf over the main list.
        /// </summary>
        private ProjektArtikelListItem GetKomponentenHolder(ProjektArtikelListItem item)
        {
            var currentItem = item;

            while (currentItem != null && !IsInMaingrid(currentItem))
            {
                // Parent suchen
                currentItem = currentItem.Parent;
            }

            return currentItem;
        }

        private bool IsInMaingrid(ProjektArtikelListItem item)
        {
            return ProjektArtikel.IndexOf(item) != -1;
        }

        /// <summary>
        /// Creates a free-text row with no work type under parent, which must not be null.
        /// EndBemerkung rows get main position and order 10000 so they sort last. Bemerkung rows
        /// keep a null total, and all other types get 0.
        /// </summary>
        private ProjektArtikelListItem InsertFreeArtikel(int rowIndex, int childPos, string pos, string artikelName, ProjektArtikelListItemType type, ProjektArtikelListItem parent, bool insertAutoPos = false, bool scollbarCheck = true, double? marge = null)
        {
            var scrollViewer = ArtikelGrid?.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();

            double offset = 0;
            if (scrollViewer != null)
                offset = scrollViewer.VerticalOffset;

            var projArtikel = new ProjektArtikelListItem
            {
                ProjartikelId = getNewProjektArtikelId(),
                ProjStruktId = ProjstruktId,
                ProjAbId = parent.ProjAbId,
                ProjIdto = parent.ProjartikelId,
                Parent = parent,
                ProjartikelPos = pos,
                ProjartikelMainPos = type == Constants.ProjektArtikelListItemType.EndBemerkung ? 10000: parent.ProjartikelMainPos,
                ProjartikelOrder = type == Constants.ProjektArtikelListItemType.EndBemerkung ? 10000 : rowIndex,
                ArtIdfrom = null,
                ProjartikelName = artikelName,
                ProjartikelTotal = type == Constants.ProjektArtikelListItemType.Bemerkung ? null : (double?)0,
                ItemType = type,
                AutoInserted = insertAutoPos,
                RowState = RowState.inserted,
                OffertModel = this,
                Gewinnmarge = marge
            };

            // AbschnittPos is copied from the section with the same ProjAbId, and only when a
            // position text is given.
            if (!string.IsNullOrEmpty(pos))
            {
                var abschnitt = _alleProjektArtikel.FirstOrDefault(o => o.ProjAbId == projArtikel.ProjAbId && o.ItemType == Constants.ProjektArtikelListItemType.Abschnitt);
                if (abschnitt != null)
                    projArtikel.AbschnittPos = abschnitt.ProjartikelPos;
            }

            // A component is chained into parent.Komponenten and placed at rowIndex in its
            // holder's AlleKomponenten. It is marked as the first component when its parent is not
            // itself a component.
            if (type == Constants.ProjektArtikelListItemType.Komponente)
            {
                SetArtikelLinks(parent.Komponenten, childPos, projArtikel);

                projArtikel.DetailTableIdto = parent.ProjartikelId;
                if (parent.ItemType != Constants.ProjektArtikelListItemType.Komponente)
                    projArtikel.FirstKomponente = true;

                // Insert In MainList
                var currentKomponentHolder = GetKomponentenHolder(parent);
                currentKomponentHolder?.AlleKomponenten.Insert(rowIndex, projArtikel);

                SetExpandState(parent);
            }
            else if (type == Constants.ProjektArtikelListItemType.Ausmass)
            {
                // Ausmass rows are chained into parent.Ausmasse only and do not enter any grid
                // list here.
                SetArtikelLinks(parent.Ausmasse, childPos, projArtikel);

                projArtikel.DetailTableIdto = parent.ProjartikelId;
                SetExpandState(parent);
            }
            else
            {
                SetArtikelLinks(parent.Childs, childPos, projArtikel);
                ProjektArtikel.Insert(rowIndex, projArtikel);
            }

            // Subscribing here makes later edits to the new row reach ArtikelPropertyChanged.
            projArtikel.PropertyChanged += ArtikelPropertyChanged;
            _alleProjektArtikel.Add(projArtikel);

            if(ArtikelGrid != null)
                ArtikelGrid.SelectedItem = projArtikel;
            if (ArtikelGrid != null)
                ArtikelGrid.CurrentItem = projArtikel;

            HasChanges = true;

            // When scollbarCheck is false, the earlier scroll offset is not restored.
            if (scollbarCheck && scrollViewer != null)
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                                                    new Action(() => scrollViewer.ScrollToVerticalOffset(offset)));

            return projArtikel;
        }

        /// <summary>
        /// Inserts projArtikel at insertPos in list and splices it into the Prev/Next chain.
        /// Example: for list A, B with insertPos 1, Prev becomes A, Next becomes B, A.Next and
        /// B.Prev point to the new row, and the list becomes A, new, B. An insertPos above Count
        /// throws from the indexer or from Insert.
        /// </summary>
        private void SetArtikelLinks(ObservableCollection<ProjektArtikelListItem> list, int insertPos, ProjektArtikelListItem projArtikel)
        {
            if (!list.Any())
            {
                projArtikel.Prev = null;
                projArtikel.Next = null;
                list.Add(projArtikel);
            }
            else
            {
                if (insertPos > 0)
                {
                    projArtikel.Prev = list[insertPos - 1];
                    projArtikel.Next = list[insertPos - 1].Next;
                    if (list[insertPos - 1].Next != null)
                        list[insertPos - 1].Next.Prev = projArtikel;
                    list[insertPos - 1].Next = projArtikel;
                }
                else
                {
                    // At position 0 the new row goes before the old head, and its Prev is left
                    // unchanged.
                    projArtikel.Next = list[0];
                    list[0].Prev = projArtikel;
                }

                list.Insert(insertPos, projArtikel);
            }
        }

        /// <summary>
        /// Drops are accepted outside the grid, which arrives as a null target, and onto sections,
        /// positions, articles and components. Any other target type shows a warning and is
        /// refused.
        /// </summary>
        private bool IsDropedAllowed(ProjektArtikelListItem artikel)
        {
            if (artikel == null)
            {
                // Falls ein target item null ist wurde außerhalb des Grids gedroppt
                return true;
            }

            // Wenn der Artikel ungültig ist
            if (artikel.ItemType != ProjektArtikelListItemType.Abschnitt &&
                artikel.ItemType != ProjektArtikelListItemType.Position &&
                artikel.ItemType != ProjektArtikelListItemType.Artikel &&
                artikel.ItemType != ProjektArtikelListItemType.Komponente)
            {
                BDEMessage.ShowWarning("Bitte ziehen Sie die Artikel auf ein gültiges Element");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows or hides every non-section main-grid row with the given main position, so a
        /// section's header row stays visible. The collection-wide change notification makes the
        /// grid re-evaluate its rows.
        /// </summary>
        private void SetRowVisible(int mainPos, bool visible)
        {
            var abschnitt = ProjektArtikel.Where(
                o => o.ProjartikelMainPos == mainPos && !(o.ItemType == ProjektArtikelListItemType.Abschnitt));
            foreach (var o in abschnitt)
            {
                o.RowIsVisible = visible;
            }
            OnPropertyChanged("ProjektArtikel");
        }

        /// <summary>
        /// The id serves as both ProjAbId and ArtIdfrom, and sort serves as both order and main
        /// position. The first main-grid row acts as the parent. Without that row the section is
        /// returned but is not put into any list.
        /// </summary>
        private ProjektArtikelListItem InsertProjektAbschnitt(int id, string text, int sort, string pos, double? marge)
        {
            var newProjArtikel = new ProjektArtikelListItem
            {
                ProjartikelId = getNewProjektArtikelId(),
                ProjStruktId = ProjstruktId,
                ProjAbId = id,
                ProjartikelOrder = sort,
                ProjartikelPos = pos,
                ProjartikelMainPos = sort,
                ArtIdfrom = id,
                ProjartikelName = text,
                Gewinnmarge = marge,
                ProjartikelTotal = 0,
                ItemType = ProjektArtikelListItemType.Abschnitt,
                RowState = RowState.inserted,
                OffertModel = this
            };

            newProjArtikel.PropertyChanged += ArtikelPropertyChanged;
            // set Parent
            var parent = ProjektArtikel.FirstOrDefault();
            if (parent != null)
            {
                newProjArtikel.ProjIdto = parent.ProjartikelId;
                newProjArtikel.Parent = parent;
                // When only the root exists, the section becomes its first child and the second
                // grid row.
                if (ProjektArtikel.Count == 1)
                {
                    ProjektArtikel.Insert(1, newProjArtikel);
                    _alleProjektArtikel.Add(newProjArtikel);
                    parent.Childs.Insert(0, newProjArtikel);
                }
                else
                {
                    // Counts existing sections with a smaller main position, so Childs stays
                    // sorted. An equal main position is not smaller, so the new section goes
                    // before it. Example: existing sections 10, 20, 30 and new 25 give insertIndex
                    // 2, Prev 20, Next 30, and a grid index after 20's last row.
                    var insertIndex = parent.Childs.Count(abschnitt => newProjArtikel.ProjartikelMainPos > abschnitt.ProjartikelMainPos);
                    var index = 1;
                    if (insertIndex > 0)
                        index = GetLastGridIndex(parent.Childs[insertIndex - 1]);

                    if (insertIndex > 0)
                    {
                        newProjArtikel.Prev = parent.Childs[insertIndex - 1];
                        parent.Childs[insertIndex - 1].Next = newProjArtikel;
                    }
                    if (insertIndex < parent.Childs.Count)
                    {
                        newProjArtikel.Next = parent.Childs[insertIndex];
                        parent.Childs[insertIndex].Prev = newProjArtikel;
                    }

                    ProjektArtikel.Insert(index, newProjArtikel);
                    _alleProjektArtikel.Add(newProjArtikel);
                    parent.Childs.Insert(insertIndex, newProjArtikel);
                }
            }
            HasChanges = true;
            return newProjArtikel;
        }
        #endregion Artikel
    }
}
