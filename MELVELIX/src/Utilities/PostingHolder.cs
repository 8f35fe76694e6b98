using System;
using BDEModel;
using TopalServerAPI;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// One creditor posting read from Topal that is not yet in BDE, with the project part and
    /// supplier it is to be assigned to.
    /// </summary>
    public class PostingHolder
    {
        public int TopalRechnungsId { get; set; }
        public string RechnungNr { get; set; }
        public decimal Betrag { get; set; }
        public DateTime Date { get; set; }
        public string Text { get; set; }
        public string Mandant { get; set; }
        public Invoice Inv { get; set; }
        public string Esr { get; set; }
        public string LieferantName { get; set; }
        public int LieferantId { get; set; }
        public adr Lieferant { get; set; }
        public v_projab_alle VProjAb { get; set; }

        /// <summary>
        /// The posting text split at ';': the first part names the project part.
        /// </summary>
        public string[] HelpTextList { get; set; }
        public int HelpPartyNum { get; set; }
    }
}
