/*
 * Wraps one deduction row (abzug) of a project structure, writes each edited field straight to the
 * BDE data context and works out the structure's net (Brutto) and VAT-inclusive (Total) amounts.
 * Changing the value, position, fixed flag or VAT flag saves the row, recomputes through SetTotal
 * and then copies the new figures to the other holders in Abzugliste with the same ProjStruktId,
 * since all deductions of one structure end in one sum. SetTotal reads ProjId, Nachtragliste,
 * MwstListe and Abzugliste, and the ProjStruktId setter reads Projstruktur, so these must be set
 * before a total is read or a field is changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;

namespace MELVELIX.ViewModel
{
    public class AbzugHolder : BaseViewModel
    {
        private string _projStruktName;
        /// <summary>
        /// Cached results of SetTotal; null means not yet computed, so the first read of Brutto or
        /// Total starts the calculation.
        /// </summary>
        private double? _brutto;
        private double? _total;

        /// <summary>
        /// The entity being edited; Save and Delete may replace it with the instance tracked by the
        /// data context.
        /// </summary>
        public abzug Abzug { get; set; }
        /// <summary>
        /// False until Save or Delete has swapped Abzug for the context's tracked instance; while
        /// false, both look the row up by abzug_id first.
        /// </summary>
        public bool IsLoaded { get; set; }
        public List<projstrukt> Projstruktur { get; set; }
        public bool IsEnabled { get; set; }
        public int ProjId { get; set; }
        /// <summary>
        /// All deduction holders on the page; SetTotal applies those with the same ProjStruktId,
        /// and UpdateAlleAnderenAbzuege pushes new totals to them.
        /// </summary>
        public ObservableCollection<AbzugHolder> Abzugliste { get; set; }
        /// <summary>
        /// Supplement structures; those whose projstrukt_idfrom equals this ProjStruktId add their
        /// offer total to the base sum.
        /// </summary>
        public List<projstrukt> Nachtragliste { get; set; }
        /// <summary>
        /// Per-structure discount and VAT rate, looked up by projstrukt_id in SetTotal.
        /// </summary>
        public List<v_projrabatt> MwstListe { get; set; }
        public string Text
        {
            get { return Abzug.abzug_text; }
            set
            {
                if (Abzug.abzug_text != value)
                {
                    Abzug.abzug_text = value;
                    // Text does not enter the calculation, so it is saved without recomputing
                    // totals.
                    Save();
                    OnPropertyChanged(() => Text);
                }
            }
        }
        public bool ReadOnly { get; set; }
        public bool MitMwst
        {
            get { return Abzug.abzug_mitMwst; }
            set
            {
                if (Abzug.abzug_mitMwst != value)
                {
                    BusyIndicator.SetBusy();
                    Abzug.abzug_mitMwst = value;
                    Save();
                    SetTotal();
                    OnPropertyChanged(() => MitMwst);
                    // Runs after SetTotal so the other holders receive the freshly computed
                    // values.
                    UpdateAlleAnderenAbzuege();
                }
            }
        }
        public int Pos
        {
            get { return Abzug.abzug_pos; }
            set
            {
                if (Abzug.abzug_pos != value)
                {
                    Abzug.abzug_pos = value;
                    Save();
                    SetTotal();
                    OnPropertyChanged(() => Pos);
                    UpdateAlleAnderenAbzuege();
                }
            }
        }
        public double Value
        {
            get { return Abzug.abzug_value; }
            set
            {
                if (Abzug.abzug_value != value)
                {
                    BusyIndicator.SetBusy();
                    Abzug.abzug_value = value;
                    Save();
                    SetTotal();
                    OnPropertyChanged(() => Value);
                    UpdateAlleAnderenAbzuege();
                }
            }
        }
        public bool Pauschale
        {
            get { return Abzug.abzug_fix; }
            set
            {
                if (Abzug.abzug_fix != value)
                {
                    BusyIndicator.SetBusy();
                    Abzug.abzug_fix = value;
                    Save();
                    SetTotal();
                    OnPropertyChanged(() => Pauschale);
                    // Einheit depends on abzug_fix, so its binding is refreshed as well.
                    OnPropertyChanged(() => Einheit);
                    UpdateAlleAnderenAbzuege();
                }
            }
        }
        public string Einheit
        {
            // Fixed deductions are amounts in CHF, the others percentages of the running total.
            get { return Abzug.abzug_fix ? "CHF" : "%"; }
        }
        public string ProjStruktName
        {
            get { return _projStruktName; }
            set
            {
                if (_projStruktName != value)
                {
                    _projStruktName = value;
                    OnPropertyChanged(() => ProjStruktName);
                }
            }
        }
        public int ProjStruktId
        {
            get { return Abzug.projstrukt_id; }
            set
            {
                if (Abzug.projstrukt_id != value)
                {
                    Abzug.projstrukt_id = value;
                    OnPropertyChanged(() => ProjStruktId);
                    Save();
                    // The name comes from Projstruktur; an id not found there gives an empty name.
                    projstrukt projstrukt = Projstruktur.Where(o => o.projstrukt_id == Abzug.projstrukt_id).FirstOrDefault();
                    ProjStruktName = projstrukt != null ? projstrukt.projstrukt_name : "";
                }
            }
        }

        public void Save()
        {
            // On the first save the tracked entity is fetched by id, the edited fields are copied
            // onto it and it replaces Abzug, so UpdateObject acts on an object the context knows.
            if (!IsLoaded)
            {
                var cur = DBService.BDE.abzug.Where(o => o.abzug_id == Abzug.abzug_id).FirstOrDefault();
                if (cur != null)
                {
                    cur.abzug_fix = Abzug.abzug_fix;
                    cur.abzug_pos = Abzug.abzug_pos;
                    cur.abzug_text = Abzug.abzug_text;
                    cur.abzug_value = Abzug.abzug_value;
                    cur.abzug_mitMwst = Abzug.abzug_mitMwst;
                    cur.projstrukt_id = Abzug.projstrukt_id;
                    Abzug = cur;
                    IsLoaded = true;
                }
            }

            // Each setter calls Save, so every change is written to the database at once.
            DBService.BDE.UpdateObject(Abzug);
            DBService.BDE.SaveChanges();
        }

        public bool Delete()
        {
            // Delete needs the tracked instance; an id the context cannot find returns false
            // without deleting anything.
            if (!IsLoaded)
            {
                var cur = DBService.BDE.abzug.Where(o => o.abzug_id == Abzug.abzug_id).FirstOrDefault();
                if (cur == null)
                    return false;
                Abzug = cur;
            }
            if (Abzug != null)
            {
                try
                {
                    DBService.BDE.DeleteObject(Abzug);
                    DBService.BDE.SaveChanges();
                    return true;
                }
                catch (Exception ex)
                {
                    // Detaching drops the pending delete from the context, so a later SaveChanges
                    // does not send it again.
                    DBService.BDE.Detach(Abzug);
                    BDEMessage.ShowError("Der Abzug konnte nicht gelöscht werden", ex);
                    return false;
                }
            }
            return false;
        }

        public double Brutto
        {
            get
            {
                if (!_brutto.HasValue)
                    SetTotal();
                return _brutto.GetValueOrDefault();
            }
            set
            {
                if (_brutto != value)
                {
                    _brutto = value;
                    OnPropertyChanged(() => Brutto);
                }
            }
        }

        public double Total
        {
            get
            {
                if (!_total.HasValue)
                    SetTotal();
                return _total.GetValueOrDefault();
            }
            set
            {
                if (_total != value)
                {
                    _total = value;
                    OnPropertyChanged(() => Total);
                }
            }
        }

        private void UpdateAlleAnderenAbzuege()
        {
            // Only holders of the same structure other than this one are updated; reading Brutto
            // and Total here computes them first if they are still null.
            foreach (AbzugHolder item in Abzugliste)
            {
                if (item.ProjStruktId == ProjStruktId && item.Abzug.abzug_id != Abzug.abzug_id)
                {
                    item.Brutto = Brutto;
                    item.Total = Total;
                }
            }
        }
        
        private void SetTotal()
        {
            // The base is the sum of the Abschnitt lines of this structure's offer.
            _total = 0;
            _brutto = 0;
            
            foreach (var artikel in Utils.GetProjektOfferteViewModel(ProjId, ProjStruktId).ProjektArtikel.Where(o => o.ItemType == Constants.ProjektArtikelListItemType.Abschnitt).OrderBy(o => o.ProjartikelOrder).ToList())
            {
                _total += artikel.ProjartikelTotal;
            }
            // Each supplement structure adds the value of its offer's Total line; a supplement
            // without such a line adds nothing.
            foreach (var item in Nachtragliste.Where(o => o.projstrukt_idfrom == ProjStruktId))
            {
                var artikel = Utils.GetProjektOfferteViewModel(ProjId, item.projstrukt_id).ProjektArtikel.Where(o => o.ItemType == Constants.ProjektArtikelListItemType.Total).FirstOrDefault();
                if (artikel != null)
                    _total += artikel.ProjartikelTotal.GetValueOrDefault();
            }
            double rabatt = 0;
            // VAT stays at 8 percent and the discount at 0 when MwstListe has no row for the
            // structure, and VAT also stays at 8 when the row's rate is null.
            double mwst = 8.0;
            v_projrabatt rabObj = MwstListe.Where(o => o.projstrukt_id == ProjStruktId).FirstOrDefault();
            if (rabObj != null)
            {
                rabatt = rabObj.proj_rabatt.GetValueOrDefault();
                if (rabObj.mwst_satz != null)
                    mwst = rabObj.mwst_satz.Value;
            }

            // Deductions run in abzug_pos order on the running total, so a percentage acts on what
            // the earlier ones left. With VAT 8 and a base of 1000: a fixed 50 without VAT gives
            // 950, then 10 percent takes Round05(-95) off, about 855, then a fixed 108 with VAT
            // takes 108 / 1.08 = 100 off, about 755.
            foreach (var item in Abzugliste.Where(o => o.ProjStruktId == ProjStruktId).OrderBy(o => o.Abzug.abzug_pos))
            {
                double value;
                if (item.Abzug.abzug_fix && !item.Abzug.abzug_mitMwst)
                    value = -item.Abzug.abzug_value;
                else if (item.Abzug.abzug_fix && item.Abzug.abzug_mitMwst)
                    value = -(item.Abzug.abzug_value / (1.0 + (mwst / 100.0)));
                else
                    value = Utils.Round05(_total * (-(item.Abzug.abzug_value / 100.0)));
                _total += value;
            }

            // The discount is applied to the total left after all deductions.
            if (rabatt != 0)
            {
                var newrabatt = _total * -rabatt;
                _total += newrabatt;
            }
            // Brutto is the rounded net after discount; VAT is then added to the unrounded net and
            // the sum goes through Round10, e.g. 755 plus 8 percent gives 815.4 before rounding.
            _brutto = Utils.Round05(_total);
            var summwst = _total * mwst / 100.0;
            _total += summwst;
            _total = Utils.Round10(_total);

            // Both are raised because the fields were set directly, bypassing the notifying
            // setters.
            OnPropertyChanged(() => Brutto);
            OnPropertyChanged(() => Total);
        }
    }
}
