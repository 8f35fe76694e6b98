/*
 * Lets the user pick projects for a new collective invoice or, when Gesplittet is set, for a new
 * split invoice without costs. Projektliste filters the panel-bar projects by status, a nonzero
 * projstrukt_id and a currency that matches Projekt. Save runs only once Teilprojektname is filled
 * in. It gathers the addresses and customs declarations of the grid's selected rows, drops
 * duplicates, hands them to Main and closes Window. Projekt, Main and Window must be assigned
 * before the list is read or a command runs.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using GalaSoft.MvvmLight.CommandWpf;
using System.Collections.Generic;
using System.Linq;

namespace MELVELIX.ViewModel
{
    public class AuswahlSammelauftragViewModel : BaseViewModel
    {
        /// <summary>
        /// The currency of its VProj picks the currency filter in Projektliste and the country
        /// string passed when the collective invoice is created.
        /// </summary>
        public OutlookBarItem Projekt { get; set; }
        public string Teilprojektname { get; set; }

        public RelayCommand SaveCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }

        public AuswahlSammelauftragWindow Window { get; set; }
        public MainWindowViewModel Main { get; set; }
        /// <summary>
        /// Switches the project filter, the title and which Main creation method Save calls.
        /// </summary>
        public bool Gesplittet { get; set; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public AuswahlSammelauftragViewModel()
        {
            // CanSave gates SaveCommand, so Save stays disabled while Teilprojektname is null or
            // empty.
            SaveCommand = new RelayCommand(Save, CanSave);
            CancelCommand = new RelayCommand(Cancel);
        }

        public List<v_projekteInPanelbar> Projektliste
        {
            get
            {
                BusyIndicator.SetBusy();

                // In split mode every sub-project whose status is not "close" is listed, whatever
                // its currency.
                if (Gesplittet)
                    return TableProj.AllePanelbarProjekte.Where(o => o.teilprojekt_status != "close" && o.projstrukt_id != 0).OrderBy(o => o.proj_nr).ToList();

                // A Euro project lists only active Euro sub-projects. Any other project lists
                // active sub-projects in Franken or with no currency set, so a sub-project with a
                // null currency appears only in the second case.
                if (Projekt.VProj.txt_id_währung == TableTxt.GetWährungEuro())
                    return TableProj.AllePanelbarProjekte.Where(o => o.teilprojekt_status == "aktiv" && o.projstrukt_id != 0 && o.txt_id_währung == TableTxt.GetWährungEuro()).OrderBy(o => o.proj_nr).ToList();
                else
                    return TableProj.AllePanelbarProjekte.Where(o => o.teilprojekt_status == "aktiv" && o.projstrukt_id != 0 && (o.txt_id_währung == TableTxt.GetWährungFranken() || !o.txt_id_währung.HasValue)).OrderBy(o => o.proj_nr).ToList();
            }
        }

        public string Title
        {
            get
            {
                return Gesplittet ? "Projektauswahl für neue gesplittete Sammelrechnung" : "Projektauswahl für die neue Sammelrechnung";
            }
        }

        /// <summary>
        /// überprüft ob speichern möglich ist
        /// </summary>
        private bool CanSave()
        {
            return !string.IsNullOrEmpty(Teilprojektname);
        }

        /// <summary>
        /// schließt das Fenster ohne Speichern
        /// </summary>
        private void Cancel()
        {
            Window.Close();
        }

        /// <summary>
        /// erstellt die Sammelrechnung 
        /// </summary>
        private void Save()
        {
            BusyIndicator.SetBusy();

            if (Gesplittet)
                CreateRechnungOhneKosten();
            else
                CreateSammelrechnung();


            Window.Close();
        }

        /// <summary>
        /// Erstellt eine Sammelrechnung
        /// </summary>
        private void CreateSammelrechnung()
        {
            // alle adressen zusammenfassen 
            Dictionary<string, projadr> adr = new Dictionary<string, projadr>();
            Dictionary<int, zolldeklaration> zoll = new Dictionary<int, zolldeklaration>();
            List<v_projekteInPanelbar> projekte = new List<v_projekteInPanelbar>();

            // Each selected row is cast to v_projekteInPanelbar and kept in selection order for
            // Main.
            foreach (var item in Window.Grid.SelectedItems)
            {
                v_projekteInPanelbar proj = (v_projekteInPanelbar)item;
                projekte.Add(proj);
                // adressen einfügen 
                foreach (var obj in DBService.BDE.projadr.Where(o => o.proj_id == proj.proj_id).ToList())
                {
                    // The key joins address, category and internal category ids, for example
                    // "12.3.7". The same address with the same categories on two selected projects
                    // is kept once, and the first one found wins.
                    string key = obj.adr_id + "." + obj.kat_id + "." + obj.kat_id_intern;
                    if (!adr.ContainsKey(key))
                        adr.Add(key, obj);
                }

                foreach (var obj in DBService.BDE.zolldeklaration.Where(o => o.projstrukt_id == proj.projstrukt_id))
                {
                    // Customs declarations are gathered per projstrukt_id and kept once per
                    // declaration id.
                    if (!zoll.ContainsKey(obj.zolldeklaration_id))
                        zoll.Add(obj.zolldeklaration_id, obj);
                }
            }

            // A Euro project passes "deutschland" and every other project passes "schweiz".
            Main.CreateSammelprojekt(Projekt, Teilprojektname, projekte, adr, zoll,Projekt.VProj.txt_id_währung == TableTxt.GetWährungEuro() ? "deutschland" : "schweiz");
        }


        /// <summary>
        /// Erstellt eine gesplittete Rechnung ohne Kosten
        /// </summary>
        private void CreateRechnungOhneKosten()
        {
            // alle adressen zusammenfassen 
            Dictionary<string, projadr> adr = new Dictionary<string, projadr>();
            Dictionary<int, zolldeklaration> zoll = new Dictionary<int, zolldeklaration>();
            List<v_projekteInPanelbar> projekte = new List<v_projekteInPanelbar>();

            foreach (var item in Window.Grid.SelectedItems)
            {
                v_projekteInPanelbar proj = (v_projekteInPanelbar)item;
                projekte.Add(proj);
                // adressen einfügen 
                foreach (var obj in DBService.BDE.projadr.Where(o => o.proj_id == proj.proj_id).ToList())
                {
                    string key = obj.adr_id + "." + obj.kat_id + "." + obj.kat_id_intern;
                    if (!adr.ContainsKey(key))
                        adr.Add(key, obj);
                }

                foreach (var obj in DBService.BDE.zolldeklaration.Where(o => o.projstrukt_id == proj.projstrukt_id))
                {
                    if (!zoll.ContainsKey(obj.zolldeklaration_id))
                        zoll.Add(obj.zolldeklaration_id, obj);
                }
            }

            // Collects the same addresses and declarations as CreateSammelrechnung but passes no
            // country string.
            Main.CreateRechnungOhneKosten(Projekt, Teilprojektname, projekte, adr, zoll);
        }

    }
}
