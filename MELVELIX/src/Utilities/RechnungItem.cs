/*
 * Serializable line item whose ProjAbId, Betrag, AbschnittName and nullable MwstPflichtig go into
 * XML, while AccountId, MWSTAccountId, BetragMWST, KontoNr and the BetragStr setter are skipped by
 * the XmlSerializer.
 */
using System;
using System.Xml.Serialization;
using BDEModel;

namespace MELVELIX.Utilities
{
    [Serializable]
    public class RechnungItem
    {
        public int ProjAbId { get; set; }

        public double Betrag { get; set; }

        public string AbschnittName { get; set; }

        //Mutationen
        public bool? MwstPflichtig { get; set; }

        [XmlIgnore]
        public int AccountId;

        [XmlIgnore]
        public int MWSTAccountId;

        [XmlIgnore]
        public double BetragMWST { get; set; }

        [XmlIgnore]
        public string KontoNr { get; set; }

        [XmlIgnore]
        public string BetragStr
        {
            set
            {
                double betrag;

                // Text that fails to parse leaves Betrag unchanged; parsing follows the current
                // culture.
                if (double.TryParse(value, out betrag))
                {
                    Betrag = betrag;
                }
            }
        }
    }
}
