/*
 * Backs the stock-material tab of a project: it loads the project's parts lists with their article
 * lines and their split of amounts across Abschnitte, and builds the context menus and actions
 * that edit them. UpdateTab is the entry point; when the project id changes, it rebuilds the
 * Stueckliste collection from database views by grouping flat rows into head holders that own
 * detail and Einteilung holders. The state it fills (_projektId, _projStruktId, _abschnitte,
 * ProjektStrukt) is read later by the menu builders and by the create, copy, split and merge
 * actions, so those actions depend on UpdateTab having run first. Each new record is added through
 * DBService.BDE and saved at once, before its holder joins the bound collections. Reports are
 * started by filling static settings and then opening a modal report window.
 */
using BDEModel;
using MELVELIX.Reporting;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using MELVELIX.View;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Telerik.Reporting.Processing;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;

namespace MELVELIX.ViewModel
{
    public class LagermaterialTabViewModel : BaseViewModel
    {
        /// <summary>
        /// Id of the project currently shown; UpdateTab compares against it and reloads only when a
        /// different id arrives, so a project id of 0 never triggers a load.
        /// </summary>
        int _projektId = 0;
        /// <summary>
        /// Id of the first active Teilprojekt by name, set by InitTeilprojekte, or 0 when the
        /// project has none. New heads are assigned to it, and a value of 0 hides all creation
        /// entries in the head context menu.
        /// </summary>
        int _projStruktId = 0;
        /// <summary>
        /// Name that goes with _projStruktId; it becomes the display name of heads created by hand
        /// or copied from a template.
        /// </summary>
        string _projStruktName = "";

        StuecklisteHeadHolder _selectedStuecklisteHead;
        List<projstrukt> _projektStrukt;
        bool _isRibbonVisible;
        /// <summary>
        /// Abschnitte of the current project, loaded in UpdateTab. The same list instance is handed
        /// to each head holder as AlleAbschnitte and is used to find target Abschnitte for new and
        /// split Einteilungen.
        /// </summary>
        List<v_projab> _abschnitte;
        /// <summary>
        /// Backing field of SelectedEinteilung; its setter also moves SelectedStuecklisteHead to
        /// the owning head.
        /// </summary>
        StuecklisteEinteilungHolder _selectedEinteilung = null;

        /// <summary>
        /// Sets up the empty collection and commands, and subscribes to structure changes so the
        /// Teilprojekt list is reloaded when the project structure is edited elsewhere.
        /// </summary>
        public LagermaterialTabViewModel()
        {
            Stueckliste = new ObservableCollection<StuecklisteHeadHolder>();

            //commands
            ExpandTreeRibbonCommand = new RelayCommand(ExpandTreeRibbonExecute, CanExpandTreeRibbonCommand);
            CollapseTreeRibbonCommand = new RelayCommand(CollapseTreeRibbonExecute, CanCollapseTreeRibbonExecute);
            ListeRowDeleting = new RelayCommand<GridViewDeletingEventArgs>(ListeDeletingExecute);

            UpdateEvents.ChangeProjektStruktEvent += ChangeProjektStruk;

            // ViewModelSecName has to be assigned before LoadSecurity runs, because it names the
            // tab whose rights are loaded into Sec, and Sec is read by the menus and passed on to
            // the holders.
            IsProjektTabView = true;
            ViewModelSecName = MELVELIX.Utilities.Constants.ProjektTabs.lagerTab.ToString();
            LoadSecurity();
        }

