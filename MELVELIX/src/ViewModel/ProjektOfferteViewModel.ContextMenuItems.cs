/*
 * Builds the right-click menu for a row of the project quote list and returns it as an
 * ObservableCollection of ContextMenuItem entries. The entries are shown in the order they are
 * added. The builder first returns an empty menu when the view is read-only. Otherwise it adds the
 * section entry, whose submenu AddProjektAbschnitte fills, and under Utils.isCYRANIA a
 * rate-replacement entry whose submenu comes from the shared _arbeitsarten dictionary that
 * GetArbeitsartenRek fills. A switch on the row's ItemType then appends type-specific actions,
 * several of them gated by isCYRANIA, TableTxt flags or ShowAusmass, and an Arbeitsart row gets
 * one more entry at the end. Any exception is reported through BDEMessage and turns the result
 * into null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MELVELIX.Service;
using MELVELIX.Utilities;

namespace MELVELIX.ViewModel
{
    public partial class ProjektOfferteViewModel : BaseViewModel
    {
        /// <summary>
        /// Builds the context menu for the selected quote line; artikel may be null (no line
        /// selected), in which case only the section entry and, under isCYRANIA, the
        /// replace-all-rates entry appear. Returns null instead of a list when building fails, so
        /// callers must handle a null result.
        /// </summary>
        public ObservableCollection<ContextMenuItem> GetContextMenuItems(ProjektArtikelListItem artikel)
        {
            // The try covers every step, including AddProjektAbschnitte, GetArbeitsartenRek and
            // the TableProj/TableArt lookups, so an exception in any of them discards the partly
            // built menu instead of returning it.
            try
            {
                // A new collection is created on every call, so no entries carry over between
                // calls; the order of the Add calls below is the order the menu shows.
                var items = new ObservableCollection<ContextMenuItem>();

                // Read-only returns an empty collection rather than null, so a caller can tell "no
                // actions allowed" (empty) apart from "building failed" (null).
                if (IsReadOnly) return items;

                // One variable is reused for every entry; each conditional Add below adds whatever
                // was assigned to it most recently, so an assignment and its Add must stay
                // together.
                ContextMenuItem item;

                // This entry has no Action; it only serves as the parent whose SubItems
                // AddProjektAbschnitte fills, and it is always the first entry of a non-read-only
                // menu.
                item = new ContextMenuItem()
                {
                    Text = "Neuer Projektabschnitt",
                    IconPath = "/MELVELIX;component/images/folder_add.png",
                };
                items.Add(item);
                // The entry is added to items before AddProjektAbschnitte gets it, the same order
                // used for the rate entry, whose SubItems are also filled after its Add.
                AddProjektAbschnitte(item);

                // Everything in this block appears only when Utils.isCYRANIA is true; without it,
                // no rate-replacement entry is offered at all.
                if (Utils.isCYRANIA)
                {
                    // With no row selected or a Total row, the menu offers replacement for all
                    // rates; any other row type gets the section-scoped variant instead, e.g. a
                    // Position row lands in the else branch.
                    if (artikel == null || artikel.ItemType == Constants.ProjektArtikelListItemType.Total)
                    {
                        // The parent entry carries its own action, Off_ReplaceAllEKP, and also
                        // receives one child per work type below.
                        item = new ContextMenuItem()
                        {
                            Text = "Alle EKP Stundensätze ersetzen",
                            Action = Constants.ContextMenuActions.Off_ReplaceAllEKP,
                            IconPath = "/MELVELIX;component/images/shape_circle.ico",
                        };
                        // Added before its children exist; the loop below fills SubItems on this
                        // same item variable.
                        items.Add(item);

                        // The dictionary is replaced by a new, empty one before each rebuild, so
                        // work types from an earlier call cannot leak into this menu; between the
                        // reset and the loop, only GetArbeitsartenRek runs on it, starting from
                        // ProjektArtikel.
                        _arbeitsarten = new Dictionary<string, List<ProjektArtikelListItem>>();
                        GetArbeitsartenRek(ProjektArtikel);

                        // Children are sorted by key with the default string ordering, so keys "B"
                        // and "A" come out as "A" then "B"; a dictionary with no keys leaves the
                        // parent entry without children.
                        foreach (var arbArt in _arbeitsarten.OrderBy(o => o.Key))
                        {
                            // Each child carries the list of rows stored under its key in Data, so
                            // the Off_ReplaceEKP handler knows which rows to change without
                            // another search.
                            item.SubItems.Add(new ContextMenuItem()
                            {
                                Text = arbArt.Key,
                                Action = Constants.ContextMenuActions.Off_ReplaceEKP,
                                Data = arbArt.Value
                            });
                        }
                    }
                    else
                    {
                        // Used for every non-null row that is not a Total, regardless of its type.
                        item = new ContextMenuItem()
                        {
                            Text = "EKP Stundensätze des Abschnittes ersetzen",
                            Action = Constants.ContextMenuActions.Off_ReplaceAbschnittEKP,
                            IconPath = "/MELVELIX;component/images/shape_circle.ico",
                        };
                        // Unlike the all-rates entry, this one gets no submenu.
                        items.Add(item);
                    }
                }

                // A null row skips the type-specific part and the Arbeitsart check, so the menu
                // stays at the section entry plus, under isCYRANIA, the all-rates entry.
                if (artikel != null)
                {
                    // There is no default branch: a row type not listed below adds nothing here,
                    // though the Arbeitsart check after the switch still runs.
                    switch (artikel.ItemType)
                    {
                        case Constants.ProjektArtikelListItemType.Total:
                            // A Total row can only get a new remark, and only under isCYRANIA;
                            // otherwise its menu ends with the entries above.
                            item = new ContextMenuItem()
                            {
                                Text = "Bemerkung einfügen",
                                Action = Constants.ContextMenuActions.Off_NeueBemerkung,
                                IconPath = "/MELVELIX;component/images/edit.ico",
                            };
                            // The object is built regardless, but only added under isCYRANIA; the
                            // same pattern repeats for many entries below.
                            if (Utils.isCYRANIA) items.Add(item);
                            break;

                        case Constants.ProjektArtikelListItemType.Abschnitt:
                            // Exactly one of hide or show is offered, chosen by the section's
                            // current AbschnittIsVisible state, so the entry always does the
                            // opposite of what is shown.
                            if (artikel.AbschnittIsVisible)
                            {
                                item = new ContextMenuItem()
                                {
                                    Text = "Projektabschnitt ausblenden",
                                    Action = Constants.ContextMenuActions.Off_AbschnittAusblenden,
                                    IconPath = "/MELVELIX;component/images/zoom_out.png",
                                };
                                items.Add(item);
                            }
                            else
                            {
                                item = new ContextMenuItem()
                                {
                                    Text = "Projektabschnitt einblenden",
                                    Action = Constants.ContextMenuActions.Off_AbschnittEinblenden,
                                    IconPath = "/MELVELIX;component/images/zoom_in.png",
                                };
                                items.Add(item);
                            }

                            // Deleting a section and inserting an article are always offered; the
                            // following position, reference and remark entries depend on
                            // isCYRANIA.
                            item = new ContextMenuItem()
                            {
                                Text = "Projektabschnitt löschen",
                                Action = Constants.ContextMenuActions.Off_AbschnittLöschen,
                                IconPath = "/MELVELIX;component/images/delete.ico",
                            };
                            items.Add(item);

                            item = new ContextMenuItem()
                            {
                                Text = "Neue Position einfügen",
                                Action = Constants.ContextMenuActions.Off_NeuePosition,
                                IconPath = "/MELVELIX;component/images/element_next.png",
                            };
                            // Only the isCYRANIA check decides here; without it this position
                            // entry is dropped and the menu goes straight to the article entry.
                            if (Utils.isCYRANIA) items.Add(item);

                            item = new ContextMenuItem()
                            {
                                Text = "Neuen Artikel einfügen",
                                Action = Constants.ContextMenuActions.Off_NeuerArtikel,
                                IconPath = "/MELVELIX;component/images/element_add.png",
                            };
                            // Unlike the same entry on an Artikel row, this Add is not gated by
                            // TableTxt.ArtikelErzeugen.
                            items.Add(item);
                            
                            item = new ContextMenuItem()
                            {
                                Text = "Neuen Verweis einfügen",
                                Action = Constants.ContextMenuActions.Off_NeuerVerweis,
                                IconPath = "/MELVELIX;component/images/element_next.png",
                            };
                            // Reuses the element_next icon of the position entry.
                            if (Utils.isCYRANIA) items.Add(item);

                            item = new ContextMenuItem()
                            {
                                Text = "Bemerkung einfügen",
                                Action = Constants.ContextMenuActions.Off_NeueBemerkung,
                                IconPath = "/MELVELIX;component/images/edit.ico",
                            };
                            // The last entry of a section row; the Arbeitsart entry may still
                            // follow after the switch.
                            if (Utils.isCYRANIA) items.Add(item);

                            // Leaves the switch, so the Arbeitsart check below still runs for
                            // section rows.
                            break;

                        // A free remark row always offers insert, delete and page break,
                        // independent of isCYRANIA.
                        case Constants.ProjektArtikelListItemType.Bemerkung:
                            item = new ContextMenuItem()
                            {
                                Text = "Bemerkung einfügen",
                                Action = Constants.ContextMenuActions.Off_NeueBemerkung,
                                IconPath = "/MELVELIX;component/images/edit.ico",
                            };
                            // Same action as the remark insert on Total or section rows, but here
                            // it is not gated.
                            items.Add(item);

                            item = new ContextMenuItem()
                            {
                                Text = "Bemerkung löschen",
                                Action = Constants.ContextMenuActions.Off_BemerkungLöschen,
                                IconPath = "/MELVELIX;component/images/delete.ico",
                            };
                            items.Add(item);

                            // The page-break entry uses Off_NeueSeite, the same action offered on
                            // remark, position and article rows.
                            item = new ContextMenuItem()
                            {
                                Text = "Seitenumbruch einfügen",
                                Action = Constants.ContextMenuActions.Off_NeueSeite,
                                IconPath = "/MELVELIX;component/images/copy.png",
                            };
                            items.Add(item);
                            break;

                        // A closing remark can only be deleted; no insert or page break is
                        // offered.
                        case Constants.ProjektArtikelListItemType.EndBemerkung:
                            item = new ContextMenuItem()
                            {
                                Text = "Bemerkung löschen",
                                Action = Constants.ContextMenuActions.Off_BemerkungLöschen,
                                IconPath = "/MELVELIX;component/images/delete.ico",
                            };
                            items.Add(item);
                            break;

                        // An article remark is only hidden, via the same
                        // Off_ArtikelBemerkungAusblenden action used for hiding descriptions on
                        // position and article rows; no show entry exists for this row type.
                        case Constants.ProjektArtikelListItemType.ArtikelBemerkung:
                            item = new ContextMenuItem()
                            {
                                Text = "Bemerkung ausblenden",
                                Action = Constants.ContextMenuActions.Off_ArtikelBemerkungAusblenden,
                                IconPath = "/MELVELIX;component/images/document_delete.png",
                            };
                            items.Add(item);

                            item = new ContextMenuItem()
                            {
                                Text = "Seitenumbruch einfügen",
                                Action = Constants.ContextMenuActions.Off_NeueSeite,
                                IconPath = "/MELVELIX;component/images/copy.png",
                            };
                            items.Add(item);
                            break;

                        // A position row gets all its entries unconditionally, in contrast to the
                        // Artikel branch, where many are gated.
                        case Constants.ProjektArtikelListItemType.Position:
                            item = new ContextMenuItem()
                            {
                                Text = "Neue Position einfügen",
                                Action = Constants.ContextMenuActions.Off_NeuePosition,
                                IconPath = "/MELVELIX;component/images/element_next.png",
                            };
                            items.Add(item);

                            // Only a position row offers a sub-position; no other row type uses
                            // Off_NeueUnterPosition.
                            item = new ContextMenuItem()
                            {
                                Text = "Neue Unterposition einfügen",
                                Action = Constants.ContextMenuActions.Off_NeueUnterPosition,
                                IconPath = "/MELVELIX;component/images/element_down.png",
                            };
                            items.Add(item);

                            item = new ContextMenuItem()
                            {
                                Text = "Neuen Artikel einfügen",
                                Action = Constants.ContextMenuActions.Off_NeuerArtikel,
                                IconPath = "/MELVELIX;component/images/element_add.png",
                            };
                            items.Add(item);

                            item = new ContextMenuItem()
                            {
                                Text = "Neuen Verweis einfügen",
                                Action = Constants.ContextMenuActions.Off_NeuerVerweis,
                                IconPath = "/MELVELIX;component/images/element_next.png",
                            };
                            items.Add(item);

                            item = new ContextMenuItem()
                            {
                                Text = "Bemerkung einfügen",
                                Action = Constants.ContextMenuActions.Off_NeueBemerkung,
                                IconPath = "/MELVELIX;component/images/edit.ico",
                            };
                            items.Add(item);

                            item = new ContextMenuItem()
                            {
                                Text = "Seitenumbruch einfügen",
                                Action = Constants.ContextMenuActions.Off_NeueSeite,
                                IconPath = "/MELVELIX;component/images/copy.png",
                            };
                            items.Add(item);

                            // The label says description, but hiding reuses
                            // Off_ArtikelBemerkungAusblenden and showing uses
                            // Off_ArtikelbemerkungEinblenden; the current
                            // ArtikelBeschreibungIsVisible picks one.
                            if (artikel.ArtikelBeschreibungIsVisible)
                            {
                                item = new ContextMenuItem()
                                {
                                    Text = "Beschreibung ausblenden",
                                    Action = Constants.ContextMenuActions.Off_ArtikelBemerkungAusblenden,
                                    IconPath = "/MELVELIX;component/images/document_delete.png",
                                };
                                items.Add(item);
                            }
                            else
                            {
                                item = new ContextMenuItem()
                                {
                                    Text = "Beschreibung einblenden",
                                    Action = Constants.ContextMenuActions.Off_ArtikelbemerkungEinblenden,
                                    IconPath = "/MELVELIX;component/images/document_add.png",
                                };
                                items.Add(item);
                            }

                            // Regie decides the calculation-marking toggle: false offers marking
                            // (Off_ArtikelCalcAdd), true offers removing it (Off_ArtikelCalcDel);
                            // both branches assign item, so the single Add below always adds one
                            // of them.
                            if (!artikel.Regie)
                                item = new ContextMenuItem()
                                {
                                    Text = "Position für die Kalkulation markieren",
                                    Action = Constants.ContextMenuActions.Off_ArtikelCalcAdd,
                                    IconPath = "/MELVELIX;component/images/regie_add.ico",
                                };
                            else
                                item = new ContextMenuItem()
                                {
                                    Text = "Markierung für die Kalkulation entfernen",
                                    Action = Constants.ContextMenuActions.Off_ArtikelCalcDel,
                                    IconPath = "/MELVELIX;component/images/regie_del.ico",
                                };
                            items.Add(item);

                            // Deletion is always the last type-specific entry of a position row.
                            item = new ContextMenuItem()
                            {
                                Text = "Position Löschen",
                                Action = Constants.ContextMenuActions.Off_PositionLöschen,
                                IconPath = "/MELVELIX;component/images/element_delete.png",
                            };
                            items.Add(item);
                            break;

                        // A measurement row can get a new measurement or be deleted, with no
                        // gating.
                        case Constants.ProjektArtikelListItemType.Ausmass:
                            item = new ContextMenuItem()
                            {
                                Text = "Neues Ausmass einfügen",
                                Action = Constants.ContextMenuActions.Off_AusmassEinfügen,
                                IconPath = "/MELVELIX;component/images/calculator_add.ico",
                            };
                            items.Add(item);

                            item = new ContextMenuItem()
                            {
                                Text = "Ausmass löschen",
                                Action = Constants.ContextMenuActions.Off_AusmassLöschen,
                                IconPath = "/MELVELIX;component/images/delete.ico",
                            };
                            items.Add(item);
                            break;

                        // An article row's entries are gated one by one: isCYRANIA,
                        // TableTxt.ArtikelErzeugen and ShowAusmass each control different entries,
                        // so the menu can be as short as delete alone.
                        case Constants.ProjektArtikelListItemType.Artikel:
                            item = new ContextMenuItem()
                            {
                                Text = "Neue Position einfügen",
                                Action = Constants.ContextMenuActions.Off_NeuePosition,
                                IconPath = "/MELVELIX;component/images/element_next.png",
                            };
                            if (Utils.isCYRANIA) items.Add(item);

                            item = new ContextMenuItem()
                            {
                                Text = "Neuen Artikel einfügen",
                                Action = Constants.ContextMenuActions.Off_NeuerArtikel,
                                IconPath = "/MELVELIX;component/images/element_add.png",
                            };
                            // New articles here depend on TableTxt.ArtikelErzeugen, not on
                            // isCYRANIA.
                            if (TableTxt.ArtikelErzeugen) items.Add(item);

                            // ShowAusmass switches between two alternatives: a measurement entry
                            // when true, otherwise a component entry that additionally needs
                            // TableTxt.ArtikelErzeugen.
                            if (ShowAusmass)
                            {
                                item = new ContextMenuItem()
                                {
                                    Text = "Neues Ausmass einfügen",
                                    Action = Constants.ContextMenuActions.Off_AusmassEinfügen,
                                    IconPath = "/MELVELIX;component/images/calculator_add.ico",
                                };
                                items.Add(item);
                            }
                            else
                            {
                                item = new ContextMenuItem()
                                {
                                    Text = "Neue Komponente einfügen",
                                    Action = Constants.ContextMenuActions.Off_NeueKomponente,
                                    IconPath = "/MELVELIX;component/images/element_add.png",
                                };
                                if (TableTxt.ArtikelErzeugen) items.Add(item);
                            }

                            item = new ContextMenuItem()
                            {
                                Text = "Neuen Verweis einfügen",
                                Action = Constants.ContextMenuActions.Off_NeuerVerweis,
                                IconPath = "/MELVELIX;component/images/element_next.png",
                            };
                            if (Utils.isCYRANIA) items.Add(item);

                            item = new ContextMenuItem()
                            {
                                Text = "Seitenumbruch einfügen",
                                Action = Constants.ContextMenuActions.Off_NeueSeite,
                                IconPath = "/MELVELIX;component/images/copy.png",
                            };
                            if (Utils.isCYRANIA) items.Add(item);

                            // Same description toggle as on position rows, but with
                            // article-specific labels and shown only under isCYRANIA.
                            if (artikel.ArtikelBeschreibungIsVisible)
                            {
                                item = new ContextMenuItem()
                                {
                                    Text = "Artikelbeschreibung ausblenden",
                                    Action = Constants.ContextMenuActions.Off_ArtikelBemerkungAusblenden,
                                    IconPath = "/MELVELIX;component/images/document_delete.png",
                                };
                                if (Utils.isCYRANIA) items.Add(item);
                            }
                            else
                            {
                                item = new ContextMenuItem()
                                {
                                    Text = "Artikelbeschreibung einblenden",
                                    Action = Constants.ContextMenuActions.Off_ArtikelbemerkungEinblenden,
                                    IconPath = "/MELVELIX;component/images/document_add.png",
                                };
                                if (Utils.isCYRANIA) items.Add(item);
                            }

                            item = new ContextMenuItem()
                            {
                                Text = "Bemerkung einfügen",
                                Action = Constants.ContextMenuActions.Off_NeueBemerkung,
                                IconPath = "/MELVELIX;component/images/edit.ico",
                            };
                            if (Utils.isCYRANIA) items.Add(item);

                            // Same toggle as for positions, but the whole entry is only added
                            // under isCYRANIA.
                            if (!artikel.Regie)
                                item = new ContextMenuItem()
                                {
                                    Text = "Artikel für die Kalkulation markieren",
                                    Action = Constants.ContextMenuActions.Off_ArtikelCalcAdd,
                                    IconPath = "/MELVELIX;component/images/regie_add.ico",
                                };
                            else
                                item = new ContextMenuItem()
                                {
                                    Text = "Markierung für die Kalkulation entfernen",
                                    Action = Constants.ContextMenuActions.Off_ArtikelCalcDel,
                                    IconPath = "/MELVELIX;component/images/regie_del.ico",
                                };
                            if (Utils.isCYRANIA) items.Add(item);

                            // Deleting the article is offered in every case, regardless of any
                            // flag.
                            item = new ContextMenuItem()
                            {
                                Text = "Artikel löschen",
                                Action = Constants.ContextMenuActions.Off_ArtikelLöschen,
                                IconPath = "/MELVELIX;component/images/element_delete.png",
                            };
                            items.Add(item);

                            // The customs entry needs TableTxt.Prirero, a PrireroType of 0, and
                            // a project that is not closed.
                            if (TableTxt.Prirero && artikel.PrireroType == 0)
                            {
                                // Finds the first project in TableProj.AllePanelbarProjekte whose
                                // projstrukt_id matches the row's ProjStruktId; with no match,
                                // FirstOrDefault yields null.
                                var projekt = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == artikel.ProjStruktId).FirstOrDefault();
                                // With projekt null, projekt?.teilprojekt_status is null, and null
                                // != "close" is true, so a row without a matching project still
                                // gets the entry; only a match whose status is exactly "close"
                                // blocks it.
                                if (projekt?.teilprojekt_status != "close")
                                {
                                    // A null ArtIdfrom is passed as 0; the entry appears if any
                                    // one of the four article-kind checks is true, and the checks
                                    // run in order until one returns true.
                                    if (TableArt.IstMwstAbgabenArtikel(artikel.ArtIdfrom ?? 0) ||
                                        TableArt.IstZollabgabenArtikel(artikel.ArtIdfrom ?? 0) ||
                                        TableArt.IstGebührenArtikel(artikel.ArtIdfrom ?? 0) ||
                                        TableArt.IstZusatzabgabenArtikel(artikel.ArtIdfrom ?? 0))
                                    {
                                        // This entry is created inline and added directly, so the
                                        // reused item variable still holds the delete entry
                                        // afterwards.
                                        items.Add(new ContextMenuItem()
                                        {
                                            Text = "Zolldeklaration zuweisen",
                                            Action = Constants.ContextMenuActions.Off_AssignZolldeklarationMenu,
                                            IconPath = "/MELVELIX;component/images/arrow_down_blue.ico",
                                        });
                                    }
                                }
                            }
                            break;

                        // Removing a page break is sent as Off_PositionLöschen, the same action as
                        // deleting a position, so that handler must also cope with NeueSeite rows.
                        case Constants.ProjektArtikelListItemType.NeueSeite:
                            item = new ContextMenuItem()
                            {
                                Text = "Seitenumbruch Löschen",
                                Action = Constants.ContextMenuActions.Off_PositionLöschen,
                                IconPath = "/MELVELIX;component/images/delete.ico",
                            };
                            items.Add(item);
                            break;

                        // Component rows always get sibling insert, child insert and delete, with
                        // no flags involved.
                        case Constants.ProjektArtikelListItemType.Komponente:
                            item = new ContextMenuItem()
                            {
                                Text = "Neue Komponente einfügen",
                                Action = Constants.ContextMenuActions.Off_NeueKomponente,
                                IconPath = "/MELVELIX;component/images/element_add.png",
                            };
                            items.Add(item);

                            item = new ContextMenuItem()
                            {
                                Text = "Neue untergeordnete Komponente einfügen",
                                Action = Constants.ContextMenuActions.Off_NeueUnterKomponente,
                                IconPath = "/MELVELIX;component/images/element_add2.png",
                            };
                            items.Add(item);

                            item = new ContextMenuItem()
                            {
                                Text = "Komponente Löschen",
                                Action = Constants.ContextMenuActions.Off_KomponenteLöschen,
                                IconPath = "/MELVELIX;component/images/element_delete.png",
                            };
                            items.Add(item);
                            break;

                        case Constants.ProjektArtikelListItemType.EndPlatzhalter:
                            // Finds the placeholder's own position in ProjektArtikel and steps
                            // back one to look at the row above it.
                            var index = ProjektArtikel.IndexOf(artikel);
                            index--;
                            // The index check guards the first-row case: a placeholder at index 0
                            // gives -1 and gets no entry. A placeholder directly below another
                            // placeholder also gets none, so two in a row offer the remark at most
                            // on the first.
                            if (index >= 0 && ProjektArtikel[index].ItemType != Constants.ProjektArtikelListItemType.EndPlatzhalter)
                            {
                                item = new ContextMenuItem()
                                {
                                    Text = "Bemerkung einfügen",
                                    Action = Constants.ContextMenuActions.Off_NeueBemerkung,
                                    IconPath = "/MELVELIX;component/images/edit.ico",
                                };
                                if (Utils.isCYRANIA) items.Add(item);
                            }
                            break;
                    }

                    // Checked after the switch for every row type, so this entry, when present, is
                    // always the last one in the menu.
                    if (artikel.Arbeitsart)
                    {
                        item = new ContextMenuItem()
                        {
                            Text = "Stunden in die Stundenerfassung übernehmen",
                            Action = Constants.ContextMenuActions.Off_CopyStunden,
                            IconPath = "/MELVELIX;component/images/copy_std.png",
                        };
                        // Like most additions in this method, only added under isCYRANIA.
                        if (Utils.isCYRANIA) items.Add(item);
                    }
                }

                // Returns a collection that always starts with the section entry, except for the
                // empty read-only result.
                return items;
            }
            catch (Exception ex)
            {
                // The error is shown to the user here. Callers only get null and must not treat it
                // as an empty menu.
                BDEMessage.ShowError("System Error", ex);
                return null;
            }
        }
    }
}
