/*
 * Backs a project's ticket tab. It loads that project's tickets into an observable list of
 * TicketHolder wrappers bound to a Telerik grid, and writes grid edits through the shared
 * DBService.BDE context. New tickets come from the context menu, go to the top of the list and
 * open in edit mode, and row validation then adds or updates them and saves. Deletions need the
 * user's confirmation and are broadcast through UpdateEvents. This view model also subscribes to
 * those events, so inserts and removals raised elsewhere are mirrored here. Printing copies the
 * grid's rows into TicketDataSource and opens a modal report window.
 */
using BDEModel;
using MELVELIX.Reporting;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.Windows.Controls;
using static MELVELIX.Utilities.Constants;
using ComboBoxItem = MELVELIX.Utilities.ComboBoxItem;

namespace MELVELIX.ViewModel
{
    public class TicketTabViewModel : BaseViewModel
    {
        /// <summary>
        /// Project whose tickets are shown. UpdateTab sets it, new tickets are stamped with it, and
        /// it filters incoming update events and selects the project named in the print title.
        /// </summary>
        private int _projId;
        /// <summary>
        /// Id of the status text 'ticketNew', resolved once in the constructor. GetValueOrDefault
        /// turns a missing lookup into 0.
        /// </summary>
        private readonly int _newStatusId;
        private bool _isRibbonVisible;
        /// <summary>
        /// Filled on the first read of Prio and then kept for this view model's lifetime without
        /// refresh.
        /// </summary>
        private List<txt> _prio;
        /// <summary>
        /// Filled on the first read of Users, sorted by user name, and then kept without refresh.
        /// </summary>
        private List<user> _users;

        /// <summary>
        /// Assigned from outside. It is used to focus new rows, to enable printing, and as the
        /// source of printed rows: these are taken from Grid.Items, not from Tickets.
        /// </summary>
        public RadGridView Grid { get; set; }

        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }

        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        public RelayCommand PrintTicketCommand { get; set; }

        public TicketTabViewModel()
        {
            Tickets = new ObservableCollection<TicketHolder>();
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
            PrintTicketCommand = new RelayCommand(PrintTicketExecute, CanPrintTicketExecute);
            _newStatusId = TableTxt.GetIdFromTxt("ticketstatus", "ticketNew").GetValueOrDefault();
            IsProjektTabView = true;
            ViewModelSecName = ProjektTabs.ticketTab.ToString();
            LoadSecurity();
            // Receives ticket changes raised anywhere through UpdateEvents. UpdateTickets ignores
            // tickets of other projects.
            UpdateEvents.ChangeTicketsEvent += UpdateTickets;
        }

        /// <summary>
        /// Reloads only when the project id changes, with the newest ticket id first. A repeated
        /// call with the same id keeps the current rows, including unsaved new ones.
        /// </summary>
        public void UpdateTab(int projId)
        {
            if (projId == _projId) return;
            Tickets.Clear();
            foreach (ticket t in DBService.BDE.ticket.Where(o => o.proj_id == projId).OrderByDescending(o => o.ticket_id).ToList())
            {
                Tickets.Add(new TicketHolder { Ticket = t, Sec = Sec });
            }
            // Set after loading, so the early-return check compares against the previously loaded
            // project.
            _projId = projId;
        }