        /// <summary>
        /// Rebuilds the tab for a project. A repeated call with the same id returns without doing
        /// anything, so an unchanged project keeps its loaded state and any edits in progress.
        /// </summary>
        public void UpdateTab(int projektId)
        {
            if (_projektId != projektId)
            {
                _projektId = projektId;

                // Existing head holders are told to drop their event hookups before the collection
                // is cleared, so stale holders from the previous project stay detached.
                if (Stueckliste != null)
                {
                    //remove if exists
                    foreach (var sth in Stueckliste)
                    {
                        sth.RemoveEvent();
                    }
                    Stueckliste.Clear();
                }

                // InitTeilprojekte runs before the pruning below, so _projStruktId is the first
                // active Teilprojekt even if that one turns out to have no Abschnitte.
                InitTeilprojekte();

                StuecklisteHeadHolder sth2 = null;

                var sthtable = DBService.BDE.v_stuecklisteEinteilung.Where(o => o.proj_id == _projektId).ToList();
                _abschnitte = DBService.BDE.v_projab.Where(o => o.proj_id == _projektId).ToList();

                // Iterates over a copy, which allows items to be removed from ProjektStrukt inside
                // the loop.
                foreach (var item in ProjektStrukt.ToList())
                {
                    if (_abschnitte.Where(o => o.projstrukt_id == item.projstrukt_id).FirstOrDefault() == null)
                        ProjektStrukt.Remove(item); //wenn Teilprojekt kein Einteilungsadresse enthält, dann Teilprojektliste auf panelbar reduzieren
                }

                // The view returns one row per article line, with head columns repeated on each
                // row. Sorting by Teilprojekt name, head name and then head id keeps all rows of
                // one head next to each other, which the grouping below relies on.
                foreach (var sth in DBService.BDE.v_stueckliste.Where(o => o.proj_id == _projektId)
                        .OrderBy(o => o.projstrukt_name)
                        .ThenBy(o => o.stuecklistehead_name)
                        .ThenBy(o => o.stuecklistehead_id)
                        .ThenBy(o => o.stueckliste_stamm)
                        .ThenBy(o => o.art_name)
                        .ToList())
                {
                    // Lines and Einteilungen can only be edited while their Teilprojekt has the
                    // active order status; this flag is passed on to every holder built from the
                    // row.
                    bool isEnabled = sth.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId();

                    if (sth2 == null || sth2.StuecklisteHead.stuecklistehead_id != sth.stuecklistehead_id)
                    {
                        sth2 = new StuecklisteHeadHolder()
                        {
                            StuecklisteHead = new stuecklistehead()
                            {
                                stuecklistehead_id = sth.stuecklistehead_id,
                                stuecklistehead_name = sth.stuecklistehead_name,
                                projstrukt_id = sth.projstrukt_id,
                                stuecklistehead_datum = sth.stuecklistehead_datum,
                                stuecklistehead_vorlage = sth.stuecklistehead_vorlage.GetValueOrDefault(),
                            },
                            ProjStruktName = sth.projstrukt_name,
                            Marge = TableTxt.GetLagermaterialMarge() / 100.0,
                            IsEnabled = isEnabled,
                            Projstruktur = ProjektStrukt,
                            Sec = Sec,
                            DbObjIsLoaded = false,
                            AlleAbschnitte = _abschnitte,
                        };
                        
                        Stueckliste.Add(sth2);

                        //Einteilungstable an sth2 binden
                        foreach (var einteilung in sthtable.Where(o => o.stuecklistehead_id == sth.stuecklistehead_id))
                        {
                            sth2.StuecklisteEinteilung.Add(new StuecklisteEinteilungHolder()
                            {
                                StuecklisteEinteilung = new stuecklisteEinteilung()
                                {
                                    stuecklisteEinteilung_id = einteilung.stuecklisteEinteilung_id,
                                    art_id_projabschnitt = einteilung.art_id_projabschnitt,
                                    stuecklisteHead_id = einteilung.stuecklistehead_id,
                                    stuecklisteEinteilung_value = einteilung.stuecklisteEinteilung_value
                                },
                                DbObjIsLoaded = false,
                                IsEnabled = isEnabled,
                                Parent = sth2
                            });
                        }
                    }

                    // A line id of 0 marks a head that has no article lines in the view, so only
                    // the head is created for that row.
                    if (sth.stueckliste_id != 0)
                    {
                        sth2.StuecklisteDetail.Add(new StuecklisteHolder()
                        {
                            Stueckliste      = new stueckliste()
                            {
                                stuecklistehead_id = sth.stuecklistehead_id,
                                stueckliste_stamm  = sth.stueckliste_stamm,
                                stueckliste_id     = sth.stueckliste_id,
                                art_id             = sth.art_id,
                                stueckliste_anzahl = sth.stueckliste_anzahl,
                                stueckliste_bemerkung = sth.stueckliste_bemerkung,
                                stueckliste_retouren = sth.stueckliste_retouren,
                                stueckliste_ekp    = sth.stueckliste_ekp,
                                stueckliste_gkz    = sth.stueckliste_gkz,
                            },
                            ArtikelName        = sth.art_name,
                            ArtikelNr          = sth.art_nr,
                            EinheitName        = sth.txt_name,
                            Verpackungseinheit = sth.art_verpackungseinheit,
                            Selbstkosten       = sth.stueckliste_ekp * (1.0 + sth.stueckliste_gkz),
                            DbObjIsLoaded      = false,
                            Parent             = sth2,
                            IsEnabled          = isEnabled,
                            Sec = Sec,
                        });
                    }
                }
            }
        }


        public RelayCommand ExpandTreeRibbonCommand { get; set; }
        public RelayCommand CollapseTreeRibbonCommand { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> ListeRowDeleting { get; set; }


        /// <summary>
        /// Grid is assigned from outside; it is used to start editing a newly created head and may
        /// be null.
        /// </summary>
        public RadGridView Grid { get; set; }

        public ObservableCollection<StuecklisteHeadHolder> Stueckliste { get; set; }

        public StuecklisteHeadHolder SelectedStuecklisteHead
        {
            get
            {
                return _selectedStuecklisteHead;
            }
            set
            {
                if (_selectedStuecklisteHead != value)
                {
                    _selectedStuecklisteHead = value;
                    OnPropertyChanged(() => SelectedStuecklisteHead);
                }
            }
        }

        /// <summary>
        /// Selecting an Einteilung also selects its owning head, so head-level actions follow the
        /// Einteilung the user clicked.
        /// </summary>
        public StuecklisteEinteilungHolder SelectedEinteilung
        {
            get
            {
                return _selectedEinteilung;
            }
            set
            {
                if (_selectedEinteilung != value)
                {
                    _selectedEinteilung = value;
                    if (_selectedEinteilung != null && _selectedEinteilung.Parent != null)
                    {
                        SelectedStuecklisteHead = _selectedEinteilung.Parent;
                    }
                    OnPropertyChanged(() => SelectedEinteilung);
                }
            }
        }

        public List<projstrukt> ProjektStrukt
        {
            get
            {
                return _projektStrukt;
            }
            set
            {
                if (_projektStrukt != value)
                {
                    _projektStrukt = value;
                    OnPropertyChanged(() => ProjektStrukt);
                }
            }
        }

        public bool IsRibbonVisible
        {
            get
            {
                return _isRibbonVisible;
            }
            set
            {
                if (_isRibbonVisible != value)
                {
                    _isRibbonVisible = value;
                    OnPropertyChanged(() => IsRibbonVisible);
                }
            }
        }

        /// <summary>
        /// The ribbon visibility follows the base class calls that enable or disable ribbon
        /// commands for this tab.
        /// </summary>
        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }

        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }

