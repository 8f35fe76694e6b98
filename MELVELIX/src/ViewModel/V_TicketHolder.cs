/*
 * Wraps one v_ticket row for editing and exposes bindable properties that raise change
 * notifications and write straight into that row. Nothing reaches the database until Save runs.
 * Save copies the row's fields through InitTicket into a tracked ticket entity on the shared
 * DBService.BDE context, creating one or looking it up by id, and then commits. Setting
 * Controlliert to true runs TicketValidated first and saves at once if it passes. Ticket must be
 * assigned before most members are used, and ProjektId also needs Projekte to be filled.
 */
#region Using Directives

using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Controls;

#endregion

namespace MELVELIX.ViewModel
{
    public class V_TicketHolder : BaseViewModel
    {
        #region === PROPERTIES ===

        /// <summary>
        /// Das aktuelle v_ticket
        /// </summary>
        public v_ticket Ticket { get; set; }

        /// <summary>
        /// IsEnabled
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // Short-circuit matters here: when the model is not read-only, Ticket is never
                // read. Otherwise editing needs the user right plus the current user being the
                // recorder, the responsible person or the user_id_pl user.
                return Sec.IsModelReadOnly == false
                    || (Sec.IsUserRight
                        && ((Ticket.user_id_erfasser == Utils.UserId)
                            || (Ticket.user_id_zustaendig == Utils.UserId)
                            || (Ticket.user_id_pl == Utils.UserId)));
            }
        }

        /// <summary>
        /// Liste mit Projekten
        /// </summary>
        public List<ComboBoxItem> Projekte { get; set; }

        /// <summary>
        /// Aktuell ausgewähltes Projekt für RadComboBox
        /// Wir laden uns das aktuelle Projekt und speichern es in eine Property damit alle Propertychanged funktionieren 
        /// und wir die 'project' Tabelle danach wieder freigeben können
        /// </summary>
        private string _projektName;

        public String ProjektName
        {
            get { return _projektName; }
            set
            {
                // Raising the event only on a real change avoids redundant UI refreshes when the
                // same name is assigned again.
                if (_projektName != value)
                {
                    _projektName = value;
                    OnPropertyChanged(() => ProjektName);
                }
            }
        }

        /// <summary>
        /// Get-/Setz- Methode der Projekt-Id
        /// </summary>
        public Int32 ProjektId
        {
            get { return Ticket.proj_id; }
            set
            {
                if (Ticket.proj_id != value)
                {
                    Ticket.proj_id = value;
                    OnPropertyChanged(() => ProjektId);

                    // The customer name is looked up again for the new project. If no helper row
                    // exists, kundeName becomes "" instead of keeping the old project's customer.
                    var k = DBService.BDE.v_kundeNameHelp.Where(o => o.proj_id == Ticket.proj_id).FirstOrDefault();
                    if (k != null)
                        Ticket.kundeName = k.kundeName;
                    else
                        Ticket.kundeName = "";

                    // This throws if Projekte is null. For example, setting ProjektId to 5 with no
                    // entry whose id is 5 leaves ProjektName as "".
                    var p = Projekte.Where(o => o.id == Ticket.proj_id).FirstOrDefault();
                    if (p != null)
                        ProjektName = p.gui_name;
                    else
                        ProjektName = "";
                }
            }
        }

        /// <summary>
        /// Kunden-Stammdaten
        /// </summary>
        public string KundenInfo
        {
            get
            {
                return Utils.GetKundenInfo(Ticket);
            }
        }

        /// <summary>
        /// Controlliert-Checkbox
        /// </summary>
        public Boolean Controlliert
        {
            get
            {
                return Ticket.ticket_controlliert;
            }
            set
            {
                // Returning early on an unchanged value prevents a needless Save each time the
                // binding writes back.
                if (Ticket.ticket_controlliert == value)
                    return;

                // Validation runs only when checking the box, and with null args it shows a
                // message box. On failure the event still fires, so the bound checkbox re-reads
                // the unchanged false value and unchecks itself.
                if (value && TicketValidated(null) == false) // Wenn auf true gesetzt wird dann Validieren...
                {
                    OnPropertyChanged(() => Controlliert);
                    return;
                }

                Ticket.ticket_controlliert = value;
                OnPropertyChanged(() => Controlliert);

                // Every accepted change, including unchecking, is stored immediately without any
                // further validation.
                Save();
            }
        }

        #endregion
        #region === METHODS ===

        /// <summary>
        /// Speicherung von Ticket. 
        /// Return ticket (wenn Save() beendet wird kann jede externe Funktion die änderung noch intus haben)
        /// </summary>
        public ticket Save()
        {
            ticket t;

            // An id of 0 marks a row that was never stored, so a new entity is created and added
            // for insert.
            if (Ticket.ticket_id == 0)
            {
                t = new ticket();
                InitTicket(Ticket, t);
                DBService.BDE.AddToticket(t);
            }
            else
            {
                // If no stored row matches, t stays null. In that case nothing is copied,
                // SaveChanges still commits any other pending context changes, and null is
                // returned.
                t = DBService.BDE.ticket
                   .Where(o => o.ticket_id == Ticket.ticket_id)
                   .FirstOrDefault();

                if (t != null)
                {
                    InitTicket(Ticket, t);
                    DBService.BDE.UpdateObject(t);
                }
            }

            try
            {
                // After an insert the store-generated id is copied back, so the next Save updates
                // this row instead of inserting a duplicate.
                DBService.BDE.SaveChanges();

                // Nachfolgende ticket_id gültid machen...
                if (t != null)
                    Ticket.ticket_id = t.ticket_id;
            }
            catch (Exception)
            {
                // Detaching removes the failed entity from the shared context so later SaveChanges
                // calls do not retry it. The method still returns t after the error.
                DBService.BDE.Detach(t);
                BDEMessage.ShowError("Das Ticket konnte nicht gespeichert werden!");
            }

            return t;
        }

        /// <summary>
        /// Ticket löschen
        /// </summary>
        public ticket Delete()
        {
            // With no matching row, for example an unsaved ticket, nothing is deleted and null is
            // returned.
            var t = DBService.BDE.ticket
                .Where(o => o.ticket_id == Ticket.ticket_id)
                .FirstOrDefault();

            if (t != null)
            {
                try
                {
                    DBService.BDE.DeleteObject(t);
                    DBService.BDE.SaveChanges();
                }
                catch (Exception)
                {
                    // The entity is detached so the failed deletion does not stay pending on the
                    // shared context.
                    DBService.BDE.Detach(t);
                    BDEMessage.ShowError("Das Ticket konnte nicht gelöscht werden!");
                }
            }
            return t;
        }
        #endregion
        #region === VALIDATION ===

        /// <summary>
        /// Ticket validieren
        /// </summary>
        public bool TicketValidated(GridViewRowValidatingEventArgs args)
        {
            // s gathers one line per failed rule, and the ticket is valid only if it ends up
            // empty.
            string s = "";

            // When called from a grid, the row starts valid, and each failed rule adds a cell
            // result and marks the row invalid.
            if (args != null)
                args.IsValid = true; // Default true

            string n;

            if (Ticket.proj_id == 0)
            {
                n = "Das Projekt darf nicht leer sein!";
                if (args != null)
                {
                    // PropertyName holds binding paths, so this error is attached to the ProjektId
                    // property and the others to Ticket fields.
                    args.ValidationResults.Add(new GridViewCellValidationResult
                    {
                        ErrorMessage = n,
                        PropertyName = "ProjektId"
                    });
                    args.IsValid = false;
                }
                s += n + Environment.NewLine;
            }
            if (Ticket.user_id_zustaendig == null)
            {
                n = "Die zuständige Person darf nicht leer sein!";
                if (args != null)
                {
                    args.ValidationResults.Add(new GridViewCellValidationResult
                    {
                        ErrorMessage = n,
                        PropertyName = "Ticket.user_id_zustaendig"
                    });
                    args.IsValid = false;
                }
                s += n + Environment.NewLine;
            }
            if (Ticket.txt_id_meldung == null)
            {
                n = "Die Kategorie darf nicht leer sein!";
                if (args != null)
                {
                    args.ValidationResults.Add(new GridViewCellValidationResult
                    {
                        ErrorMessage = n,
                        PropertyName = "Ticket.txt_id_meldung"
                    });
                    args.IsValid = false;
                }
                s += n + Environment.NewLine;
            }
            // Both null and an empty contact string count as missing.
            if (string.IsNullOrEmpty(Ticket.ticket_kontakt))
            {
                n = "Der Kontakt darf nicht leer sein!";
                if (args != null)
                {
                    args.ValidationResults.Add(new GridViewCellValidationResult
                    {
                        ErrorMessage = n,
                        PropertyName = "Ticket.adr_id_kontakt"
                    });
                    args.IsValid = false;
                }
                s += n + Environment.NewLine;
            }
            if (Ticket.ticket_termin == null)
            {
                n = "Die Fälligkeit darf nicht leer sein!";
                if (args != null)
                {
                    args.ValidationResults.Add(new GridViewCellValidationResult
                    {
                        ErrorMessage = n,
                        PropertyName = "Ticket.ticket_termin"
                    });
                    args.IsValid = false;
                }
                s += n + Environment.NewLine;
            }
            // Without grid args the collected messages are shown in a single box. For example,
            // proj_id 0 plus a null ticket_termin gives two lines, and the method returns false.
            if (args == null && s.Length > 0)
                BDEMessage.ShowError(s);

            return (s.Length == 0);
        }
        #endregion

        #region === METHODS ===

        /// <summary>
        /// Tranfers from v_ticket to ticket
        /// </summary>
        private void InitTicket(v_ticket vt, ticket t)
        {
            // Only the fields listed here are written to the table, so view-only values such as
            // kundeName, and ticket_id itself, never reach the ticket entity.
            t.projstrukt_id = vt.projstrukt_id;
            t.ticket_abschluss = vt.ticket_abschluss;
            t.ticket_betreff = vt.ticket_betreff;
            t.ticket_controlliert = vt.ticket_controlliert;
            t.proj_id = vt.proj_id;
            t.ticket_erledigt = vt.ticket_erledigt;
            t.ticket_kontakt = vt.ticket_kontakt;
            t.txt_ticketprio_id = vt.txt_ticketprio_id;
            t.ticket_termin = vt.ticket_termin;
            t.ticket_time = vt.ticket_time;
            t.txt_id_meldung = vt.txt_id_meldung;
            t.txt_id_status = vt.txt_id_status;
            t.user_id_erfasser = vt.user_id_erfasser;
            t.user_id_zustaendig = vt.user_id_zustaendig;
        }
        #endregion
    }
}
