/*
 * Holds one invoice row for KreditorenSyncViewModel, together with the project, project part and
 * section chosen for it. The lookup tables passed to the constructor drive a cascade: setting
 * ProjId resets ProjstruktId and refills Projstrukturen from _tp, and setting ProjstruktId refills
 * Abschnitte from _ab and picks its first entry as AbschnittId. Esr1 to Esr3 cut the reference
 * number into the parts before, inside and after the supplier's stored range, with the range
 * coloured red. SetRangeAction takes the range selected in RefNumTB, applies it to every row of
 * the same supplier, then saves.
 */
using BDEModel;
using MELVELIX.Properties;
using MELVELIX.Service;
using MELVELIX.Utilities;
using ComboBoxItem = MELVELIX.Utilities.ComboBoxItem;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using TopalServerAPI;

namespace MELVELIX.ViewModel
{
    public class ZuweisungHolder : BaseViewModel 
    {
        private int? _projId;
        private int? _projstruktId;
        private int? _abschnittId;

        /// <summary>
        /// Keyed by project id, then by project part id. _ab is keyed by project part id and holds
        /// that part's sections.
        /// </summary>
        public Dictionary<int, Dictionary<int, ComboBoxItem>> _tp { get; set; }
        public Dictionary<int, List<ComboBoxItem>> _ab { get; set; }
        public int TopalRechnungsId { get; set; }

        public string RechnungNr { get; set; }
        public string Rechnung { get; set; }
        public adr Lieferant { get; set; }
        public string LieferantName { get; set; }
        public int? LieferantId { get; set; }
        public DateTime Datum { get; set; }
        public decimal Betrag { get; set; }
        public string Status { get; set; }

        public string ProjName { get; set; }
        public string ProjstruktName { get; set; }
        public string AbschnittName { get; set; }

        public string Esr { get; set; }
        public Brush EsrCol1 { get; set; }
        public Brush EsrCol2 { get; set; }
        public Brush EsrCol3 { get; set; }

        public TextBox RefNumTB { get; set; }

        public KreditorenSyncViewModel Parent { get; set; }
        public string Mandant { get; set; }

        public Invoice Invoice { get; set; }

        public List<ComboBoxItem> Projekte { get; set; }
        public List<ComboBoxItem> Projstrukturen { get; set; }
        public List<ComboBoxItem> Abschnitte { get; set; }


        /// <summary>
        /// Projekte takes the project items in the dictionary's enumeration order. The part and
        /// section lists stay empty until ProjId is set.
        /// </summary>
        public ZuweisungHolder(Dictionary<int, ComboBoxItem> proj, Dictionary<int, Dictionary<int, ComboBoxItem>> tp, Dictionary<int, List<ComboBoxItem>> ab)
        {
            Projekte = new List<ComboBoxItem>();
            foreach (KeyValuePair<int, ComboBoxItem> p in proj)
                Projekte.Add(p.Value);

            _tp = tp;
            _ab = ab;
            EsrCol1 = Brushes.Black;
            EsrCol2 = Brushes.Black;
            EsrCol3 = Brushes.Black;
            Projstrukturen = new List<ComboBoxItem>();
            Abschnitte = new List<ComboBoxItem>();
            SetRangeAction = new RelayCommand(SetRangeExecute, CanSetRangeExecute);
        }

        /// <summary>
        /// Without a complete supplier range the whole Esr is returned and the colour is left as it
        /// is. When the range starts at 0, this first piece is the range itself and turns red: for
        /// Esr "123456789" with start 0 and length 4 it gives "1234". Otherwise it is the black
        /// text before the range, "12" for start 2. Lengths are capped at Esr.Length so Substring
        /// stays in bounds. The colour is set and announced as a side effect of reading the text.
        /// </summary>
        public string Esr1
        {
            get
            {
                string vorne = Esr;
                if (!string.IsNullOrEmpty(Esr) && Lieferant != null && Lieferant.adr_refNumPosStart != null && Lieferant.adr_refNumPosLen != null)
                {
                    if (Lieferant.adr_refNumPosStart == 0)
                    {
                        EsrCol1 = Brushes.Red;
                        vorne = Esr.Substring(0, Math.Min((int)Lieferant.adr_refNumPosLen, Esr.Length));
                    }
                    else
                    {
                        EsrCol1 = Brushes.Black;
                        vorne = Esr.Substring(0, Math.Min((int)Lieferant.adr_refNumPosStart, Esr.Length));
                    }
                    OnPropertyChanged(() => EsrCol1);
                }
                return vorne;
            }
        }
        /// <summary>
        /// With start 0 this is the black rest after the range, "56789" in the example above.
        /// Otherwise it is the red range itself, "345" for start 2 and length 3. Start and length
        /// are both capped, so a start past the end gives an empty string: "1234" with start 6
        /// yields "". With no complete range the result is empty.
        /// </summary>
        public string Esr2
        {
            get
            {
                string mitte = "";
                if (!string.IsNullOrEmpty(Esr) && Lieferant != null && Lieferant.adr_refNumPosStart != null &&
                    Lieferant.adr_refNumPosLen != null)
                {

                    if (Lieferant.adr_refNumPosStart == 0)
                    {
                        EsrCol2 = Brushes.Black;
                        mitte = Esr.Substring(Math.Min((int)Lieferant.adr_refNumPosLen, Esr.Length));
                    }
                    else
                    {
                        EsrCol2 = Brushes.Red;
                        int anfang = Math.Min((int)Lieferant.adr_refNumPosStart, Esr.Length);
                        mitte = Esr.Substring(anfang, Math.Min((int)Lieferant.adr_refNumPosLen, Esr.Length - anfang));
                    }
                    OnPropertyChanged(() => EsrCol2);
                }
                return mitte;
            }
        }