        /// <summary>
        /// Builds the head context menu. It returns null in read-only mode and otherwise an
        /// ObservableCollection; creation entries appear only when a Teilprojekt exists, and
        /// per-head entries appear only when a head was clicked.
        /// </summary>
        public IEnumerable GetContextHeadMenuItems(StuecklisteHeadHolder projAdrHolder)
        {
            var list = new ObservableCollection<ContextMenuItem>();

            if (Sec.IsModelReadOnly)
                return null;

            if (_projStruktId != 0) //wenn Teilprojekt vorhanden
            {
                //nur wenn ein Teilprojekt mit Adressen gibt, auswählbar
                bool isEnabled = _abschnitte.Where(o => o.projstrukt_id == _projStruktId).FirstOrDefault() != null;
                if (!isEnabled)
                {
                    foreach (var item in TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_idfrom == _projStruktId && o.txt_teilprojstatus_id == TableTxt.GetAuftragStatusAktivId()))
                    {
                        isEnabled = _abschnitte.Where(o => o.projstrukt_id == item.projstrukt_id).FirstOrDefault() != null;
                        if (isEnabled)
                        {
                            break;
                        }
                    }
                }

                var itm = new ContextMenuItem()
                {
                    Text = "Neue Stückliste",
                    Action = ContextMenuActions.Stueckliste_NewHeader,
                    IconPath = "/MELVELIX;component/images/add.ico",
                    IsEnabled = isEnabled
                };

                list.Add(itm);

                // The copy submenus are only built when creation is enabled; otherwise just the
                // disabled "Neue Stückliste" entry is shown.
                if (isEnabled)
                {
                    itm = new ContextMenuItem()
                    {
                        Text = "Stückliste aus Vorlage erzeugen",
                        Action = ContextMenuActions.Stueckliste_CopyVorlage,
                        IconPath = "/MELVELIX;component/images/copy.png",
                    };

                    list.Add(itm);

                    // Templates are taken from all marked heads in the database, with no filter on
                    // project, and each subitem carries the template head id in Id.
                    foreach (var item in DBService.BDE.stuecklistehead
                        .Where(o => o.stuecklistehead_vorlage == true)
                        .OrderBy(o => o.stuecklistehead_name)
                        .ToList())
                    {
                        var item1 = new ContextMenuItem()
                        {
                            Text = item.stuecklistehead_name,
                            Action = ContextMenuActions.Stueckliste_CopyVorlage,
                            Id = item.stuecklistehead_id,
                        };
                        itm.SubItems.Add(item1);
                    }

                    itm = new ContextMenuItem()
                    {
                        Text = "Stückliste aus Auftrag erzeugen",
                        Action = ContextMenuActions.Stueckliste_CreateFromAuftrag,
                        IconPath = "/MELVELIX;component/images/copy.png",
                    };

                    list.Add(itm);

                    // Each active Teilprojekt of the current project becomes a subitem whose Id is
                    // the Teilprojekt id, which CreateStuecklisteFromAuftrag uses as the source of
                    // the new list.
                    foreach (var item in DBService.BDE.projstrukt
                        .Where(o => o.proj_id == _projektId && o.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId())
                        .OrderBy(o => o.projstrukt_name)
                        .ToList())
                    {
                        var item1 = new ContextMenuItem()
                        {
                            Text = item.projstrukt_name,
                            Action = ContextMenuActions.Stueckliste_CreateFromAuftrag,
                            Id = item.projstrukt_id,
                        };
                        itm.SubItems.Add(item1);
                    }
                }
            }

            if (projAdrHolder != null)
            {
                var itm = new ContextMenuItem()
                {
                    Text = "Erfassung erstellen",
                    Action = ContextMenuActions.Stueckliste_Erfassung,
                    IconPath = "/MELVELIX;component/images/printer2.png",
                };

                list.Add(itm);

                itm = new ContextMenuItem()
                {
                    Text = "Abrechnung erstellen",
                    Action = ContextMenuActions.Stueckliste_Abrechnung,
                    IconPath = "/MELVELIX;component/images/printer2.png",
                };

                list.Add(itm);

                itm = new ContextMenuItem()
                {
                    Text = "Regie erstellen",
                    Action = ContextMenuActions.Stueckliste_Regie,
                    IconPath = "/MELVELIX;component/images/printer2.png",
                };

                list.Add(itm);

                itm = new ContextMenuItem()
                {
                    Text = "Regie erstellen mit Artikelnummern",
                    Action = ContextMenuActions.Stueckliste_RegieArtNr,
                    IconPath = "/MELVELIX;component/images/printer2.png",
                };

                list.Add(itm);

                // Only one of the two template entries is shown, depending on the head's current
                // template flag; a null flag counts as not a template.
                if (projAdrHolder.StuecklisteHead.stuecklistehead_vorlage.GetValueOrDefault())
                {
                    itm = new ContextMenuItem()
                    {
                        Text = "Vorlagenmarkierung entfernen",
                        Action = ContextMenuActions.Stueckliste_DeleteVorlage,
                        IconPath = "/MELVELIX;component/images/document_delete.png",
                        IsEnabled = projAdrHolder.IsEnabled,
                    };

                    list.Add(itm);
                }
                else
                {
                    itm = new ContextMenuItem()
                    {
                        Text = "Als Vorlage markieren",
                        Action = ContextMenuActions.Stueckliste_AddVorlage,
                        IconPath = "/MELVELIX;component/images/document_add.png",
                        IsEnabled = projAdrHolder.IsEnabled,
                    };

                    list.Add(itm);
                }

                itm = new ContextMenuItem()
                {
                    Text = "Stückliste löschen",
                    Action = ContextMenuActions.Stueckliste_DeleteHeader,
                    IconPath = "/MELVELIX;component/images/delete.png",
                    IsEnabled = projAdrHolder.IsEnabled,
                };

                list.Add(itm);
            }

