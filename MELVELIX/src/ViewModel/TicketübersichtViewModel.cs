/*
 * Backs a ticket list screen. It loads tickets that are not controlled into Tickets and narrows
 * them by a free-text filter. It also offers new, delete and open-project menu actions, validates
 * and saves edited grid rows, and prints the grid's items to a report. Update must run first: it
 * creates Tickets and fills Projekte and Users, and Reload does nothing before that. Sec decides
 * which tickets are loaded and which may be changed. Project changes arrive through UpdateEvents
 * and are applied to the Projekte list, which every row holder references.
 */
using BDEModel;
using MELVELIX.Reporting;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MELVELIX.View;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
  public class TicketübersichtViewModel : BaseViewModel
  {
    private bool _isRibbonVisible;
    /// <summary>
    /// Status id given to tickets created from the context menu. It is 0 when the lookup in the
    /// constructor finds no id.
    /// </summary>
    private readonly int _newStatusId;
    private string _filter;
    /// <summary>
    /// Result of the last filter run. RedoFilter searches within this list, so successive terms
    /// narrow it further; CancelFilter sets it back to null.
    /// </summary>
    private List<v_ticket> _filteredItems;

    /// <summary>
    /// Set from outside. The new-ticket action and printing read it, and printing stays disabled
    /// while it is null or shows no items.
    /// </summary>
    public RadGridView Grid { get; set; }
    public ObservableCollectionExt<V_TicketHolder> Tickets { get; set; }
    public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
    public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }
    public RelayCommand CancelFilter { get; set; }
    public RelayCommand ExecuteFilter { get; set; }
    public RelayCommand RedoFilter { get; set; }
    public RelayCommand PrintTicket { get; set; }
    public delegate void GoToProjectDelegate(int projId);
    /// <summary>
    /// Raised with the row's project id by the open-project menu entry. Without a subscriber the
    /// entry does nothing.
    /// </summary>
    public event GoToProjectDelegate GoToProject;
    
    public TicketübersichtViewModel()
    {
      _newStatusId = TableTxt.GetIdFromTxt("ticketstatus", "ticketNew").GetValueOrDefault();
      Prio = TableTxt.GetArtAuswahl("ticketprio");
      RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
      RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
      ExecuteFilter = new RelayCommand(ExecuteFilterAction);
      RedoFilter = new RelayCommand(RedoFilterAction);
      CancelFilter = new RelayCommand(CancelFilterAction);
      PrintTicket = new RelayCommand(PrintTicketExecute, CanPrintTicketExecute);
      // Keeps Projekte in step with project inserts, renames and removals reported through
      // UpdateEvents.
      UpdateEvents.ChangeProjekteEvent += UpdateProjekte;
      ViewModelSecName = "TicketübersichtViewModel";
      LoadSecurity();
    }

    public void Update()
    {
      // First call only: creates the collection and loads users and project choices. Later calls
      // reuse these lists and reload only the tickets.
      if (Tickets == null)
      {
        Tickets = new ObservableCollectionExt<V_TicketHolder>();
        Users = DBService.BDE.user.OrderBy(o => o.user_name).ToList();
        // Project rows are read while holding the shared proj lock.
        lock (TableLock.proj_lock)
        {
          Projekte = DBService.BDE.proj
                            .OrderByDescending(o => o.proj_nr)
                            .Select(o => new ComboBoxItem {gui_name = o.proj_nr + ", " + o.proj_name, id = o.proj_id})
                            .ToList();
        }
      }
      Tickets.Clear();
      List<V_TicketHolder> tl = new List<V_TicketHolder>();
      // Users with the user-right flag get only tickets they recorded or are responsible for;
      // everyone else gets every ticket not yet controlled. Both branches order by ticket id,
      // newest first.
      if (Sec.IsUserRight)
      {
        foreach (v_ticket ticket in DBService.BDE.v_ticket
                                              .Where(o => o.ticket_controlliert == false && (o.user_id_erfasser == Utils.UserId || o.user_id_zustaendig == Utils.UserId))
                                              .OrderByDescending(o => o.ticket_id).ToList())
        {
          tl.Add(new V_TicketHolder
          {
            Ticket = ticket, Projekte = Projekte, ProjektName = ticket.proj_name, Sec = Sec
          });
        }
      }
      else
      {
        foreach (v_ticket ticket in DBService.BDE.v_ticket
                                              .Where(o => o.ticket_controlliert == false)
                                              .OrderByDescending(o => o.ticket_id))
        {
          tl.Add(new V_TicketHolder
          {
            Ticket = ticket, Projekte = Projekte, ProjektName = ticket.proj_name, Sec = Sec
          });
        }
      }
      Tickets.AddRange(tl);
    }

    public void Reload()
    {
      // Refreshes only a list that Update has already created.
      if (Tickets == null) return;
      Update();
    }

    /// <summary>
    /// Filter gesetzt
    /// </summary>
    public string Filter
    {
      get => _filter;
      set
      {
        if (_filter != value)
        {
          _filter = value;
          OnPropertyChanged(() => Filter);
        }
      }
    }

    public List<ComboBoxItem> Projekte { get; set; }
    public List<user> Users { get; set; }

    public List<txt> Prio { get; set; }

    public List<ComboBoxItem> Kunden
    {
      get
      {
        List<ComboBoxItem> kl = new List<ComboBoxItem>();
        // Built anew on every read. Each display name joins company, last name and first name
        // through GetTextWithSpace.
        foreach (adr kunde in TableAdr.KundenAdressen)
        {
          kl.Add(new ComboBoxItem
          {
            gui_name = Utils.GetTextWithSpace(kunde.adr_firma) + Utils.GetTextWithSpace(kunde.adr_nachname) + kunde.adr_vorname,
            id = kunde.adr_id
          });
        }
        return kl;
      }
    }

    /// <summary>
    /// Both lists are recomputed on every read and ordered by txt_sort, then by name.
    /// </summary>
    public List<txt> Meldung => TableTxt.Txt
                                        .Where(o => o.txt_art == "meldung")
                                        .OrderBy(o => o.txt_sort)
                                        .ThenBy(o => o.txt_name)
                                        .ToList();

    public List<txt> Status => TableTxt.Txt
                                        .Where(o => o.txt_art == "ticketstatus")
                                        .OrderBy(o => o.txt_sort)
                                        .ThenBy(o => o.txt_name)
                                        .ToList();

    /// <summary>
    /// True only for a read-only model seen by a user without the user-right flag.
    /// </summary>
    public bool IsReadOnly => Sec.IsModelReadOnly && !Sec.IsUserRight;
    /// <summary>
    /// Covers three cases. A read-only model without user right gives false. No user right gives
    /// true. With user right, the result is true only if the current user is the ticket's erfasser,
    /// zustaendig or pl.
    /// </summary>
    public bool Changable(V_TicketHolder th)
    {
      if (Sec.IsModelReadOnly && !Sec.IsUserRight) return false;
      if (!Sec.IsUserRight) return true;
      return Sec.IsUserRight && 
             (th.Ticket.user_id_erfasser == Utils.UserId || 
              th.Ticket.user_id_zustaendig == Utils.UserId || 
              th.Ticket.user_id_pl == Utils.UserId);
    }

    /// <summary>
    /// Returns null, so no menu is shown, under the same read-only rule as IsReadOnly. Otherwise
    /// New Ticket is always offered, delete only for a changeable row, and open project only for a
    /// row whose ProjektId is not 0. A null row gets only New Ticket.
    /// </summary>
    public IEnumerable GetMenuItems(V_TicketHolder th)
    {
      ObservableCollection<ContextMenuItem> cmil = new ObservableCollection<ContextMenuItem>();
      if (Sec.IsModelReadOnly && !Sec.IsUserRight) return null;
      ContextMenuItem cmi = new ContextMenuItem()
      {
        Text = "Neues Ticket",
        Action = ContextMenuActions.Ticket_Neu,
        IconPath = "/MELVELIX;component/images/clipboard_add.ico"
      };
      cmil.Add(cmi);
      if (th != null && Changable(th))
      {
        cmi = new ContextMenuItem()
        {
          Text = "Ticket löschen",
          Action = ContextMenuActions.Ticket_Löschen,
          IconPath = "/MELVELIX;component/images/clipboard_delete.ico"
        };
        cmil.Add(cmi);
      }
      if (th != null && th.ProjektId != 0)
      {
        cmi = new ContextMenuItem()
        {
          Text = "Projekt öffnen",
          Action = ContextMenuActions.Ticket_GoToProjekt,
          IconPath = "/MELVELIX;component/images/redo.ico"
        };
        cmil.Add(cmi);
      }
      return cmil;
    }

    public void MenuAction(ContextMenuItem artikelMenu, V_TicketHolder th)
    {
      switch (artikelMenu.Action)
      {
        case ContextMenuActions.Ticket_Neu:
          // The new row gets the current user as recorder, the new-ticket status and the current
          // time. Nothing here stores it; it is only inserted at the top of the list.
          V_TicketHolder nt = new V_TicketHolder
          {
            Ticket = new v_ticket
            {
              user_id_erfasser = Utils.UserId,
              txt_id_status = _newStatusId,
              ticket_time = DateTime.Now,
            },
            Projekte = Projekte, 
            Sec = Sec
          };
          Tickets.Insert(0, nt);
          if (Grid != null)
          {
            // Filters and sorts are cleared so that the inserted row is neither hidden nor moved
            // before editing starts. Editing starts on column index 3, so the grid needs at least
            // four columns.
            Grid.FilterDescriptors.Clear();
            Grid.SortDescriptors.Clear();
            Grid.CurrentItem = nt;
            Grid.CurrentColumn = Grid.Columns[3];
            Grid.BeginEdit();
          }
          break;
        case ContextMenuActions.Ticket_Löschen:
          if (BDEMessage.ShowQuestion("Wollen Sie wirklich das Ticket Nr=" + th.Ticket.ticket_id + " löschen?"))
          {
            Tickets.Remove(th);
            th.Delete();
          }
          break;
        case ContextMenuActions.Ticket_GoToProjekt:
          // th has a project id here, because GetMenuItems offers this entry only for such a row.
          GoToProject?.Invoke(th.ProjektId);
          break;
      }
    }

    /// <summary>
    /// Ribbon sichtbar
    /// </summary>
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
    /// <summary>
    /// Ribbon commands are switched by toggling IsRibbonVisible, which bound ribbon elements read.
    /// </summary>
    public override void DisableRibbonCommands()
    {
      IsRibbonVisible = false;
    }
    public override void EnableRibbonCommands()
    {
      IsRibbonVisible = true;
    }
    public void ExecuteFilterAction()
    {
      // Starts from every ticket row in the database, so earlier filter results are discarded.
      DoExecuteFilterAction(DBService.BDE.v_ticket);
    }
    public void RedoFilterAction()
    {
      // Before any filter has run, every ticket row is loaded into memory and filtered. After
      // that, it filters the last result again: filtering for "A" and then redoing with "B" keeps
      // only rows that match both.
      DoExecuteFilterAction(_filteredItems ?? DBService.BDE.v_ticket.ToList());
    }

    private bool CanPrintTicketExecute()
    {
      // Grid?.Items.IsEmpty is a nullable bool. Comparing it with false yields false when Grid is
      // null, so printing is then disabled.
      return Grid?.Items.IsEmpty == false;
    }

    private void PrintTicketExecute()
    {
      BusyIndicator.SetBusy();
      // The shared report data list is cleared first, so rows from an earlier print are not
      // repeated.
      TicketDataSource.DataItems.Clear();
      foreach (V_TicketHolder th in Grid.Items)
      {
        TicketDataSource.DataItems.Add(new TicketDataItem
        {
          Title = "Ticketübersicht",
          Nr = th.Ticket.ticket_id,
          Abschluss = $"{th.Ticket.ticket_abschluss:dd.MM.yy}",
          Start = $"{th.Ticket.ticket_time:dd.MM.yy}",
          Ersteller = th.Ticket.erfasser_name,
          Kategorie = th.Ticket.meldung_name,
          Projekt = th.ProjektName,
          Kunde = th.KundenInfo,
          Kontakt = th.Ticket.ticket_kontakt,
          Betreff = th.Ticket.ticket_betreff,
          Status = th.Ticket.status_name,
          Erledigt = th.Ticket.ticket_erledigt,
          Prio = th.Ticket.prio_name,
          Fällig = $"{th.Ticket.ticket_termin:dd.MM.yy}",
          Zuständig = th.Ticket.zustaendig_name,
          Image = TicketDataSource.Image,

          ProjektWidth = "3.6cm",
          KundeWidth = "4.5cm",
          KontaktPos = "14.8cm",
          BetreffPos = "17cm",
          BetreffWidth = "6.3cm",
          StPrErPos = "23.3cm",
          FaAbPos = "25.7cm"

        });
      }
      ReportWindow rw = new ReportWindow();
      // The viewer and the static Utils fields are set before ShowDialog, which blocks until the
      // report window closes.
      Print.RepViewer = rw.RepViewer;
      TicketReport tRep = new TicketReport();
      rw.SetReportDocument(tRep);
      Utils.SendProjId = 0;
      Utils.SendEz = false;
      Utils.SendDateiName = "Ticketübersicht";
      Utils.ReportFileName = null;
      Utils.SendReport = tRep;
      rw.ShowDialog();
    }

    private void DoExecuteFilterAction(IEnumerable<v_ticket> itemList)
    {
      BusyIndicator.SetBusy();
      // A null Filter counts as empty. Both sides are upper-cased, so matching ignores case. An
      // empty term matches every row with at least one non-null searched field, because
      // Contains("") is true.
      string flt = (Filter ?? "").ToUpper();
      Tickets.Clear();
      // Controlled tickets are always left out, even when the source list contains them, and
      // users limited to their own rights keep only the tickets Update shows them.
      _filteredItems = itemList
                       .Where(o => !o.ticket_controlliert &&
                                   (!Sec.IsUserRight || o.user_id_erfasser == Utils.UserId || o.user_id_zustaendig == Utils.UserId) &&
                                   ((o.kundeName != null && o.kundeName.ToUpper().Contains(flt)) ||
                                    (o.ticket_betreff != null && o.ticket_betreff.ToUpper().Contains(flt)) ||
                                    (o.ticket_kontakt != null && o.ticket_kontakt.ToUpper().Contains(flt)) ||
                                    (o.meldung_name != null && o.meldung_name.ToUpper().Contains(flt)) ||
                                    (o.status_name != null && o.status_name.ToUpper().Contains(flt)) ||
                                    (o.prio_name != null && o.prio_name.ToUpper().Contains(flt)) ||
                                    (o.erfasser_name != null && o.erfasser_name.ToUpper().Contains(flt)) ||
                                    (o.zustaendig_name != null && o.zustaendig_name.ToUpper().Contains(flt)) ||
                                    (o.prio_name != null && o.prio_name.ToUpper().Contains(flt)) ||
                                    (o.projstrukt_name != null && o.projstrukt_name.ToUpper().Contains(flt))))
                       .OrderByDescending(o => o.ticket_id)
                       .ToList();
      foreach (v_ticket ticket in _filteredItems)
      {
        Tickets.Add(new V_TicketHolder()
        {
          Ticket = ticket, Projekte = Projekte, ProjektName = ticket.proj_name,
          Sec = Sec
        });
      }
    }

    /// <summary>
    /// Acts only when filter text exists. It clears the text, drops the narrowed result so the next
    /// RedoFilter starts over, and reloads through Update.
    /// </summary>
    private void CancelFilterAction()
    {
      if (!string.IsNullOrEmpty(Filter))
      {
        Filter = "";
        _filteredItems = null;
        Update();
      }
    }

    /// <summary>
    /// insert true renames the entry for the project id or adds it; false removes it. Nothing
    /// happens before Update has created Projekte. Row holders reference the same list, so they see
    /// the change too.
    /// </summary>
    private void UpdateProjekte(proj item, bool insert)
    {
      if (Projekte != null)
      {
        ComboBoxItem cbi = Projekte.Where(o => o.id == item.proj_id).FirstOrDefault();
        if (insert)
        {
          if (cbi != null)
            cbi.gui_name = Utils.GetProjektGuiName(item);
          else
            Projekte.Add(new ComboBoxItem { id = item.proj_id, gui_name = Utils.GetProjektGuiName(item) });
        }
        else
        {
          if (cbi != null)
            Projekte.Remove(cbi);
        }
      }
    }

    /// <summary>
    /// In den Grid editierte Tickets auf gültigkeit prüfen und speichern falls gültig
    /// </summary>
    /// <param name="args"></param>
    private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
    {
      // Rows that are not ticket holders are ignored.
      V_TicketHolder th = args.Row.Item as V_TicketHolder;
      if (th == null) return;
      // Passing args sends failures into the grid's validation results instead of a message box.
      th.TicketValidated(args);
      if (!args.IsValid) return;
      // Saves every valid row; a null result means nothing was stored, so no change event is
      // sent.
      ticket upd = th.Save();
      if (upd != null)
      {
        UpdateEvents.ChangeTickets(upd, true);
      }
    }
    /// <summary>
    /// mit 'X' in Grid markiertes Ticket löschen
    /// </summary>
    /// <param name="args"></param>
    private void RowDeletingExecute(GridViewDeletingEventArgs args)
    {
      // alle rows canceln
      args.Cancel = true;
      // Cancel is already set, so a read-only model or a delete of several rows leaves every row
      // in place. Only a single confirmed delete that returns an entity clears it.
      if (Sec.IsModelReadOnly) return;
      if (args.Items.Count() == 1)
      {
        V_TicketHolder th = args.Items.FirstOrDefault() as V_TicketHolder;
        args.Cancel = !DeleteTicket(th);
      }
    }
    private bool DeleteTicket(V_TicketHolder th)
    {
      // Returns true only when the user confirms and Delete returns an entity. In that case the
      // row leaves the list and ChangeTickets is raised with false.
      if (BDEMessage.ShowQuestion("Wollen Sie das Ticket '" + th.Ticket.ticket_id + "' wirklich löschen?"))
      {
        ticket upd = th.Delete();
        if (upd != null)
        {
          Tickets.Remove(th);
          UpdateEvents.ChangeTickets(upd, false);
          return true;
        }
      }
      return false;

    }
  }
}