        public bool IsRibbonVisible
        {
            get => _isRibbonVisible;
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

        public List<txt> Prio => _prio ?? (_prio = TableTxt.GetArtAuswahl("ticketprio"));

        public ObservableCollection<TicketHolder> Tickets { get; set; }

        /// <summary>
        /// Rebuilt on every read. Each customer address becomes an item whose display name joins
        /// company, last name and first name, the first two passed through GetTextWithSpace, and
        /// whose id is the address id.
        /// </summary>
        public List<ComboBoxItem> Kunden
        {
            get
            {
                var kunden = new List<ComboBoxItem>();
                foreach (adr kunde in TableAdr.KundenAdressen)
                {
                    kunden.Add(new ComboBoxItem
                    {
                        gui_name = Utils.GetTextWithSpace(kunde.adr_firma) + Utils.GetTextWithSpace(kunde.adr_nachname) + kunde.adr_vorname,
                        id = kunde.adr_id
                    });
                }
                return kunden;
            }
        }

        public List<user> Users => _users ?? (_users = DBService.BDE.user.OrderBy(o => o.user_name).ToList());

        /// <summary>
        /// Unlike Prio and Users, Meldung and Status are queried again on each read, sorted by
        /// txt_sort and then by name.
        /// </summary>
        public List<txt> Meldung => TableTxt.Txt.Where(o => o.txt_art == "meldung").OrderBy(o => o.txt_sort).ThenBy(o => o.txt_name).ToList();

        public List<txt> Status => TableTxt.Txt.Where(o => o.txt_art == "ticketstatus").OrderBy(o => o.txt_sort).ThenBy(o => o.txt_name).ToList();

        /// <summary>
        /// Returns null rather than a list for read-only users. Otherwise 'Neues Ticket' is always
        /// offered, and 'Ticket löschen' is added only when a row was passed in.
        /// </summary>
        public IEnumerable GetContextMenuItems(TicketHolder th)
        {
            var items = new ObservableCollection<ContextMenuItem>();
            if (Sec.IsModelReadOnly)
                return null;

            var item = new ContextMenuItem
            {
                Text = "Neues Ticket",
                Action = ContextMenuActions.Ticket_Neu,
                IconPath = "/MELVELIX;component/images/clipboard_add.ico"
            };
            items.Add(item);
            if (th != null)
            {
                item = new ContextMenuItem
                {
                    Text = "Ticket löschen",
                    Action = ContextMenuActions.Ticket_Löschen,
                    IconPath = "/MELVELIX;component/images/clipboard_delete.ico"
                };
                items.Add(item);
            }
            return items;
        }

        public void TicketMenuAction(ContextMenuItem artikelMenu, TicketHolder th)
        {
            switch (artikelMenu.Action)
            {
                case ContextMenuActions.Ticket_Neu:
                    // The new ticket keeps id 0, which RowValidatingExecute reads as "not yet
                    // stored". It is prefilled with the project, the current user as creator, the
                    // 'new' status and the current time.
                    var holder = new TicketHolder
                    {
                        Ticket = new ticket
                        {
                            proj_id = _projId,
                            user_id_erfasser = Utils.UserId,
                            txt_id_status = _newStatusId,
                            ticket_time = DateTime.Now
                        },
                        Sec = Sec
                    };
                    Tickets.Insert(0, holder);
                    if (Grid != null)
                    {
                        Grid.CurrentItem = holder;
                        // Opens the editor on the fourth grid column of the inserted row.
                        Grid.CurrentColumn = Grid.Columns[3];
                        Grid.BeginEdit();
                    }
                    break;
                case ContextMenuActions.Ticket_Löschen:
                    DeleteTicket(th);
                    break;
            }
        }

        private bool CanPrintTicketExecute()
        {
            // True only when a grid is set and it shows at least one row. A null grid yields null,
            // and null == false is false, so printing is disabled.
            return Grid?.Items.IsEmpty == false;
        }

        private void PrintTicketExecute()
        {
            BusyIndicator.SetBusy();
            TicketDataSource.DataItems.Clear();
            // The project is needed only for the report title. If it is not found, the title is
            // just 'Ticketübersicht '.
            v_projekteInPanelbar projekt = TableProj.AllePanelbarProjekte.FirstOrDefault(o => o.proj_id == _projId);

            // Each grid row becomes one report item. Dates use day.month.two-digit-year, and a
            // null date formats to an empty string.
            foreach (TicketHolder item in Grid.Items)
            {
                user erfasser = Users.FirstOrDefault(o => o.user_id == item.Ticket.user_id_erfasser);
                user zustaendig = Users.FirstOrDefault(o => o.user_id == item.Ticket.user_id_zustaendig);
                TicketDataSource.DataItems.Add(new TicketDataItem
                {
                    Title = "Ticketübersicht " + projekt?.proj_name,
                    Nr = item.Ticket.ticket_id,
                    Abschluss = string.Format("{0:dd.MM.yy}", item.Ticket.ticket_abschluss),
                    Start = string.Format("{0:dd.MM.yy}", item.Ticket.ticket_time),
                    Ersteller = erfasser?.user_name,
                    Kategorie = TableTxt.GetTxt(item.Ticket.txt_id_meldung).txt_name,
                    Kontakt = item.Ticket.ticket_kontakt,
                    Betreff = item.Ticket.ticket_betreff,
                    Status = TableTxt.GetTxt(item.Ticket.txt_id_status).txt_name,
                    Erledigt = item.Ticket.ticket_erledigt,
                    Prio = TableTxt.GetTxt(item.Ticket.txt_ticketprio_id).txt_name,
                    Fällig = string.Format("{0:dd.MM.yy}", item.Ticket.ticket_termin),
                    Zuständig = zustaendig?.user_name,
                    Image = TicketDataSource.Image,
                    ProjektWidth = "0cm",
                    KundeWidth = "0cm",
                    KontaktPos = "6.7cm",
                    BetreffPos = "8.9cm",
                    BetreffWidth = "14.4cm",
                    StPrErPos = "23.3cm",
                    FaAbPos = "25.7cm"
                });
            }

            // The report is handed over through static fields on Print and Utils, all set before
            // ShowDialog blocks until the window closes.
            var window = new ReportWindow();
            Print.RepViewer = window.RepViewer;
            var report = new TicketReport();
            window.SetReportDocument(report);
            Utils.SendProjId = _projId;
            Utils.SendEz = false;
            Utils.SendDateiName = "Ticketübersicht";
            Utils.ReportFileName = null;
            Utils.SendReport = report;
            window.ShowDialog();
        }

        /// <summary>
        /// On insert, the ticket is appended only if no row has the same ticket_id. Otherwise the
        /// row with that id is removed. Tickets of other projects are ignored.
        /// </summary>
        private void UpdateTickets(ticket item, bool insert)
        {
            if (item.proj_id == _projId)
            {
                TicketHolder existing = Tickets.FirstOrDefault(o => o.Ticket.ticket_id == item.ticket_id);
                if (insert)
                {
                    if (existing == null)
                        Tickets.Add(new TicketHolder { Ticket = item, Sec = Sec });
                }
                else
                {
                    if (existing != null)
                        Tickets.Remove(existing);
                }
            }
        }

        /// <summary>
        /// Runs when the grid commits a row. TicketHolder validates first and may mark the row
        /// invalid, in which case nothing is stored. Id 0 adds the ticket to the context; any other
        /// id marks it modified. SaveChanges then commits every pending change in the shared
        /// context.
        /// </summary>
        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            var holder = args.Row.Item as TicketHolder;
            if (holder == null) return;
            holder.TicketValidated(args);
            if (!args.IsValid) return;
            if (holder.Ticket.ticket_id == 0)
                DBService.BDE.AddToticket(holder.Ticket);
            else
                DBService.BDE.UpdateObject(holder.Ticket);
            DBService.BDE.SaveChanges();
        }

        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            // Cancel starts true, so the grid keeps its rows unless a deletion succeeds. Read-only
            // users and multi-row deletions are always refused.
            args.Cancel = true;
            if (Sec.IsModelReadOnly) return;
            if (args.Items.Count() == 1)
            {
                var holder = args.Items.FirstOrDefault() as TicketHolder;
                args.Cancel = !DeleteTicket(holder);
            }
        }

        /// <summary>
        /// Returns true only when the user confirms and the removal succeeds. An unsaved ticket (id
        /// 0) is only dropped from the list. A stored ticket is deleted and saved first; if that
        /// throws, the row stays and false is returned. After a successful removal the change is
        /// broadcast via UpdateEvents.
        /// </summary>
        private bool DeleteTicket(TicketHolder th)
        {
            if (BDEMessage.ShowQuestion("Wollen Sie das Ticket '" + th.Ticket.ticket_id + "' wirklich löschen?"))
            {
                try
                {
                    if (th.Ticket.ticket_id != 0)
                    {
                        DBService.BDE.DeleteObject(th.Ticket);
                        DBService.BDE.SaveChanges();
                    }
                    Tickets.Remove(th);
                    UpdateEvents.ChangeTickets(th.Ticket, false);
                }
                catch (Exception)
                {
                    BDEMessage.ShowError("Das Ticket konnte nicht gelöscht werden, da es referenziert wird.");
                    // Detaching keeps the failed delete from staying pending in the context and
                    // being retried on the next SaveChanges; attaching again keeps the
                    // still-visible row tracked so it can be edited and saved.
                    DBService.BDE.Detach(th.Ticket);
                    DBService.BDE.AttachTo("ticket", th.Ticket);
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