            return list;
        }

        /// <summary>
        /// Runs the action chosen from the head menu. The busy indicator is set before the switch,
        /// and actions not listed here do nothing.
        /// </summary>
        public void HeadMenuAction(ContextMenuItem artikelMenu, StuecklisteHeadHolder kh)
        {
            MELVELIX.Utilities.BusyIndicator.SetBusy();

            switch (artikelMenu.Action)
            {
                case ContextMenuActions.Stueckliste_NewHeader:
                    {
                        CreateNewStuecklisteHeader();
                    }
                    break;
                case ContextMenuActions.Stueckliste_CopyVorlage:
                    {
                        CopyStuecklisteFromVorlage(artikelMenu); //mit artikelMenu.Id
                    }
                    break;
                case ContextMenuActions.Stueckliste_CreateFromAuftrag:
                    {
                        CreateStuecklisteFromAuftrag(artikelMenu); //mit artikelMenu.Id
                    }
                    break;
                case ContextMenuActions.Stueckliste_Abrechnung:
                    {
                        // Abrechnung and Regie share the same report class and differ only in the
                        // report type and in whether article numbers are shown.
                        StartReport(kh, MELVELIX.Utilities.Constants.LagerReporting.Abrechnug, new LagerAbrechnungReport(), 0, false);
                    }
                    break;
                case ContextMenuActions.Stueckliste_Regie:
                    {
                        StartReport(kh, MELVELIX.Utilities.Constants.LagerReporting.Regie, new LagerAbrechnungReport(), 0, false);
                    }
                    break;
                case ContextMenuActions.Stueckliste_RegieArtNr:
                    {
                        StartReport(kh, MELVELIX.Utilities.Constants.LagerReporting.Regie, new LagerAbrechnungReport(), 0, true);
                    }
                    break;
                case ContextMenuActions.Stueckliste_Erfassung:
                    {
                        // The Erfassung report gets its own report class and passes 15 as the
                        // number of new lines.
                        StartReport(kh, MELVELIX.Utilities.Constants.LagerReporting.Erfassung, new LagerErfassungReport(), 15, false);
                    }
                    break;
                case ContextMenuActions.Stueckliste_AddVorlage:
                    {
                        // Toggling the template flag saves the head at once through its holder.
                        kh.StuecklisteHead.stuecklistehead_vorlage = true;
                        kh.Save();
                    }
                    break;
                case ContextMenuActions.Stueckliste_DeleteVorlage:
                    {
                        kh.StuecklisteHead.stuecklistehead_vorlage = false;
                        kh.Save();
                    }
                    break;
                case ContextMenuActions.Stueckliste_DeleteHeader:
                    {
                        DeleteListe(kh);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the line context menu: null in read-only mode, an empty list when no line was
        /// clicked, and otherwise a delete entry enabled by the line's IsEnabled.
        /// </summary>
        public IEnumerable GetContextMenuItems(StuecklisteHolder stuecklisteHolder)
        {
            var list = new ObservableCollection<ContextMenuItem>();

            if (Sec.IsModelReadOnly)
                return null;

            if (stuecklisteHolder != null)
            {
                var itm = new ContextMenuItem()
                {
                    Text = "Artikel löschen",
                    Action = ContextMenuActions.Stueckliste_DeleteDetail,
                    IconPath = "/MELVELIX;component/images/branch_delete.ico",
                    IsEnabled = stuecklisteHolder.IsEnabled,
                };

                list.Add(itm);
            }

            return list;
        }

        public void MenuAction(ContextMenuItem artikelMenu, StuecklisteHolder stuecklisteHolder)
        {
            MELVELIX.Utilities.BusyIndicator.SetBusy();

            switch (artikelMenu.Action)
            {
                case ContextMenuActions.Stueckliste_DeleteDetail:
                    {
                        // Deleting a line is handed to the owning head holder, which holds the
                        // collection of lines.
                        stuecklisteHolder.Parent.DeleteDetail(stuecklisteHolder);
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds a dragged article to a head. Inactive heads are refused with a message; an article
        /// already on the list has its existing line increased instead of getting a second line.
        /// </summary>
        public void DragAndDropArtikel(Artikel artikel, StuecklisteHeadHolder headHolder)
        {
            if (!headHolder.IsEnabled)
            {
                BDEMessage.ShowInfo("Sie können Artikel nur in ein aktives Projekt einfügen!");
                return;
            }

            var sthHolder = headHolder.StuecklisteDetail.Where(o => o.Stueckliste.art_id == artikel.Art.art_id).FirstOrDefault();
            if (sthHolder != null)
            {
                sthHolder.Increase();
                return;
            }

            //neuere Liste mit diesem Einkaufsartikel besteht nicht. Also neue Liste erstellen
            var wa = new stueckliste()
            {
                stuecklistehead_id = headHolder.StuecklisteHead.stuecklistehead_id,
                art_id = artikel.Art.art_id,
                stueckliste_anzahl = 0.0,
                stueckliste_retouren = 0.0,
                stueckliste_ekp = artikel.ArtEKP,
                stueckliste_gkz = artikel.ArtGKZ,
                stueckliste_stamm = GetStamm(artikel)
            };

            DBService.BDE.AddTostueckliste(wa);
            DBService.BDE.SaveChanges();

            var sth = new StuecklisteHolder()
            {
                Stueckliste = wa,
                ArtikelName = artikel.Art.art_name,
                ArtikelNr = artikel.Art.art_nr,
                EinheitName = artikel.ArtikelEinheit,
                Verpackungseinheit = artikel.Art.art_verpackungseinheit,
                Selbstkosten = artikel.Art.art_ekp * (1 + artikel.Art.art_gkz),
                Parent = headHolder,
                DbObjIsLoaded = true,
                IsEnabled = headHolder.IsEnabled,
            };

            // New lines go to the top of the list, and the grid row is expanded so the user can
            // see the added line.
            headHolder.StuecklisteDetail.Insert(0, sth);

            if (headHolder.GridRow != null)
            {
                headHolder.GridRow.IsExpandable = true;
                headHolder.GridRow.IsExpanded = true;
            }

            // The head's section costs are recalculated and its totals are announced as changed,
            // so bound views refresh.
            headHolder.UpdateAbschnittkosten();
            headHolder.OnPropertyChanged(() => headHolder.Totalbetrag);
            headHolder.OnPropertyChanged(() => headHolder.Regie);
        }

        /// <summary>
        /// Walks up the article tree from the dragged article and stops at the topmost ancestor
        /// whose parent is missing or is an Abschnitt; that ancestor's name is stored as the line's
        /// Stamm. For example, in a chain A (Abschnitt) &gt; B &gt; C, dragging C returns "B".
        /// </summary>
        private string GetStamm(Artikel artikel)
        {
            var artikel1 = artikel;
            while(artikel1.Parent != null && !artikel1.Parent.IsAbschnitt)
            {
                artikel1 = artikel1.Parent;
            }

            if (artikel1 != null)
                return artikel1.ArtName;

            return "";
        }

        /// <summary>
        /// Builds the Einteilung menu: null in read-only mode, empty for a missing or disabled
        /// Einteilung, and otherwise a split entry plus a merge entry when the head has more than
        /// one Einteilung.
        /// </summary>
        public IEnumerable GetStuecklisteEinteilungMenu(StuecklisteEinteilungHolder sh)
        {
            var list = new ObservableCollection<ContextMenuItem>();

            if (Sec.IsModelReadOnly)
                return null;

            if (sh != null && sh.IsEnabled)
            {
                var itm = new ContextMenuItem()
                {
                    Text = "Betrag aufteilen",
                    Action = ContextMenuActions.Stueckliste_Split,
                    IconPath = "/MELVELIX;component/images/branch.ico",
                };

                list.Add(itm);

                if (sh.Parent.StuecklisteEinteilung.Count > 1)
                {
                    itm = new ContextMenuItem()
                    {
                        Text = "Abschnitt zusammenführen mit",
                        Action = ContextMenuActions.Stueckliste_Concat,
                        IconPath = "/MELVELIX;component/images/concat.ico",
                    };
                    
                    list.Add(itm);

                    // One merge target is offered for each other Einteilung of the same head,
                    // sorted by Abschnitt name. The clicked Einteilung is skipped by id, and the
                    // target's id travels in Id.
                    foreach (var item in sh.Parent.StuecklisteEinteilung.OrderBy(o=>o.AbschnittName))
                    {
                        if (item.StuecklisteEinteilung.stuecklisteEinteilung_id == sh.StuecklisteEinteilung.stuecklisteEinteilung_id)
                            continue;

                        var item1 = new ContextMenuItem()
                        {
                            Text = item.AbschnittName,
                            Id = item.StuecklisteEinteilung.stuecklisteEinteilung_id,
                            Action = ContextMenuActions.Stueckliste_Concat,
                            Parent = itm,
                            Data = item
                        };

                        itm.SubItems.Add(item1);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Performs a merge or split on an Einteilung; other actions and a null Einteilung are
        /// ignored.
        /// </summary>
        public void StuecklisteEinteilungMenuAction(ContextMenuItem artikelMenu, StuecklisteEinteilungHolder sh)
        {
            if (sh == null)
                return;

            switch (artikelMenu.Action)
            {
                case ContextMenuActions.Stueckliste_Concat:
                    {
                        // Merging moves the whole amount into the chosen target and removes the
                        // source: merging 200 into a target of 300 leaves one Einteilung of 500.
                        var sh2 = sh.Parent.StuecklisteEinteilung.Where(o => o.StuecklisteEinteilung.stuecklisteEinteilung_id == artikelMenu.Id).FirstOrDefault();
                        if (sh2 != null)
                        {
                            sh2.Value += sh.Value;
                            sh.Delete();
                            sh.Parent.StuecklisteEinteilung.Remove(sh);
                        }
                    }
                    break;
                case ContextMenuActions.Stueckliste_Split:
                    {
                        // The prompt is pre-filled with the current amount formatted to two
                        // decimals in the current culture, and the parse below uses the same
                        // culture, so the unchanged value reads back.
                        string value = string.Format("{0:N2}", sh.StuecklisteEinteilung.stuecklisteEinteilung_value);
                        if (BDEMessage.ShowInput("BDE", "Bitte geben Sie den Netto-Teilbetrag ein, den der neue Abschnitt enthalten soll:", ref value))
                        {
                            MELVELIX.Utilities.BusyIndicator.SetBusy();

                            double newValue;
                            if (Double.TryParse(value, out newValue))
                            {
                                if (newValue < 0.0)
                                {
                                    BDEMessage.ShowInfo("Negative Beträge sind nicht möglich.");
                                    return;
                                }

                                // The entered amount is checked against the current value rounded
                                // to two decimals, so accepting the pre-filled 1000.46 for a
                                // stored 1000.456 passes and leaves -0.004 behind.
                                if (newValue > Math.Round(sh.StuecklisteEinteilung.stuecklisteEinteilung_value, 2))
                                {
                                    BDEMessage.ShowInfo("Aufteilung darf nicht grösser sein als aufzuteilender Betrag.");
                                    return;
                                }

                                // The free Abschnitte are those of the head's Teilprojekt that no
                                // Einteilung of this head uses yet; the first one receives the
                                // split-off amount.
                                var freieAdressen = _abschnitte.Where(o => o.projstrukt_id == sh.Parent.StuecklisteHead.projstrukt_id).ToList();
                                foreach (var item in sh.Parent.StuecklisteEinteilung)
                                {
                                    var adrLink = freieAdressen.Where(o => o.art_abschnitt_id == item.StuecklisteEinteilung.art_id_projabschnitt).FirstOrDefault();
                                    if (adrLink != null)
                                        freieAdressen.Remove(adrLink);
                                }

                                if (!freieAdressen.Any())
                                {
                                    BDEMessage.ShowInfo("Die Aktion konnte nicht durchgeführt werden, da keine freien Abschnitte mehr vorhanden sind.");
                                    return;
                                }

                                //neuer Betrag
                                sh.Value -= newValue;

                                var ph = new stuecklisteEinteilung()
                                {
                                    art_id_projabschnitt = freieAdressen.First().art_abschnitt_id,
                                    stuecklisteHead_id = sh.Parent.StuecklisteHead.stuecklistehead_id,
                                    stuecklisteEinteilung_value = newValue
                                };

                                // The new Einteilung is saved before its holder is added, so the
                                // holder wraps a stored record.
                                DBService.BDE.AddTostuecklisteEinteilung(ph);
                                DBService.BDE.SaveChanges();

                                sh.Parent.StuecklisteEinteilung.Add(new StuecklisteEinteilungHolder()
                                {
                                    StuecklisteEinteilung = ph,
                                    DbObjIsLoaded = true,
                                    IsEnabled = true,
                                    Parent = sh.Parent
                                });
                            }
                            else
                            {
                                BDEMessage.ShowInfo("Die Aktion konnte nicht durchgeführt werden. Bitte geben Sie einen gültigen Betrag ein.");
                            }
                        }
                    }
                    break;
            }
        }

        #region private

        /// <summary>
        /// Cancel is set first, so the grid removes a row only when exactly one enabled head is
        /// selected and the user confirms the deletion; read-only mode, several rows and other row
        /// types are all refused.
        /// </summary>
        private void ListeDeletingExecute(GridViewDeletingEventArgs args)
        {
            args.Cancel = true;
            if (Sec.IsModelReadOnly)
                return;

            if (args.Items.Count() == 1)
            {
                if (args.Items.FirstOrDefault() is StuecklisteHeadHolder kh && kh != null)
                {
                    if (!kh.IsEnabled)
                        return;

                    args.Cancel = !DeleteListe(kh);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, mentioning the entries when the list has lines, then removes the
        /// holder from the collection and deletes it. It returns whether the deletion took place,
        /// which the grid handler turns into its Cancel flag.
        /// </summary>
        private bool DeleteListe(StuecklisteHeadHolder kh)
        {
            if (BDEMessage.ShowQuestion(string.Format(
                "Wollen Sie wirklich die Stückliste '{0}' {1} löschen?",
                kh.StuecklisteHead.stuecklistehead_name,
                kh.StuecklisteDetail.Any() ? "mit allen Einträgen" : "")))
            {
                Stueckliste.Remove(kh);
                kh.Delete();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates an empty head in the current Teilprojekt with a placeholder name. It is saved
        /// first to get its id, shown at the top and put into edit mode so the name can be typed.
        /// </summary>
        private void CreateNewStuecklisteHeader()
        {
            var sth = new stuecklistehead()
            {
                projstrukt_id = _projStruktId,
                stuecklistehead_datum = DateTime.Now,
                stuecklistehead_name = "Neu ...",
            };

            DBService.BDE.AddTostuecklistehead(sth);
            DBService.BDE.SaveChanges();

            var sth2 = new StuecklisteHeadHolder()
            {
                StuecklisteHead = sth,
                Projstruktur = ProjektStrukt,
                ProjStruktName = _projStruktName,
                IsEnabled = true,
                DbObjIsLoaded = true,
                AlleAbschnitte = _abschnitte,
                Marge = TableTxt.GetLagermaterialMarge() / 100.0
            };
            Stueckliste.Insert(0, sth2);


            if (Grid != null)
            {
                Grid.CurrentItem = sth2;
                Grid.BeginEdit();
            }

            // An Einteilung of 0 is created on the first Abschnitt of the current Teilprojekt; if
            // that Teilprojekt has no Abschnitt, the head has no Einteilung.
            CreateEinteilung(sth2, 0.0, 0);
        }

        /// <summary>
        /// Creates one stored Einteilung for a head. An abschnittId of 0 means the first Abschnitt
        /// of the current Teilprojekt; otherwise the given Abschnitt is looked up in _abschnitte.
        /// Nothing happens when no matching Abschnitt is found.
        /// </summary>
        private void CreateEinteilung(StuecklisteHeadHolder headHolder, double value, int abschnittId)
        {
            v_projab adresseLink;
            if (abschnittId == 0)
                adresseLink = _abschnitte.Where(o => o.projstrukt_id == _projStruktId).FirstOrDefault();
            else
                adresseLink = _abschnitte.Where(o => o.art_abschnitt_id == abschnittId).FirstOrDefault();

            if (adresseLink != null)
            {
                var ph = new stuecklisteEinteilung()
                {
                    art_id_projabschnitt = adresseLink.art_abschnitt_id,
                    stuecklisteHead_id = headHolder.StuecklisteHead.stuecklistehead_id,
                    stuecklisteEinteilung_value = value
                };

                DBService.BDE.AddTostuecklisteEinteilung(ph);
                DBService.BDE.SaveChanges();

                var ph2 = new StuecklisteEinteilungHolder()
                {
                    StuecklisteEinteilung = ph,
                    Parent = headHolder,
                    DbObjIsLoaded = true,
                    IsEnabled = true,
                };

                headHolder.StuecklisteEinteilung.Add(ph2);
            }
        }

        /// <summary>
        /// Creates a new head named "Kopie " plus the template name in the current Teilprojekt and
        /// copies each line of the template head given by the menu item's Id.
        /// </summary>
        private void CopyStuecklisteFromVorlage(ContextMenuItem artikelMenu)
        {
            double value = 0.0;

            var sth = new stuecklistehead()
            {
                projstrukt_id = _projStruktId,
                stuecklistehead_datum = DateTime.Now,
                stuecklistehead_name = "Kopie " + artikelMenu.Text,
            };

            DBService.BDE.AddTostuecklistehead(sth);
            DBService.BDE.SaveChanges();


            var sth2 = new StuecklisteHeadHolder()
            {
                StuecklisteHead = sth,
                Projstruktur = ProjektStrukt,
                ProjStruktName = _projStruktName,
                IsEnabled = true,
                DbObjIsLoaded = true,
                AlleAbschnitte = _abschnitte,
                Marge = TableTxt.GetLagermaterialMarge() / 100.0
            };

                foreach (var item in DBService.BDE.v_stueckliste
                    .Where(o => o.stuecklistehead_id == artikelMenu.Id) 
                    .OrderBy(o => o.stueckliste_stamm)
                    .ThenBy(o => o.art_name)
                    .ToList())
                {
                    // Quantity, remark, return count and Stamm come from the template line, but
                    // purchase price and overhead come from the article's current values, not from
                    // the prices stored on the template line.
                    var s = new stueckliste()
                    {
                        stueckliste_stamm = item.stueckliste_stamm,
                        art_id = item.art_id,
                        stueckliste_anzahl = item.stueckliste_anzahl,
                        stueckliste_bemerkung = item.stueckliste_bemerkung,
                        stueckliste_retouren = item.stueckliste_retouren,
                        stuecklistehead_id = sth.stuecklistehead_id,
                        stueckliste_ekp = item.art_ekp,
                        stueckliste_gkz = item.art_gkz
                    };

                    DBService.BDE.AddTostueckliste(s);
                    // Each copied line is saved on its own, right after it is added.
                    DBService.BDE.SaveChanges();

                    sth2.StuecklisteDetail.Add(new StuecklisteHolder()
                    {
                        Stueckliste = s,
                        ArtikelName = item.art_name,
                        ArtikelNr = item.art_nr,
                        EinheitName = item.txt_name,
                        Verpackungseinheit = item.art_verpackungseinheit,
                        Selbstkosten = item.art_ekp * (1 + item.art_gkz),
                        DbObjIsLoaded = true,
                        Parent = sth2,
                        IsEnabled = true,
                        Sec = Sec,
                    });

                    value += item.art_ekp.GetValueOrDefault() * item.stueckliste_anzahl.GetValueOrDefault();
                }

                // The head is shown only after all lines are copied, and then receives a single
                // Einteilung holding the whole amount on the current Teilprojekt's first
                // Abschnitt.
                Stueckliste.Insert(0, sth2);
                CreateEinteilung(sth2, value, 0);
        }

        /// <summary>
        /// Builds a new list from the recorded material of a Teilprojekt, given by the menu item's
        /// Id and also used as the head's Teilprojekt and name. Lines are grouped by Abschnitt, and
        /// each group with a non-zero total becomes one Einteilung on that Abschnitt.
        /// </summary>
        private void CreateStuecklisteFromAuftrag(ContextMenuItem artikelMenu)
        {
            var sth = new stuecklistehead()
            {
                projstrukt_id = artikelMenu.Id,
                stuecklistehead_datum = DateTime.Now,
                stuecklistehead_name = artikelMenu.Text,
            };

            DBService.BDE.AddTostuecklistehead(sth);
            DBService.BDE.SaveChanges();

            var sth2 = new StuecklisteHeadHolder()
            {
                StuecklisteHead = sth,
                Projstruktur = ProjektStrukt,
                ProjStruktName = artikelMenu.Text,
                IsEnabled = true,
                DbObjIsLoaded = true,
                AlleAbschnitte = _abschnitte,
                Marge = TableTxt.GetLagermaterialMarge() / 100.0
            };
            Stueckliste.Insert(0, sth2);

            int oldAdrLinkId = 0;
            double value = 0.0;
            
            // Sorting by Abschnitt name and then Abschnitt id keeps the rows of each Abschnitt
            // together, which the group change check below relies on.
            foreach (var item in DBService.BDE.v_createStueckliste
                .Where(o => o.projstrukt_id_master == artikelMenu.Id)
                .OrderBy(o => o.abschnittName).ThenBy(o => o.art_id_projabschnitt).ThenBy(o => o.art_name)
                .ToList())
            {
                // On a change of Abschnitt, the finished group is written as an Einteilung and the
                // running total is reset. For example, A: 12×2 and 6×1, then B: 5×4 gives 30 for A
                // when B starts and 20 for B after the loop.
                if (oldAdrLinkId != item.art_id_projabschnitt)
                {
                    if (oldAdrLinkId != 0 && value != 0.0)
                        CreateEinteilung(sth2, value, oldAdrLinkId); //wenn Abschnitt wechselt, Einteilung für vorherige erstellen

                    oldAdrLinkId = item.art_id_projabschnitt;
                    value = 0.0;
                }

                var s = new stueckliste()
                {
                    stueckliste_stamm = item.stamm,
                    art_id = item.art_id,
                    stueckliste_anzahl = item.istMenge,
                    stuecklistehead_id = sth.stuecklistehead_id,
                    stueckliste_ekp = item.art_ekp,
                    stueckliste_gkz = item.art_gkz
                };

                DBService.BDE.AddTostueckliste(s);
                DBService.BDE.SaveChanges();

                var holder = new StuecklisteHolder()
                {
                    Stueckliste = s,
                    ArtikelName = item.art_name,
                    ArtikelNr = item.art_nr,
                    EinheitName = item.txt_name,
                    Verpackungseinheit = item.art_verpackungseinheit,
                    Selbstkosten = item.art_ekp * (1 + item.art_gkz),
                    DbObjIsLoaded = true,
                    Parent = sth2,
                    IsEnabled = true,
                    Sec = Sec,
                };

                sth2.StuecklisteDetail.Add(holder);

                // Group totals use Selbstkosten, which includes overhead, times the recorded
                // quantity, with missing values counted as 0.
                value += holder.Selbstkosten.GetValueOrDefault() * item.istMenge.GetValueOrDefault();
            }

            // The last group is written after the loop. The message is shown whenever no rows were
            // found or the last group's total is 0.
            if (oldAdrLinkId != 0 && value != 0.0)
                CreateEinteilung(sth2, value, oldAdrLinkId); //wenn Abschnitt wechselt, Einteilung für vorherige erstellen
            else
                BDEMessage.ShowInfo("Im ausgewählten Auftrag wurde kein Lagermaterial gefunden!"); //wenn value == 0
        }

        /// <summary>
        /// Reloads the Teilprojekt list and resets the current Teilprojekt when the project
        /// structure changes; the event arguments are not used, and the Abschnitt-based pruning
        /// from UpdateTab is not repeated here.
        /// </summary>
        private void ChangeProjektStruk(projstrukt item, bool insert)
        {
            InitTeilprojekte();
        }

        /// <summary>
        /// Loads the active Teilprojekte of the current project sorted by name and makes the first
        /// one current; with none, the id stays 0 and the name stays empty.
        /// </summary>
        private void InitTeilprojekte()
        {
            _projStruktId = 0;
            _projStruktName = "";
            ProjektStrukt = DBService.BDE.projstrukt
                .Where(o => o.proj_id == _projektId && o.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId())
                .OrderBy(o => o.projstrukt_name).ToList();

            if (ProjektStrukt.Count > 0)
            {
                _projStruktId = ProjektStrukt.First().projstrukt_id;
                _projStruktName = ProjektStrukt.First().projstrukt_name;
            }
        }

        /// <summary>
        /// Stores all report parameters in static settings of the data source and of Utils before
        /// the modal report window opens, so they describe this head and report type; each call
        /// overwrites the previous values.
        /// </summary>
        private void StartReport(StuecklisteHeadHolder kh, MELVELIX.Utilities.Constants.LagerReporting type, Telerik.Reporting.IReportDocument report, int nofNewLines, bool artikelNumberVisible)
        {
            LagermaterialDataSource.ArtikelNumberVisible = artikelNumberVisible;
            LagermaterialDataSource.NewLines = nofNewLines;
            LagermaterialDataSource.ProjId = _projektId;
            LagermaterialDataSource.ReportType = type;
            LagermaterialDataSource.HeadHolder = kh;

            Utils.SendProjId = _projektId;
            Utils.SendEz = false;
            Utils.SendDateiName = @"Lagermaterial";
            Utils.ReportFileName = null;
            Utils.SendReport = report;


            var view = new ReportWindow();
            Print.RepViewer = view.RepViewer;
            view.SetReportDocument(report);
            view.ShowDialog();
        }

        #region ribbon commands

        private bool CanCollapseTreeRibbonExecute()
        {
            return true;
        }

        /// <summary>
        /// Collapses the whole article tree, starting from each root.
        /// </summary>
        private void CollapseTreeRibbonExecute()
        {
            foreach (var a in Service.TableArt.ArtikelTreeList)
            {
                ExpandRek(a, false);
            }
        }

        /// <summary>
        /// Sets the stock-tree expansion of an article and its whole subtree. When collapsing, a
        /// node is closed before its children; when expanding, its children are opened before the
        /// node itself.
        /// </summary>
        private void ExpandRek(Artikel a, bool expand)
        {
            if (!expand)
                a.IsLagerExpanded = false;

            foreach (var c in a.Childs)
            {
                c.IsLagerExpanded = expand;
                ExpandRek(c, expand);
            }

            if (expand)
                a.IsLagerExpanded = true;
        }

        private bool CanExpandTreeRibbonCommand()
        {
            return true;
        }

        /// <summary>
        /// Expands the whole article tree, starting from each root.
        /// </summary>
        private void ExpandTreeRibbonExecute()
        {
            foreach (var a in Service.TableArt.ArtikelTreeList)
            {
                ExpandRek(a, true);
            }
        }

        #endregion
        #endregion
    }
}
