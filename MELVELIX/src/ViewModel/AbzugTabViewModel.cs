/*
 * Loads and edits the deductions (abzug rows) of one project for a grid tab. UpdateTab first
 * refreshes the active project structures, then rebuilds Abzuege from the v_abzug view, wrapping
 * each row in an AbzugHolder. Every holder shares this model's structure list, follow-up list and
 * VAT list, and the Abzuege collection itself. New entries come from the context menu through
 * MenuAction and are saved at once. Deletions come from the grid's RowDeleting command or from the
 * menu, and both go through DeleteAbzug. UpdateTab must run before the menu is used, because it
 * sets the default structure for new entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using Telerik.Windows.Controls;
using BD = MELVELIX.Utilities.BDEMessage;
using CM = MELVELIX.Utilities.Constants;
using GalaSoft.MvvmLight.Command;

namespace MELVELIX.ViewModel
{
    public class AbzugTabViewModel : BaseViewModel
    {
        private int _projektId;
        /// <summary>
        /// Structure that new deductions are attached to: the first active structure by name, or 0
        /// when the project has none, which hides the "Neuer Abzug" menu entry.
        /// </summary>
        private int _projStruktId;
        private string _projStruktName;
        /// <summary>
        /// Follow-up structures of the project (projstrukt_idfrom set) whose status is not the
        /// offer status Absage, Aktiv or Auftrag; handed to every holder.
        /// </summary>
        private List<projstrukt> _nachtragliste;
        /// <summary>
        /// Rows of v_projrabatt for the project, handed to every holder as its MwstListe.
        /// </summary>
        private List<v_projrabatt> _mwstliste;


        /// <summary>
        /// Rows bound to the grid; each holder also keeps a reference to this same collection as
        /// Abzugliste.
        /// </summary>
        public ObservableCollection<AbzugHolder> Abzuege { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }



        /// <summary>
        /// Active structures (order or offer status Aktiv) of the current project, sorted by name;
        /// replaced on each UpdateTab and shared by all holders.
        /// </summary>
        public List<projstrukt> ProjStrukturen { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public AbzugTabViewModel()
        {
            Abzuege = new ObservableCollection<AbzugHolder>();
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);

            IsProjektTabView = true;
            ViewModelSecName = CM.ProjektTabs.abzugTab.ToString();
            LoadSecurity();
        }

        /// <summary>
        /// Click auf einen Tab
        /// </summary>
        /// <param name="projektId"></param>
        public void UpdateTab(int projektId)
        {
            _projektId = projektId;
            // Runs before the holders are built so that they receive the new ProjStrukturen list
            // and the default structure is reset for this project.
            InitTeilprojekte();
            Abzuege.Clear();

            _nachtragliste = (from o in DBService.BDE.projstrukt
                              where o.proj_id == projektId && o.projstrukt_idfrom != null
                                               && o.txt_projstatus_id != TableTxt.GetOfferteStatusAbsageId()
                                               && o.txt_projstatus_id != TableTxt.GetOfferteStatusAktivId()
                                               && o.txt_projstatus_id != TableTxt.GetOfferteStatusAuftragId()
                              select o).ToList();

            _mwstliste = (from o in DBService.BDE.v_projrabatt
                          where o.proj_id == projektId
                          select o).ToList();

            // Sorted by structure name, then position, then id, so the rows of one structure stay
            // together in position order.
            foreach (v_abzug abzug in (from o in DBService.BDE.v_abzug
                                       where o.proj_id == _projektId
                                       orderby o.projstrukt_name, o.abzug_pos, o.abzug_id
                                       select o).ToList())
            {
                // Only deductions whose structure is Aktiv as an order or as an offer can be
                // edited or deleted; all others are shown disabled.
                bool fl = (abzug.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId() || abzug.txt_projstatus_id == TableTxt.GetOfferteStatusAktivId());

                // The view row is copied into a new abzug entity that is not added to the context
                // here, so loading does not create database rows.
                Abzuege.Add(new AbzugHolder
                {
                    Abzug = new abzug
                    {
                        abzug_fix = abzug.abzug_fix,
                        abzug_id = abzug.abzug_id,
                        abzug_pos = abzug.abzug_pos,
                        abzug_text = abzug.abzug_text,
                        abzug_value = abzug.abzug_value,
                        abzug_mitMwst = abzug.abzug_mitMwst,
                        projstrukt_id = abzug.projstrukt_id
                    },
                    IsLoaded = false,
                    Projstruktur = ProjStrukturen,
                    ProjStruktName = abzug.projstrukt_name,
                    ProjId = _projektId,
                    IsEnabled = fl,
                    Abzugliste = Abzuege,
                    Nachtragliste = _nachtragliste,
                    MwstListe = _mwstliste,
                    ReadOnly = Sec.IsModelReadOnly
                });
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when the model is read-only. The add entry
        /// appears only when an active structure exists; the delete entry appears when a row was
        /// clicked and is disabled for rows that are not editable.
        /// </summary>
        public IEnumerable GeMenuItems(AbzugHolder ah)
        {
            ObservableCollection<ContextMenuItem> list = new ObservableCollection<ContextMenuItem>();

            if (Sec.IsModelReadOnly) return null;

            if (_projStruktId != 0)
            {
                ContextMenuItem artikelMenu = new ContextMenuItem
                {
                    Text = "Neuer Abzug",
                    Action = CM.ContextMenuActions.Abzug_Neu,
                    IconPath = @"/MELVELIX;component/images/add.ico"
                };
                list.Add(artikelMenu);
            }

            if (ah != null)
            {
                ContextMenuItem artikelMenu = new ContextMenuItem
                {
                    Text = "Abzug löschen",
                    Action = CM.ContextMenuActions.Abzug_Löschen,
                    IconPath = @"/MELVELIX;component/images/delete.ico",
                    IsEnabled = ah.IsEnabled
                };
                list.Add(artikelMenu);
            }
            return list;
        }

        /// <summary>
        /// Handles the two deduction actions; any other action only sets the busy indicator.
        /// </summary>
        public void MenuAction(ContextMenuItem artikelMenu, AbzugHolder ah)
        {
            BusyIndicator.SetBusy();
            switch (artikelMenu.Action)
            {
                case CM.ContextMenuActions.Abzug_Neu:
                    // A new deduction belongs to the default structure chosen in InitTeilprojekte
                    // and takes its position from GetNextIndex.
                    AbzugHolder abzug = new AbzugHolder
                    {
                        Abzug = new abzug
                        {
                            abzug_fix = false,
                            abzug_pos = GetNextIndex(),
                            abzug_text = "",
                            abzug_value = 0,
                            projstrukt_id = _projStruktId
                        },
                        IsLoaded = true,
                        ProjStruktName = _projStruktName,
                        Projstruktur = ProjStrukturen,
                        ProjId = _projektId,
                        IsEnabled = true,
                        Abzugliste = Abzuege,
                        Nachtragliste = _nachtragliste,
                        MwstListe = _mwstliste,
                        ReadOnly = false
                    };
                    // Saved immediately so the row exists in the database before it is shown; it
                    // is inserted at the top of the list, not in sorted order.
                    DBService.BDE.AddToabzug(abzug.Abzug);
                    DBService.BDE.SaveChanges();

                    Abzuege.Insert(0, abzug);
                    break;

                case CM.ContextMenuActions.Abzug_Löschen:
                    DeleteAbzug(ah);
                    break;

            }
        }

        /// <summary>
        /// Laden aller aktiven Teilprojekte
        /// </summary>
        private void InitTeilprojekte()
        {
            // Reset first so that a project without active structures leaves the id at 0 and the
            // name empty.
            _projStruktId = 0;
            _projStruktName = "";
            ProjStrukturen = (from o in DBService.BDE.projstrukt
                              where o.proj_id == _projektId
                              && (o.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId() || o.txt_projstatus_id == TableTxt.GetOfferteStatusAktivId())
                              orderby o.projstrukt_name
                              select o).ToList();
            if (ProjStrukturen.Count > 0)
            {
                // The first element of the name-sorted list becomes the default target for new
                // deductions.
                _projStruktId = ProjStrukturen.First().projstrukt_id;
                _projStruktName = ProjStrukturen.First().projstrukt_name;
            }
        }

        /// <summary>
        /// gibt den nächsten Index zurück
        /// </summary>
        /// <returns></returns>
        private int GetNextIndex()
        {
            // Scans all loaded entries for the largest abzug_pos and never goes below 1: no
            // entries give 1, and positions 3 and 7 give 7.
            int maxIndex = 1;
            foreach (AbzugHolder abzug in Abzuege)
            {
                maxIndex = Math.Max(maxIndex, abzug.Abzug.abzug_pos);
            }

            return maxIndex;
        }

        /// <summary>
        /// Löschen einer Position
        /// </summary>
        /// <param name="args"></param>
        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            // Cancel is set first so the grid never removes the row by itself. It is cleared only
            // when exactly one row was selected and DeleteAbzug succeeded. Read-only models and
            // multi-row selections always stay cancelled.
            args.Cancel = true;
            if (Sec.IsModelReadOnly) return;

            if (args.Items.Count() == 1)
            {
                AbzugHolder ah = args.Items.FirstOrDefault() as AbzugHolder;
                args.Cancel = !DeleteAbzug(ah);
            }
        }

        private bool DeleteAbzug(AbzugHolder ah)
        {
            // Disabled rows are refused before the user is asked. A declined question or a failing
            // ah.Delete() also returns false and leaves the row in Abzuege.
            if (!ah.IsEnabled) return false;

            if (!BD.ShowQuestion("Wollen Sie wirklich den Abzug löschen?"))
                return false;

            if (ah.Delete())
            {
                Abzuege.Remove(ah);
                return true;
            }

            return false;
        }
    }
}