        /// <summary>
        /// Filled only when the range starts after 0 and ends strictly before the end of Esr.
        /// "123456789" with start 2 and length 3 gives "6789", while start 2 and length 7 gives an
        /// empty string.
        /// </summary>
        public string Esr3
        {
            get
            {
                string hinten = "";
                if (!string.IsNullOrEmpty(Esr) && Lieferant != null && Lieferant.adr_refNumPosStart != null &&
                    Lieferant.adr_refNumPosLen != null && Lieferant.adr_refNumPosStart != 0 && Lieferant.adr_refNumPosStart + Lieferant.adr_refNumPosLen < Esr.Length)
                {

                    EsrCol3 = Brushes.Black;
                    int start = (int)(Lieferant.adr_refNumPosStart + Lieferant.adr_refNumPosLen);
                    hinten = Esr.Substring(start, Esr.Length - start);

                    OnPropertyChanged(() => EsrCol3);
                }
                return hinten;
            }
        }

        /// <summary>
        /// Clearing ProjstruktId first empties the part's name, status and sections. The part list
        /// is then rebuilt from _tp and sorted by name; a null id is looked up as key 0.
        /// </summary>
        public int? ProjId
        {
            get
            {
                return _projId;
            }
            set
            {
                if (_projId != value)
                {
                    _projId = value;
                    ProjstruktId = null;
                    OnPropertyChanged(() => ProjId);

                    ProjName = Projekte.Where(o => o.id == _projId).FirstOrDefault()?.gui_name;
                    OnPropertyChanged(() => ProjName);

                    Projstrukturen.Clear();
                    Dictionary<int, ComboBoxItem> dd;
                    if (_tp.TryGetValue(_projId.GetValueOrDefault(), out dd))
                    {
                        foreach (KeyValuePair<int, ComboBoxItem> kvP in dd.OrderBy(o => o.Value.gui_name))
                        {
                            Projstrukturen.Add(kvP.Value);
                        }

                    }
                    OnPropertyChanged(() => Projstrukturen);
                }
            }
        }


        /// <summary>
        /// Status and name come from the matching item in the current Projstrukturen. AbschnittId
        /// is then set to the first section's id, or to null when the part has none, so a section
        /// is chosen whenever one exists.
        /// </summary>
        public int? ProjstruktId
        {
            get
            {
                return _projstruktId;
            }
            set
            {
                if (_projstruktId != value)
                {
                    _projstruktId = value;
                    OnPropertyChanged(() => ProjstruktId);

                    var ps = Projstrukturen.Where(o => o.id == _projstruktId).FirstOrDefault();
                    Status = ps?.Status;
                    OnPropertyChanged(() => Status);

                    ProjstruktName = ps?.gui_name;
                    OnPropertyChanged(() => ProjstruktName);

                    Abschnitte.Clear();
                    List<ComboBoxItem> ll;
                    if (_ab.TryGetValue(_projstruktId.GetValueOrDefault(), out ll))
                    {
                        // Abschnitte then holds a copy of the list from _ab, so a later Clear()
                        // on Abschnitte leaves the stored list for this part intact.
                        Abschnitte = new List<ComboBoxItem>(ll);
                    }
                    OnPropertyChanged(() => Abschnitte);

                    AbschnittId = Abschnitte.FirstOrDefault()?.id;
                }
            }
        }



        public int? AbschnittId
        {
            get
            {
                return _abschnittId;
            }
            set
            {
                if (_abschnittId != value)
                {
                    _abschnittId = value;
                    OnPropertyChanged(() => AbschnittId);
                    AbschnittName = Abschnitte.Where(o => o.id == _abschnittId).FirstOrDefault()?.gui_name;
                    OnPropertyChanged(() => AbschnittName);
                }
            }
        }

        public RelayCommand SetRangeAction { get; set; }
        /// <summary>
        /// Both the text box holding the reference and a supplier are needed, since SetRangeExecute
        /// reads the selection and updates the supplier.
        /// </summary>
        private bool CanSetRangeExecute()
        {
            return RefNumTB != null && Lieferant != null;
        }
        private void SetRangeExecute()
        {
            BusyIndicator.SetBusy();
            int start = RefNumTB.SelectionStart;
            int laenge = RefNumTB.SelectionLength;


            // Pending grid edits are committed before the rows are changed.
            Parent?.Window?.ZuweisungGridView?.CommitEdit();
            // alle Rechnungen vom Lieferanten auf start und len setzen
            foreach (ZuweisungHolder z in Parent?.Zuweisungen.Where(o => o.LieferantId == LieferantId))
            {
                // A null Esr, or one too short for the range, gives a null invoice number.
                z.RechnungNr = z.Esr != null && start + laenge <= z.Esr.Length ? z.Esr.Substring(start, laenge) : null;
                // The new range is stored on each row's supplier, and the four change notices make
                // the segment getters run again with it. For a selection starting at 3 with length
                // 5, the invoice number is characters 3 to 7 of Esr.
                z.Lieferant.adr_refNumPosStart = start;
                z.Lieferant.adr_refNumPosLen = laenge;
                z.OnPropertyChanged(() => z.RechnungNr);
                z.OnPropertyChanged(() => z.Esr1);
                z.OnPropertyChanged(() => z.Esr2);
                z.OnPropertyChanged(() => z.Esr3);

                DBService.BDE.UpdateObject(Lieferant);
            }
            // A single SaveChanges writes the supplier updates after the loop.
            DBService.BDE.SaveChanges();
        }
    }


}
