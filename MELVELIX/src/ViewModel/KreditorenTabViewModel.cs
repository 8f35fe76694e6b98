/*
 * Loads one project's creditor invoices (heads and their positions) and shows them as a two-level
 * grid, and carries out the grid's validation, deletion and context-menu actions on them. The view
 * v_kreditor returns one flat row per position, and UpdateTab folds these rows into
 * KreditorHeadHolder objects, each holding a list of KreditorHolder positions. UpdateTab must run
 * first, because it sets ProjektId, the shared section list and the default project structure that
 * new heads, splits and drag and drop rely on. The context menus are built by GetContextMenuItems
 * and GetContextHeadMenuItems and carried out by MenuAction and HeadMenuAction, which switch on
 * the item's Action. Changes are written at once, through DBService.BDE.SaveChanges or the
 * holders' own Save and Delete methods. Static UpdateEvents keep the loaded list in step with
 * document uploads, new project structures and status changes raised elsewhere, and the ribbon
 * commands hand the syncing of external invoices over to Topal.
 */
namespace MELVELIX.ViewModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Windows;
    using BDEModel;
    using MELVELIX.Reporting;
    using MELVELIX.Service;
    using MELVELIX.Utilities;
    using MELVELIX.View;
    using GalaSoft.MvvmLight.Command;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;

    /// <summary>
    /// Several decisions read Utils.ProfileList: an entry with right "none" for an item name blocks
    /// that action, while an entry with right "write" enables an extra one.
    /// </summary>
    public class KreditorenTabViewModel : BaseViewModel
    {

        /// <summary>
        /// This holds the txt_id of the "kreditorstatus" text whose txt_sys is "new", and is set
        /// once in the constructor. GetNewHeadHolder stamps it on every head it creates.
        /// </summary>
        private readonly int _newStatusId;
        /// <summary>
        /// This is the default project structure for new heads, set by InitTeilprojekte. A value of
        /// 0 means there is no usable structure: "Neuer Kreditor" is then left out of the head menu
        /// and drag and drop is refused.
        /// </summary>
        private int _projStruktId;
        private string _projStruktName;

        /// <summary>
        /// These are all sections of the current project, loaded by UpdateTab. The same list
        /// instance is handed to every head holder as AlleAbschnitte, and NewKreditorDetail(khead)
        /// takes its default section from it.
        /// </summary>
        private List<v_projab_alle> _abschnitte;

        private List<projstrukt> _projstrukt;


        /// <summary>
        /// These are the status texts of kind "kreditorstatus", ordered by txt_sort and then
        /// txt_name, and exposed unchanged as Status.
        /// </summary>
        private readonly List<txt> _tableTxt;


        private bool _isRibbonVisible;

        /// <summary>
        /// This becomes true when the user's profile has write right on "KreditorClosed". Rows of
        /// inactive project structures then stay editable, and InitTeilprojekte lists all of the
        /// project's structures instead of only the active order and offer ones.
        /// </summary>
        private bool _showClosed = false;

        // Selected item of grid
        private KreditorHeadHolder _selectedKreditorHead = null;
        private KreditorHolder _selectedKreditor = null;
        // ---

        //Konstruktor
        public KreditorenTabViewModel()
        {
            // Initialisieren
            Kreditoren = new ObservableCollection<KreditorHeadHolder>();
            _tableTxt = TableTxt.Txt
                .Where(o => o.txt_art == "kreditorstatus")
                .OrderBy(o => o.txt_sort)
                .ThenBy(o => o.txt_name)
                .ToList();

            // If no status text has txt_sys "new", _newStatusId keeps its default of 0.
            txt tmp = _tableTxt.Where(o => o.txt_sys == "new").FirstOrDefault();
            if (tmp != null)
                _newStatusId = tmp.txt_id;

            // Kommandos
            Validating = new RelayCommand<GridViewRowValidatingEventArgs>(ValidatingExecute);
            // The Deleting handler always cancels the grid's own removal first, and lets it go
            // through only when the head's Delete succeeds.
            Deleting = new RelayCommand<GridViewDeletingEventArgs>(DeletingExecute);
            // Both ribbon commands pass their work on to Topal: the first imports new or changed
            // invoices, the second looks for missing ones.
            KreditorenUpdateRibbonCommand = new RelayCommand(KreditorenUpdate);
            KreditorenUpdateFehlendeRibbonCommand = new RelayCommand(UpdateFehlendeKreditoren);

            // Events (wird für drag and drop von proj_dokumente benötigt)
            UpdateEvents.ChangeProjektDokumentEvent += ChangeProjektDokument;
            // A change of project structure rebuilds the structure list and the default structure.
            // A status change is copied into the matching head in the loaded list.
            UpdateEvents.ChangeProjektStruktEvent += ChangeProjektStruk;
            UpdateEvents.ChangeKreditorHeadStatusEvent += ChangeKreditorHeadStatus;

            IsProjektTabView = true;
            ViewModelSecName = Constants.ProjektTabs.kreditorenTab.ToString();
            LoadSecurity();

            // Any single profile entry that gives write right on "KreditorClosed" is enough.
            if (Utils.ProfileList.Count(p => p.profileaction_itemname == "KreditorClosed" && p.profiledetail_right == Constants.ProfileRight.write.ToString()) > 0)
            {
                _showClosed = true;
            }
        }

        // Aktualisiert den Kreditoren-Tab
        public void UpdateTab()
        {
            // This reloads with the ProjektId already stored, so UpdateTab(int) must have run
            // before.
            UpdateTab(ProjektId);
        }

        // Aktualisiert den Kreditoren-Tab
        public void UpdateTab(int projektId)
        {
            // The list is cleared and ProjektId is stored before the section and structure
            // queries, because those queries filter on ProjektId.
            Kreditoren.Clear();
            ProjektId = projektId;

            // The sections are ordered by art_name. This order decides which section
            // NewKreditorDetail(khead) picks as the first match for a structure.
            _abschnitte = DBService.BDE.v_projab_alle.Where(o => o.proj_id == ProjektId).OrderBy(o => o.art_name).ToList();
            InitTeilprojekte();

            // The rows are sorted by date, number and then head id, so all rows of one head lie
            // next to each other. The grouping loop below depends on that.
            List<v_kreditor> liste = DBService.BDE.v_kreditor
                .Where(o => o.proj_id == projektId)
                .OrderBy(o => o.kreditorhead_datum)
                .ThenBy(o => o.kreditorhead_nr)
                .ThenBy(o => o.kreditorhead_id)
                .ToList();

            // khead is the holder currently being filled, and a new one starts whenever the head
            // id changes. For example, the rows (head 5, pos 11), (head 5, pos 12), (head 7, pos
            // 0) give two holders: head 5 with two positions and head 7 with none.
            KreditorHeadHolder khead = null;
            foreach (var item in liste)
            {
                // A row is editable when its project structure has the active order status or the
                // active offer status, or when the user may edit closed creditors.
                bool isEnabled = item.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId()
                    || item.txt_projstatus_id == TableTxt.GetOfferteStatusAktivId()
                    || _showClosed;
                //Kreditor wird neu angelegt
                if (khead == null || khead.KreditorHead.kreditorhead_id != item.kreditorhead_id)
                {
                    // The head entity is rebuilt from the view's columns, so fields that are not
                    // copied, such as kreditorhead_topalRechnungsId, stay unset in this copy.
                    // OpenDok reads that field from a head it queries anew.
                    khead = new KreditorHeadHolder()
                    {
                        KreditorHead = new kreditorhead()
                        {
                            kreditorhead_id = item.kreditorhead_id,
                            adr_id = item.adr_id,
                            kreditorhead_datum = item.kreditorhead_datum,
                            kreditorhead_nr = item.kreditorhead_nr,
                            kreditorhead_rechnungsbetrag = item.kreditorhead_rechnungsbetrag,
                            kreditorhead_skonto = item.kreditorhead_skonto,
                            projstrukt_id = item.projstrukt_id,
                            txt_id_status = item.txt_id_status,
                            dok_id = item.dok_id,
                            kreditorhead_manuel = item.kreditorhead_manuel
                        },
                        AlleAbschnitte = _abschnitte,
                        SharepointId = item.dok_sharepointId,
                        SharepointPath = item.dok_sharepointPath,
                        ProjStruktName = item.projstrukt_name,
                        Projstruktur = Projstruktur,
                        Sec=Sec,
                        IsLoaded = false,
                        IsEnabled = isEnabled
                    };
                    Kreditoren.Add(khead);
                }
                //Kreditor-Position hinzufügen
                if (item.kreditor_id != 0)
                {
                    // A row whose kreditor_id is 0 carries only head data and adds no position. A
                    // null section id becomes 0. The VAT rate comes from the project and the
                    // invoice date, and Parent links the position back to its head for menus,
                    // selection and deletion.
                    khead.KreditorenDetail.Add(new KreditorHolder()
                    {
                        Kreditor = new kreditor()
                        {
                            kreditor_id = item.kreditor_id,
                            kreditor_bruttobetrag = item.kreditor_bruttobetrag,
                            kreditorhead_id = item.kreditorhead_id,
                            art_id_projabschnitt = item.art_id_projabschnitt ?? 0,
                            kreditor_bemerkung = item.kreditor_bemerkung
                        },  
                        IsLoaded = false,
                        IsEnabled = isEnabled,
                        MWST = Utils.GetMWST(ProjektId,item.kreditorhead_datum),
                        Parent = khead
                    });
                }
            }
        }

        public int ProjektId { get; set; }

        /// <summary>
        /// The view sets this property. It may be null, and HeadMenuAction checks for that before
        /// putting a new row into edit mode.
        /// </summary>
        public RadGridView Grid { get; set; }

        //Eigenschaften

        // Kreditoren-Liste
        public ObservableCollection<KreditorHeadHolder> Kreditoren { get; set; }

        // Einstellungen: Status für Kreditor

        public List<txt> Status
        {
            get { return _tableTxt; }
        }

        public KreditorHeadHolder SelectedKreditorHead
        {
            get { return _selectedKreditorHead; }
            set
            {
                // The guard compares references, so assigning the same holder again raises no
                // change notification.
                if (_selectedKreditorHead == value) return;
                _selectedKreditorHead = value;
                OnPropertyChanged(() => SelectedKreditorHead);
            }
        }

        /// <summary>
        /// Selecting a position also selects its parent head, so OpenDok, which reads only
        /// SelectedKreditorHead, still works when a position row is selected.
        /// </summary>
        public KreditorHolder SelectedKreditor
        {
            get { return _selectedKreditor; }
            set
            {
                if (_selectedKreditor == value) return;
                _selectedKreditor = value;
                if (_selectedKreditor != null && _selectedKreditor.Parent != null)
                {
                    SelectedKreditorHead = _selectedKreditor.Parent;
                }
                OnPropertyChanged(() => SelectedKreditor);
            }
        }


        //Commands

        public RelayCommand<GridViewRowValidatingEventArgs> Validating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> Deleting { get; set; }
        public RelayCommand KreditorenUpdateRibbonCommand { get; set; }
        public RelayCommand KreditorenUpdateFehlendeRibbonCommand { get; set; }

        //---

        public List<ComboBoxItem> KundenAdressen
        {
            // A new list is built on every read from TableAdr.LieferantenAdressen. The display
            // name joins company, last name and first name through GetTextWithSpace, and the
            // address id becomes the item id.
            get
            {
                List<ComboBoxItem> list = new List<ComboBoxItem>();
                foreach (BDEModel.adr adr in TableAdr.LieferantenAdressen)
                {
                    list.Add(new ComboBoxItem()
                    {
                        gui_name = Utils.GetTextWithSpace(adr.adr_firma) + Utils.GetTextWithSpace(adr.adr_nachname) + adr.adr_vorname,
                        id = adr.adr_id,
                    });
                }
                return list;
            }
        }
        /// <summary>
        /// The same list instance is passed to each head holder. Holders created before
        /// InitTeilprojekte replaces the list keep the list they were given.
        /// </summary>
        public List<projstrukt> Projstruktur
        {
            get { return _projstrukt; }
            set
            {
                if (_projstrukt == value) return;
                _projstrukt = value;
                OnPropertyChanged(() => Projstruktur);
            }
        }

        public bool IsRibbonVisible
        {
            get { return _isRibbonVisible; }
            set
            {
                if (_isRibbonVisible == value) return;
                _isRibbonVisible = value;
                OnPropertyChanged(() => IsRibbonVisible);
            }
        }


        /// <summary>
        /// The ribbon commands of this tab are shown or hidden only through IsRibbonVisible.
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
        /// This returns null, so that no menu appears, when the model is read-only. It returns an
        /// empty collection when no position is given or the position is disabled. Otherwise the
        /// items depend on whether the parent head is manual and on the "ChangeKreditorBetrag"
        /// profile right.
        /// </summary>
        public IEnumerable GetContextMenuItems(KreditorHolder kreditor)
        {
            ObservableCollection<ContextMenuItem> artikelMenuItems = new ObservableCollection<ContextMenuItem>();
            if (Sec.IsModelReadOnly)
                return null;
            if (kreditor != null && kreditor.IsEnabled)
            {
                v_profileaction ada = Utils.ProfileList.Where(o => o.profileaction_itemname == "ChangeKreditorBetrag" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault();
                
                // Amounts may be changed unless a profile entry gives right "none" on
                // "ChangeKreditorBetrag".
                bool changeablebrutto = ada == null;

                // A position can only be moved to another project when its head has at least two
                // positions, so that the head keeps one. In addition, the head must be manual or
                // amounts must be changeable.
                if (kreditor.Parent.KreditorenDetail.Count > 1 && (kreditor.Parent.KreditorHead.kreditorhead_manuel.GetValueOrDefault() || changeablebrutto))
                {
                    //Unterteilung verschieben
                    ContextMenuItem m1 = new ContextMenuItem()
                    {
                        Text = "Kreditorunterteilung verschieben",
                        Action = Constants.ContextMenuActions.Kreditor_Move,
                        IconPath = "/MELVELIX;component/images/redo.ico"
                    };
                    artikelMenuItems.Add(m1);
                    // tmp holds the proj_id of the previous row, so only the first row of each
                    // project becomes a submenu entry. Its projstrukt_id and its row, which holds
                    // the section, are then the move target. For example, rows for project 4 with
                    // structure 20, project 4 with structure 21 and project 9 give two entries,
                    // the first pointing at structure 20.
                    int tmp = 0;
                    foreach (var item in DBService.BDE.v_moveKreditor
                        .Where(o => o.proj_id != ProjektId)
                        .OrderBy(o => o.proj_nr)
                        .ThenBy(o => o.proj_name))
                    {
                        if (tmp != item.proj_id)
                            m1.SubItems.Add(new ContextMenuItem()
                            {
                                Text = item.proj_nr + " " + item.proj_name,
                                Action = Constants.ContextMenuActions.Kreditor_Move,
                                Id = item.projstrukt_id,
                                Data = item,
                            });
                        tmp = item.proj_id;
                    }
                }
                // Manual heads offer adding and deleting positions. Other heads offer splitting by
                // net or gross amount, merging positions and changing the amount.
                if (kreditor.Parent.KreditorHead.kreditorhead_manuel.GetValueOrDefault())
                {
                    ContextMenuItem m = new ContextMenuItem()
                    {
                        Text = "Neue Kreditorunterteilung",
                        Action = Constants.ContextMenuActions.Kreditor_NewDetail,
                        IconPath = "/MELVELIX;component/images/branch_add.ico"
                    };
                    artikelMenuItems.Add(m);
                    m = new ContextMenuItem()
                    {
                        Text = "Kreditorunterteilung löschen",
                        Action = Constants.ContextMenuActions.Kreditor_DeleteDetail,
                        IconPath = "/MELVELIX;component/images/branch_delete.ico"
                    };
                    artikelMenuItems.Add(m);
                }
                else
                {
                    //Integrierte Kreditor Aufteilung
                    ContextMenuItem m = new ContextMenuItem()
                    {
                        Text = "Nettobetrag aufteilen",
                        Action = Constants.ContextMenuActions.Kreditor_SplitNetto,
                        IconPath = "/MELVELIX;component/images/branch.ico"
                    };
                    artikelMenuItems.Add(m);
                    m = new ContextMenuItem()
                    {
                        Text = "Bruttobetrag aufteilen",
                        Action = Constants.ContextMenuActions.Kreditor_SplitBrutto,
                        IconPath = "/MELVELIX;component/images/branch.ico"
                    };
                    artikelMenuItems.Add(m);

                    // Kreditorsplit Integriert zusammenführen
                    if (kreditor.Parent.KreditorenDetail.Count > 1)
                    {
                        m = new ContextMenuItem()
                        {
                            Text = "Kreditorunterteilung zusammenführen mit",
                            Action = Constants.ContextMenuActions.Kreditor_Concat,
                            IconPath = "/MELVELIX;component/images/concat.ico"
                        };
                        artikelMenuItems.Add(m);

                        // The merge candidates are all other positions of the same head, ordered
                        // by net amount. Each one carries its holder as Data, which MenuAction
                        // reads back.
                        foreach (var item in kreditor.Parent.KreditorenDetail.OrderBy(o => o.Nettobetrag))
                        {
                            if (item.Kreditor.kreditor_id == kreditor.Kreditor.kreditor_id)
                                continue;
                            ContextMenuItem k = new ContextMenuItem()
                            {
                                Text = $"Bruttobetrag: {item.Bruttobetrag:N2}",
                                Id = item.Kreditor.kreditor_id,
                                Action = Constants.ContextMenuActions.Kreditor_Concat,
                                Parent = m,
                                Data = item
                            };
                            m.SubItems.Add(k);
                        }
                    }
                    if (changeablebrutto)
                    {
                        m = new ContextMenuItem()
                        {
                            Text = "Betrag ändern",
                            Action = Constants.ContextMenuActions.Kreditor_ChangeBetrag,
                            IconPath = "/MELVELIX;component/images/refresh.ico"
                        };
                        artikelMenuItems.Add(m);
                    }
                }
            }
            return artikelMenuItems;
        }

        /// <summary>
        /// The busy indicator is set first, and then the action of the clicked item selects one of
        /// the cases. The menu item carries the target data (Id, Data) that each case needs.
        /// </summary>
        public void MenuAction(ContextMenuItem artikelMenu, KreditorHolder kreditor)
        {
            BusyIndicator.SetBusy();
            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.Kreditor_Move:
                    // The item's Id is the target projstrukt_id, and its v_moveKreditor row
                    // supplies the target section. MoveKreditor refuses the move if either of them
                    // is 0.
                    MoveKreditor(kreditor, artikelMenu.Id.GetValueOrDefault(), ((v_moveKreditor)artikelMenu.Data).art_abschnitt_id.GetValueOrDefault());
                    break;
                case Constants.ContextMenuActions.Kreditor_NewDetail:
                    NewKreditorDetail(kreditor.Parent);
                    break;
                case Constants.ContextMenuActions.Kreditor_DeleteDetail:
                    DeleteKreditorDetail(kreditor, true);
                    break;
                case Constants.ContextMenuActions.Kreditor_SplitNetto:
                    // The prompt is filled in with the current net amount. The entered amount is
                    // taken from this position's net, and the new position in the same section
                    // receives the resulting fall in gross. For example, if the gross goes from
                    // 1081.00 to 756.70, the new position gets 324.30.
                    string textTmp = string.Format("{0:N2}", kreditor.Nettobetrag);
                    if (BDEMessage.ShowInput("BDE", "Bitte geben Sie den Netto-Teilbetrag ein, den die neue Unterteilung enthalten soll:", ref textTmp))
                    {
                        BusyIndicator.SetBusy();
                        // double.TryParse with the current culture accepts the group separators
                        // that the N2 default text contains, so an unchanged default parses back.
                        if (double.TryParse(textTmp, out double v))
                        {
                            // The old gross is read before the net is changed, because the new
                            // position's gross is the difference between before and after the
                            // save.
                            double bruttoaltTmp = kreditor.Bruttobetrag.GetValueOrDefault();
                            kreditor.Nettobetrag = kreditor.Nettobetrag - v;
                            kreditor.Save();
                            NewKreditorDetail(kreditor.Parent, kreditor.Kreditor.art_id_projabschnitt.GetValueOrDefault(), bruttoaltTmp - kreditor.Bruttobetrag.GetValueOrDefault());
                            // The head is told that its positions' amounts changed, so that values
                            // derived from them follow.
                            kreditor.Parent.KreditorenBetragChanged(null, null);
                        }
                        else
                        {
                            BDEMessage.ShowInfo("Die Aktion konnte nicht durchgeführt werden. Bitte geben Sie einen gültigen Betrag ein.");
                        }
                    }
                    break;
                case Constants.ContextMenuActions.Kreditor_SplitBrutto:
                    textTmp = string.Format("{0:N2}", kreditor.Bruttobetrag);
                    if (BDEMessage.ShowInput("BDE", "Bitte geben Sie den Brutto-Teilbetrag ein, den die neue Unterteilung enthalten soll:", ref textTmp))
                    {
                        BusyIndicator.SetBusy();
                        if (double.TryParse(textTmp, out double v))
                        {
                            // Here the new position is created first with the entered gross, and
                            // its derived net is then taken from the source position's net. The
                            // total net of the head stays the same.
                            KreditorHolder tmp = NewKreditorDetail(kreditor.Parent, kreditor.Kreditor.art_id_projabschnitt.GetValueOrDefault(), v);
                            kreditor.Nettobetrag = kreditor.Nettobetrag - tmp.Nettobetrag;
                            kreditor.Save();
                            kreditor.Parent.KreditorenBetragChanged(null, null);
                        }
                        else
                        {
                            BDEMessage.ShowInfo("Die Aktion konnte nicht durchgeführt werden. Bitte geben Sie einen gültigen Betrag ein.");
                        }
                    }
                    break;
                case Constants.ContextMenuActions.Kreditor_Concat:
                    // Kreditor Split Integriert 
                    KreditorHolder khtmp = artikelMenu.Data as KreditorHolder;
                    if (khtmp != null)
                    {
                        kreditor.Nettobetrag = kreditor.Nettobetrag + khtmp.Nettobetrag;
                        kreditor.Save();
                        DeleteKreditorDetail(khtmp, false);
                        kreditor.Parent.KreditorenBetragChanged(null, null);
                    }
                    break;
                case Constants.ContextMenuActions.Kreditor_ChangeBetrag:
                    // This only sets a flag on the holder; the amount itself is edited elsewhere
                    // in response to it.
                    kreditor.ChangeKreditorBetrag = true;
                    break;
            }
        }

        /// <summary>
        /// This returns null when the model is read-only. "Neuer Kreditor" appears only while a
        /// default structure exists. For a given head the menu adds move, print and delete, and
        /// also a new position when the head is manual.
        /// </summary>
        public IEnumerable GetContextHeadMenuItems(KreditorHeadHolder khead)
        {
            ObservableCollection<ContextMenuItem> artikelMenuItems = new ObservableCollection<ContextMenuItem>();
            if (Sec.IsModelReadOnly)
                return null;
            ContextMenuItem m;
            if (_projStruktId != 0)
            {
                m = new ContextMenuItem()
                {
                    Text = "Neuer Kreditor",
                    Action = Constants.ContextMenuActions.Kreditor_NewHeader,
                    IconPath = "/MELVELIX;component/images/document_add.png"
                };
                artikelMenuItems.Add(m);
            }

            if (khead != null)
            {
                // As in GetContextMenuItems, amounts count as changeable unless
                // "ChangeKreditorBetrag" has right "none". Moving also needs write right on
                // "MoveDokumente".
                bool changeablebrutto = Utils.ProfileList.Where(o => o.profileaction_itemname == "ChangeKreditorBetrag" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
                // Kreditor verschieben nur wenn Profil MoveDokumente write
                bool moveableprofile = Utils.ProfileList.Where(o => o.profileaction_itemname == "MoveDokumente" && o.profiledetail_right == Constants.ProfileRight.write.ToString()).FirstOrDefault() != null;

                if (khead.KreditorHead.kreditorhead_manuel.GetValueOrDefault() || changeablebrutto)
                {
                    m = new ContextMenuItem()
                    {
                        Text = "Kreditor verschieben",
                        Action = Constants.ContextMenuActions.Kreditor_Move,
                        IconPath = "/MELVELIX;component/images/redo.ico",
                        IsEnabled = khead.IsEnabled && moveableprofile,
                    };
                    artikelMenuItems.Add(m);
                    // The move item is still shown, but disabled, without that right. The project
                    // submenu is filled only for enabled heads, using the same
                    // one-entry-per-project rule as for positions.
                    if (khead.IsEnabled)
                    {
                        int tmp = 0;

                        foreach (v_moveKreditor item in DBService.BDE.v_moveKreditor
                            .Where(o => o.proj_id != ProjektId)
                            .OrderBy(o => o.proj_nr)
                            .ThenBy(o => o.proj_name))
                        {
                            if (tmp != item.proj_id)
                                m.SubItems.Add(new ContextMenuItem()
                                {
                                    Text = item.proj_nr + " " + item.proj_name,
                                    Action = Constants.ContextMenuActions.Kreditor_Move,
                                    Id = item.projstrukt_id,
                                    Data = item,
                                });
                            tmp = item.proj_id;
                        }
                    }
                    
                }
                m = new ContextMenuItem()
                {
                    Text = "Lieferantenrechnung erstellen",
                    Action = Constants.ContextMenuActions.Kreditor_Lieferantenrechnung,
                    IconPath = "/MELVELIX;component/images/printer2.png",
                };
                artikelMenuItems.Add(m);


                // The delete item is disabled when "KreditorLöschen" has right "none", the same
                // check that DeletingExecute applies.
                var delKredPro = Utils.ProfileList.Where(o => o.profileaction_itemname == "KreditorLöschen" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault();

                bool canDelete = delKredPro == null;

                m = new ContextMenuItem()
                {
                    Text = "Kreditor löschen",
                    Action = Constants.ContextMenuActions.Kreditor_DeleteHeader,
                    IconPath = "/MELVELIX;component/images/document_delete.png",
                    IsEnabled = canDelete
                };
                artikelMenuItems.Add(m);


                // Neue Kreditor Unterteilung
                if (khead.KreditorHead.kreditorhead_manuel.GetValueOrDefault())
                {
                    m = new ContextMenuItem()
                    {
                        Text = "Neue Kreditorunterteilung",
                        Action = Constants.ContextMenuActions.Kreditor_NewDetail,
                        IconPath = "/MELVELIX;component/images/branch_add.png",
                        IsEnabled = khead.IsEnabled
                    };
                    artikelMenuItems.Add(m);
                }
            }
            return artikelMenuItems;
        }

        public void HeadMenuAction(ContextMenuItem artikelMenu, KreditorHeadHolder khead)
        {
            BusyIndicator.SetBusy();
            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.Kreditor_NewHeader:
                    // The new head is saved at once with the default structure, today's date, the
                    // "new" status and the manual flag. It is inserted at the top, and the grid
                    // enters edit mode on it, so row validation then asks for a number and a
                    // supplier.
                    KreditorHeadHolder tmp = GetNewHeadHolder(null, _projStruktId, DateTime.Today, null);
                    Kreditoren.Insert(0, tmp);
                    if (Grid != null)
                    {
                        Grid.CurrentItem = tmp;
                        Grid.BeginEdit();
                    }
                    break;
                case Constants.ContextMenuActions.Kreditor_Move:
                    // The whole head moves to the target structure, and every one of its positions
                    // is given the target section.
                    MoveKreditorHead(khead, artikelMenu.Id.GetValueOrDefault(), ((v_moveKreditor)artikelMenu.Data).art_abschnitt_id.GetValueOrDefault());
                    break;
                case Constants.ContextMenuActions.Kreditor_NewDetail:
                    NewKreditorDetail(khead);
                    break;
                case Constants.ContextMenuActions.Kreditor_Lieferantenrechnung:
                    //Drucken
                    LieferantenrechnungDataSource.ProjId = ProjektId;
                    LieferantenrechnungDataSource.ProjektStruktId = khead.KreditorHead.projstrukt_id;
                    LieferantenrechnungDataSource.KundenAdressen = KundenAdressen;
                    LieferantenrechnungDataSource.Kreditoren = Kreditoren;
                    var window = new ReportWindow();
                    Print.RepViewer = window.RepViewer;
                    LieferantenrechnungReport output = new LieferantenrechnungReport();
                    window.SetReportDocument(output);
                    // These static Utils settings describe how the shown report is sent: project,
                    // file name "Lieferantenrechnung" and the report object.
                    Utils.SendProjId = ProjektId;
                    Utils.SendEz = false;
                    Utils.SendDateiName = "Lieferantenrechnung";
                    Utils.ReportFileName = null;
                    Utils.SendReport = output;
                    window.Show();
                    break;
                case Constants.ContextMenuActions.Kreditor_DeleteHeader:
                    // The head leaves the list only when its Delete returns true.
                    if (khead.Delete(ProjektId))
                        Kreditoren.Remove(khead);
                    break;
            }
        }

        /// <summary>
        /// The document is found in one of three places. An archived ZIP is used when the head has
        /// an external invoice id; otherwise the document record is read, through the SharePoint
        /// data cached on the holder or, when none is cached yet, from the dok table.
        /// </summary>
        public void OpenDok()
        {
            if (SelectedKreditorHead == null)
                return;

            // First() requires that the head still exists in the database.
            kreditorhead kh = DBService.BDE.kreditorhead.Where(k => k.kreditorhead_id == SelectedKreditorHead.KreditorHead.kreditorhead_id).First();

            if (kh.kreditorhead_topalRechnungsId != null)
            {
                //TOPAL Archivierung

                int projId = DBService.BDE.projstrukt.Where(p => p.projstrukt_id == SelectedKreditorHead.ProjStruktId).First().proj_id;
                int? mandantId = DBService.BDE.proj.Where(p => p.proj_id == projId).First().mandant_id;
                string mandant = DBService.BDE.mandant.Where(m => m.mandant_id == mandantId).First().mandant_name;
                string remotePath = Path.Combine(TableTxt.TopalArchivPathKreditor, mandant, "Payables", kh.kreditorhead_topalRechnungsId.ToString() + ".zip");
                BDEService.extDok zip_dok = BDEServiceClient.Service.getDokument(remotePath);
                // A non-null message means the service could not deliver the file, and its text is
                // shown instead.
                if (zip_dok.message != null)
                {
                    BDEMessage.ShowInfo(zip_dok.message);
                    return;
                }

                string tmpPath = Path.GetTempPath();
                tmpPath = Path.Combine(tmpPath, "KreditorUnzipTmp");
                // The folder is wiped and recreated on every open, so a file extracted by an
                // earlier call is deleted and a second open of the same invoice does not collide
                // with it in ExtractToFile. If a file in it is still in use, a fresh subfolder is
                // used instead.
                try
                {
                    if (Directory.Exists(tmpPath))
                        Directory.Delete(tmpPath, true);
                }
                catch (IOException)
                {
                    tmpPath = Path.Combine(tmpPath, Guid.NewGuid().ToString("N"));
                }
                Directory.CreateDirectory(tmpPath);

                // The whole archive is held in memory, and only its first entry is extracted and
                // opened.
                var archive = new ZipArchive(new MemoryStream(zip_dok.dokInhalt));

                if (archive.Entries.Count == 0)
                {
                    BDEMessage.ShowInfo("ZIP-Datei ist leer!");
                    return;
                }
                ZipArchiveEntry archiveEntry = archive.Entries.First();
                // The base path always ends in a separator, so the prefix test cannot match a
                // sibling folder such as "KreditorUnzipTmpX". An entry whose name resolves outside
                // the folder, for example through "..", is refused.
                string basePath = Path.GetFullPath(tmpPath);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    basePath += Path.DirectorySeparatorChar;
                string filepath = Path.GetFullPath(Path.Combine(basePath, archiveEntry.FullName));
                if (!filepath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                {
                    BDEMessage.ShowInfo("Die ZIP-Datei enthält einen ungültigen Dateinamen!");
                    return;
                }
                archiveEntry.ExtractToFile(filepath);
                // Process.Start with a file path opens the file in the program registered for its
                // type.
                Process.Start(filepath);
            }
            else if(SelectedKreditorHead.SharepointId == null)
            {
                // The dok row is read under TableLock.dok_lock. If an upload has meanwhile given
                // it a SharePoint id, that id and path are cached on the holder and the document
                // is opened. Otherwise the "not yet registered" message follows.
                lock (TableLock.dok_lock)
                {
                    dok tmp = DBService.BDE.dok.Where(o => o.dok_id == SelectedKreditorHead.KreditorHead.dok_id).FirstOrDefault();
                    if (tmp != null)
                    {
                        if (tmp.dok_sharepointId != null)
                        {
                            SelectedKreditorHead.SharepointId = tmp.dok_sharepointId;
                            SelectedKreditorHead.SharepointPath = tmp.dok_sharepointPath;
                            if (TableTxt.IsSharePoint())
                                Sharepoint.OpenDok(SelectedKreditorHead.SharepointPath);
                            else
                                DbDokument.OpenProjDokument(tmp.dok_id, tmp.dok_sharepointPath, false);
                            return;
                        }
                    }
                }
                BDEMessage.ShowInfo("Das Dokument ist noch nicht im Sharepoint Server eingetragen. Bitte versuchen Sie es später nochmals.");
            }
            else
            {
                // Here the holder already knows its SharePoint data. The document is opened by
                // path from SharePoint, or from the database store when SharePoint is not in use.
                if (TableTxt.IsSharePoint())
                    Sharepoint.OpenDok(SelectedKreditorHead.SharepointPath);
                else
                    DbDokument.OpenProjDokument(SelectedKreditorHead.KreditorHead.dok_id.GetValueOrDefault(), SelectedKreditorHead.SharepointPath, false);
            }
               
        }

        //Drag and Drop
        public void DragAndDropArtikel(StringCollection getDragAndDropFilenames, bool deleteFiles)
        {
            // New heads need a default project structure, so dropping files does nothing else
            // while none exists.
            if (_projStruktId == 0)
            {
                BDEMessage.ShowInfo("Sie können keine Kreditoren einfügen, solange keine aktiven Projektaufträge existieren!");
                return;
            }
            int dokTypeId = TableTxt.GetKreditorenDokId();

            var tmpdoks = new List<dok>();
            // Each file gets its own dok row, saved at once so that dok_id is assigned before a
            // head that refers to it is created and shown at the top. dok_sharepointVorlage keeps
            // the local source path for the upload.
            foreach (string path in getDragAndDropFilenames)
            {
                dok tmpdok = new dok()
                {
                    proj_id = ProjektId,
                    dok_erstelldatum = DateTime.Now,
                    dok_name = Utils.GetDokName(Path.GetFileName(path)),
                    txt_doktype_id = dokTypeId,
                    dok_sharepointVorlage = path

                };
             
                DBService.BDE.AddTodok(tmpdok);
                DBService.BDE.SaveChanges();

                Kreditoren.Insert(0, GetNewHeadHolder(tmpdok.dok_id, _projStruktId, DateTime.Today, null));
                tmpdoks.Add(tmpdok);

            }
            // All dropped files are uploaded in one batch after the loop, to SharePoint or into
            // the database depending on the setting. deleteFiles is passed on to that upload.
            if(TableTxt.IsSharePoint())
                Sharepoint.InsertProjDoks(tmpdoks, deleteFiles, true);
            else
                DbDokument.InsertProjDokIntoDB(tmpdoks, deleteFiles);
        }

        /// <summary>
        /// The head is saved before the holder is built, so it already has its database id. The
        /// holder is marked loaded and enabled whatever the structure's status is. The optional
        /// supplier, number and manual flag let callers other than the menu fill in more fields.
        /// </summary>
        public KreditorHeadHolder GetNewHeadHolder(int? dokId, int projStruktId, DateTime date, int? topalRechnungsId, int? lieferantId = null, string nr = null, bool manuel = true)
        {
            var kh = new kreditorhead()
            {
                projstrukt_id = projStruktId,
                kreditorhead_datum = date,
                txt_id_status = _newStatusId,
                dok_id = dokId,
                kreditorhead_manuel = manuel,
                kreditorhead_nr = nr,
                kreditorhead_topalRechnungsId = topalRechnungsId,
                adr_id = lieferantId
            };

            DBService.BDE.AddTokreditorhead(kh);
            DBService.BDE.SaveChanges();
            var khh = new KreditorHeadHolder()
            {
                KreditorHead = kh,
                Projstruktur = Projstruktur,
                ProjStruktName = _projStruktName,
                AlleAbschnitte = _abschnitte,
                Sec = Sec,
                IsLoaded = true,
                IsEnabled = true
            };
            return khh;
        }

        /// <summary>
        /// The position is saved at once and inserted at the top of the head's list. When the
        /// head's row is known, that row is made expandable and opened so the new position can be
        /// seen. This returns null when no head is given.
        /// </summary>
        public KreditorHolder NewKreditorDetail(KreditorHeadHolder khead, int abschnittId, double bruttoBetrag)
        {
            KreditorHolder k = null;
            if (khead != null)
            {
                var ktmp = new kreditor()
                {
                    kreditorhead_id = khead.KreditorHead.kreditorhead_id,
                    art_id_projabschnitt = abschnittId,
                    kreditor_bruttobetrag = bruttoBetrag
                };
                DBService.BDE.AddTokreditor(ktmp);
                DBService.BDE.SaveChanges();
                k = new KreditorHolder()
                {
                    Parent = khead,
                    IsLoaded = true,
                    MWST = Utils.GetMWST(ProjektId,khead.KreditorHead.kreditorhead_datum),
                    Kreditor = ktmp,
                    IsEnabled = khead.IsEnabled
                };
                khead.KreditorenDetail.Insert(0, k);

                if (khead.GridRow != null)
                {
                    khead.GridRow.IsExpandable = true;
                    khead.GridRow.IsExpanded = true;
                }
            }
            return k;
        }

        private void UpdateFehlendeKreditoren()
        {
            BusyIndicator.SetBusy();
            // Topal receives this view model so that it can report the creditors it finds back to
            // this tab.
            Topal.FindFehlende(this);
        }

        private void KreditorenUpdate()
        {
            BusyIndicator.SetBusy();
            string errText; List<UpdateKreditorHolder> updateListe;
            // Topal returns the new invoices and, through the out parameters, an error text and a
            // list of updates.
            var datenListe = Topal.UpdateKreditorenRechnungen(out errText, out updateListe);
            // "Nothing found" is reported only when there is no error and both lists are empty. An
            // error text stops the process even if data came back.
            if (string.IsNullOrEmpty(errText) && !datenListe.Any() && !updateListe.Any())
            {
                BDEMessage.ShowInfo("Es wurden keine neuen Kreditorrechnungen gefunden!");
                return;
            }
            if (!string.IsNullOrEmpty(errText))
            {
                BDEMessage.ShowInfo("Die Kreditoren konnten nicht aktualisiert werden: \n" + errText);
                return;
            }
            BusyIndicator.SetBusy();
            // The results are shown in a separate window that is not modal, and its view model
            // receives this tab so that it can act on it.
            var viewModel = new KreditorenSyncViewModel(this, datenListe, updateListe);
            var window = new KreditorenSyncWindow { DataContext = viewModel };
            viewModel.Window = window;
            window.Show();
        }

        /// <summary>
        /// The position is moved under a new head in the target structure. That head copies the
        /// supplier, document, date, manual flag, discount and status, and its number gets ".1"
        /// appended, for example "R-100" becomes "R-100.1". The old head keeps its remaining
        /// positions.
        /// </summary>
        private void MoveKreditor(KreditorHolder kreditor, int projstruktId, int abschnittId)
        {
            BusyIndicator.SetBusy();
            if (projstruktId != 0 && abschnittId != 0)
            {
                // Kreditor in Liste entfernen
                kreditor.Parent.KreditorenDetail.Remove(kreditor);

                kreditorhead newtmp = new kreditorhead()
                {
                    adr_id = kreditor.Parent.KreditorHead.adr_id,
                    dok_id = kreditor.Parent.KreditorHead.dok_id,
                    kreditorhead_datum = kreditor.Parent.KreditorHead.kreditorhead_datum,
                    kreditorhead_manuel = kreditor.Parent.KreditorHead.kreditorhead_manuel,
                    kreditorhead_nr = kreditor.Parent.KreditorHead.kreditorhead_nr + ".1",
                    kreditorhead_skonto = kreditor.Parent.KreditorHead.kreditorhead_skonto,
                    projstrukt_id = projstruktId,
                    txt_id_status = kreditor.Parent.KreditorHead.txt_id_status
                };
                DBService.BDE.AddTokreditorhead(newtmp);
                DBService.BDE.SaveChanges();
                kreditor.Kreditor.kreditorhead_id = newtmp.kreditorhead_id;
                kreditor.Kreditor.art_id_projabschnitt = abschnittId;
                kreditor.Save();
            }
            else
            {
                BDEMessage.ShowInfo("Der Krdditor konnte nicht verschoben werden!");
            }
        }
        /// <summary>
        /// The head is taken out of this project's list, its structure is changed and saved, and
        /// then each of its positions is given the target section and saved.
        /// </summary>
        private void MoveKreditorHead(KreditorHeadHolder khead, int projstruktId, int abschnittId)
        {
            BusyIndicator.SetBusy();
            if (projstruktId != 0 && abschnittId != 0)
            {
                // Kreditor in Liste entfernen
                Kreditoren.Remove(khead);
                khead.KreditorHead.projstrukt_id = projstruktId;
                khead.Save();
                foreach (KreditorHolder kd in khead.KreditorenDetail)
                {

                    kd.Kreditor.art_id_projabschnitt = abschnittId;
                    kd.Save();
                }
            }
            else
            {
                BDEMessage.ShowInfo("Der Krdditor konnte nicht verschoben werden!");
            }
        }

        private void ChangeProjektStruk(projstrukt item, bool insert)
        {
            //neuer Teilauftrag -> Dropdown updaten
            InitTeilprojekte();
        }

        /// <summary>
        /// The default structure is reset and then set to the first structure ordered by name, if
        /// there is one. For example, with active structures "B-Bau" and "A-Ausbau" the default
        /// becomes "A-Ausbau".
        /// </summary>
        private void InitTeilprojekte()
        {
            _projStruktId = 0;
            _projStruktName = "";
            if (_showClosed)
            {
                Projstruktur = DBService.BDE.projstrukt
                    .Where(o => o.proj_id == ProjektId)
                    .OrderBy(o => o.projstrukt_name)
                    .ToList();
            }
            else
            {
                Projstruktur = DBService.BDE.projstrukt
                    .Where(o => o.proj_id == ProjektId && (o.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId() || o.txt_projstatus_id == TableTxt.GetOfferteStatusAktivId()))
                    .OrderBy(o => o.projstrukt_name)
                    .ToList();
            }
            if (Projstruktur.Count > 0)
            {
                _projStruktId = Projstruktur.First().projstrukt_id;
                _projStruktName = Projstruktur.First().projstrukt_name;
            }

        }

        /// <summary>
        /// The holder of the uploaded document gets its SharePoint id and path, and a change of
        /// SyncImage is raised so that its sync icon is refreshed.
        /// </summary>
        private void ChangeProjektDokument(dok item, int dokId)
        {
            //dokument wurde upgeloadet
            KreditorHeadHolder tmp = Kreditoren.Where(o => o.KreditorHead.dok_id == dokId).FirstOrDefault();
            if (tmp != null && item != null)
            {
                tmp.SharepointId = item.dok_sharepointId;
                tmp.SharepointPath = item.dok_sharepointPath;
                tmp.OnPropertyChanged(()=>tmp.SyncImage);
            }
        }

        /// <summary>
        /// Only the status is copied, and only into the first loaded head with the same id.
        /// </summary>
        private void ChangeKreditorHeadStatus(kreditorhead kh)
        {
            KreditorHeadHolder tmp = Kreditoren.Where(o => o.KreditorHead.kreditorhead_id == kh.kreditorhead_id).FirstOrDefault();
            if (tmp != null)
            {
                tmp.KreditorHead.txt_id_status = kh.txt_id_status;
            }
        }

        /// <summary>
        /// Validation starts as valid and collects one result for each empty field, either the
        /// number or the supplier, each tied to the property path shown in the grid.
        /// </summary>
        private void ValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            KreditorHeadHolder kredTepm = args.Row.Item as KreditorHeadHolder;
            if (kredTepm == null) return;

            args.IsValid = true;

            //Kreditorenummer nicht leer
            if (string.IsNullOrEmpty(kredTepm.KreditorHead.kreditorhead_nr))
            {
                args.ValidationResults.Add(new GridViewCellValidationResult()
                {
                    ErrorMessage = "Die Kreditorummer darf nicht leer sein!",
                    PropertyName = "KreditorHead.kreditorhead_nr"
                });
                args.IsValid = false;
            }
            //Lieferant darf nicht leer sein
            if (kredTepm.KreditorHead.adr_id == null)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult()
                {
                    ErrorMessage = "Der Lieferant darf nicht leer sein!",
                    PropertyName = "KreditorHead.adr_id"
                });
                args.IsValid = false;
            }
            kredTepm.Save();
        }

        /// <summary>
        /// With a read-only model, or with right "none" on "KreditorLöschen", the removal stays
        /// cancelled.
        /// </summary>
        private void DeletingExecute(GridViewDeletingEventArgs args)
        {
            args.Cancel = true;

            if (Sec.IsModelReadOnly)
                return;

            var delKredPro = Utils.ProfileList.Where(o => o.profileaction_itemname == "KreditorLöschen" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault();

            if (delKredPro != null) return;

            //nur einen Pos löschen, das andere wird in den datensätzen gelöscht
            if (args.Items.Count() == 1)
            {
                KreditorHeadHolder tmp = args.Items.FirstOrDefault() as KreditorHeadHolder;
                if (tmp != null)
                    args.Cancel = !tmp.Delete(ProjektId);
            }
        }

        /// <summary>
        /// The holder deletes itself, asking for confirmation only when showDialog is true. On
        /// success the position leaves its head's list, and when that list becomes empty the head's
        /// row is closed and loses its expander.
        /// </summary>
        private void DeleteKreditorDetail(KreditorHolder kreditor, bool showDialog)
        {
            if (kreditor.Delete(showDialog))
            {
                if (kreditor.Parent != null)
                {
                    kreditor.Parent.KreditorenDetail.Remove(kreditor);
                    if (kreditor.Parent.KreditorenDetail.Count == 0)
                    {
                        if (kreditor.Parent.GridRow != null)
                        {
                            kreditor.Parent.GridRow.IsExpanded = false;
                            kreditor.Parent.GridRow.IsExpandable = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first section in _abschnitte that belongs to the head's structure is used, with a
        /// gross of 0. Without such a section, no position is created and a message is shown.
        /// </summary>
        private void NewKreditorDetail(KreditorHeadHolder khead)
        {
            v_projab_alle tmp = _abschnitte.Where(o => o.projstrukt_id == khead.KreditorHead.projstrukt_id)
                .FirstOrDefault();
            if (tmp == null)
            {
                BDEMessage.ShowInfo("Sie können die Kreditoren nicht unterteilen, solange keine Abschnitte für dieses Projekt erzeugt wurden!");
                return;
            }
            NewKreditorDetail(khead, tmp.art_abschnitt_id, 0d);
        }

    }
}
