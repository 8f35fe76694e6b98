/*
 * Keeps the project outlook bar in step with saved projects and builds collective orders from
 * several projects. Project items are added at the top of ProjektOutlookItems unless one for the
 * same project id is already there. CreateSammelprojekt and CreateRechnungOhneKosten create a new
 * sub-project through NeueOfferte, fill it from a template sub-project with CopyTeilprojekt, and
 * then attach the customs declarations. CopyTeilprojekt reports failure through a private flag,
 * which CreateSammelprojekt reads right after the call before it deletes the merged projects. The
 * handlers with (object, EventArgs) signatures set highlight and enable flags from database,
 * import folder or FTP checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BDEModel;
using MELVELIX.Dakosy;
using MELVELIX.Service;
using MELVELIX.Prirero;
using MELVELIX.Utilities;
using Renci.SshNet.Messages;
using Telerik.Windows.Controls;
using Application = System.Windows.Application;

namespace MELVELIX.ViewModel;

public partial class MainWindowViewModel : BaseViewModel
{
    #region Outlookbar Projekt

    /// <summary>
    ///     Nach Projekt speichern Hinzufügen einer Projekt Outlookbaritem.
    /// </summary>
    public OutlookBarItem InsertNewProjektAoutlookItem(proj newProj)
    {
        // An existing item for the same project id is returned unchanged, so each project appears
        // at most once in the bar.
        var projObi = ProjektOutlookItems.Where(o => o.ProjId == newProj.proj_id).FirstOrDefault();
        if (projObi != null) return projObi;

        var name = "";
        // The customer name comes only from the cached panelbar rows; when none matches,
        // GetProjektName receives an empty customer name.
        var vProj = TableProj.AllePanelbarProjekte.Where(o => o.proj_id == newProj.proj_id).FirstOrDefault();
        if (vProj != null) name = vProj.kundenName;

        // With no cached panelbar row, a minimal v_projekteInPanelbar is built from the saved proj
        // so the item still has a VProj; only the five listed fields are set, and kundenName and
        // the other fields keep their defaults.
        var createdProjObi = new OutlookBarItem
        {
            Id = null,
            ProjId = newProj.proj_id,
            Name = GetProjektName(newProj.proj_nr, name, newProj.proj_name),
            Action = Constants.OutlookBarActions.Proj_Projekt,
            Parent = null,
            VProj = vProj ?? new v_projekteInPanelbar
            {
                proj_id = newProj.proj_id,
                proj_name = newProj.proj_name,
                proj_nr = newProj.proj_nr,
                proj_regie = newProj.proj_regie,
                txt_id_währung = newProj.txt_id_währung
            },
            Data = this
        };
        // Index 0 puts the newest project at the top of the bar.
        ProjektOutlookItems.Insert(0, createdProjObi);
        return createdProjObi;
    }

    /// <summary>
    ///     Hinzufügen einer Projekt Outlookbaritem.
    /// </summary>
    public OutlookBarItem InsertNewProjektAoutlookItem(v_projekteInPanelbar vProj)
    {
        // A null row gives a null item, so callers must check the result.
        if (vProj == null) return null;
        var projObi = ProjektOutlookItems.Where(o => o.ProjId == vProj.proj_id).FirstOrDefault();
        if (projObi != null) return projObi;

        var name = "";
        // The cache is searched again only to get the customer name; the passed row is what gets
        // stored as VProj, even if the cached row differs.
        var vvProj = TableProj.AllePanelbarProjekte.Where(o => o.proj_id == vProj.proj_id).FirstOrDefault();
        if (vvProj != null) name = vvProj.kundenName;

        var createdProjObi = new OutlookBarItem
        {
            Id = null,
            ProjId = vProj.proj_id,
            Name = GetProjektName(vProj.proj_nr, name, vProj.proj_name),
            Action = Constants.OutlookBarActions.Proj_Projekt,
            Parent = null,
            VProj = vProj,
            Data = this
        };
        ProjektOutlookItems.Insert(0, createdProjObi);
        return createdProjObi;
    }

    #endregion Outlookbar Projekt


    #region Neues Teilprojekt

    /// <summary>
    /// CopyTeilprojekt resets this flag to false at the start of each call and sets it to true only
    /// in its catch block, so it reflects only the most recent copy.
    /// </summary>
    private bool _copyTeilprojektFailed;

    /// <summary>
    ///     Kopiert das Teilprojekt und die Titel.
    /// </summary>
    /// <param name="srcId">Vorlage Id</param>
    /// <param name="destId">Nach Projektstruckt Id</param>
    /// <param name="oldName"></param>
    /// <param name="newName"></param>
    /// <param name="ovewriteTitle"></param>
    /// <param name="gutschrift"></param>
    /// <param name="isMoveToAuftrag"></param>
    public void CopyTeilprojekt(int srcId, int destId, string oldName, string newName, bool ovewriteTitle = false, bool gutschrift = false, bool isMoveToAuftrag = false)
    {
        _copyTeilprojektFailed = false;
        try
        {
            //copy artikel
            var quellen = DBService.BDE.v_projartikel.Where(o => o.projstrukt_id == srcId).OrderBy(o => o.projartikel_order);

            foreach (var artikel in quellen)
            {
                // Rows of item type 13 are copied only when isMoveToAuftrag is set; otherwise they
                // are skipped.
                if (!isMoveToAuftrag && artikel.projartikel_itemtype == 13)
                {
                    continue;
                }

                // Field-by-field copy pointed at destId. With gutschrift set, ekp, gkz, preis and
                // total are negated, for example preis 120 becomes -120, while menge stays
                // positive. istmenge is taken from the source menge, not from any source actual
                // quantity.
                var newArtikel = new projartikel
                {
                    proartikel_selbstkosten = artikel.proartikel_selbstkosten,
                    art_id_projabschnitt = artikel.art_id_projabschnitt,
                    projartikel_beschreibung = artikel.projartikel_beschreibung,
                    projartikel_ekp = !gutschrift ? artikel.projartikel_ekp : -artikel.projartikel_ekp,
                    projartikel_gkz = !gutschrift ? artikel.projartikel_gkz : -artikel.projartikel_gkz,
                    projartikel_id = artikel.projartikel_id,
                    projartikel_idfrom = artikel.projartikel_idfrom,
                    projartikel_idto = artikel.projartikel_idto,
                    projartikel_itemtype = artikel.projartikel_itemtype,
                    projartikel_mainPos = artikel.projartikel_mainPos,
                    projartikel_menge = artikel.projartikel_menge,
                    projartikel_istmenge = artikel.projartikel_menge,
                    projartikel_name = artikel.projartikel_name,
                    projartikel_order = artikel.projartikel_order,
                    projartikel_pos = artikel.projartikel_pos,
                    projartikel_marge = artikel.projartikel_marge,
                    projartikel_preis = !gutschrift ? artikel.projartikel_preis : -artikel.projartikel_preis,
                    projartikel_total = !gutschrift ? artikel.projartikel_total : -artikel.projartikel_total,
                    projartikel_nummer = artikel.projartikel_nummer,
                    projartikel_arbeitsart = artikel.projartikel_arbeitsart,
                    projartikel_vist_mat = artikel.projartikel_vist_mat,
                    projartikel_vist_std = artikel.projartikel_vist_std,
                    projstrukt_id = destId,
                    txt_art_id = artikel.txt_art_id,
                    txt_einheit_id = artikel.txt_einheit_id,
                    projartikel_isExpanded = artikel.projartikel_isExpanded,
                    projartikel_beschreibungIsVisible = artikel.projartikel_beschreibungIsVisible,
                    projartikel_regie = artikel.projartikel_regie,
                    projartikel_prireroType = artikel.projartikel_prireroType,
                    projartikel_prireroPosName = artikel.projartikel_prireroPosName
                };
                if (isMoveToAuftrag && artikel.projartikel_itemtype == 13)
                {
                    // For type 13 rows being moved, projstrukt_id_nachtrag is read from the
                    // projartikel table row with the same id; if that row is missing, the field is
                    // left unset.
                    var vereinbarungArtikel = DBService.BDE.projartikel.Where(p => p.id == artikel.id).FirstOrDefault();
                    if (vereinbarungArtikel != null) { newArtikel.projstrukt_id_nachtrag = vereinbarungArtikel.projstrukt_id_nachtrag; }
                }

                // Only type 0 rows are renamed, and only when newName is non-empty. Then either
                // ovewriteTitle is set, or oldName must occur in the name (ordinal, case-sensitive
                // match). Example: oldName "Auftragsvorlage CHF", newName "Sammel 1" and name
                // "Auftragsvorlage CHF Teil A" give "Sammel 1 Teil A"; with ovewriteTitle the
                // result is just "Sammel 1".
                if (!string.IsNullOrEmpty(newName) && artikel.projartikel_itemtype == 0 && (!string.IsNullOrEmpty(oldName) && newArtikel.projartikel_name.IndexOf(oldName, StringComparison.Ordinal) != -1 || ovewriteTitle))
                {
                    newArtikel.projartikel_name = ovewriteTitle ? newName : newArtikel.projartikel_name.Replace(oldName, newName);
                }

                // The row is only queued on the context; nothing is written until SaveChanges
                // further down.
                DBService.BDE.AddToprojartikel(newArtikel);
            }
            //copy abzug
            var abzüge = DBService.BDE.abzug.Where(o => o.projstrukt_id == srcId).ToList();
            foreach (var abzug in abzüge)
            {
                var newAbzug = new abzug
                {
                    projstrukt_id = destId,
                    abzug_fix = abzug.abzug_fix,
                    abzug_mitMwst = abzug.abzug_mitMwst,
                    abzug_pos = abzug.abzug_pos,
                    abzug_text = abzug.abzug_text,
                    abzug_value = abzug.abzug_value
                };
                DBService.BDE.AddToabzug(newAbzug);
            }
            // Errors are shown to the user and not rethrown; the failure is recorded for callers
            // that must not go on.
            DBService.BDE.SaveChanges();
        }
        catch (Exception ex)
        {
            // The error is shown to the user but not rethrown, so callers must read this flag to
            // know whether the copy failed.
            _copyTeilprojektFailed = true;
            BDEMessage.ShowError("Das Teilprojekt konnte nicht kopiert werden! CopyTeilprojekt()" + ex.Message);
        }
    }

    /// <summary>
    ///     Speichert die Sammelofferte.
    /// </summary>
    /// <param name="projObi"></param>
    /// <param name="tpName"></param>
    /// <param name="tpList"></param>
    /// <param name="adrDic"></param>
    /// <param name="zolldeklarations"></param>
    /// <param name="land"></param>
    public void CreateSammelprojekt(OutlookBarItem projObi, string tpName, List<v_projekteInPanelbar> tpList, Dictionary<string, projadr> adrDic, Dictionary<int, zolldeklaration> zolldeklarations, string land)
    {
        // Each dictionary value becomes a project address on the target project, with a null
        // adr_id or kat_id_intern turned into 0; the dictionary keys are not used.
        foreach (var projAdr in adrDic.Select(pair => TableProj.CreateProjAdr(projObi.ProjId, pair.Value.adr_id ?? 0, pair.Value.kat_id, pair.Value.kat_id_intern ?? 0, null)))
        {
            ProjektDatenContext.ProjektAdressen.Add(new ProjAdrHolder {ProjAdr = projAdr, Parent = ProjektDatenContext});
        }

        // Only the exact lowercase string "schweiz" selects template project "000000" and the CHF
        // template; any other value, including "Schweiz", selects "000001" and the EURO template.
        var templateProj = "schweiz" == land ? DBService.BDE.proj.Where(o => o.proj_nr == "000000").FirstOrDefault() : DBService.BDE.proj.Where(o => o.proj_nr == "000001").FirstOrDefault();
        // The null-conditional check means a missing template project leaves proj null, which
        // leads to the info message below.
        var proj = "schweiz" == land
            ? TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_name == "Auftragsvorlage CHF" && o.proj_id == templateProj?.proj_id).FirstOrDefault()
            : TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_name == "Auftragsvorlage EURO" && o.proj_id == templateProj?.proj_id).FirstOrDefault();
        // This return comes after the addresses were already added to ProjektDatenContext, but
        // before any sub-project is created.
        if (proj == null)
        {
            BDEMessage.ShowInfo("Die Auftragsvorlage wurde nicht gefunden, bitte richten Sie zuerst die Vorlagen ein.");
            return;
        }
        // NeueOfferte creates the target sub-project; its Id is the copy destination, and a null
        // Id becomes 0.
        var projObiT = NeueOfferte(projObi, tpName, Constants.OutlookBarActions.Proj_Auftrag, TableTxt.GetAuftragStatusAktivId(), null, DateTime.Today.Year);
        // The template name is passed as oldName with ovewriteTitle true, so every type 0 row
        // takes tpName as its whole name.
        CopyTeilprojekt(proj.projstrukt_id, projObiT.Id ?? 0, proj.projstrukt_name, tpName, true);
        // Stops before anything is deleted, so the merged projects survive a failed copy.
        if (_copyTeilprojektFailed) return;

        PrireroUtils.InsertSammelartikel(projObiT.VProj, zolldeklarations, land);

        // Every declaration is moved onto the new sub-project; these updates are written by the
        // SaveChanges after the deletion loop.
        foreach (var zd in zolldeklarations)
        {
            zd.Value.projstrukt_id = projObiT.VProj.projstrukt_id;
            DBService.BDE.UpdateObject(zd.Value);
        }

        // For each merged entry, the documents, addresses and project are deleted by proj_id, but
        // only that entry's own sub-project is deleted. The entry is then dropped from the
        // panelbar cache and from the outlook bar.
        foreach (var item in tpList)
        {
            //Lösche Dokumente
            foreach (var dok in DBService.BDE.dok.Where(o => o.proj_id == item.proj_id))
            {
                DBService.BDE.DeleteObject(dok);
            }

            //lösche Teilprojekte
            var p = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == item.projstrukt_id).FirstOrDefault();
            if (p != null) DBService.BDE.DeleteObject(p);

            //Lösche Adressen
            foreach (var adr in DBService.BDE.projadr.Where(o => o.proj_id == item.proj_id))
                DBService.BDE.DeleteObject(adr);

            //Projekt löschen
            var ppp = DBService.BDE.proj.Where(o => o.proj_id == item.proj_id).FirstOrDefault();
            if (ppp != null) DBService.BDE.DeleteObject(ppp);

            //panelbar löschen
            foreach (var panelbarItem in TableProj.AllePanelbarProjekte.Where(o => o.proj_id == item.proj_id).ToList())
            {
                TableProj.AllePanelbarProjekte.Remove(panelbarItem);
            }

            //Outlookbar Remove
            var oi = ProjektOutlookItems.FirstOrDefault(o => o.ProjId == item.proj_id && o.Action == Constants.OutlookBarActions.Proj_Projekt);
            if (oi != null) ProjektOutlookItems.Remove(oi);
        }

        DBService.BDE.SaveChanges();

        // The target project is read again and flagged as a collective project in a second save;
        // if it is not found, the panelbar rows keep their old flag.
        var originalProj = DBService.BDE.proj.Where(o => o.proj_id == projObi.ProjId).FirstOrDefault();
        if (originalProj == null) { return; }
        originalProj.proj_sammelprojekt = true;
        DBService.BDE.UpdateObject(originalProj);

        DBService.BDE.SaveChanges();

        //panelbar ändern
        foreach (var panelbarItem in TableProj.AllePanelbarProjekte.Where(o => o.proj_id == projObi.ProjId))
        {
            panelbarItem.proj_sammelprojekt = true;
        }
    }

    /// <summary>
    ///     Speichert die Sammeloffert Schweiz.
    /// </summary>
    public void CreateRechnungOhneKosten(OutlookBarItem projObi, string tpName, List<v_projekteInPanelbar> tpList, Dictionary<string, projadr> adrDic, Dictionary<int, zolldeklaration> zolldeklarations)
    {
        // Like CreateSammelprojekt, but it always uses the CHF template, adds remarks through
        // InsertSammelbemerkungen, and neither deletes projects nor sets the collective flag.
        foreach (var item in adrDic)
        {
            var item1 = TableProj.CreateProjAdr(projObi.ProjId, item.Value.adr_id ?? 0, item.Value.kat_id, item.Value.kat_id_intern ?? 0, null);
            var item2 = new ProjAdrHolder {ProjAdr = item1, Parent = ProjektDatenContext};
            ProjektDatenContext.ProjektAdressen.Add(item2);
        }

        var templateProj = DBService.BDE.proj.Where(o => o.proj_nr == "000000").FirstOrDefault();

        var proj = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_name == "Auftragsvorlage CHF" && o.proj_id == templateProj?.proj_id).FirstOrDefault();
        if (proj == null)
        {
            BDEMessage.ShowInfo("Die Auftragsvorlage wurde nicht gefunden, bitte richten Sie zuerst die Vorlagen ein.");
            return;
        }

        var projObiT = NeueOfferte(projObi, tpName, Constants.OutlookBarActions.Proj_Auftrag, TableTxt.GetAuftragStatusAktivId(), null, DateTime.Today.Year);
        CopyTeilprojekt(proj.projstrukt_id, projObiT.Id ?? 0, proj.projstrukt_name, tpName, true);

        PrireroUtils.InsertSammelbemerkungen(projObiT.VProj, zolldeklarations);
    }

    #endregion Neues Teilprojekt


    #region Projektzeiten auf Ferienplanung Button Highlitgen

    public void CheckFerienplanung(object sender, EventArgs e)
    {
        // Any std row dated today or later with std_absenzfreigabe equal to 2 turns the highlight
        // on; otherwise it is turned off.
        if (DBService.BDE.std.Where(s => s.std_absenzfreigabe == 2 && s.std_datum >= DateTime.Now.Date).Count() > 0)
        {
            IsFerienplanungHighlighted = true;
        }
        else
        {
            IsFerienplanungHighlighted = false;
        }
    }
    #endregion Projektzeiten auf Ferienplanung Button Highlitgen

    /// <summary>
    /// Finds the first outlook menu item, across all projects, whose sub-project id matches, and
    /// creates a new sub-project under it, passing projstruktId along. If none matches, nothing
    /// happens.
    /// </summary>
    public void NeuesTeilprojektFromProjstruktId(int projstruktId, string name)
    {
        OutlookBarItem parent = null;

        foreach (var item in ProjektOutlookItems)
        {
            var found = item.MenuItems.FirstOrDefault(o => o.VProj.projstrukt_id == projstruktId);
            if (found != null)
            {
                parent = found;
                break;
            }
        }

        if (parent != null)
        {
            NeuesTeilprojekt(parent, name, Constants.OutlookBarActions.Proj_Auftrag, TableTxt.GetAuftragStatusAktivId(), projstruktId);
        }
    }

    /// <summary>
    /// Renames only the in-memory tree item, found by project id and then by menu item Id; the
    /// database is not touched.
    /// </summary>
    private void UpdateProjstruktTreeName(int projId, int projStruktId, string newName)
    {
        var obi = ProjektOutlookItems.FirstOrDefault(o => o.ProjId == projId);

        if (obi != null)
        {
            obi = obi.MenuItems.FirstOrDefault(o => o.Id == projStruktId);
            if (obi != null)
            {
                obi.Name = newName;
            }
        }
    }

    /// <summary>
    ///     Alle Projekte löschen.
    /// </summary>
    private void DeleteProjekte()
    {
        // Nothing is deleted unless the user confirms.
        if (!BDEMessage.ShowQuestion("Wollen Sie wirklich alle Projekte unwiderruflich Löschen?")) return;
        try
        {
            BusyIndicator.SetBusy();
            // The two template sub-projects and their projects are kept. Other sub-projects of
            // those template projects are still deleted, because the sub-project filter compares
            // sub-project ids. A missing template gives id 0 in the filters below.
            var tp1 = DBService.BDE.projstrukt.Where(o => o.projstrukt_name == "Auftragsvorlage CHF").FirstOrDefault();
            var tp2 = DBService.BDE.projstrukt.Where(o => o.projstrukt_name == "Auftragsvorlage EURO").FirstOrDefault();

            var projId1 = tp1?.proj_id ?? 0;
            var projId2 = tp2?.proj_id ?? 0;
            var tpId1 = tp1?.projstrukt_id ?? 0;
            var tpId2 = tp2?.projstrukt_id ?? 0;

            foreach (var adr in DBService.BDE.projadr.Where(o => o.proj_id != projId1 && o.proj_id != projId2)) DBService.BDE.DeleteObject(adr);
            foreach (var p in DBService.BDE.projstrukt.Where(o => o.projstrukt_id != tpId1 && o.projstrukt_id != tpId2)) DBService.BDE.DeleteObject(p);
            foreach (var p in DBService.BDE.proj.Where(o => o.proj_id != projId1 && o.proj_id != projId2)) DBService.BDE.DeleteObject(p);

            // One save commits all the queued address, sub-project and project deletions together.
            DBService.BDE.SaveChanges();

            foreach (var item in TableProj.AllePanelbarProjekte.Where(o => o.proj_id != tp1?.proj_id && o.proj_id != tp2?.proj_id).ToList())
            {
                TableProj.AllePanelbarProjekte.Remove(item);
            }

            //clear Topten
            TableProj.TopTenPanelbarProjekte.Clear();

            //neu Baum aufbauen und Projekte löschen
            GenerateProjektItems();
            // Cleared after the tree is rebuilt, so the project view shows no stale projects.
            ProjektViewContext.Projekte = null;
        }
        catch (Exception ex)
        {
            BDEMessage.ShowError("Die Projekte konnte nicht gelöscht werden", ex);
        }
    }

    #region Power Suite

    /// <summary>
    ///     Überprüft im import Verzeichniss ob eine .psd Datei existiert
    ///     und macht den button enabled.
    /// </summary>
    private void CheckPowerSuiteImport(object sender, EventArgs e)
    {
        try
        {

            // Once enabled, the flag is never reset here, so the folder is not scanned again.
            if (IsReadMercurioEnabled) return;
            // GetFiles returns full paths, so ".psd" is matched anywhere in the path. Any
            // exception, such as a missing folder, is swallowed and leaves the button disabled.
            var files = Directory.GetFiles(TableTxt.PrireroImportPath);
            foreach (var file in files)
            {
                // The second condition makes sure the change notification is raised only once,
                // even when several files match.
                if (file.ToLower().Contains(".psd") && !IsReadMercurioEnabled)
                {
                    IsReadMercurioEnabled = true;
                    OnPropertyChanged(() => IsReadMercurioEnabled);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    #endregion Power Suite

    #region Kodiak Connector

    /// <summary>
    ///     Überprüft im import FTP ob die Dakosy Dateien vorhanden sind
    ///     und aktiviert den button enabled.
    /// </summary>
    private void CheckKodiakImport(object sender, EventArgs e)
    {
        // Once the import is enabled, no further FTP checks are made.
        if (IsReadZodiakEnabled) return;

        // VelranexFtpSSL selects the SFTP check over plain FTP; both checks use the same server,
        // port, path and credentials.
        if (TableTxt.VelranexFtpSSL)
        {
            if (Zodiak.CheckSFtpFiles(TableTxt.VelranexFtpServer, TableTxt.VelranexFtpPort, TableTxt.VelranexFtpPath, TableTxt.VelranexFtpUser, TableTxt.VelranexFtpPwd))
            {
                IsReadZodiakEnabled = true;
                OnPropertyChanged(() => IsReadZodiakEnabled);
            }
        }
        else
        {
            if (Zodiak.CheckFtpFiles(TableTxt.VelranexFtpServer, TableTxt.VelranexFtpPort, TableTxt.VelranexFtpPath, TableTxt.VelranexFtpUser, TableTxt.VelranexFtpPwd))
            {
                IsReadZodiakEnabled = true;
                OnPropertyChanged(() => IsReadZodiakEnabled);
            }
        }
    }

    #endregion Kodiak Connector
}
