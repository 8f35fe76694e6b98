/*
 * Manages the offer's article tree: it builds context-menu entries for unused section articles,
 * loads stored projartikel records into a tree of ProjektArtikelListItem nodes, creates new nodes,
 * deletes subtrees, copies node values back onto records, renumbers positions and reacts to
 * property changes with cost recalculation. Nodes are linked through Parent, three child
 * collections (Childs, Komponenten, Ausmasse) and Prev/Next sibling links. Components are also
 * gathered in the AlleKomponenten list of the closest non-component ancestor. The shared lists
 * _alleProjektArtikel and ProjektArtikel and the ArtikelPropertyChanged subscription tie loading,
 * editing and deleting together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using Microsoft.Office.Interop.Word;
using GemBox.Spreadsheet;
using Telerik.Windows.Controls;
namespace MELVELIX.ViewModel
{
    public partial class ProjektOfferteViewModel : BaseViewModel
    {
        #region Private Helper

        /// <summary>
        /// For each section article, sorted by name, adds a submenu of its non-section child
        /// articles (art_idto pointing to the section), sorted by art_sort, leaving out any article
        /// whose id already appears in ProjektArtikel. The section entry is added to the menu only
        /// once its first child is accepted, so a section whose children are all in use does not
        /// appear at all.
        /// </summary>
        private void AddProjektAbschnitte(ContextMenuItem menu)
        {
            foreach (art row in TableArt.AllArtikel.Where(o => o.art_isAbschnitt).OrderBy(o => o.art_name).ToArray())
            {
                var mainMenu = new ContextMenuItem
                {
                    Id = row.art_id,
                    Text = row.art_name,
                    Action = Constants.ContextMenuActions.Off_Bereich
                };

                bool added = false;
                foreach (var ab in TableArt.AllArtikel.Where(o => !(o.art_isAbschnitt) && o.art_idto == row.art_id).OrderBy(o => o.art_sort))
                {
                    if (ProjektArtikel.Where(o => o.Id == ab.art_id).FirstOrDefault() == null)
                    {
                        if (!added)
                        {
                            menu.SubItems.Add(mainMenu);
                            added = true;
                        }

                        var subMenu = new ContextMenuItem
                        {
                            Id = ab.art_id,
                            Text = ab.art_name,
                            Pos = ab.art_pos,
                            Sort = ab.art_sort ?? 0,
                            Action = Constants.ContextMenuActions.Off_NeuerAbschnitt,
                            Data = ab.art_marge
                        };
                        mainMenu.SubItems.Add(subMenu);
                    }
                }
            }
        }

        /// <summary>
        /// Removes a node and its whole subtree from the parent collection, the sibling chain, the
        /// database, the shared lists and the component holder's list. Children are removed before
        /// the node itself leaves _alleProjektArtikel and ProjektArtikel.
        /// </summary>
        void DeleteArtikelRecursiv(ProjektArtikelListItem artikel)
        {
            // The collection the node is taken from depends on its item type, mirroring where
            // CreateProjArtikel and LoadArtikelRecursiv put it.
            if (artikel.Parent != null)
            {
                if (artikel.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                    artikel.Parent.Komponenten.Remove(artikel);
                else if (artikel.ItemType == Constants.ProjektArtikelListItemType.Ausmass)
                    artikel.Parent.Ausmasse.Remove(artikel);
                else
                    artikel.Parent.Childs.Remove(artikel);
            }

            // Splices the node out of the sibling chain: for A, B, C, deleting B gives A.Next = C
            // and C.Prev = A. B's own Prev and Next are left unchanged.
            if (artikel.Prev != null)
            {
                artikel.Prev.Next = artikel.Next;
            }

            if (artikel.Next != null)
            {
                artikel.Next.Prev = artikel.Prev;
            }

            // Iterates over copies because each child's recursive call removes that child from
            // this very collection through its Parent, and changing a collection while enumerating
            // it would throw.
            foreach (var a in artikel.Childs.ToArray())
            {
                DeleteArtikelRecursiv(a);
            }

            foreach (var a in artikel.Komponenten.ToArray())
            {
                DeleteArtikelRecursiv(a);
            }

            foreach (var a in artikel.Ausmasse.ToArray())
            {
                DeleteArtikelRecursiv(a);
            }

            // Only nodes loaded from the database carry a ProjArtikel record; nodes built by
            // CreateProjArtikel have none set here, so nothing is deleted for them.
            if (artikel.ProjArtikel != null)
            {
                DBService.DeleteList(artikel.ProjArtikel);
            }

            _alleProjektArtikel.Remove(artikel);
            ProjektArtikel.Remove(artikel);

            // Runs last, while the node's Parent link is still set, because RemoveKomponente walks
            // up through Parent.
            RemoveKomponente(artikel);
        }

        /// <summary>
        /// Walks up from a component's parent past every component ancestor to the first
        /// non-component node, the same node LoadArtikelRecursiv uses as komponentenHolder.
        /// Example: Position P, then component K1, then component K2; for K2 the walk visits K1,
        /// then P, and K2 is taken out of P.AlleKomponenten. Non-components and null are ignored.
        /// </summary>
        void RemoveKomponente(ProjektArtikelListItem artikel)
        {
            if (artikel != null && artikel.ItemType == Constants.ProjektArtikelListItemType.Komponente)
            {
                var root = artikel.Parent;
                while (root != null && root.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                {
                    root = root.Parent;
                }
                if (root != null)
                    root.AlleKomponenten.Remove(artikel);
            }
        }

        /// <summary>
        /// Copies every persisted field of the list item onto the database entity. The structure id
        /// comes from the caller, not from local.ProjStruktId.
        /// </summary>
        void updateArtikel(projartikel db, ProjektArtikelListItem local,
            int projStruktId)
        {
            db.projartikel_id = local.ProjartikelId;
            db.projstrukt_id = projStruktId;
            db.art_id_projabschnitt = local.ProjAbId;
            db.projartikel_idto = local.ProjIdto;
            db.projartikel_pos = local.ProjartikelPos;
            db.projartikel_mainPos = local.ProjartikelMainPos;
            db.projartikel_order = local.ProjartikelOrder;
            db.projartikel_idfrom = local.ArtIdfrom;
            db.projartikel_name = local.ProjartikelName;
            db.projartikel_beschreibung = local.ArtBeschreibung;
            db.projartikel_ekp = local.ProjartikelEkp;
            db.projartikel_gkz = local.ProjartikelGkz;
            db.projartikel_menge = local.ProjartikelMenge;
            db.projartikel_istmenge = local.ProjartikelIstMenge;
            db.proartikel_selbstkosten = local.Selbstkosten;
            db.projartikel_marge = local.Gewinnmarge;
            db.projartikel_preis = local.ProjartikelPreis;
            db.projartikel_total = local.ProjartikelTotal;
            db.projartikel_isExpanded = local.IsExpanded;
            // An unset unit id of 0 is stored as null.
            db.txt_einheit_id = local.EinheitId == 0 ? null : local.EinheitId;
            // The enum is stored as its int value; LoadArtikelRecursiv casts it back.
            db.projartikel_itemtype = (int)local.ItemType;
            db.projartikel_ausmassFormel = local.AusmassFormel;
            db.projartikel_ausmassValue = local.AusmassValue;
            db.projartikel_beschreibungIsVisible = local.ArtikelBeschreibungIsVisible;
            db.projartikel_arbeitsart = local.Arbeitsart;
            db.projartikel_nachtragOrder = local.NachtragOrder;
            db.projstrukt_id_nachtrag = local.ProjstruktIdNachtrag;
            db.projartikel_nummer = local.ProjartikelNummer;
            db.projartikel_isDropped = local.AutoInserted;
            db.projartikel_regie = local.Regie;
            db.projartikel_prireroType = local.PrireroType;
            db.projartikel_prireroPosName = local.PrireroPosName;
        }

        /// <summary>
        /// Returns the index just after the last descendant of an item in its flat list, so a new
        /// row can be inserted behind the whole subtree. Main-grid items descend through the last
        /// child to the deepest one and use its ProjektArtikel index + 1. For example, a last
        /// descendant with no children at index 7 yields 8. Other items descend through the last
        /// component and use the holder's AlleKomponenten index + 1. An item missing from the list
        /// (IndexOf -1) or a missing holder yields 0.
        /// </summary>
        int GetLastGridIndex(ProjektArtikelListItem item)
        {
            int ret = 0;

            if (this.IsInMaingrid(item))
            {
                if (item.Childs.Count > 0)
                {
                    ret = GetLastGridIndex(item.Childs.Last());
                    return ret == -1 ? 0 : ret;
                }
                else
                {
                    ret = this.ProjektArtikel.IndexOf(item) + 1;
                    return ret == -1 ? 0 : ret;
                }
            }
            else
            {
                if (item.Komponenten.Count > 0)
                {
                    ret = GetLastGridIndex(item.Komponenten.Last());
                    return ret == -1 ? 0 : ret;
                }
                else
                {
                    ProjektArtikelListItem komponentenHolder = GetKomponentenHolder(item);
                    if (komponentenHolder != null)
                        ret = komponentenHolder.AlleKomponenten.IndexOf(item) + 1;
                    return ret == -1 ? 0 : ret;
                }
            }
        }

        #endregion

        #region Public Helper

        /// <param name="item"></param>
        public void UpdateGridListPos(ProjektArtikelListItem item)
        {
            // Climbs to the nearest ancestor of type 0 or Abschnitt and renumbers that whole
            // subtree from an empty prefix, then notifies the grid that ProjektArtikel changed.
            ProjektArtikelListItem root = item;
            while (root != null && (int)root.ItemType != 0 && root.ItemType != Constants.ProjektArtikelListItemType.Abschnitt)
            {
                root = root.Parent;
            }

            UpdateGridListPosRec(root, "");
            OnPropertyChanged(() => ProjektArtikel);
        }

        /// <summary>
        /// Von der gewünschten Artikelzeile aus koennen die Kosten für den
        /// geanderten Bereich neu berechnet werden.
        ///
        /// gehört zu UpdateKosten
        /// 
        /// </summary>
        /// <param name="actual"></param>
        public void UpdateGridListKosten(ProjektArtikelListItem actual)
        {
            // The flag makes calls that arrive while a recalculation is running return at once.
            // The four totals start at zero and are accumulated by reference through
            // UpdateGridListKostenRec.
            if (_updateGridListKostenStarted || actual == null)
                return;

            double? ekpKosten = 0f;
            double? defEkpKosten = 0f;
            double? teilsumme = 0f;
            double? total = 0f;

            _updateGridListKostenStarted = true;

            UpdateGridListKostenRec(actual, ref ekpKosten, ref defEkpKosten, ref teilsumme, ref total);

            _updateGridListKostenStarted = false;
        }

        /// <summary>
        /// Assigns hierarchical position strings. Under a root or section node the children are
        /// numbered 1, 2, 3 without a prefix. VerweisArtikel and VerweisPosition children are
        /// excluded at that level. Under positions, articles and references the children get parent
        /// + "." + n. Bemerkung rows are skipped and consume no number.
        /// </summary>
        void UpdateGridListPosRec(ProjektArtikelListItem item, string pos)
        {
            if (item.ItemType == 0 || item.ItemType == Constants.ProjektArtikelListItemType.Abschnitt)
            {
                int count = 1;
                foreach (var a in item.Childs.Where(c => c.ItemType != Constants.ProjektArtikelListItemType.VerweisArtikel && c.ItemType != Constants.ProjektArtikelListItemType.VerweisPosition))
                {
                    if (a.ItemType != Constants.ProjektArtikelListItemType.Bemerkung)
                    {
                        UpdateGridListPosRec(a, (count).ToString(CultureInfo.InvariantCulture));

                        if (a.ProjstruktIdNachtrag == 0 || a.ItemType == Constants.ProjektArtikelListItemType.Verweis)
                            count++;
                    }
                }
            }
            else if (item.ItemType == Constants.ProjektArtikelListItemType.Position || item.ItemType == Constants.ProjektArtikelListItemType.VerweisPosition ||
                item.ItemType == Constants.ProjektArtikelListItemType.Artikel || item.ItemType == Constants.ProjektArtikelListItemType.Verweis)
            {
                // Supplement items keep their stored position, although their children are still
                // numbered below the position passed in.
                if (item.ProjstruktIdNachtrag == 0 || item.ItemType == Constants.ProjektArtikelListItemType.Verweis)
                    item.ProjartikelPos = pos;

                int count = 1;
                foreach (var a in item.Childs)
                {
                    if (a.ItemType != Constants.ProjektArtikelListItemType.Bemerkung)
                    {
                        UpdateGridListPosRec(a, pos + "." + (count).ToString(CultureInfo.InvariantCulture));

                        if (a.ProjstruktIdNachtrag == 0 || a.ItemType == Constants.ProjektArtikelListItemType.Verweis)
                            count++;
                    }
                }
            }
        }

        /// <summary>
        /// Fills a new node from a catalog article, gives it a fresh id and the inserted row state,
        /// and links it under the parent. Components go in at childIndex, measurements are appended
        /// regardless of childIndex, and everything else goes into Childs at childIndex. The parent
        /// must not be null.
        /// </summary>
        void CreateProjArtikel(art artikel, ProjektArtikelListItem newObj, ProjektArtikelListItem parent,
            int? projab_id, string artikelPos, int mainPos, int childIndex, Constants.ProjektArtikelListItemType type, double? marge)
        {
            newObj.ProjartikelId = getNewProjektArtikelId();
            newObj.ProjStruktId = ProjstruktId;
            newObj.ProjAbId = projab_id;
            newObj.ProjIdto = parent.ProjartikelId;
            newObj.ProjartikelPos = artikelPos;
            newObj.ProjartikelMainPos = mainPos;
            // Falls back to the article's own id when it has no art_idfrom.
            newObj.ArtIdfrom = artikel.art_idfrom ?? artikel.art_id;
            newObj.ProjartikelName = artikel.art_name;
            newObj.ArtBeschreibung = artikel.art_beschreibung;
            newObj.ProjartikelEkp = artikel.art_ekp;
            newObj.ProjartikelGkz = artikel.art_gkz;
            // The quantity defaults to 1 and the actual quantity starts equal to it.
            newObj.ProjartikelMenge = artikel.art_menge ?? 1;
            newObj.ProjartikelIstMenge = newObj.ProjartikelMenge;
            newObj.Gewinnmarge = marge ?? 0;
            newObj.Selbstkosten = artikel.art_selbstkosten;
            newObj.ProjartikelPreis = Utils.Round05(newObj.Selbstkosten);
            // The total is the cost times one plus the margin: cost 100 and margin 0.2 give 120,
            // which is then passed to Utils.Round05. The raw marge is used here, whereas
            // Gewinnmarge above falls back to 0.
            newObj.ProjartikelTotal = Utils.Round05(newObj.Selbstkosten * (1 + marge));
            newObj.EinheitId = artikel.txt_einheit_id;
            newObj.RowState = Constants.RowState.inserted;
            newObj.Parent = parent;
            newObj.ItemType = type;
            newObj.ArtikelBeschreibungIsVisible = ShowDescription;
            newObj.Arbeitsart = artikel.art_arbeitsart;
            newObj.ProjartikelNummer = artikel.art_nr;
            newObj.PrireroPosName = artikelPos;

            // Copies the position of the section node with the same section id, if one is already
            // loaded; otherwise AbschnittPos stays unset.
            var abschnitt = _alleProjektArtikel.Where(
                o => o.ProjAbId == projab_id && o.ItemType == Constants.ProjektArtikelListItemType.Abschnitt
            ).FirstOrDefault();
            if (abschnitt != null)
                newObj.AbschnittPos = abschnitt.ProjartikelPos;

            if (type == Constants.ProjektArtikelListItemType.Komponente)
            {
                parent.Komponenten.Insert(childIndex, newObj);
                newObj.DetailTableIdto = newObj.ProjIdto;
                // FirstKomponente marks a component sitting directly under a non-component, the
                // same rule used when loading.
                if (!(parent.ItemType == Constants.ProjektArtikelListItemType.Komponente))
                    newObj.FirstKomponente = true;
            }
            else if (type == Constants.ProjektArtikelListItemType.Ausmass)
            {
                parent.Ausmasse.Add(newObj);
                newObj.DetailTableIdto = newObj.ProjIdto;
            }
            else
            {
                parent.Childs.Insert(childIndex, newObj);
            }

            // Subscribing lets later edits of this node reach ArtikelPropertyChanged.
            newObj.PropertyChanged += ArtikelPropertyChanged;
        }

        /// <summary>
        /// Builds a node from a stored record, then recursively loads the records of the same
        /// structure whose projartikel_idto is this record's id, ordered by projartikel_order. The
        /// node is added to its flat list before its children, so flat lists come out in pre-order.
        /// In the default mode records come from _allProjArtikels and nodes go to _tempHelpList and
        /// _alleProjektArtikel. When customList is given, customArtikelList and customList are used
        /// instead, and _alleProjektArtikel is left untouched.
        /// </summary>
        ProjektArtikelListItem LoadArtikelRecursiv(projartikel artikel,
            ProjektArtikelListItem parent, ProjektArtikelListItem komponentenHolder, string abschnittPos
            , int? abschnittId, List<ProjektArtikelListItem> customList = null
            , List<projartikel> customArtikelList = null)
        {
            setProjektArtikelId(artikel.projartikel_id);

            // TryGetValue leaves zeiten null when there is no entry for this record, so the
            // tooltip stays null. Booked hours of 3.5 show as Gebuchte Stunden: 3.50, using the
            // current culture's separators.
            RegieArtikel.TryGetValue(artikel.id, out v_summeRegieArtikel zeiten);
            ProjektArtikelListItem newArtikel = new ProjektArtikelListItem
            {
                ProjartikelId = artikel.projartikel_id,
                ProjStruktId = artikel.projstrukt_id,
                ProjAbId = artikel.art_id_projabschnitt,
                ProjIdto = parent?.ProjartikelId,
                ProjartikelPos = artikel.projartikel_pos,
                ProjartikelMainPos = artikel.projartikel_mainPos,
                ProjartikelOrder = artikel.projartikel_order,
                ArtIdfrom = artikel.projartikel_idfrom,
                ProjartikelName = artikel.projartikel_name,
                ArtBeschreibung = artikel.projartikel_beschreibung,
                ProjartikelEkp = artikel.projartikel_ekp,
                ProjartikelGkz = artikel.projartikel_gkz,
                ProjartikelIstMenge = artikel.projartikel_istmenge,
                ProjartikelMenge = artikel.projartikel_menge,
                ProjartikelPreis = artikel.projartikel_preis,
                ProjartikelTotal = artikel.projartikel_total,
                Selbstkosten = artikel.proartikel_selbstkosten,
                Gewinnmarge = artikel.projartikel_marge,
                EinheitId = artikel.txt_einheit_id,
                IsExpanded = artikel.projartikel_isExpanded,
                ItemType = (Constants.ProjektArtikelListItemType)artikel.projartikel_itemtype,
                ProjArtikel = artikel,
                RowState = Constants.RowState.original,
                ArtikelBeschreibungIsVisible = artikel.projartikel_beschreibungIsVisible,
                AusmassFormel = artikel.projartikel_ausmassFormel,
                AusmassValue = artikel.projartikel_ausmassValue,
                Arbeitsart = artikel.projartikel_arbeitsart,
                ActualExpandState = artikel.projartikel_isExpanded,
                Parent = parent,
                IsEnabled = !IsReadOnly,
                NachtragOrder = artikel.projartikel_nachtragOrder ?? 0,
                ProjstruktIdNachtrag = artikel.projstrukt_id_nachtrag ?? 0,
                ProjartikelNummer = artikel.projartikel_nummer,
                AutoInserted = artikel.projartikel_isDropped,
                Regie = artikel.projartikel_regie ?? false,
                Tooltip = (zeiten == null || !zeiten.anz.HasValue)
                    ? null
                    : $"Gebuchte Stunden: {zeiten.anz:N2}"
            };
            newArtikel.OffertModel = this;
            newArtikel.PrireroType = artikel.projartikel_prireroType;
            newArtikel.PrireroPosName = artikel.projartikel_prireroPosName;

            // A section id inherited from above overrides the record's own section id, and the
            // change is logged with both ids.
            if (abschnittId != null && newArtikel.ProjAbId != abschnittId)
            {
                Utils.LogText(string.Format("ProjStruktId={0} Projektabschnitt von {1} nach {2} gewechselt",
                    artikel.projstrukt_id, newArtikel.ProjAbId, abschnittId));
                newArtikel.ProjAbId = abschnittId;
            }

            // A section node becomes the section context (position and id) passed to its
            // descendants. Other non-zero types with a non-empty position take the inherited
            // section position.
            if (newArtikel.ItemType == Constants.ProjektArtikelListItemType.Abschnitt)
            {
                abschnittPos = artikel.projartikel_pos;
                abschnittId = artikel.art_id_projabschnitt;
            }
            else if (newArtikel.ItemType != 0 && !string.IsNullOrEmpty(artikel.projartikel_pos))
                newArtikel.AbschnittPos = abschnittPos;

            if (parent == null)
            {
                if (customList == null)
                {
                    _tempHelpList.Add(newArtikel);
                }
                else
                {
                    customList.Add(newArtikel);
                }
            }
            else
            {
                // The first component met below a non-component makes that parent the holder.
                // Because the holder is then passed down, nested components of any depth collect
                // in the same AlleKomponenten list. Sibling subtrees are not affected, since the
                // holder is only a parameter.
                if (komponentenHolder == null && newArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                {
                    komponentenHolder = parent;
                }

                if (newArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                {
                    if (komponentenHolder != null)
                        komponentenHolder.AlleKomponenten.Add(newArtikel);

                    parent.Komponenten.Add(newArtikel);
                    newArtikel.DetailTableIdto = newArtikel.ProjIdto;

                    if (!(newArtikel.Parent.ItemType == Constants.ProjektArtikelListItemType.Komponente))
                        newArtikel.FirstKomponente = true;
                }
                else if (newArtikel.ItemType == Constants.ProjektArtikelListItemType.Ausmass)
                {
                    // Inserting at Count appends, keeping the record order.
                    parent.Ausmasse.Insert(parent.Ausmasse.Count, newArtikel);
                    newArtikel.DetailTableIdto = newArtikel.ProjIdto;
                }
                else
                {
                    // Only Childs nodes, not components or measurements, enter the flat list used
                    // for the main grid.
                    parent.Childs.Insert(parent.Childs.Count, newArtikel);

                    if (customList == null)
                    {
                        _tempHelpList.Add(newArtikel);
                    }
                    else
                    {
                        customList.Add(newArtikel);
                    }
                }
            }

            if (customList == null)
            {
                _alleProjektArtikel.Add(newArtikel);
            }
            newArtikel.PropertyChanged += ArtikelPropertyChanged;

            var allte = new List<projartikel>();
            if (customList == null)
            {
                allte = _allProjArtikels.Where(
                        o => o.projstrukt_id == artikel.projstrukt_id
                             && o.projartikel_idto == artikel.projartikel_id
                    )
                    .OrderBy(o => o.projartikel_order)
                    .ToList();
            }
            else
            {
                allte = customArtikelList.Where(
                        o => o.projstrukt_id == artikel.projstrukt_id
                             && o.projartikel_idto == artikel.projartikel_id
                    )
                    .OrderBy(o => o.projartikel_order)
                    .ToList();
            }

            // Links all loaded children, of every type, as a doubly linked chain in load order.
            // The first child's Prev is null, and the last child's Next is not set here.
            ProjektArtikelListItem prev = null;
            foreach (var a in allte)
            {
                ProjektArtikelListItem curr = LoadArtikelRecursiv(a, newArtikel, komponentenHolder,
                    abschnittPos, abschnittId, customList, customArtikelList);
                curr.Prev = prev;

                if (prev != null)
                    prev.Next = curr;

                prev = curr;
            }

            return newArtikel;
        }

        /// <summary>
        /// Ignores every change while the offer loads. Description changes count only when
        /// ConsumeBemerkungChangeEvents is set. Any handled change marks the item as updated and
        /// the model as changed. A sender that is not a list item still sets HasChanges.
        /// </summary>
        void ArtikelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Beim Laden der Offerte 
            if (_loading)
                return;

            if (e.PropertyName == "ArtBeschreibung" && !ConsumeBemerkungChangeEvents)
                return;

            var item = sender as ProjektArtikelListItem;
            if (item != null)
            {
                if (e.PropertyName == nameof(item.AusmassValue))
                {
                    // A measurement value belongs to the parent row, so the parent's actual
                    // quantity is recomputed.
                    UpdateIstMenge(item.Parent);
                }
                else if (e.PropertyName == nameof(item.ProjartikelMenge))
                {
                    // The ordered quantity is mirrored into the actual quantity only when no
                    // measurements drive it.
                    if (!item.Ausmasse.Any())
                        item.ProjartikelIstMenge = item.ProjartikelMenge;
                }
                else if (e.PropertyName == nameof(item.ProjartikelIstMenge) ||
                    e.PropertyName == nameof(item.ProjartikelEkp) ||
                    e.PropertyName == nameof(item.ProjartikelGkz) ||
                    e.PropertyName == nameof(item.GuiGewinnmarge) ||
                e.PropertyName == "UpdateKosten")
                //Aufgrund dieser Veränderung werden die Kosten neu berechnet
                {
                    // Handlers on ProjektArtikel items are detached so that the values written by
                    // the margin propagation and the cost update do not re-enter this handler.
                    // They are reattached afterwards.
                    MoveEvents(true);

                    // The margin is pushed down only for user-made changes on root-type (0) or
                    // section rows.
                    if (e.PropertyName == nameof(item.GuiGewinnmarge)
                        && item.UserGewinnUpdate && ((int)item.ItemType == 0 || item.ItemType == Constants.ProjektArtikelListItemType.Abschnitt))
                    {
                        UpdateMargeRek(item, item.Gewinnmarge);
                    }

                    // Costs are always recalculated from the first top item, whichever item
                    // changed. An empty list passes null, which UpdateGridListKosten ignores.
                    UpdateGridListKosten(ProjektArtikel.FirstOrDefault());
                    MoveEvents(false);
                }

                item.RowState = Constants.RowState.updated;
            }

            HasChanges = true;
        }

        /// <summary>
        /// Detaches or attaches the handler on each item in ProjektArtikel only. Calls must be
        /// paired, because adding twice would subscribe the handler twice.
        /// </summary>
        void MoveEvents(bool remove)
        {
            foreach (var art in ProjektArtikel)
            {
                if (remove)
                    art.PropertyChanged -= ArtikelPropertyChanged;
                else
                    art.PropertyChanged += ArtikelPropertyChanged;
            }
        }

        /// <summary>
        /// Sets the margin on every Artikel and Abschnitt descendant at any depth, recursing
        /// through all Childs. Positions are traversed, but their own margin is left unchanged.
        /// </summary>
        void UpdateMargeRek(ProjektArtikelListItem row, double? gewinnmarge)
        {
            foreach (ProjektArtikelListItem a in row.Childs)
            {
                if (a.ItemType == Constants.ProjektArtikelListItemType.Artikel)
                    a.Gewinnmarge = gewinnmarge;

                if (a.ItemType == Constants.ProjektArtikelListItemType.Abschnitt)
                    a.Gewinnmarge = gewinnmarge;

                UpdateMargeRek(a, gewinnmarge);
            }
        }

        /// <summary>
        /// Ermittelt die ProjektArtikel-Position im Geschwisterart-Level
        /// </summary>
        /// <param name="projartikelPos"></param>
        /// <returns></returns>
        string getSameLevelPos(string projartikelPos)
        {
            // Returns the position of the next sibling by adding one to the last numeric segment:
            // "4" gives "5", "3.2" gives "3.3". An empty input, a non-numeric last segment or a
            // trailing dot ("3.") gives "".
            if (!projartikelPos.Any())
            {
                return "";
            }
            else
            {
                var index = projartikelPos.LastIndexOf('.');
                if (index == -1)
                {
                    if (int.TryParse(projartikelPos, out int parentNumber))
                    {
                        return (parentNumber + 1).ToString(CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    // The prefix keeps the dot, so only the number after it needs to be appended.
                    var parent = projartikelPos.Substring(0, index + 1);
                    if (int.TryParse(projartikelPos.Substring(index + 1, projartikelPos.Length - index - 1), out int parentNumber))
                    {
                        return parent + (parentNumber + 1).ToString(CultureInfo.InvariantCulture);
                    }
                }
                return "";
            }
        }
        #endregion
    }
}
