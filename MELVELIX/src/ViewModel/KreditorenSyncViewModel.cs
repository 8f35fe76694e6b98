/*
 * Builds project, sub-project and section lookup tables from the v_projab_alle view and wraps each
 * incoming posting in a ZuweisungHolder that shares those tables. It offers two commands.
 * AssignAction checks that every posting with a project also has a sub-project and a section,
 * sends the whole list through Topal.UpdateInvoices, and only then creates kreditor heads and
 * details through the owning tab view model. UpdateAction writes status and skonto back to each
 * kreditor head and saves once. Each command clears its own list and closes the window only when
 * the other list is already empty, so the window stays open until both are done.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Linq;

namespace MELVELIX.ViewModel
{
    public class KreditorenSyncViewModel : BaseViewModel
    {
        private readonly KreditorenTabViewModel _kreditorenTabViewModel;
        public List<ZuweisungHolder> Zuweisungen { get; set; }
        public List<UpdateKreditorHolder> Kreditoren { get; set; }

        public View.KreditorenSyncWindow Window { get; set; }

        public RelayCommand AssignAction { get; set; }
        public RelayCommand UpdateAction { get; set; }

        public KreditorenSyncViewModel(KreditorenTabViewModel model, List<PostingHolder> postings, List<UpdateKreditorHolder> kreditors)
        {
            _kreditorenTabViewModel = model;
            Kreditoren = kreditors;

            AssignAction = new RelayCommand(AssignExecute);
            UpdateAction = new RelayCommand(UpdateExecute);

            // Three lookups filled in one pass: project id to its combo item, project id to its
            // sub-projects keyed by structure id, and structure id to its list of section items.
            Dictionary<int, ComboBoxItem> projectDict = new Dictionary<int, ComboBoxItem>();
            Dictionary<int, Dictionary<int, ComboBoxItem>> projectStructureDict = new Dictionary<int, Dictionary<int, ComboBoxItem>>();
            Dictionary<int, List<ComboBoxItem>> sectionDict = new Dictionary<int, List<ComboBoxItem>>();


            foreach (v_projab_alle vp in DBService.BDE.v_projab_alle.OrderBy(o => o.proj_nr).ThenBy(o => o.proj_name))
            {
                if (!projectDict.ContainsKey(vp.proj_id))
                    projectDict.Add(vp.proj_id, new ComboBoxItem() { id = vp.proj_id, gui_name = Utils.GetLabelTextWithSpace(vp.proj_nr, vp.proj_name) });

                if (!projectStructureDict.TryGetValue(vp.proj_id, out Dictionary<int, ComboBoxItem> projectStructureDictProj))
                {
                    projectStructureDictProj = new Dictionary<int, ComboBoxItem>();
                    projectStructureDict.Add(vp.proj_id, projectStructureDictProj);
                }
                // Projects and sub-projects are deduplicated by key, because the view repeats them
                // once per section row.
                if (!projectStructureDictProj.ContainsKey(vp.projstrukt_id))
                    projectStructureDictProj.Add(vp.projstrukt_id, new ComboBoxItem() { id = vp.projstrukt_id, gui_name = vp.projstrukt_name });

                if (!sectionDict.TryGetValue(vp.projstrukt_id, out List<ComboBoxItem> sectionDictList))
                {
                    sectionDictList = new List<ComboBoxItem>();
                    sectionDict.Add(vp.projstrukt_id, sectionDictList);
                }
                // Sections are appended with no duplicate check, so a section that appears twice
                // under one structure shows up twice in its list.
                sectionDictList.Add(new ComboBoxItem() { id = vp.art_abschnitt_id, gui_name = vp.abschnitt_name });
            }


            Zuweisungen = new List<ZuweisungHolder>();
            foreach (PostingHolder o in postings.OrderBy(o => o.Mandant).ThenBy(o => o.LieferantName).ThenBy(o => o.VProjAb?.proj_nr).ThenBy(o => o.VProjAb?.proj_name).ThenBy(o => o.Date))
            {
                string rechnungsNr = "";
                // The invoice number is cut out of the Esr reference using the supplier's start
                // and length. For example, start 5, length 3 and a 10-character Esr give the
                // characters at indices 5 to 7. A missing start, a missing length or a too-short
                // Esr leaves it empty.
                if (!string.IsNullOrEmpty(o.Esr) && o.Lieferant?.adr_refNumPosStart != null && o.Lieferant?.adr_refNumPosLen != null
                    && o.Esr.Length >= o.Lieferant.adr_refNumPosStart + o.Lieferant.adr_refNumPosLen)
                    rechnungsNr = o.Esr.Substring(o.Lieferant?.adr_refNumPosStart ?? 0, o.Lieferant?.adr_refNumPosLen ?? 0); ;

                Zuweisungen.Add(new ZuweisungHolder(projectDict, projectStructureDict, sectionDict)
                {
                    TopalRechnungsId = o.TopalRechnungsId,
                    RechnungNr = rechnungsNr,
                    Lieferant = o.Lieferant,
                    LieferantName = o.LieferantName,
                    LieferantId = o.LieferantId == 0 ? (int?)null : o.LieferantId,
                    Rechnung = o.Text,
                    Betrag = o.Betrag,
                    Datum = o.Date,
                    ProjId = o.VProjAb?.proj_id,
                    ProjstruktId = o.VProjAb?.projstrukt_id,
                    Mandant = o.Mandant,
                    Invoice = o.Inv,
                    Esr = o.Esr,
                    Parent = this
                });
            }
        }

        /// <summary>
        /// Re-queried on every read: only text rows of type "kreditorstatus", sorted by name.
        /// </summary>
        public List<txt> Status => Service.TableTxt.Txt.Where(o => o.txt_art == "kreditorstatus").OrderBy(o => o.txt_name).ToList();

        private void UpdateExecute()
        {
            foreach (UpdateKreditorHolder o in Kreditoren)
            {
                o.KreditorHead.txt_id_status = o.StatusId;
                // Skonto is entered as a percentage and stored as a fraction, so 2 becomes 0.02.
                o.KreditorHead.kreditorhead_skonto = (double)o.Skonto / 100d;
                DBService.BDE.UpdateObject(o.KreditorHead);
                UpdateEvents.ChangeKreditorHeadStatus(o.KreditorHead);
            }
            // A single save after all heads have been marked as updated.
            DBService.BDE.SaveChanges();

            Office.CreateKreditorenCloseProtokoll(Kreditoren);

            BDEMessage.ShowInfo("Die Kreditorren wurden erfolgreich aktualisiert");

            Kreditoren.Clear();
            OnPropertyChanged(() => Kreditoren);
            if (!Zuweisungen.Any())
                Window?.Close();
        }

        private void AssignExecute()
        {
            foreach (ZuweisungHolder o in Zuweisungen)
            {
                // Postings without a project pass this check. A project chosen without both a
                // sub-project and a section aborts before anything is sent or created.
                if (o.ProjId != null && (o.ProjstruktId == null || o.AbschnittId == null))
                {
                    BDEMessage.ShowInfo("Bitte wählen Sie alle Teilprojekte und Abschnitte bei den entsprechenden Projekten aus und wiederholen Sie die Zuweisung");
                    return;
                }
            }

            // The external update runs for the whole list first. If it fails, no local kreditor
            // heads are created.
            if (!Topal.UpdateInvoices(Zuweisungen, out string errorMsg))
            {
                BDEMessage.ShowError(errorMsg);
                return;
            }
            foreach (ZuweisungHolder o in Zuweisungen)
            {
                // Only postings with both a sub-project and a section produce a head with one
                // detail for the full amount.
                if (o.ProjstruktId != null && o.AbschnittId != null)
                {
                    KreditorHeadHolder holder = _kreditorenTabViewModel.GetNewHeadHolder(null, o.ProjstruktId.Value, o.Datum, o.TopalRechnungsId, o.LieferantId, o.RechnungNr, false);
                    _kreditorenTabViewModel.NewKreditorDetail(holder, o.AbschnittId.Value, (double)o.Betrag);
                    // The new head is shown in the tab's list only if it belongs to the project
                    // the tab currently displays.
                    if (o.ProjId == _kreditorenTabViewModel.ProjektId)
                        _kreditorenTabViewModel.Kreditoren.Add(holder);
                }
            }
            Office.CreateKreditorenZuweisungsProtokoll(Zuweisungen);

            BDEMessage.ShowInfo("Die Kreditorrechnungen wurden erfolgreich erzeugt");

            Zuweisungen.Clear();
            OnPropertyChanged(() => Zuweisungen);
            if (!Kreditoren.Any())
                Window?.Close();
        }

    }
}
