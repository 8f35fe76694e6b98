/*
 * Builds the customs-declaration grid: ZolldeklarationViewModel loads rows from the
 * v_zolldeklaration and v_zolldeklarationFreiAlle views through DBService.BDE, wraps each in a
 * ZolldeklarationHolder, and keeps them in one ObservableCollection that is cleared and refilled
 * on each reload. The holder derives display values (duty total, due date, status texts and
 * brushes) from its row and from SummeTotal, which the loader fills with the sum of all
 * declaration totals sharing a projstrukt_id. Rows load on first read of Zolldeklarationen or
 * after Reset, and again when the user picks a date range from the context menu. Export actions
 * pass grid rows to Office.ExportZollGrid.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using MELVELIX.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Wraps one view row with computed columns; SummeTotal must be set by the loader before Umsatz
    /// is meaningful.
    /// </summary>
    public class ZolldeklarationHolder
    {
        /// <summary>
        /// Static, so every holder shares these two semi-transparent brushes rather than creating
        /// new ones per row.
        /// </summary>
        private static SolidColorBrush _orange = new SolidColorBrush(Colors.Orange) { Opacity = 0.2 };
        private static SolidColorBrush _green = new SolidColorBrush(Colors.LightGreen) { Opacity = 0.2 };

        public v_zolldeklaration Zolldeklaration { get; set; }
        /// <summary>
        /// Sum of Total over every declaration with the same projstrukt_id; stays 0 for rows built
        /// from v_zolldeklarationFreiAlle.
        /// </summary>
        public double SummeTotal { get; set; }

        public string Rechnungsadresse
        {
            get
            {
                // Nests the Utils helpers innermost first: plz with wohnort, then strasse in front
                // of that, then firma in front of the result.
                return Utils.GetTextWithComma(Zolldeklaration.adr_firma, Utils.GetTextWithComma(Zolldeklaration.adr_strasse, Utils.GetTextWithSpace(Zolldeklaration.adr_plz, Zolldeklaration.adr_wohnort)));
            }
        }

        public double? Umsatz
        {
            get
            {
             // Nullable arithmetic: if total is null the result is null. Example: total 400 with
             // two declarations totalling 100 and 50 gives 250 on the first row; the loader nulls
             // total on later rows of the same projstrukt_id, so those show null.
             return Zolldeklaration.total - SummeTotal;
            }
        }

        public double? Total
        {
            get
            {
                // Null only when all four amounts are null; otherwise missing amounts count as 0,
                // e.g. abg 10, zoll 5, others null gives 15.
                if (Zolldeklaration.abg == null 
                    && Zolldeklaration.geb == null
                    && Zolldeklaration.zoll == null 
                    && Zolldeklaration.mwst == null)
                    return null;
                else
                    return (Zolldeklaration.abg ?? 0) + (Zolldeklaration.geb ?? 0) + (Zolldeklaration.zoll ?? 0) + (Zolldeklaration.mwst ?? 0);
            }
        }

        public DateTime? Zahlungsdatum
        {
            get
            {
                // An actual payment date wins; otherwise the due date is the invoice date plus
                // proj_fristrg days, 30 if unset, and null when there is no invoice date.
                if (Zolldeklaration.dok_zahlungsDatum != null)
                    return Zolldeklaration.dok_zahlungsDatum;
                else
                    return Zolldeklaration.dok_rechnungsDatum?.AddDays(Zolldeklaration.proj_fristrg ?? 30);
            }
        }

        public Brush BackBrush
        {
            get
            {
                // A null Zahlungsdatum makes the comparison false, so rows without any date stay
                // transparent.
                if (Zolldeklaration.dok_zahlungsDatum != null)
                    return _green;
                else if (Zahlungsdatum < DateTime.Today)
                    return _orange;
                else
                    return Brushes.Transparent;
            }
        }

        public string Rechnungsstatus
        {
            get
            {
                // Order decides the status: a closed row reads Geschlossen even if paid or
                // overdue, and a correction code of 0 wins over payment. Zahlungseingang means a
                // due date exists that is today or later; Offen is left only when no due date can
                // be derived.
                if (Zolldeklaration.tp_status_sys == "close")
                    return "Geschlossen";
                else if (Zolldeklaration.zolldeklaration_korrekturcode == 0)
                    return "Storno";
                else if (Zolldeklaration.dok_zahlungsDatum != null)
                    return "Bezahlt";
                else if (Zahlungsdatum < DateTime.Today)
                    return "Mahnung";
                else if (Zahlungsdatum != null)
                    return "Zahlungseingang";
                else
                    return "Offen";
            }
        }

        public string Datenstatus
        {
            get
            {
                // Manual declarations are never checked. Otherwise each decimal amount is compared
                // with its double counterpart cast to decimal, with null treated as 0 on both
                // sides, so null against 0 is not a difference.
                if (Zolldeklaration.zolldeklaration_typ == "manuell")
                    return "";
                else if (Zolldeklaration.zolldeklaration_gebühren.GetValueOrDefault() != (decimal)Zolldeklaration.geb.GetValueOrDefault()
                        || Zolldeklaration.zolldeklaration_zusatzabgaben.GetValueOrDefault() != (decimal)Zolldeklaration.abg.GetValueOrDefault()
                        || Zolldeklaration.zolldeklaration_zollabgaben.GetValueOrDefault() != (decimal)Zolldeklaration.zoll.GetValueOrDefault()
                        || Zolldeklaration.zolldeklaration_mwstabgaben.GetValueOrDefault() != (decimal)Zolldeklaration.mwst.GetValueOrDefault())
                    return "Differenz";
                else
                    return "";
            }
        }

        public Brush FontBrush
        {
            get
            {
                // Priority is manual, then Differenz, then closed, so a closed row with a
                // difference is red, not gray.
                if (Zolldeklaration.zolldeklaration_typ == "manuell") return Brushes.Blue;
                else if (Datenstatus == "Differenz") return Brushes.Red;
                else if (Zolldeklaration.tp_status_sys == "close") return Brushes.DimGray;
                else return Brushes.Black;
            }
        }
    }

    /// <summary>
    /// Holds the grid's row collection and the last chosen date range; the range persists between
    /// menu actions until Reset clears it.
    /// </summary>
    public class ZolldeklarationViewModel : BaseViewModel
    {
        private ObservableCollection<ZolldeklarationHolder> _zolldeklarationen;

        /// <summary>
        /// Set by Reset so the next read of Zolldeklarationen reloads with the default filter.
        /// </summary>
        private bool _reload;
        private DateTime? _von;
        private DateTime? _bis;

        /// <summary>
        /// Set from outside; ExportAll reads its Items and passes it to the export.
        /// </summary>
        public RadGridView Grid { get; set; }

        /// <summary>
        /// Clearing the range means the next reload uses the default filter: last two months,
        /// unpaid or manual, excluding closed rows.
        /// </summary>
        public void Reset()
        {
            _reload = true;
            _von = null;
            _bis = null;
        }

        public ObservableCollection<ZolldeklarationHolder> Zolldeklarationen 
        { 
            get 
            {
                // Reading this property reloads the rows when no range is set or after Reset. A
                // reload after a menu change is done in MenuClick instead, which clears the flag.
                if(_zolldeklarationen == null || _reload)
                {
                    LoadZolldeklarationen();
                    _reload = false;
                }

                return _zolldeklarationen; 
            } 
        }

        /// <summary>
        /// ExportAll is offered only when a row was under the cursor and ExportSelection only for
        /// more than one selected item; the range change is always offered.
        /// </summary>
        public List<ContextMenuItem> GetMenu(ZolldeklarationHolder zh, ObservableCollection<object> selectedItems)
        {
            List<ContextMenuItem> ret = new List<ContextMenuItem>();

            if (zh != null)
                ret.Add(new ContextMenuItem { Text = "Alle Zolldeklarationen exportieren", IconPath = "../images/export.ico", Action = ContextMenuActions.ExportAll });

            if (selectedItems.Count > 1)
                ret.Add(new ContextMenuItem { Text = "Auswahl exportieren", IconPath = "../images/export.ico", Action = ContextMenuActions.ExportSelection });

            ret.Add(new ContextMenuItem { Text = "Zeitbereich der Zolldeklarationen ändern", IconPath = "../images/refresh.ico", Action = ContextMenuActions.Load });

            return ret;
        }

        public void MenuClick(ContextMenuItem menuItem, ZolldeklarationHolder zh, ObservableCollection<object> selectedItems)
        {
            switch(menuItem.Action)
            {
                case ContextMenuActions.Load:
                    // The dialog starts from the last chosen range, or two months back with an
                    // open end on first use.
                    DateTime von = _von ?? DateTime.Today.AddMonths(-2);
                    DateTime? bis = _bis;
                    DateInputWindow diw = new DateInputWindow(new DateTime(DateTime.Today.Year, 1, 1), null, true)
                    {
                        Title = "Zolldeklarationen",
                        LabelText = "Bitte geben Sie den Zeitrahmen für die Zolldeklarationen ein:",
                        Von = von,
                        Bis = bis
                    };
                    diw.ShowDialog();
                    // Because the fields are passed as out arguments, GetValues overwrites _von
                    // and _bis whatever it returns; only a true result triggers the reload.
                    if(diw.GetValues(out _von, out _bis))
                    {
                        // Clearing the flag keeps the property getter from reloading again and
                        // discarding this range.
                        _reload = false;
                        LoadZolldeklarationen(_von, _bis);
                    }                        
                    diw.Close();
                    break;
                case ContextMenuActions.ExportAll:
                    // Copies Grid.Items into a new ObservableCollection<object> so it matches the
                    // parameter type ExportZollGrid takes for the selection case.
                    ObservableCollection<object> allItems = new ObservableCollection<object>();
                    foreach (object item in Grid.Items)
                        allItems.Add(item);
                    Office.ExportZollGrid(Grid, allItems);
                    break;
                case ContextMenuActions.ExportSelection:
                    Office.ExportZollGrid(Grid, selectedItems);
                    break;
            }
        }

        /// <summary>
        /// Both bounds null selects the default filter; any set bound switches to a range filter.
        /// Rows are gathered in a list and added at the end, after SummeTotal is set.
        /// </summary>
        private void LoadZolldeklarationen(DateTime? von = null, DateTime? bis = null)
        {
            BusyIndicator.SetBusy();

            // The existing collection is cleared, not replaced, so anything bound to the same
            // instance keeps working.
            if (_zolldeklarationen == null)
                _zolldeklarationen = new ObservableCollection<ZolldeklarationHolder>();
            else
                _zolldeklarationen.Clear();

            Dictionary<int, ZollHelp> helpDict = new Dictionary<int, ZollHelp>();
            List<ZolldeklarationHolder> help = new List<ZolldeklarationHolder>();

            // Moves an end date to the last second of that day, so a bis at midnight includes the
            // whole day.
            bis = bis == null ? null : bis.Value.AddDays(1).AddSeconds(-1);

            List<v_zolldeklaration> listeDeklaration;
            // Without a range, closed rows are excluded; with any range they are included. Manual
            // declarations pass every range filter regardless of import time.
            if (von == null && bis == null)
                listeDeklaration = DBService.BDE.v_zolldeklaration.Where(o => (o.zolldeklaration_importtime >= DateTime.Today.AddMonths(-2) || o.dok_zahlungsDatum == null || o.zolldeklaration_typ == "manuell") && o.tp_status_sys != "close").ToList();
            else if (von != null && bis != null)
                listeDeklaration = DBService.BDE.v_zolldeklaration.Where(o => (o.zolldeklaration_importtime >= von && o.zolldeklaration_importtime <= bis) || o.zolldeklaration_typ == "manuell").ToList();
            else if (von != null)
                listeDeklaration = DBService.BDE.v_zolldeklaration.Where(o => o.zolldeklaration_importtime >= von || o.zolldeklaration_typ == "manuell").ToList();
            else
                listeDeklaration = DBService.BDE.v_zolldeklaration.Where(o => o.zolldeklaration_importtime <= bis || o.zolldeklaration_typ == "manuell").ToList();

            List<v_zolldeklarationFreiAlle> listFreiAlle;
            if (von == null && bis == null)
                listFreiAlle = DBService.BDE.v_zolldeklarationFreiAlle.Where(o => o.tp_status_sys != "close").ToList();
            else
                listFreiAlle = DBService.BDE.v_zolldeklarationFreiAlle.Select(o => o).ToList();

            // Keeps the first row per projstrukt_id; later duplicates are ignored.
            Dictionary<int, v_zolldeklarationFreiAlle> dictFreiAlle = new Dictionary<int, v_zolldeklarationFreiAlle>();
            foreach (v_zolldeklarationFreiAlle v_zdfa in listFreiAlle)
            {
                if (!dictFreiAlle.ContainsKey(v_zdfa.projstrukt_id))
                    dictFreiAlle.Add(v_zdfa.projstrukt_id, v_zdfa);
            }

            // Tracks which projstrukt_ids already showed their total, so a project total appears
            // on one row only.
            HashSet<int> summedProjStruktIds = new HashSet<int>();

            foreach (v_zolldeklaration vz in listeDeklaration)
            {
                ZolldeklarationHolder zh = new ZolldeklarationHolder { Zolldeklaration = vz };
                help.Add(zh);

                ZollHelp zhelp;
                if (!helpDict.TryGetValue(zh.Zolldeklaration.projstrukt_id, out zhelp))
                {
                    zhelp = new ZollHelp();
                    helpDict.Add(zh.Zolldeklaration.projstrukt_id, zhelp);
                }

                // Accumulates per projstrukt_id; a row whose Total is null adds 0.
                zhelp.Betrag += zh.Total ?? 0;
                zhelp.Deklarationen.Add(zh);
                // A project with at least one declaration loses its v_zolldeklarationFreiAlle
                // entry, so only projects without declarations get filler rows below.
                dictFreiAlle.Remove(vz.projstrukt_id);

                if (!summedProjStruktIds.Contains(vz.projstrukt_id))
                    summedProjStruktIds.Add(vz.projstrukt_id);
                else
                    vz.total = null;
            }

            // Filler rows copy only project, address, invoice and total fields; the four amounts
            // stay null, so Total is null and Umsatz equals total.
            foreach (KeyValuePair<int, v_zolldeklarationFreiAlle> vz in dictFreiAlle)
            {
                ZolldeklarationHolder zh = new ZolldeklarationHolder
                {
                    Zolldeklaration = new v_zolldeklaration
                    {
                        proj_id = vz.Value.proj_id,
                        proj_nr = vz.Value.proj_nr,
                        proj_name = vz.Value.proj_name,
                        projstrukt_id = vz.Value.projstrukt_id,
                        projstrukt_name = vz.Value.projstrukt_name,
                        adr_firma = vz.Value.adr_firma,
                        adr_id = vz.Value.adr_id,
                        adr_nr = vz.Value.adr_nr,
                        adr_nachname = vz.Value.adr_nachname,
                        adr_wohnort = vz.Value.adr_wohnort,
                        adr_plz = vz.Value.adr_plz,
                        adr_strasse = vz.Value.adr_strasse,
                        dok_rechnungsDatum = vz.Value.dok_rechnungsDatum,
                        dok_zahlungsDatum = vz.Value.dok_zahlungsDatum,
                        proj_fristrg = vz.Value.proj_fristrg,
                        status = vz.Value.status,
                        total = vz.Value.total,
                        tp_status_sys = vz.Value.tp_status_sys,
                        waerung = vz.Value.waerung
                    }
                };
                help.Add(zh);
            }

            // Runs after all declarations are counted so every row of a projstrukt_id gets the
            // full sum, not a running one.
            foreach (KeyValuePair<int, ZollHelp> zho in helpDict)
            {
                foreach (ZolldeklarationHolder zh in zho.Value.Deklarationen)
                {
                    zh.SummeTotal = zho.Value.Betrag;
                }
            }

            _zolldeklarationen.AddRange(help);
        }
    }
}
