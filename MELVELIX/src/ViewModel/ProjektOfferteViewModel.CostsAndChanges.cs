/*
 * Rolls costs, overhead factors, prices, totals and margins up a tree of project article items,
 * writing each node's figures and adding its sums into the caller's running totals. It also issues
 * new project article ids from a running maximum, and reacts to changed project and project
 * structure records when they belong to the offer being shown. The recursion is the core:
 * article-like nodes first add up their Komponenten, while structural nodes add up their Childs,
 * and each level passes its sums upward through ref parameters.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using Telerik.Windows.Data;
using System.Linq;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls;
using System.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using System;
using Telerik.Windows.Documents.FormatProviders.Html;
using Telerik.Windows.Controls.Scheduling;
using Telerik.Windows.Documents.Model;
using System.Windows;
using Telerik.Reporting.Processing;
using Telerik.Reporting;

namespace MELVELIX.ViewModel
{
    #region "ProjektOfferteViewModel"
    public partial class ProjektOfferteViewModel : BaseViewModel
    {
        #region ProjektOfferteViewModel

        /// <summary>
        /// Each call adds the item's contribution to ekp, selbstkosten, preis and total through the
        /// ref parameters. A null running value stays null once added to, as C# nullable arithmetic
        /// gives null.
        /// </summary>
        private void UpdateGridListKostenRec(ProjektArtikelListItem actual, ref double? ekp, ref double? selbstkosten, ref double? preis, ref double? total)
        {
            if (actual == null) return;

            bool isPerEinheit = TableTxt.IsPerEinheit(actual.EinheitId);

            // These sums start at zero so each child can add to them; they are filled from the
            // components first.
            double? cekp = 0, cSelbstkosten = 0, cpreis = 0, ctotal = 0;
            foreach (ProjektArtikelListItem pa in actual.Komponenten)
            {
                UpdateGridListKostenRec(pa, ref cekp, ref cSelbstkosten, ref cpreis, ref ctotal);
            }



            if (actual.ItemType == Constants.ProjektArtikelListItemType.Komponente || actual.ItemType == Constants.ProjektArtikelListItemType.Artikel ||
                actual.ItemType == Constants.ProjektArtikelListItemType.VerweisArtikel )
            {
                // A missing actual quantity counts as 1.
                double? anzahl = (double?)actual.ProjartikelIstMenge ?? 1;
                double? total_;

                if (actual.Komponenten.Count == 0)
                {
                    // A leaf's unit cost is EKP times (1 + GKZ). For example, EKP 10, GKZ 0.2 and
                    // quantity 3 give 12 per unit and Selbstkosten 36, rounded with Round05 unless
                    // _euro, else to two decimals.
                    total_ = actual.ProjartikelEkp * (1 + actual.ProjartikelGkz);

                    actual.Selbstkosten = !_euro ? Utils.Round05(total_ * anzahl) : Utils.RoundNull(total_ * anzahl, 2);
                    actual.ProjartikelTotal = null;
                    // Per-unit items set their own figures but add nothing to the parent's sums.
                    if (!isPerEinheit)
                    {
                        ekp += !_euro ? Utils.Round05(actual.ProjartikelEkp * anzahl) : Utils.RoundNull(actual.ProjartikelEkp * anzahl, 2);
                    }
                    if (!isPerEinheit) selbstkosten += actual.Selbstkosten;
                    if (!isPerEinheit) preis += !_euro ? Utils.Round05(actual.ProjartikelEkp * (1 + actual.ProjartikelGkz)) : Utils.RoundNull(actual.ProjartikelEkp * (1 + actual.ProjartikelGkz), 2);
                }
                else
                {                    
                    // With components, GKZ is derived from their sums: EKP 100 and Selbstkosten
                    // 125 give GKZ 0.25. A zero EKP sum leaves GKZ null instead of dividing by
                    // zero.
                    if (cekp != 0)
                    {
                        actual.ProjartikelGkz = cSelbstkosten / cekp - 1;
                    }
                    else
                    {
                        actual.ProjartikelGkz = null;
                    }
                    actual.ProjartikelEkp = cekp;
                    actual.Selbstkosten = !_euro ? Utils.Round05(anzahl * cSelbstkosten) : Utils.RoundNull(anzahl * cSelbstkosten, 2);
                    if (!isPerEinheit)  ekp += !_euro ? Utils.Round05(anzahl * actual.ProjartikelEkp)  : Utils.RoundNull(anzahl * actual.ProjartikelEkp, 2);
                    if (!isPerEinheit) selbstkosten += actual.Selbstkosten;



                }
                if ((actual.ItemType == Constants.ProjektArtikelListItemType.Artikel || actual.ItemType == Constants.ProjektArtikelListItemType.VerweisArtikel) || actual.ItemType == Constants.ProjektArtikelListItemType.VerweisPosition)
                {
                    // The price adds the margin on top of the unit cost. For example, EKP 10, GKZ
                    // 0.2 and Gewinnmarge 0.1 give 13.2.
                    actual.ProjartikelPreis = !_euro ? Utils.Round05((actual.ProjartikelEkp * (1 + actual.ProjartikelGkz)) * (1 + actual.Gewinnmarge)) : Utils.RoundNull((actual.ProjartikelEkp * (1 + actual.ProjartikelGkz)) * (1 + actual.Gewinnmarge), 2);
                    if (!isPerEinheit) actual.ProjartikelTotal = !_euro ? Utils.Round05(actual.ProjartikelPreis * anzahl) : Utils.RoundNull(actual.ProjartikelPreis * anzahl, 2);
                    // This else belongs to the per-unit test on this line, so per-unit articles
                    // show no total and add nothing to the parent's total.
                    if (!isPerEinheit) total += actual.ProjartikelTotal;
                    else
                    {
                        actual.ProjartikelTotal = null;
                    }
                }
                else if (actual.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                {
                    // Components carry cost only, so their price, total and margin are cleared.
                    actual.ProjartikelPreis = null;
                    actual.ProjartikelTotal = null;
                    actual.Gewinnmarge = null;
                }
                else
                {
                    actual.Gewinnmarge = null;
                }
                // Article-like items end here, so their Childs are never visited.
                return;
            }
            else
            {

                // Structural items sum their Childs instead, so the component sums gathered above
                // are discarded first.
                cekp = 0;
                cSelbstkosten = 0;
                cpreis = 0;
                ctotal = 0;
                foreach (ProjektArtikelListItem pa in actual.Childs)
                {
                    UpdateGridListKostenRec(pa, ref cekp, ref cSelbstkosten, ref cpreis, ref ctotal);
                }
                if (actual.ItemType == Constants.ProjektArtikelListItemType.Total)
                {
                    // A Total row takes its children's sums directly and derives GKZ from them.
                    // Selbstkosten 1200 with a total of 1500 gives Gewinnmarge 0.25, rounded to
                    // two places; a zero cost gives null.
                    actual.Selbstkosten = cSelbstkosten;
                    actual.ProjartikelEkp = cekp;
                    actual.ProjartikelTotal = ctotal;
                    if (actual.ProjartikelEkp != 0)
                    {
                        actual.ProjartikelGkz = actual.Selbstkosten / actual.ProjartikelEkp - 1;
                    }
                    else
                    {
                        actual.ProjartikelGkz = null;
                    }

                    if ((actual.Selbstkosten ?? 0) != 0)
                    {
                        actual.Gewinnmarge = Math.Round((actual.ProjartikelTotal ?? 0) / (actual.Selbstkosten ?? 0) - 1, 2);
                    }
                    else
                    {
                        actual.Gewinnmarge = null;
                    }

                   
                }
                else if (actual.ItemType == Constants.ProjektArtikelListItemType.Abschnitt)
                {
                    // The margin is taken before scaling by the section quantity. With quantity 2,
                    // a total of 500 becomes 1000 passed upward.
                    if ((cSelbstkosten ?? 0) != 0)
                        actual.Gewinnmarge = Math.Round((ctotal ?? 0) / (cSelbstkosten ?? 0) - 1, 2);
                    else
                        actual.Gewinnmarge = null;

                    ctotal = ctotal * (actual.ProjartikelIstMenge ?? 1);
                    actual.ProjartikelTotal = ctotal;

                    cSelbstkosten = cSelbstkosten * (actual.ProjartikelIstMenge ?? 1);
                    cekp = cekp * (actual.ProjartikelIstMenge ?? 1);
                    // Selbstkosten is shown only when the section has a quantity, although the
                    // scaled sum is passed up either way.
                    actual.Selbstkosten = actual.ProjartikelIstMenge.HasValue ? cSelbstkosten : null;

                }
                else if (actual.ItemType == Constants.ProjektArtikelListItemType.Position || actual.ItemType == Constants.ProjektArtikelListItemType.VerweisPosition)
                {
                    // Per-unit positions show no total, but their child sums are still added to
                    // the parent below.
                    if (!TableTxt.IsPerEinheit(actual.EinheitId))
                        actual.ProjartikelTotal = ctotal;
                    else
                    {
                        actual.ProjartikelTotal = null;
                    }
                }
                else if (actual.ItemType == Constants.ProjektArtikelListItemType.Bemerkung || actual.ItemType == Constants.ProjektArtikelListItemType.EndBemerkung)
                {
                    actual.ProjartikelTotal = null;
                }

                // Every structural item adds its sums upward, including positions and remarks. No
                // price sum is passed up from this branch.
                ekp += cekp;
                selbstkosten += cSelbstkosten;
                total += ctotal;
                return;
            }
        }






        private void setProjektArtikelId(int id)
        {
            // Keeps the highest id seen, so registering ids 5 and then 3 leaves 5.
            _lastProjektArtikelId = Math.Max(_lastProjektArtikelId, id);
        }

        private int getNewProjektArtikelId()
        {
            // The counter is incremented before it is returned, so after 5 the next id is 6, above
            // every id registered.
            _lastProjektArtikelId++;
            return _lastProjektArtikelId;
        }

        #endregion





        private void ChangeProjekt(proj item, bool insert)
        {
        
            // Only the project currently loaded updates its Regie flag.
            if (item.proj_id == _projekt_id)
            {
                _regie = item.proj_regie;
            
            }
            
        }
        private void ChangeProjektStruk(projstrukt item, bool insert)
        {
            // Records for other structure entries are ignored.
            if (item.projstrukt_id == ProjstruktId)
            {
                _txt_teilprojstatus_id = item.txt_projstatus_id;
                _offerteName = item.projstrukt_name;
                _projstruktIdfrom = item.projstrukt_idfrom;
                // The status text's system code is looked up from the new status id and passed on
                // as the new project status.
                string txtSys =  TableTxt.GetTxt(item.txt_projstatus_id).txt_sys;

                SetNewProjektStatus( txtSys);

                // The tab is reloaded last, after the name, the origin id and the status are
                // stored.
                ReloadTab(true);

            }
            
        }
       

        private bool IsCurrentProjstrukt(v_projekteInPanelbar o)
        {
            // Used as a predicate to pick the panel bar entry for the structure currently shown.
            return o.projstrukt_id == ProjstruktId;
        }

    }
    #endregion
}
