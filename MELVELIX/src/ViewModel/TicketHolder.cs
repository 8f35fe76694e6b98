/*
 * Wraps one ticket entity, checks that its required fields are filled, and writes it to the
 * database when its Controlliert flag changes. The Controlliert setter calls TicketValidated
 * without grid arguments, so failures are shown in a message box. A grid row validation passes its
 * arguments instead, so the same checks mark cells.
 */
using System;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
  public class TicketHolder : BaseViewModel
  {
    public ticket Ticket { get; set; }
    public bool Controlliert
    {
      get => Ticket.ticket_controlliert;
      set
      {
        if (Ticket.ticket_controlliert != value)
        {
          if (value)
          {
            // Only switching the flag on is validated. On failure the entity is left unchanged,
            // and the notification makes a bound control read the old value again.
            if (!TicketValidated(null))
            {
              OnPropertyChanged(() => Controlliert);
              return;
            }
          }
          Ticket.ticket_controlliert = value;
          // An id of 0 is treated as a ticket not yet stored, so it is added rather than updated
          // before SaveChanges runs.
          if (Ticket.ticket_id == 0)
            DBService.BDE.AddToticket(Ticket);
          else
            DBService.BDE.UpdateObject(Ticket);
          DBService.BDE.SaveChanges();
          OnPropertyChanged(() => Controlliert);
        }
      }
    }
    /// <summary>
    /// Checks four required fields and collects one error line per failure. With args, each failure
    /// also becomes a cell result and marks the row invalid; without args, the joined text is shown
    /// once. A ticket missing only its contact yields one line and returns false.
    /// </summary>
    public bool TicketValidated(GridViewRowValidatingEventArgs args)
    {
      string msg = "";
      if (args != null)
        args.IsValid = true;
      if (Ticket.user_id_zustaendig == null)
      {
        string error = "Die zuständige Person darf nicht leer sein!";
        if (args != null)
        {
          args.ValidationResults.Add(new GridViewCellValidationResult { ErrorMessage = error, PropertyName = "Ticket.user_id_zustaendig" });
          args.IsValid = false;
        }
        msg += error + Environment.NewLine;
      }
      if (Ticket.txt_id_meldung == null)
      {
        string error = "Die Kategorie darf nicht leer sein!";
        if (args != null)
        {
          args.ValidationResults.Add(new GridViewCellValidationResult { ErrorMessage = error, PropertyName = "Ticket.txt_id_meldung" });
          args.IsValid = false;
        }
        msg += error + Environment.NewLine;
      }
      if (string.IsNullOrEmpty(Ticket.ticket_kontakt))
      {
        string error = "Der Kontakt darf nicht leer sein!";
        if (args != null)
        {
          args.ValidationResults.Add(new GridViewCellValidationResult { ErrorMessage = error, PropertyName = "Ticket.adr_id_kontakt" });
          args.IsValid = false;
        }
        msg += error + Environment.NewLine;
      }
      if (Ticket.ticket_termin == null)
      {
        string error = "Die Fälligkeit darf nicht leer sein!";
        if (args != null)
        {
          args.ValidationResults.Add(new GridViewCellValidationResult { ErrorMessage = error, PropertyName = "Ticket.ticket_termin" });
          args.IsValid = false;
        }
        msg += error + Environment.NewLine;
      }
      if (args == null && msg.Length > 0)
        BDEMessage.ShowError(msg);
      return msg.Length == 0;
    }
  }
}
