using System;
using System.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Holds one ticket's values in settable properties, plus three read-only properties that join
    /// some of them into multi-line text.
    /// </summary>
    public class TicketDataItem
    {
        public string Title { get; set; }
        public int Nr { get; set; }
        public string Start { get; set; }
        public string Ersteller { get; set; }
        public string Zuständig { get; set; }
        public string Kategorie { get; set; }
        public string Projekt { get; set; }
        public string Kunde { get; set; }
        public string Kontakt { get; set; }
        public string Betreff { get; set; }
        public string Status { get; set; }
        public string Prio { get; set; }
        /// <summary>
        /// Nullable, so a missing value is kept apart from zero; StPrEr prints a missing value as
        /// an empty string.
        /// </summary>
        public double? Erledigt { get; set; }
        public string Fällig { get; set; }
        public string Abschluss { get; set; }
        /// <summary>
        /// Gives Ersteller and Zuständig on two lines, recomputed on each read; a null part
        /// concatenates as empty.
        /// </summary>
        public string ErZu
        {
            get
            {
                return Ersteller + Environment.NewLine + Zuständig;
            }
        }
        public string StPrEr
        {
            get
            {
                // For example, Status "Offen", Prio "Hoch" and Erledigt 0.5 give three lines, the
                // number formatted with the current culture.
                return Status + Environment.NewLine + Prio + Environment.NewLine + Erledigt.ToString();
            }
        }
        public string FaAb
        {
            get
            {
                // Fällig above Abschluss, with nulls rendered empty like the other joined
                // properties.
                return Fällig + Environment.NewLine + Abschluss;
            }
        }
        public Image Image { get; set; }
        public string ProjektWidth { get; set; }
        public string KundeWidth { get; set; }
        public string KontaktPos { get; set; }
        public string BetreffWidth { get; set; }
        public string StPrErPos { get; set; }
        public string FaAbPos { get; set; }
        public string BetreffPos { get; set; }
    }
}
