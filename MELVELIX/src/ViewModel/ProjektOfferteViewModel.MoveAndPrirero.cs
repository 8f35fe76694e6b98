/*
 * Handles drag-and-drop moves and copies of project article rows in the Telerik grid, copies from
 * another window, and inserts of rows from project hours and Prirero data, together with row
 * expansion and an XML rescue dump. MoveArtikel checks the drop against item types, the target
 * column and the Ctrl key. It then hands off to a same-level or other-level copy or move helper,
 * restores the scroll position and, when the target lies directly in an Abschnitt, rebuilds that
 * section's reference rows from the database. Every path works on the same state: the flat
 * ProjektArtikel list and the Parent/Childs tree behind it. After a change, positions and costs
 * are refreshed with UpdateGridListPos and UpdateGridListKosten before RebindGrid redraws the
 * grid.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Services.Client;
using System.IO;

using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Windows.Controls;

#endregion


namespace MELVELIX.ViewModel {
    public partial class ProjektOfferteViewModel : BaseViewModel {

        #region Drag&Drop ProjektOfferte


        /// <summary>
        /// Column 0 (Pos) is treated as reorder or swap, and any other column as insert into the
        /// target; holding Ctrl turns each move into a copy.
        /// </summary>
        public void MoveArtikel(ProjektArtikelListItem movingArtikel,
            ProjektArtikelListItem destArtikel, int columnIndex, RadGridView gridView) {
            if (movingArtikel == null || destArtikel == null) {
                return;
            }
            // Dropping a row onto itself does nothing; rows are compared by ProjartikelId, not by
            // reference.
            if (movingArtikel.ProjartikelId == destArtikel.ProjartikelId) {
                return;
            }
            // A missing parent is only logged, and the method goes on.
            if (movingArtikel.Parent == null) {
                Utils.LogText(
                    $"Achtung: Parent von Artikel {movingArtikel.Id} {movingArtikel.ProjartikelNummer} {movingArtikel.ProjartikelName} ist NULL!");
            }
            // For an insert, the target must be an Abschnitt, a Position, an Unterposition or one
            // of their Verweis variants, unless it is the moving row's own parent. For example,
            // dropping onto a plain Artikel in column 1 shows this message and stops.
            if (columnIndex != 0
                && (destArtikel.ItemType != Constants.ProjektArtikelListItemType.Abschnitt
                    && destArtikel.ItemType != Constants.ProjektArtikelListItemType.Position
                    && destArtikel.ItemType != Constants.ProjektArtikelListItemType.Unterposition
                    && destArtikel.ItemType != Constants.ProjektArtikelListItemType.VerweisPosition
                    && destArtikel.ItemType != Constants.ProjektArtikelListItemType.VerweisUnterposition)
                && destArtikel.ProjartikelId != movingArtikel.Parent?.ProjartikelId) {
                BDEMessage.ShowInfo(
                    "Sie können Elemente nur in einen Abschitt, eine Position oder in eine Unterposition einfügen. Um Elemente zu verschieben oder zu kopieren, ziehen Sie diese bitte auf die 1. Kolonne (Pos)");
                return;
            }
            // A Komponente cannot be inserted into a row other than its current parent.
            if (columnIndex != 0 && movingArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente &&
                destArtikel.ProjartikelId != movingArtikel.Parent?.ProjartikelId) {
                BDEMessage.ShowInfo(
                    "Komponenten können nicht eingefügt werden. Bitte löschen Sie diese und ziehen Sie sie nochmals mittels Drag&Drop vom Artikelbaum an die gewünschte Position.");
                return;
            }

            // When FindElement reports a match, which the messages describe as a drop into the
            // row's own components, nothing happens; only the message text depends on the column.
            if (FindElement(destArtikel, movingArtikel)) {
                if (columnIndex == 0) {
                    //Element kann nicht in Komponenten des gleichen Artikels kopiert werden
                    BDEMessage.ShowInfo(
                        "Ein Element kann nicht zu den eigenen Komponenten verschoben oder kopiert werden.");
                }
                else {
                    BDEMessage.ShowInfo("Ein Element kann nicht in die eigenen Komponenten einfügt oder kopiert werden.");
                }
                return;
            }
            // The vertical scroll offset is saved before the tree changes so it can be restored
            // after the grid is rebound.
            var scrollViewer = ArtikelGrid.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();
            var verticalOffset = 0.0;
            if (scrollViewer != null) {
                verticalOffset = scrollViewer.VerticalOffset;
            }
            // Same-level case: the drop is on column 0 and both rows have the same parent
            // ProjartikelId.
            if (columnIndex == 0 && destArtikel.Parent != null && destArtikel.Parent.ProjartikelId == movingArtikel.Parent.ProjartikelId) {
                if (KeyboardModifiers.IsControlDown) {
                    CopySameLevel(movingArtikel, destArtikel, gridView);
                }
                else {
                    MoveSameLevel(movingArtikel, destArtikel, gridView);
                }
            }
            else if (movingArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente
                     && destArtikel.Parent != null && destArtikel.Parent.ProjartikelId == movingArtikel.Parent.ProjartikelId
                     ||
                     movingArtikel.ItemType != Constants.ProjektArtikelListItemType.Komponente
                     && (destArtikel.ItemType == Constants.ProjektArtikelListItemType.Position
                         || destArtikel.ItemType == Constants.ProjektArtikelListItemType.VerweisPosition
                         || destArtikel.ItemType == Constants.ProjektArtikelListItemType.Unterposition
                         || destArtikel.ItemType == Constants.ProjektArtikelListItemType.VerweisUnterposition
                         || destArtikel.Parent != null && (destArtikel.Parent.ItemType == Constants.ProjektArtikelListItemType.Position
                                                           || destArtikel.Parent.ItemType == Constants.ProjektArtikelListItemType.Unterposition
                                                           || destArtikel.Parent.ItemType == Constants.ProjektArtikelListItemType.VerweisPosition
                                                           || destArtikel.Parent.ItemType == Constants.ProjektArtikelListItemType.VerweisUnterposition)
                                                       && (columnIndex != 0 ||
                                                           destArtikel.ProjartikelId ==
                                                           movingArtikel.Parent.ProjartikelId)
                         || columnIndex != 0 &&
                         movingArtikel.ItemType != Constants.ProjektArtikelListItemType.Komponente &&
                         destArtikel.ItemType == Constants.ProjektArtikelListItemType.Abschnitt)) {
                if (KeyboardModifiers.IsControlDown) {
                    CopyOtherLevel(movingArtikel, destArtikel, columnIndex);
                }
                else {
                    MoveOtherLevel(movingArtikel, destArtikel, columnIndex, gridView);
                }
            }
            else {
                // Every combination not matched above is refused with a help text about the two
                // drop columns.
                BDEMessage.ShowInfo(
                    "Diese Aktion ist nicht erlaubt. Sie können:\n  - Elemete auf gleicher Ebene vertauschen\n  - Positionen oder Artikel zu anderen Positionen im gleichen Abschnitt verschieben oder kopieren\n\n-> Tipp: auf die 1. Spalte ziehen => Positionen vertauschen\n      auf auf die 2. Spalte ziehen =>  Einfügen in Position");
            }
            if (scrollViewer != null) {
                // The restore is queued at Background priority so it runs after the layout work
                // queued by the rebind; it scrolls only when the offset actually changed.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                    new Action(delegate () {
                        if (scrollViewer.VerticalOffset != verticalOffset) {
                            scrollViewer.ScrollToVerticalOffset(verticalOffset);
                        }
                    }));
            }

            // Reference rows of a section are recognised by a negated Id. For example, a section
            // with ProjAbId 42 has its references stored with Id -42.
            if (destArtikel.Parent != null && destArtikel.Parent.ItemType == Constants.ProjektArtikelListItemType.Abschnitt) {
                var abschnittId = destArtikel.Parent.ProjAbId;
                if (ProjektArtikel.Any(x => x.Id == -1 * abschnittId)) {
                    // The rows are removed from both the tree and the flat list; ToList takes a
                    // snapshot so removing does not disturb the enumeration.
                    foreach (ProjektArtikelListItem abschnitt in ProjektArtikel.Where(x => x.Id == -1 * abschnittId).ToList()) {
                        abschnitt.Parent.Childs.Remove(abschnitt);
                        ProjektArtikel.Remove(abschnitt);
                    }
                    List<ProjektArtikelListItem> allArtikel = new List<ProjektArtikelListItem>();
                    // For each Abschnitt, the top-level records (projartikel_idto null) of the
                    // structure named by ProjstruktIdNachtrag are loaded in projartikel_order.
                    // Each is passed to LoadArtikelRecursiv with the full ordered record list of
                    // that structure, and the results gather in allArtikel.
                    foreach (ProjektArtikelListItem abschnittProjArtikel in ProjektArtikel.Where(x => x.ItemType == Constants.ProjektArtikelListItemType.Abschnitt).ToList()) {
                        foreach (
                            projartikel
                                projArtikel in
                            DBService.BDE.projartikel
                                .Where(
                                    o =>
                                        o.projstrukt_id == abschnittProjArtikel.ProjstruktIdNachtrag &&
                                        o.projartikel_idto == null)
                                .OrderBy(o => o.projartikel_order)
                                .ToList()) {
                            // An empty position text and a null main position start the numbering
                            // at the root of each loaded record.
                            string pos = "";
                            int? mainpos = null;
                            LoadArtikelRecursiv(projArtikel, abschnittProjArtikel, null, pos, mainpos, allArtikel,
                                DBService.BDE.projartikel.Where(o => o.projstrukt_id == abschnittProjArtikel.ProjstruktIdNachtrag)
                                    .OrderBy(o => o.projartikel_order).ToList());
                        }
                    }
                    // Loaded rows are retyped as references. Abschnitt, Artikel and Unterposition
                    // keep their type, Position becomes VerweisPosition, and every other type
                    // becomes VerweisArtikel.
                    foreach (ProjektArtikelListItem projektArtikel in allArtikel) {
                        if (projektArtikel.ItemType == Constants.ProjektArtikelListItemType.Abschnitt ||
                            projektArtikel.ItemType == Constants.ProjektArtikelListItemType.Artikel ||
                            projektArtikel.ItemType == Constants.ProjektArtikelListItemType.Unterposition) {
                            continue;
                        }
                        if (projektArtikel.ItemType == Constants.ProjektArtikelListItemType.Position) {
                            projektArtikel.ItemType = Constants.ProjektArtikelListItemType.VerweisPosition;
                        }
                        else {
                            projektArtikel.ItemType = Constants.ProjektArtikelListItemType.VerweisArtikel;
                        }
                    }
                    // Each reference row found here gets its matching loaded rows inserted
                    // directly below it.
                    var verweise = ProjektArtikel.Where(o => o.Id == -1 * abschnittId).ToList();
                    foreach (var verweis in verweise) {
                        var index = ProjektArtikel.IndexOf(verweis);
                        var addedElements = false;
                        foreach (
                            ProjektArtikelListItem child in
                                allArtikel.Where(
                                    o =>
                                        o.Id == verweis.ProjArtikel.projartikel_id &&
                                        o.Id != verweis.ProjArtikel.projartikel_idto).ToList()) {
                            // Each inserted row is placed in both the flat list and the tree and
                            // takes the reference's parent and order. Its position gets the
                            // reference's position as a prefix, so a reference "3" and a child
                            // "1.2" give "3.1.2". Incrementing index keeps the inserted rows in
                            // their loaded order.
                            ProjektArtikel.Insert(index + 1, child);
                            verweis.Parent.Childs.Add(child);
                            child.Parent = verweis.Parent;
                            child.ProjartikelPos = verweis.ProjartikelPos + "." + child.ProjartikelPos;
                            child.ProjartikelOrder = verweis.ProjartikelOrder;
                            index++;
                            addedElements = true;
                        }
                        // Without inserted rows there is nothing to relink.
                        if (!addedElements) {
                            continue;
                        }
                        // Next becomes the first loaded Abschnitt, by ProjartikelOrder, whose Id
                        // equals the reference's projartikel_id and differs from the reference's
                        // own Id.
                        verweis.Next =
                            allArtikel.Where(
                                o => o.ItemType == Constants.ProjektArtikelListItemType.Abschnitt && o.Id != verweis.Id)
                                .OrderBy(o => o.ProjartikelOrder)
                                .First(o => o.Id == verweis.ProjArtikel.projartikel_id);
                        // index now points at the last inserted row, so the row after the block is
                        // linked back to the row before it.
                        ProjektArtikel[index + 1].Prev = ProjektArtikel[index - 1];
                    }
                }
            }
        }

        /// <summary>
        /// The source row is copied into the matching section of this project and then, if
        /// possible, moved next to or into destArtikel.
        /// </summary>
        public void CopyArtikelFromOtherWindow(ProjektArtikelListItem srcArtikel,
            ProjektArtikelListItem destArtikel, RadGridView gridView, int columnIndex) {
            if (srcArtikel == null || destArtikel == null) {
                return;
            }

            // A Komponente may only be copied onto a Position or an Artikel, and a Verweis is
            // never copied; both cases return without a message.
            if (srcArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente &&
                destArtikel.ItemType != Constants.ProjektArtikelListItemType.Position &&
                destArtikel.ItemType != Constants.ProjektArtikelListItemType.Artikel) {
                return;
            }
            if (srcArtikel.ItemType == Constants.ProjektArtikelListItemType.Verweis) {
                return;
            }
            var scrollViewer = ArtikelGrid.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();
            var verticalOffset = 0.0;
            if (scrollViewer != null) {
                verticalOffset = scrollViewer.VerticalOffset;
            }
            // The target section is the one in this project with the same ArtIdfrom as the
            // source's section. A new section is created only when there is no record with
            // projartikel_itemtype 13 for this structure, or when that record has the same
            // art_id_projabschnitt as the source.
            var srcAbschnitt = GetAbschnittProjArtikel(srcArtikel);
            var projektAbschnitt = ProjektArtikel.FirstOrDefault(o => o.ArtIdfrom == srcAbschnitt.ArtIdfrom);
            if (projektAbschnitt == null) {
                var verweis = DBService.BDE.projartikel.Where(p => p.projstrukt_id_nachtrag == ProjstruktId && p.projartikel_itemtype == 13).FirstOrDefault();
                if (verweis != null) {
                    if (verweis.art_id_projabschnitt != srcArtikel.ProjArtikel.art_id_projabschnitt ) {
                        BDEMessage.ShowError(
                              "Einem Verweis können nur Artikel des gleichen Abschnitts wie im verknüpften Hauptprojekt hinzugefügt werden!");
                        return;
                    }
                }
                projektAbschnitt = InsertProjektAbschnitt(
                    srcAbschnitt.ArtIdfrom.GetValueOrDefault(),
                    srcAbschnitt.ProjartikelName,
                    srcAbschnitt.ProjartikelOrder.GetValueOrDefault(),
                    srcAbschnitt.ProjartikelPos,
                    srcAbschnitt.Gewinnmarge);
            }
            // count starts at the last index of the flat list and is passed by ref to CopyElement.
            // childindex places the copy after the existing children of the section.
            var count = ProjektArtikel.Count - 1;
            int childindex = projektAbschnitt.Childs.Count;
            //Element kopieren
            var newArtikel = CopyElement(srcArtikel, projektAbschnitt, childindex, ref count);
            if (destArtikel.ItemType == Constants.ProjektArtikelListItemType.Position ||
                destArtikel.ItemType == Constants.ProjektArtikelListItemType.Artikel
                ) {
                // The copy is moved only when the target is a Position or Artikel in the same
                // section; otherwise it stays at the end of the section. It is first taken out of
                // the section's children so it is never listed twice.
                if (srcArtikel.ProjAbId == destArtikel.ProjAbId) {
                    projektAbschnitt.Childs.Remove(newArtikel);
                    switch (destArtikel.ItemType) {
                        case Constants.ProjektArtikelListItemType.Position:
                            // On column 0 the copy becomes the next sibling of the target and
                            // takes the target's ProjIdto; on any other column it is appended as a
                            // child pointing to the target's ProjartikelId.
                            if (columnIndex == 0) {
                                newArtikel.ProjIdto = destArtikel.ProjIdto;
                                newArtikel.Parent = destArtikel.Parent;
                                var index = destArtikel.Parent.Childs.IndexOf(destArtikel) + 1;
                                destArtikel.Parent.Childs.Insert(index, newArtikel);
                            }
                            else {
                                newArtikel.ProjIdto = destArtikel.ProjartikelId;
                                newArtikel.Parent = destArtikel;
                                destArtikel.Childs.Add(newArtikel);
                            }
                            break;
                        case Constants.ProjektArtikelListItemType.Artikel:
                            // On an Artikel, a drop on column 0 again inserts a sibling; any other
                            // column turns the copy into a Komponente held in the target's
                            // AlleKomponenten.
                            if (columnIndex == 0) {
                                newArtikel.ProjIdto = destArtikel.ProjIdto;
                                newArtikel.Parent = destArtikel.Parent;
                                var index = destArtikel.Parent.Childs.IndexOf(destArtikel) + 1;
                                destArtikel.Parent.Childs.Insert(index, newArtikel);
                            }
                            else {
                                newArtikel.ItemType = Constants.ProjektArtikelListItemType.Komponente;
                                newArtikel.ProjIdto = destArtikel.ProjartikelId;
                                newArtikel.Parent = destArtikel;
                                destArtikel.AlleKomponenten.Add(newArtikel);
                            }
                            break;
                    }
                }
            }

            // Positions and costs are recalculated before RebindGrid so that the rebound grid
            // shows the new numbers; costs start from the first row of the flat list.
            HasChanges = true;
            UpdateGridListPos(projektAbschnitt);
            UpdateGridListKosten(ProjektArtikel.FirstOrDefault());
            UpdateTab();
            RebindGrid();
            // The copy is found again among the grid's items by ProjartikelId and
            // ProjartikelMainPos so it can be selected and made current.
            var newSelectedArtikel =
            gridView.Items.SourceCollection.Cast<ProjektArtikelListItem>()
                .Where(i => i.ProjartikelId == newArtikel.ProjartikelId && i.ProjartikelMainPos == newArtikel.ProjartikelMainPos)
                .FirstOrDefault();
            if (gridView != null) gridView.SelectedItem = newSelectedArtikel;
            if (gridView != null) gridView.CurrentItem = newSelectedArtikel;
            if (ArtikelGrid != null && newSelectedArtikel?.Parent != null) {
                // The parent row is scrolled into view first, then the copy itself.
                gridView.ScrollIntoView(newSelectedArtikel.Parent);
                gridView.ScrollIntoView(newSelectedArtikel);
            }
        }

        #endregion


        /// <summary>
        /// Inserts one row from project hours through InsertChildArtikel. The row's name gets the
        /// date in dd.MM.yyyy as a prefix, followed by ": ".
        /// </summary>
        public void InsertArtikelFromProjektstunden(Artikel artikel, ProjektArtikelListItem parent,
            int? abschnittId, string artikelPos, int mainPos, ProjektArtikelListItem prev, ProjektArtikelListItem next,
            int childIndex, Constants.ProjektArtikelListItemType itemType, double? marge, string bemerkungen,
            DateTime datum) {
            var newArtikel = InsertChildArtikel(artikel, parent, abschnittId, artikelPos, mainPos, prev, next, childIndex, itemType, marge, false);
            newArtikel.ProjartikelName = $"{datum:dd.MM.yyyy}: {newArtikel.ProjartikelName}";
            if (!string.IsNullOrEmpty(bemerkungen)) {
                // Remarks become the visible description, with line breaks turned into <br> inside
                // an <html> wrapper.
                newArtikel.ArtBeschreibung = "<html>" + bemerkungen.Replace(Environment.NewLine, "<br>") + "</html>";
                newArtikel.ArtikelBeschreibungIsVisible = true;
            }
            // Costs are recalculated from the first row, then positions from the new row, before
            // the grid is rebound.
            UpdateGridListKosten(ProjektArtikel.FirstOrDefault());
            UpdateGridListPos(newArtikel);
            RebindGrid();
        }

        /// <summary>
        /// In Ausmass view a row is expandable and expanded when it has Ausmasse. Otherwise it is
        /// expandable when it has Komponenten and is expanded only if ActualExpandState is also
        /// set. Rows without a GridRow are left alone.
        /// </summary>
        public void SetExpandState(ProjektArtikelListItem artikel) {
            if (artikel != null && artikel.GridRow != null) {
                if (ShowAusmass) {
                    artikel.GridRow.IsExpandable = artikel.Ausmasse.Count > 0;
                    artikel.GridRow.IsExpanded = artikel.GridRow.IsExpandable;
                }
                else {
                    artikel.GridRow.IsExpandable = artikel.Komponenten.Count > 0;
                    artikel.GridRow.IsExpanded = artikel.ActualExpandState && artikel.GridRow.IsExpandable;
                }
            }
        }

        public void SaveOfferteEvent(object sender, EventArgs e) {
            try {
                // The dump is written only while _saveOnFile is set; clearing it first means later
                // events write nothing until the flag is set again, even if this write fails.
                if (!_saveOnFile) {
                    return;
                }
                _saveOnFile = false;
                // Each Id is reset to its database record's id, or 0 when the row has no record,
                // before serializing.
                foreach (ProjektArtikelListItem artikel in _alleProjektArtikel) {
                    artikel.Id = artikel.ProjArtikel?.id ?? 0;
                }
                // The lock keeps two dumps from writing at once. The name is the temp path,
                // "rescue", ProjstruktId, "_" and the two-digit day, hour and minute; for
                // ProjstruktId 7 this gives rescue7_ plus six digits. A second dump in the same
                // minute replaces the first.
                lock (TableLock.rescue_lock) {
                    string filename = $"{Utils.GetTmpPath()}rescue{ProjstruktId}_{DateTime.Now:ddHHmm}.xml";
                    if (File.Exists(filename)) {
                        File.Delete(filename);
                    }
                    XmlSerializer serializer =
                        new XmlSerializer(typeof(ObservableCollection<ProjektArtikelListItem>));
                    using (TextWriter writer = File.CreateText(filename)) {
                        serializer.Serialize(writer, _alleProjektArtikel);
                    }
                }
            }
            catch (Exception ex) {
                // Errors are only logged, so a failed dump never reaches the caller.
                Utils.LogText("SaveOfferteEvent()", ex);
            }
        }

        /// <summary>
        /// Creates a new position in the given section and marks it with PrireroType 5.
        /// </summary>
        public ProjektArtikelListItem InsertPrireroPosition(v_projekteInPanelbar tp,
            ProjektArtikelListItem abschnitt, string artikelPos) {
            ProjektArtikelListItem newItem = CreateNewPosition(abschnitt, artikelPos, true);
            newItem.PrireroType = 5;
            return newItem;
        }

        /// <summary>
        /// The remark goes under the position if one is given, otherwise under the section, with 3
        /// or 2 as the first argument to match. Its name comes from the config text
        /// ArtikelnameBeschreibung.
        /// </summary>
        public void InsertPrireroBemerkung(v_projekteInPanelbar tp, ProjektArtikelListItem abschnitt,
            ProjektArtikelListItem position, string beschreibung) {
            var artikelName = TableTxt.GetTxt("config", "ArtikelnameBeschreibung").txt_name;
            var bemerkungArtikel = InsertFreeArtikel(position == null ? 2 : 3, 0, "", artikelName,
                Constants.ProjektArtikelListItemType.Bemerkung,
                position ?? abschnitt, true, false);
            bemerkungArtikel.ArtBeschreibung = beschreibung;
            bemerkungArtikel.ArtikelBeschreibungIsVisible = true;
            bemerkungArtikel.PrireroType = 4;
        }

        public void InsertPrireroArtikel(v_projekteInPanelbar tp, ProjektArtikelListItem abschnitt,
            ProjektArtikelListItem position, decimal? val, string artikelNr, string artikelPos, Constants.PrireroArtikel typ,
            string land, bool lastIndex = false) {
            // A null or zero value inserts nothing.
            if (val != null && val != 0) {
                Artikel artikel = null;
                // Among articles with this number, the first one whose root ancestor's ArtName
                // contains land, ignoring case, is used. For example, land "ch" matches a root
                // named "Katalog CH".
                foreach (var input in TableArt.ArtikelDictionary.Where(o => o.Value.ArtNr == artikelNr)) {
                    var currentElement = input.Value.Parent;
                    // Walks up the Parent chain to the root element.
                    while (currentElement.Parent != null) {
                        currentElement = currentElement.Parent;
                    }
                    if ((currentElement.ArtName ?? "").ToLower().Contains(land.ToLower())) {
                        artikel = input.Value;
                        break;
                    }
                }
                if (artikel == null) {
                    // When no article matches, only a message is shown and nothing is inserted.
                    BDEMessage.ShowInfo($"Der der Artikel '{artikelNr}' wurde nicht eingerichtet.");
                }
                else {
                    // The row goes under the position if given, otherwise under the section, using
                    // the article's margin. Its quantity is 1, its purchase price is val and its
                    // Gkz is 0.
                    var artikelItem = InsertChildArtikel(artikel, position ?? abschnitt, abschnitt.ProjAbId, artikelPos, 1, null, null, 0,
                 Constants.ProjektArtikelListItemType.Artikel, artikel.ArtMarge, lastIndex);
                    artikelItem.ProjartikelMenge = 1;
                    artikelItem.ProjartikelEkp = (double?)val;
                    artikelItem.ProjartikelGkz = 0.0;
                    artikelItem.PrireroType = (int)typ;
                    artikelItem.PrireroPosName = artikelPos;
                    // Costs are recalculated from the first row, then positions from the inserted
                    // row.
                    UpdateGridListKosten(ProjektArtikel.FirstOrDefault());
                    UpdateGridListPos(artikelItem);
                }
            }
        }
    }
}
