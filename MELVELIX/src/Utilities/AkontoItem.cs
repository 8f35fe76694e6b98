using System;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// One down payment of an invoice with its VAT rate; stored with the DebitorHolder XML.
    /// </summary>
    [Serializable]
    public class AkontoItem
    {
        public double Betrag { get; set; }
        public double MwstValue { get; set; }
        public string MWSTName { get; set; }
    }
}
