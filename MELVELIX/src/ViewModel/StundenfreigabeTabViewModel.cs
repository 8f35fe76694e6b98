/*
 * Backs the hours-approval tab of a project view: it loads all time entries of one project into
 * holder rows, serves the grid's context menu and runs the chosen action, and checks, saves,
 * deletes and exports those rows. UpdateTab must run first, because it sets the project id, its
 * structures and the default structure that the menu actions and the export read. The grid wiring
 * goes both ways: the view supplies Grid and SelectedStunden, and the row commands and
 * GetContextMenuItems/MenuAction are called from the grid's events. Deleted assets reach the tab
 * through a static update event, which clears the asset from every affected row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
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
    public class StundenfreigabeTabViewModel : BaseViewModel
    {
        /// <summary>
        /// Project shown in the tab; set by UpdateTab and reused by ReloadTab, new entries and the
        /// export header.
        /// </summary>
        private int _projId;
        /// <summary>
        /// Structure given to new entries; 0 means the project has no active structure, which
        /// blocks the New action.
        /// </summary>
        private int _projStruktId;
        /// <summary>
        /// Display name of the structure in _projStruktId, or empty when none was found.
        /// </summary>
        private string _projStruktName;
        /// <summary>
        /// All structures of the current project, handed to new holders as their selection list.
        /// </summary>
        private List<projstrukt> _projStrukturen;
        private bool _isRibbonVisible;
        /// <summary>
        /// Result of the last IsMultiSelection check, made when the context menu was built and
        /// reused by the Free action in MenuAction.
        /// </summary>
        private bool _isMultiselection;
        /// <summary>
        /// True when the user may not fully edit unproductive hours; copied into every loaded
        /// holder.
        /// </summary>
        private bool _denyNonproductive = false;

        public StundenfreigabeTabViewModel()
        {
            Stunden = new ObservableCollectionExt<StdHolder>();

            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);

            ExportStundenCommand = new RelayCommand(ExportStunden, CanExportStunden);

            // Subscribes to a static event, so this instance stays reachable from it for as long
            // as the subscription lasts.
            UpdateEvents.DeleteMobilienEvent += DeleteMobilien;

            IsProjektTabView = true;
            ViewModelSecName = Constants.ProjektTabs.stundenTab.ToString();
            LoadSecurity();

            // Any profile entry for this item with a right other than write is enough to restrict
            // the user; no entry, or only write entries, leaves the flag false.
            if (Utils.ProfileList.Where(p => p.profileaction_itemname == "StundenfreigabeUnproduktiv" && p.profiledetail_right != Constants.ProfileRight.write.ToString()).Count() > 0)
            {
                _denyNonproductive = true;
            }
        }


        public void UpdateTab(int projId)
        {
            _projId = projId;
            // Loaded in full so that the default structure can be picked below and new entries can
            // offer the whole list.
            _projStrukturen = DBService.BDE.projstrukt.Where(o => o.proj_id == _projId).ToList();
            _projStruktId = 0;
            _projStruktName = "";
            // The first structure whose status is either the active offer or the active order
            // becomes the default; if neither exists, the id stays 0 and the name stays empty.
            projstrukt pstr = _projStrukturen.Where(o => o.txt_projstatus_id == TableTxt.GetOfferteStatusAktivId() ||
                                                         o.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId()).FirstOrDefault();
            if (pstr != null)
            {
                _projStruktId = pstr.projstrukt_id;
                _projStruktName = pstr.projstrukt_name;
            }

            Stunden.Clear();

            var temp = new List<StdHolder>();
            // Rows come sorted by date and then by person display name, and that order is kept in
            // Stunden.
            foreach (v_std s in DBService.BDE.v_std.Where(o => o.proj_id == _projId).OrderBy(o => o.std_datum).ThenBy(o => o.per_guiname).ToList())
            {
                // GetNewHolder returns the holder with Init still true; it is cleared only after
                // the holder is fully built.
                StdHolder std = GetNewHolder(s);
                temp.Add(std);
                std.Init = false;
            }
            // Rows are collected first and added in one call, not inserted one by one into the
            // bound collection.
            Stunden.AddRange(temp);
        }

        public void ReloadTab()
        {
            UpdateTab(_projId);
        }

        public RadGridView Grid { get; set; }
        public ObservableCollectionExt<StdHolder> Stunden { get; set; }
        public StdHolder SelectedStunde { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<object> SelectedStunden { get; set; }

        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }
        public RelayCommand ExportStundenCommand { get; set; }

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

        /// <summary>
        /// Builds the menu for the row under the pointer: null on a read-only model, else New and
        /// Release-all always, plus single-row or multi-row actions that depend on the selection
        /// and the row's release state.
        /// </summary>
        public IEnumerable GetContextMenuItems(StdHolder stdHolder)
        {
            System.Collections.ObjectModel.ObservableCollection<ContextMenuItem> contextMenus =
                new System.Collections.ObjectModel.ObservableCollection<ContextMenuItem>();


            if (Sec.IsModelReadOnly)
                return null;

            // Stored here because MenuAction's Free branch reads this value later instead of
            // checking the selection again.
            _isMultiselection = IsMultiSelection(stdHolder);

            ContextMenuItem item = new ContextMenuItem()
            {
                Text = "Neuer Stundeneintrag",
                Action = Constants.ContextMenuActions.StdFreigabe_New,
                IconPath = "/MELVELIX;component/images/add.ico"
            };
            contextMenus.Add(item);

            item = new ContextMenuItem()
            {
                Text = "Alle offenen Stundeneinträge freigeben",
                Action = Constants.ContextMenuActions.StdFreigabe_AllFree,
                IconPath = "/MELVELIX;component/images/checkbox.ico"
            };
            contextMenus.Add(item);

            // Unreleased single row: unlock, split, move to order, delete (only when unlocked) and
            // reject. A released single row gets only the move-to-order action.
            if (stdHolder != null && !_isMultiselection && !stdHolder.Std.std_freigabe)
            {
                item = new ContextMenuItem()
                {
                    Text = "Stundeneintrag zum editieren/löschen entsperren",
                    Action = Constants.ContextMenuActions.StdFreigabe_Password,
                    IconPath = "/MELVELIX;component/images/lock_edit.png"
                };
                contextMenus.Add(item);

                item = new ContextMenuItem()
                {
                    Text = "Stundeneintrag aufteilen",
                    Action = Constants.ContextMenuActions.StdFreigabe_Split,
                    IconPath = "/MELVELIX;component/images/branch.ico"
                };
                contextMenus.Add(item);

                item = new ContextMenuItem()
                {
                    Text = "Stundeneintrag in Auftrag übernehmen",
                    Action = Constants.ContextMenuActions.StdFreigabe_IntoAuftrag,
                    IconPath = "/MELVELIX;component/images/document_into.ico"
                };
                contextMenus.Add(item);

                // Delete is offered only once the row is unlocked, either because it belongs to
                // the current user or after a password check.
                if (stdHolder.IsPasswordEnabled)
                {
                    item = new ContextMenuItem()
                    {
                        Text = "Stundeneintrag löschen",
                        Action = Constants.ContextMenuActions.StdFreigabe_Delete,
                        IconPath = "/MELVELIX;component/images/delete.ico"
                    };
                    contextMenus.Add(item);
                }

                item = new ContextMenuItem()
                {
                    Text = "Stundeneintrag zurückweisen",
                    Action = Constants.ContextMenuActions.Std_Rejected,
                    IconPath = "/MELVELIX;component/images/stopclock.ico"
                };
                contextMenus.Add(item);
            }
            else if (stdHolder != null && !_isMultiselection)
            {
                item = new ContextMenuItem()
                {
                    Text = "Stundeneintrag in Auftrag übernehmen",
                    Action = Constants.ContextMenuActions.StdFreigabe_IntoAuftrag,
                    IconPath = "/MELVELIX;component/images/document_into.ico"
                };
                contextMenus.Add(item);
            }
            else if (_isMultiselection)
            {
                item = new ContextMenuItem()
                {
                    Text = "Selektierte Stundeneinträge freigeben",
                    Action = Constants.ContextMenuActions.StdFreigabe_Free,
                    IconPath = "/MELVELIX;component/images/checkbox.ico"
                };
                contextMenus.Add(item);
            }

            return contextMenus;
        }

        /// <summary>
        /// Runs the chosen menu action against the clicked row sh, which may be null when no row
        /// was clicked; the busy indicator is set first for every action.
        /// </summary>
        public void MenuAction(ContextMenuItem artikelMenu, StdHolder sh)
        {
            BusyIndicator.SetBusy();

            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.StdFreigabe_New:
                    // Without a default structure from UpdateTab there is nothing to book the
                    // hours on.
                    if (_projStruktId == 0)
                    {
                        BDEMessage.ShowInfo("Es können keine Stunden eingetragen werden, da für das Projekt noch keine Struktur erzeugt wurde!");
                    }
                    else
                    {
                        int ndx = 0;
                        // The new row goes directly below the clicked row, or at the top of the
                        // list when no row was clicked.
                        if (sh != null)
                            ndx = Stunden.IndexOf(sh) + 1;

                        double stdAnz, stdCalc;
                        // Target hours for today give both the preset amount and the calculated
                        // reference stored on the holder.
                        Utils.GetSollArbeitsstunden(DateTime.Today, out stdAnz, out stdCalc);

                        ComboBoxItem proj = TableStundenerfProj.AdminBuchungsProjekteComboAuswahl.
                            Where(o => o.id == _projId).FirstOrDefault();
                        string projName = "";
                        if (proj != null)
                            projName = proj.gui_name;

                        StdHolder std = new StdHolder()
                        {
                            Std = new std()
                            {
                                projstrukt_id = _projStruktId,
                                std_datum = DateTime.Today,
                                std_anz = stdAnz,
                                std_freigabe = false,
                                std_kmgeschaeft = 0,
                                std_kmprivat = 0,
                                std_mittagessen = false,
                                std_regie = false
                            },
                            StdAnzSoll = stdAnz,
                            StdAnzCalc = stdCalc,
                            IsLoaded = true,
                            ProjId = _projId,
                            ProjektAuswahl = TableStundenerfProj.AdminBuchungsProjekteComboAuswahl,
                            ProjektName = projName,
                            ProjektStrukturen = _projStrukturen,
                            ProjstruktName = _projStruktName,
                            PersonalCheck = true
                        };
                        
                        Stunden.Insert(ndx, std);

                        // The new row becomes current and is opened for editing in the first
                        // column, so it goes through RowValidating before it is saved.
                        Grid.CurrentItem = std;
                        Grid.CurrentColumn = Grid.Columns[0];
                        Grid.BeginEdit();
                    }
                    break;

                case Constants.ContextMenuActions.StdFreigabe_Split:
                    // The prompt is prefilled with the row's current amount, formatted with two
                    // decimals in the current culture, the same culture TryParse reads it back
                    // with.
                    string eingabe = string.Format("{0:N2}", sh.Anzahl);
                    if (BDEMessage.ShowInput("BDE", "Bitte geben Sie den Stundenbetrag ein, den der neue Eintrag erhalten soll:", ref eingabe))
                    {
                        BusyIndicator.SetBusy();

                        if (double.TryParse(eingabe, out double aufteil))
                        {
                            // The entered amount moves from the original row to the copy: 8.00
                            // hours split with 3 leaves 5.00 on the original and 3.00 on the new
                            // row.
                            sh.Anzahl -= aufteil;
                            sh.UpdateStd();

                            StdHolder copy = sh.CopyStd(aufteil, Stunden);
                            // Meal and mileage stay on the original row only; the copy gets false
                            // and 0 so they are not counted twice.
                            copy.Mittagessen = false;
                            copy.KmP = 0;
                            copy.KmG = 0;
                            copy.UpdateStd();

                            Grid.CurrentItem = copy;
                            // The copy opens for editing at the fourth column, not the first as
                            // for New entries.
                            Grid.CurrentColumn = Grid.Columns[3];
                            Grid.BeginEdit();
                        }
                        else
                        {
                            BDEMessage.ShowInfo("Die Aktion konnte nicht durchgeführt werden. Bitte geben Sie einen gültigen Betrag ein.");
                        }
                    }
                    break;

                case Constants.ContextMenuActions.StdFreigabe_Password:
                    if (sh != null)
                    {
                        // The row stays unlocked only if the password check for the entry's person
                        // succeeds; a failed check sets it back to false.
                        sh.IsPasswordEnabled = Utils.CheckUserPassword(sh.Std.per_id, sh.PersonalName);
                    }
                    break;

                case Constants.ContextMenuActions.StdFreigabe_Delete:
                    // Deletes only the row the menu was opened on.
                    DeleteStunden(new List<object> { sh });
                    break;

                case Constants.ContextMenuActions.StdFreigabe_Free:
                    // Uses the flag stored when the menu was built. Each row is released only if
                    // its data check passes and its release control is visible; other rows are
                    // skipped without a message.
                    if (_isMultiselection)
                    {
                        foreach (var i in SelectedStunden)
                        {
                            StdHolder s = i as StdHolder;
                            if (s != null && s.DataChecked(null) && s.IsFreigabeVisible == Visibility.Visible)
                                s.Freigabe = true;
                        }
                    }
                    else
                    {
                        if (sh != null && sh.DataChecked(null) && sh.IsFreigabeVisible == Visibility.Visible)
                            sh.Freigabe = true;
                    }
                    break;

                case Constants.ContextMenuActions.StdFreigabe_AllFree:
                    // Walks the grid's items instead of Stunden, so only the rows the grid
                    // currently holds are considered; released rows are skipped.
                    foreach (StdHolder s in Grid.Items)
                    {
                        if (!s.Std.std_freigabe && s.DataChecked(null) && s.IsFreigabeVisible == Visibility.Visible)
                            s.Freigabe = true;
                    }
                    break;

                case Constants.ContextMenuActions.StdFreigabe_IntoAuftrag:
                    // The target is the offer/order view model of the row's project and structure,
                    // and within it the section item whose section id matches the row's.
                    ProjektOfferteViewModel projOffer = Utils.GetProjektOfferteViewModel(sh.ProjId.GetValueOrDefault(), sh.ProjstruktId.GetValueOrDefault());
                    ProjektArtikelListItem projAb = projOffer.ProjektArtikel.FirstOrDefault(o =>
                        o.ItemType == Constants.ProjektArtikelListItemType.Abschnitt && o.ProjAbId == sh.ProjabschnittId);
                    art artikel = DBService.BDE.art.Where(o => o.art_id == sh.ArbeitsartId).FirstOrDefault();
                    // Nothing happens when either the section or the work type article is missing.
                    if (projAb != null && artikel != null)
                    {
                        Artikel a = new Artikel()
                        {
                            Art = artikel,
                            ArtMenge = sh.Anzahl
                        };
                        // The item is appended after the section's existing children: with 3
                        // children, the position is "4" and the third child is the parent
                        // argument; with none, the position is "1" and the parent is null.
                        int count = projAb.Childs.Count;
                        ProjektArtikelListItem parent = count == 0 ? null : projAb.Childs[count - 1];
                        string pos = string.Format("{0}", count + 1);

                        projOffer.InsertArtikelFromProjektstunden(a, projAb, sh.ProjabschnittId, pos, projAb.ProjartikelMainPos, parent,
                            null, count, Constants.ProjektArtikelListItemType.Artikel, projAb.Gewinnmarge, sh.Bemerkungen, sh.Datum);
                    }
                    break;
                case Constants.ContextMenuActions.Std_Rejected:
                    sh.Rejected = true;
                    break;
            }
        }

        /// <summary>
        /// The export reads the grid's items, so it stays disabled until the view has assigned
        /// Grid.
        /// </summary>
        private bool CanExportStunden()
        {
            return Grid != null;
        }

        private void ExportStunden()
        {
            BusyIndicator.SetBusy();
            var headerRow = new List<string>()
            {
                "Datum", "Personal", "Projekt", "Teilprojekt", "Abschnitt", "Arbeitsart", "Artikel", "Std", "Essen", "Km P", "Km G", "Mobilie", "Bemerkungen", "Kontrolle"
            };

            var dataTable = new List<List<Object>>();
            // Each grid item becomes one row whose columns match headerRow in order; booleans are
            // written as Ja/Nein.
            foreach (StdHolder s in Grid.Items)
            {
                var dataRow = new List<Object>
                {
                    s.Datum,
                    s.PersonalName,
                    s.ProjektName,
                    s.ProjstruktName,
                    s.ProjabName,
                    s.ArbeitsartName,
                    s.RegieArtikelName,
                    s.Anzahl,
                    s.Mittagessen ? "Ja" : "Nein",
                    s.KmP,
                    s.KmG,
                    s.MobilieName,
                    s.Bemerkungen,
                    s.Freigabe ? "Ja" : "Nein"
                };
                dataTable.Add(dataRow);
            }

            v_projekteInPanelbar projekt = TableProj.AllePanelbarProjekte.Where(o => o.proj_id == _projId).FirstOrDefault();

            // The title joins project number, project name and customer name through
            // GetTextWithSlash; the null-conditional reads leave these parts null when the project
            // is not among the panel bar projects.
            string header = string.Format("Stundenüberprüfung {0:dd.MM.yyyy}: {1}", DateTime.Today,
                Utils.GetTextWithSlash(Utils.GetTextWithSlash(projekt?.proj_nr, projekt?.proj_name), projekt?.kundenName));

            Office.ExportPersonendatenToExcel("Stundenüberprüfung", header, headerRow, dataTable);
        }


        /// <summary>
        /// Handler for the asset delete event: the id, name and article of the deleted asset are
        /// cleared on each loaded row that uses it.
        /// </summary>
        private void DeleteMobilien(int id)
        {
            // Every row using the deleted asset is cleared.
            foreach (StdHolder found in Stunden.Where(o => o.MobilieId == id).ToList())
            {
                found.MobilieId = null;
                found.MobilieName = null;
                found.MobilieArtikelId = null;
                OnPropertyChanged(() => found.MobilieName);
            }
        }


        /// <summary>
        /// Copies a view row into a new std entity plus display fields. Init stays true throughout
        /// and the caller clears it afterwards.
        /// </summary>
        private StdHolder GetNewHolder(v_std s)
        {
            StdHolder holder = new StdHolder
            {
                Init = true
            };
            holder.Std = new std()
            {
                std_id = s.std_id,
                std_von = s.std_von,
                std_bis = s.std_bis,
                std_anz = s.std_anz,
                std_bemerkungen = s.std_bemerkungen,
                std_datum = s.std_datum,
                std_freigabe = s.std_freigabe,
                std_kmgeschaeft = s.std_kmgeschaeft,
                std_kmprivat = s.std_kmprivat,
                std_mittagessen = s.std_mittagessen,
                per_id = s.per_id,
                art_id_projabschnitt = s.art_id_projabschnitt,
                art_id_arbeitsart = s.art_id_arbeitsart,
                projstrukt_id = s.projstrukt_id,
                std_rejected = s.std_rejected,
                projartikel_id_regie = s.projartikel_id_regie,
                std_absenzfreigabe = s.std_absenzfreigabe
            };
            holder.ProjId = s.proj_id;
            holder.PersonalName = Utils.GetPerGuiName(s.per_nr, s.adr_name);
            holder.PersonalNummer = s.per_nr;
            holder.ProjektAuswahl = TableStundenerfProj.AdminBuchungsProjekteComboAuswahl;
            holder.ProjektName = s.proj_guiname;
            holder.ProjstruktName = s.projstrukt_name;
            holder.ProjabName = s.abschnitt_name;
            holder.ArbeitsartName = s.arbeitsart_name;
            holder.RegieArtikelName = s.projartikel_name;
            holder.PersonalCheck = true;
            // The release control is hidden only when all three hold: default section, productive,
            // and a work type other than PL. Any other combination shows it.
            holder.IsFreigabeVisible = s.txt_abschnitt_sys == Constants.AbschnittSys.defaultabschnitt.ToString() &&
                                       s.txt_produktiv_sys == Constants.ProduktivSys.produktiv.ToString() &&
                                       s.txt_arbeitsart_sys != Constants.ArbeitsartSys.PL.ToString() ? Visibility.Collapsed : Visibility.Visible;
            holder.KommentarErzwingen = s.art_kommentarErzwingen ?? false;
            holder.IsLoaded = false;
            holder.Regie = s.art_regie ?? false;
            holder.MobilieName = s.mobilie_name;
            holder.MobilieId = s.mobilie_id;
            holder.MobilieArtikelId = s.art_id_mobilie;
            // Rows of the current user start unlocked; everyone else's rows need the password
            // action first.
            holder.IsPasswordEnabled = Utils.PerId == s.per_id;

            holder.denyUnproductive = _denyNonproductive;

            return holder;
        }


        /// <summary>
        /// True only when the clicked item belongs to a selection whose size is not one; a single
        /// selected row, a click outside the selection, or a null selection all return false.
        /// </summary>
        private bool IsMultiSelection(StdHolder item)
        {
            if (SelectedStunden != null && item != null && SelectedStunden.Count != 1)
            {
                foreach (StdHolder s in SelectedStunden)
                {
                    if (s == item)
                        return true;
                }
            }

            return false;
        }


        /// <summary>
        /// For StdHolder rows, a failed DataChecked marks the row invalid and returns before
        /// UpdateStd; only rows that pass are written back through UpdateStd.
        /// </summary>
        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            if (args.Row.Item is StdHolder holder)
            {
                // A failed check marks the row invalid, and the row is then not saved.
                if (!holder.DataChecked(args))
                {
                    args.IsValid = false;
                    return;
                }

                holder.UpdateStd();
            }
        }

        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            if (Sec.IsModelReadOnly)
                return;
            
            // When the user declines the question, the grid's delete is cancelled and the rows
            // remain.
            args.Cancel = !DeleteStunden(args.Items);
        }


        /// <summary>
        /// Asks once for the whole set; after confirmation, every unreleased row is deleted and
        /// removed from Stunden, and released rows are kept.
        /// </summary>
        private bool DeleteStunden(IEnumerable<object> stunden)
        {
            if (BDEMessage.ShowQuestion("Wollen Sie die selektierten Stunden wirklich löschen?"))
            {
                // A copy of the sequence is iterated so that removing rows from Stunden cannot
                // interfere with enumerating the source.
                foreach (StdHolder s in stunden.ToList())
                {
                    if (!s.Freigabe)
                    {
                        s.Delete();
                        Stunden.Remove(s);
                    }
                }
                // True is returned once the user confirms, also when released rows were skipped.
                return true;
            }
            else
                return false;
        }
    }
}
