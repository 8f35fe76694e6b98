/*
 * Handles the project article grid's editing actions: dropping a catalog article from the tree
 * onto the grid, deleting selected rows, tracking unsaved changes, deciding ribbon visibility and
 * saving. A drop works out the target row, creating or reusing the article's section row and,
 * where needed, a new position row. It then computes the insertion point and hands it to
 * InsertChildArtikel, and refreshes costs, numbering and selection. HasChanges links the two
 * halves: drops and deletes set it, and Save does nothing unless it is true. Save first compares
 * the structure's timestamp in the database with the one held in memory, so that other users'
 * edits are not silently overwritten.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.CommandWpf;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
    public partial class ProjektOfferteViewModel : BaseViewModel
    {
        #region Methods

        /// <summary>
        /// treeNode must be an Artikel and gridRow is the row under the cursor. columnIndex 2 means
        /// "insert into this row" (as a sub-position or component); any other column means "insert
        /// as the next sibling of this row".
        /// </summary>
        public void DragAndDropArtikel(object treeNode, object gridRow, int columnIndex, RadGridView gridView, RadGridView childView)
        {
            var treeArtikel = treeNode as Artikel;
            var gridArtikel = gridRow as ProjektArtikelListItem;
            // The end placeholder row counts as no target, so dropping on it behaves like dropping
            // on empty grid space.
            if (gridArtikel != null && gridArtikel.ItemType == Constants.ProjektArtikelListItemType.EndPlatzhalter)
            {
                gridArtikel = null;
            }
            if (treeArtikel == null)
                return;
            if (!IsDropedAllowed(gridArtikel))
                return;

            BusyIndicator.SetBusy();
            try
            {
                int freePosInAb;
                int freeProjPos;
                ProjektArtikelListItem botArtikel;
                ProjektArtikelListItem topArtikel;
                string projArtikelPos;
                var b_addAbschnitt = false;
                var isMaterial = CheckIsMaterial(treeArtikel);

                var gVScrollViewer = ArtikelGrid.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();
                var vOffset = 0.0;
                if (gVScrollViewer != null) vOffset = gVScrollViewer.VerticalOffset;

                // With no target row, the tree article's section is reused when the grid already
                // has a row whose ArtIdfrom is that section's art_id; otherwise a new section row
                // is inserted.
                if (gridArtikel == null)
                {
                    var artTreeAbschn = GetAbschnittArtikel(treeArtikel);
                    if (artTreeAbschn != null)
                    {
                        gridArtikel = ProjektArtikel.Where(o => o.ArtIdfrom == artTreeAbschn.Art.art_id).FirstOrDefault();
                        if (gridArtikel == null)
                        {
                            // A projartikel of item type 13 pointing at this structure through
                            // projstrukt_id_nachtrag restricts new sections: its section name must
                            // equal the dropped article's section name, or the drop is refused.
                            var vartikel = DBService.BDE.projartikel.Where(p => p.projstrukt_id_nachtrag == ProjstruktId && p.projartikel_itemtype == 13).FirstOrDefault();
                            if (vartikel != null)
                            {
                                var vAbschnittName = DBService.BDE.art.Where(a => a.art_id == vartikel.art_id_projabschnitt).FirstOrDefault()?.art_name;
                                if (vAbschnittName != null)
                                {
                                    if (vAbschnittName != artTreeAbschn.Art.art_name)
                                    {
                                        BDEMessage.ShowError("Einem Verweis können nur Artikel des gleichen Abschnitts wie im verknüpften Hauptprojekt hinzugefügt werden!");
                                        return;
                                    }

                                }
                            }
                            gridArtikel = InsertProjektAbschnitt(artTreeAbschn.Art.art_id, artTreeAbschn.Art.art_name, artTreeAbschn.Art.art_sort ?? 0, artTreeAbschn.Art.art_pos, artTreeAbschn.Art.art_marge);
                        }
                        b_addAbschnitt = true;
                    }
                }

                var treeArtAbschn = GetAbschnittArtikel(treeArtikel);
                var gridArtAbschn = GetAbschnittProjArtikel(gridArtikel);
                // The drop is redirected to the tree article's own section when the target row
                // lies in a different section. This does not apply when the drop is on column 1 or
                // 2 of an Artikel row, when the target is a Komponente, or when the article is
                // material.
                if (treeArtAbschn != null && gridArtAbschn != null && treeArtAbschn.Art.art_id != gridArtAbschn.ArtIdfrom &&
                    gridArtikel != null &&
                    ((columnIndex != 1 && columnIndex != 2) ||
                     gridArtikel.ItemType != Constants.ProjektArtikelListItemType.Artikel) &&
                    gridArtikel.ItemType != Constants.ProjektArtikelListItemType.Komponente && !isMaterial)
                {
                    gridArtikel = ProjektArtikel.Where(o => o.ArtIdfrom == treeArtAbschn.Art.art_id).FirstOrDefault();
                    if (gridArtikel == null)
                    {
                        gridArtikel = InsertProjektAbschnitt(treeArtAbschn.Art.art_id, treeArtAbschn.Art.art_name, treeArtAbschn.Art.art_sort ?? 0, treeArtAbschn.Art.art_pos, treeArtAbschn.Art.art_marge);
                    }
                    b_addAbschnitt = true;
                }

                if (gridArtikel == null) return;

                var inGewinnMarge = gridArtikel.Gewinnmarge;

                // Column 2 uses the row itself as the parent; other columns use its parent.
                // CheckInsertPos tests the article against that parent and also yields the
                // position text.
                var parent = columnIndex == 2 ? gridArtikel : gridArtikel.Parent;

                var checkedParentId = CheckInsertPos(treeArtikel, parent, out projArtikelPos);

                // When CheckInsertPos succeeds, a new position row is created first, except when
                // the target is a Komponente or the drop is on column 2 of an Artikel. Forcing
                // columnIndex to 2 then places the article inside that new row. Example: column 2
                // on Position "3" at list index 7 inserts sub-position "3.1" at index 8.
                if (checkedParentId && gridArtikel.ItemType != Constants.ProjektArtikelListItemType.Komponente &&
                    !(gridArtikel.ItemType == Constants.ProjektArtikelListItemType.Artikel && columnIndex == 2))
                {
                    if (columnIndex == 2 && gridArtikel.ItemType == Constants.ProjektArtikelListItemType.Position)
                    {
                        var pos = ProjektArtikel.IndexOf(gridArtikel) + 1;
                        var posname = gridArtikel.ProjartikelPos + ".1";
                        gridArtikel = InsertFreeArtikel(pos, 0, posname, projArtikelPos,
                            Constants.ProjektArtikelListItemType.Position, gridArtikel, true);
                    }
                    else
                    {
                        gridArtikel = CreateNewPosition(gridArtikel, projArtikelPos, true);
                    }

                    columnIndex = 2;
                }

                // On a section row that already existed, the article goes first (position "1",
                // index 0, above the current first child). When the section was resolved from the
                // tree it is appended instead. Example: 4 children give position "5", index 4 and
                // the last child as the row above.
                if (gridArtikel.ItemType == Constants.ProjektArtikelListItemType.Abschnitt)
                {
                    freePosInAb = gridArtikel.ProjartikelMainPos;
                    if (!b_addAbschnitt)
                    {
                        projArtikelPos = "1";
                        parent = gridArtikel;
                        topArtikel = gridArtikel.Childs.FirstOrDefault();
                        freeProjPos = 0;
                        botArtikel = null;
                    }
                    else
                    {
                        projArtikelPos = (gridArtikel.Childs.Count + 1).ToString(CultureInfo.InvariantCulture);
                        parent = gridArtikel;
                        botArtikel = gridArtikel.Childs.LastOrDefault();
                        topArtikel = null;
                        freeProjPos = gridArtikel.Childs.Count;
                    }
                }
                else
                {
                    freePosInAb = gridArtikel.ProjartikelMainPos;
                    // Column 2 on an Artikel or Komponente row turns the article into a component
                    // of that row. The user must confirm this unless Ctrl is held. The new
                    // component is placed ahead of the existing first component.
                    if (columnIndex == 2)
                    {
                        if ((gridArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente ||
                             gridArtikel.ItemType == Constants.ProjektArtikelListItemType.Artikel) &&
                            !KeyboardModifiers.IsControlDown)
                        {
                            if (!BDEMessage.ShowQuestion(
                                    "Wollen Sie wirklich den bestehenden Artikel durch Komponenten erweitern?"))
                            {
                                return;
                            }
                        }
                        parent = gridArtikel;
                        projArtikelPos = "";
                        botArtikel = null;
                        topArtikel = gridArtikel.Komponenten.FirstOrDefault();
                        freeProjPos = 0;
                    }
                    else
                    {
                        // As a sibling, the article goes directly after the target row. Example: a
                        // target at index 2 of its parent's Komponenten or Childs list, chosen by
                        // its item type, gives index 3.
                        parent = gridArtikel.Parent;
                        projArtikelPos = getSameLevelPos(gridArtikel.ProjartikelPos);
                        botArtikel = gridArtikel;
                        topArtikel = gridArtikel.Next;
                        if (gridArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                            freeProjPos = parent.Komponenten.IndexOf(gridArtikel) + 1;
                        else
                            freeProjPos = parent.Childs.IndexOf(gridArtikel) + 1;
                    }
                }

                // Anything inserted under an Artikel or Komponente becomes a Komponente;
                // everything else is a plain Artikel.
                var dddType = Constants.ProjektArtikelListItemType.Artikel;
                if (parent.ItemType == Constants.ProjektArtikelListItemType.Artikel ||
                    parent.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                {
                    dddType = Constants.ProjektArtikelListItemType.Komponente;
                }
                var newArt = InsertChildArtikel(treeArtikel, parent, gridArtikel.ProjAbId, projArtikelPos, freePosInAb,
                    botArtikel, topArtikel, freeProjPos, dddType, inGewinnMarge);
                // In Regie mode the name is prefixed with today's date in dd.MM.yyyy form followed
                // by a colon.
                if (_regie)
                    newArt.ProjartikelName = $"{DateTime.Today:dd.MM.yyyy}: {newArt.ProjartikelName}";

                // Costs are recalculated from the first grid row. Numbering is updated from the
                // new row onward.
                UpdateGridListKosten(ProjektArtikel.FirstOrDefault());
                UpdateGridListPos(newArt);
                SetExpandState(gridArtikel);
                // Component rows require the grid to be rebound before the new row can be selected
                // and scrolled to.
                if (newArt.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                    RebindGrid(gridView);
                if (gridView != null) gridView.SelectedItem = newArt;
                if (gridView != null) gridView.CurrentItem = newArt;
                // The parent is scrolled into view before the new row, so its header is brought
                // into view as well.
                if (gridView != null && newArt != null && newArt.Parent != null)
                {
                    gridView.ScrollIntoView(newArt.Parent);
                    gridView.ScrollIntoView(newArt);
                }

                // Changes are flagged only after a successful insert. Exceptions are reported to
                // the user and not rethrown.
                HasChanges = true;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Aktion konnte nicht durchgeführt werden", ex);
            }
        }

        /// <summary>
        /// Each item needs its own confirmation, and cancelling returns false immediately; items
        /// already deleted stay deleted. A Total row is refused only after its question has been
        /// answered. Elements that are not ProjektArtikelListItem make the foreach cast throw.
        /// </summary>
        public bool DeleteArtikelList(IEnumerable<object> artikelList)
        {
            var b_result = true;
            foreach (ProjektArtikelListItem item in artikelList)
            {
                if (!(BDEMessage.ShowQuestion("Wollen Sie wirklich das Element '" + item.ProjartikelName + "' löschen?")))
                {
                    return false;
                }

                if (item.ItemType == Constants.ProjektArtikelListItemType.Total)
                {
                    BDEMessage.ShowError("Die Überschrift kann nicht gelöscht werden!");
                    return false;
                }

                // The result stays true only while every DeleteArtikel call so far has returned
                // true.
                b_result = b_result && DeleteArtikel(item);
                HasChanges = true;
            }
            return b_result;
        }

        /// <summary>
        /// Setting true also sets _saveOnFile and raises a change notification for ProjektArtikel
        /// so bindings refresh. Setting false clears only the flag and leaves _saveOnFile as it
        /// was.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            set
            {
                _hasChanges = value;
                if (_hasChanges)
                {
                    _saveOnFile = true;
                    OnPropertyChanged(() => ProjektArtikel);
                }
            }
        }

        /// <summary>
        /// The getter returns true, so the dependent ribbon flags are decided by Utils.isBDE and
        /// the profile list. The setter stores the value and notifies this property and the two
        /// profile-based flags.
        /// </summary>
        public bool IsRibbonVisible
        {
            get { return true; }
            set
            {
                if (_isRibbonVisible != value)
                {
                    _isRibbonVisible = value;
                    OnPropertyChanged(() => IsRibbonVisible);
                    OnPropertyChanged(() => IsRibbonAusmassVisible);
                    OnPropertyChanged(() => IsRibbonReportVisible);
                }
            }
        }

        /// <summary>
        /// These three ribbon tabs appear only when Utils.isBDE is set.
        /// </summary>
        public bool IsRibbonKolonnenVisible => Utils.isBDE && IsRibbonVisible;

        public bool IsRibbonAnsichtVisible => Utils.isBDE && IsRibbonVisible;

        public bool IsRibbonDatenVisible => Utils.isBDE && IsRibbonVisible;

        /// <summary>
        /// The Ausmass tab is hidden only if the profile list has an entry for
        /// "Ribbon_Projekte_Ausmass" with right none. With no entry at all, the tab is shown.
        /// </summary>
        public bool IsRibbonAusmassVisible => IsRibbonVisible && Utils.ProfileList.Where(
            o => o.profileaction_itemname == "Ribbon_Projekte_Ausmass" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() ==
                              null;

        /// <summary>
        /// Same rule as above, keyed on "Ribbon_Projekte_Report".
        /// </summary>
        public bool IsRibbonReportVisible => IsRibbonVisible && Utils.ProfileList.Where(
            o => o.profileaction_itemname == "Ribbon_Projekte_Report" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() ==
                              null;

        /// <summary>
        /// Speichert den aktuelle Projekt, Projektstrukt und Projektartikel-Daten in die Datenbank.
        /// </summary>
        public void Save()
        {
            // Nothing happens unless HasChanges is true. Failures at any step are shown as an
            // error message and not rethrown.
            try
            {
                if (HasChanges)
                {
                    BusyIndicator.SetBusy();

                    // Subscribers are notified before the timestamp check, so this runs even if
                    // the user later discards the changes.
                    SaveOfferteEvent(null, EventArgs.Empty);

                    var addNewStrukt = false;
                    var projstruktId = ProjstruktId;

                    var projstrukt = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == ProjstruktId).FirstOrDefault();
                    // A missing structure row yields DateTime.MinValue. That will not match a
                    // stored timestamp, so the conflict dialog is shown.
                    var dbChagedTime = projstrukt?.projstrukt_changedTime ?? DateTime.MinValue;

                    // The timestamp kept since loading or the last save is compared with the
                    // database value. A difference means the structure was saved elsewhere in the
                    // meantime.
                    if (!SameTimeStamp(dbChagedTime, _projstruktChangedTime))
                    {
                        if (!BDEMessage.ShowQuestion(string.Format("Das Teilprojekt konnten nicht gespeichert werden, da das Dokument am {0:dd.MM.yyyy hh:mm} geändert wurde!",
                                dbChagedTime) + Environment.NewLine +
                            string.Format("Soll die Version vom {0:dd.MM.yyyy hh:mm} überschrieben werden?", dbChagedTime)))
                        {


                            var projektNameNew = string.Format("{0}_{1:dd.MM.yyyy hh:mm}", _offerteName, DateTime.Now);
                            // Answering yes to overwrite skips this block and saves into the
                            // current structure. Answering no offers a copy named after the offer
                            // and the current time; declining that too discards the changes and
                            // reloads the grid.
                            if (!BDEMessage.ShowQuestion(string.Format("Sollen Ihre Änderungen im neuen Teilprojekt '" +
                                                                       projektNameNew + "' gespeichert werden?")))
                            {
                                HasChanges = false;
                                ReloadArtikelGrid();
                                return;
                            }
                            // Offers and orders each create a temporary subproject with their own
                            // active status id. An id of 0 means creation failed, and the save
                            // stops with nothing written.
                            if (_offerte)
                                projstruktId = UpdateEvents.CreateTempTeilprojekt(Constants.OutlookBarActions.Proj_Offerte,
                                    projektNameNew, TableTxt.GetOfferteStatusAktivId());
                            else
                                projstruktId = UpdateEvents.CreateTempTeilprojekt(Constants.OutlookBarActions.Proj_Auftrag,
                                    projektNameNew, TableTxt.GetAuftragStatusAktivId());
                            if (projstruktId == 0)
                            {
                                BDEMessage.ShowError("Das Teilprojekt konnte nicht erstellt werden!");
                                return;
                            }

                            addNewStrukt = true;
                        }
                    }


                    // The new timestamp is written to memory and to the database before the
                    // articles are saved, so the next Save compares against it. In the copy case
                    // the timestamp of the original structure is updated as well.
                    _projstruktChangedTime = DateTime.Now;
                    if (projstrukt != null)
                    {
                        projstrukt.projstrukt_changedTime = _projstruktChangedTime;
                        DBService.BDE.UpdateObject(projstrukt);
                        DBService.BDE.SaveChanges();
                    }

                    // ToList hands over a snapshot of all project articles. The id is that of the
                    // new subproject when one was created, and addNewStrukt tells the saver about
                    // this.
                    SaveProjektartikel(addNewStrukt, projstruktId, _alleProjektArtikel.ToList());
                }
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Artikel konnten nicht gespeichert werden. Save()", ex);
            }
        }

        #endregion
    }
}
