/*
 * Checks a ticket for four required fields (responsible user, category, contact and due date) and
 * reports every one that is missing, not just the first. When grid validation args are supplied,
 * each failure becomes a cell validation result and marks the row invalid. Without args, all
 * messages are joined and shown in one error box. Either way, the return value is true only if no
 * check failed.
 */
using System;
using Telerik.Windows.Controls;

namespace MELVELIX.Utilities
{
    public static class Validating
    {
        public static bool TicketValidated(BDEModel.ticket t, GridViewRowValidatingEventArgs args)
        {
            string retstr = "";
            // Set to valid first, so the row counts as valid unless one of the checks below fails.
            if (args != null)
                args.IsValid = true;

            string emsg = "";
            // A user id of 0 counts as unassigned.
            if (t.user_id_zustaendig == 0)
            {
                emsg = "Die zuständige Person darf nicht leer sein!";
                if(args != null)
                {
                    args.ValidationResults.Add(new GridViewCellValidationResult() {ErrorMessage = emsg, PropertyName = "Ticket.user_id_zustaendig" });
                    args.IsValid = false;
                }
                // Messages are collected one per line. Example: a missing responsible person and a
                // missing due date give two lines, and the method returns false.
                retstr = retstr + emsg + System.Environment.NewLine;
            }

            if (t.txt_id_meldung == null)
            {
                emsg = "Die Kategorie darf nicht leer sein!";
                if(args != null)
                {
                    args.ValidationResults.Add(new GridViewCellValidationResult() {ErrorMessage = emsg, PropertyName = "Ticket.txt_id_meldung" });
                    args.IsValid = false;
                }
                retstr = retstr + emsg + System.Environment.NewLine;
            }

            if (string.IsNullOrEmpty(t.ticket_kontakt))
            {
                emsg = "Der Kontakt darf nicht leer sein!";
                if(args != null)
                {
                    // The grid error for the contact check is attached to the property name
                    // Ticket.adr_id_kontakt.
                    args.ValidationResults.Add(new GridViewCellValidationResult() {ErrorMessage = emsg, PropertyName = "Ticket.adr_id_kontakt" });
                    args.IsValid = false;
                }
                retstr = retstr + emsg + System.Environment.NewLine;
            }

            if (t.ticket_termin == null)
            {
                emsg = "Die Fälligkeit darf nicht leer sein!";
                if(args != null)
                {
                    args.ValidationResults.Add(new GridViewCellValidationResult() {ErrorMessage = emsg, PropertyName = "Ticket.ticket_termin" });
                    args.IsValid = false;
                }
                retstr = retstr + emsg + System.Environment.NewLine;
            }

            // When args are present, the messages go only into args.ValidationResults and no box
            // is shown.
            if (args == null && retstr.Length > 0)
                BDEMessage.ShowError(retstr);

            return retstr.Length == 0;
        }
    }
}
