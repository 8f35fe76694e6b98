/*
 * Holds the project data for splitting an invoice and offers the lists to choose from. Währungen
 * gets the currencies from TableTxt anew on each read. Adressen loads the project's address rows
 * on first read and stores them in ProjAdressen as a side effect. It builds one AuswahlItem per
 * distinct address id and caches the result.
 */
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;

namespace MELVELIX.ViewModel
{
    public class SplitRechnungViewModel
    {
        public int ProjId { get; set; }
        public string PNr { get; set; }
        public string PName { get; set; }
        public string TpName { get; set; }
        public int TxtId { get; set; }
        public AuswahlItem SelectedItem { get; set; }
        public List<projadr> ProjAdressen { get; set; }

        public List<txt> Währungen
        {
            get { return TableTxt.GetWährungen(); }
        }

        private List<AuswahlItem> _adressen;

        public List<AuswahlItem> Adressen
        {
            get
            {
                if (_adressen == null)
                {
                    // kids holds the address ids already added, so only the first row per id is
                    // used, including its KatId and KatIdIntern. For example, rows with ids 5, 8
                    // and 5 give two items.
                    HashSet<int> kids = new HashSet<int>();
                    _adressen = new List<AuswahlItem>();
                    ProjAdressen = DBService.BDE.projadr.Where(o => o.proj_id == ProjId).ToList();
                    foreach (var projAdr in ProjAdressen)
                    {
                        // A null adr_id counts as 0, so all rows without an address merge into one
                        // item with Id 0.
                        if (!kids.Contains(projAdr.adr_id.GetValueOrDefault()))
                        {
                            _adressen.Add(new AuswahlItem { Id = projAdr.adr_id.GetValueOrDefault(), Name = Utils.GetAdresse(projAdr.adr_id.GetValueOrDefault()), KatId = projAdr.kat_id, KatIdIntern = projAdr.kat_id_intern });
                            kids.Add(projAdr.adr_id.GetValueOrDefault());
                        }
                    }
                }
                return _adressen;
            }
        }
    }
}
