/*
 * Imports customs declaration files (*.psd) from the Prirero import folder and turns each into a
 * stored zolldeklaration record plus a matching order in the project tree. ReadFile drives the
 * loop: for every file it calls LoadZolldeklaration, which parses the semicolon-separated records
 * into the _kd tree of KD headers with their sub-records, and then GenerateAufträge, which handles
 * one KD header at a time. For each header it rejects, cancels, corrects, updates or newly creates
 * an order. LoadZolldeklaration must run before GenerateAufträge because both share _kd. The file
 * is then moved to the processed folder, or to the error folder if any step fails.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace MELVELIX.Prirero
{
    /// <summary>
    /// Holds parsing state per import run, so one instance should process files one at a time; both
    /// fields are overwritten by each ReadFile and LoadZolldeklaration call.
    /// </summary>
    public class PowerSuite
    {
        /// <summary>
        /// View model handed in by ReadFile; ShowProject and CreatNewAuftrag use it to insert and
        /// expand items in the outlook bar.
        /// </summary>
        private MainWindowViewModel _mainModel;

        /// <summary>
        /// KD header records of the file being processed, rebuilt from scratch by every
        /// LoadZolldeklaration call.
        /// </summary>
        private List<KdSatz> _kd;

        /// <summary>
        /// Country tag passed to every PrireroUtils call that creates, updates or corrects an
        /// order.
        /// </summary>
        public const string LAND= "schweiz";

        /// <summary>
        /// Entry point: processes every .psd file in TableTxt.PrireroImportPath in turn, and each
        /// file ends up moved out of the import folder, so a later run does not pick it up again.
        /// </summary>
        public void ReadFile(MainWindowViewModel mainModel)
        {
            _mainModel = mainModel;
            BusyIndicator.SetBusy();

            // Only the top-level import folder is scanned; subfolders are not searched.
            string importPath = TableTxt.PrireroImportPath;

            string[] files = Directory.GetFiles(importPath, "*.psd");

            foreach (string filename in files)
            {
                // Default target is the processed folder; it is switched to the error folder when
                // GenerateAufträge returns false or an exception is thrown.
                string destFile = System.IO.Path.Combine(TableTxt.PrireroFilePath, System.IO.Path.GetFileName(filename)); 

                try
                {
                    // The whole file is read at once with Encoding.Default, the platform default
                    // encoding, before any record is parsed.
                    LoadZolldeklaration(File.ReadAllLines(filename, Encoding.Default));

                    // GenerateAufträge stops at the first rejected KD header, so later headers of
                    // the same file are skipped. Headers handled before it have already been
                    // saved.
                    if (!GenerateAufträge(filename))
                        destFile = System.IO.Path.Combine(TableTxt.PrireroErrorFilePath, System.IO.Path.GetFileName(filename));
                }
                catch (Exception ex)
                {
                    // The error is reported and the loop carries on with the next file instead of
                    // aborting the whole import.
                    BDEMessage.ShowError(string.Format("Die Zolldeklaration {0} konnte nicht verarbeitet werden, bitte um Kontrolle.", Path.GetFileName(filename)), ex);
                    destFile = System.IO.Path.Combine(TableTxt.PrireroErrorFilePath, System.IO.Path.GetFileName(filename));
                }

                // File.Move throws if the target already exists, so an earlier file of the same
                // name in the target folder is deleted first.
                if (File.Exists(destFile))
                    File.Delete(destFile);
                File.Move(filename, destFile);
            }
        }


        /// <summary>
        /// Builds a two-level tree from the lines: K* records attach to the most recent KD header,
        /// and D* records attach to the most recent DD record. Any record that arrives before its
        /// parent is dropped through the null-conditional Add.
        /// </summary>
        private void LoadZolldeklaration(string[] lines)
        {
            // Resets the list, so nothing from the previous file survives.
            _kd = new List<KdSatz>();
            KdSatz kdSatz = null;
            // ddSatz is not reset when a new KD starts, so D* lines that come before the next DD
            // still attach to the last DD seen.
            DdSatz ddSatz = null;
            foreach (var line in lines)
            {
                // The first field is the record type. An empty line splits into a single empty
                // field and matches no case, so it is ignored like any unknown type.
                var fields = line.Split(';');
                switch (fields[0])
                {
                    // A KD line starts a new header; every following K* and DD line belongs to it
                    // until the next KD.
                    case "KD":
                        kdSatz= new KdSatz(line, fields);
                        _kd.Add(kdSatz);                       
                        break;
                    case "KS":
                        var ks = new KsSatz(line, fields);
                        kdSatz?.KS.Add(ks);
                        break;
                    case "KC":
                        var kc = new KcSatz(line, fields);
                        kdSatz?.KC.Add(kc);
                        break;
                    case "KV":
                        var kv = new KvSatz(line, fields);
                        kdSatz?.KV.Add(kv);
                        break;
                    // K0 is a single record per header: a later K0 line replaces an earlier one
                    // instead of adding to a list.
                    case "K0":
                        var k0 = new K0Satz(line, fields);
                        if (kdSatz != null)
                            kdSatz.K0 = k0;
                        break;
                    case "K1":
                        var k1 = new K1Satz(line, fields);
                        kdSatz?.K1.Add(k1);
                        break;
                    // A DD line becomes the parent for the following DN to D4 lines, besides being
                    // added to the current header.
                    case "DD":
                        ddSatz = new DdSatz(line, fields);
                        kdSatz?.DD.Add(ddSatz);
                        break;
                    case "DN":
                        ddSatz?.DN.Add(new DnSatz(line, fields));
                        break;
                    case "DG":
                        ddSatz?.DG.Add(new DgSatz(line, fields));
                        break;
                    case "DP":
                        ddSatz?.DP.Add(new DpSatz(line, fields));
                        break;
                    case "DB":
                        ddSatz?.DB.Add(new DbSatz(line, fields));
                        break;
                    case "DU":
                        ddSatz?.DU.Add(new DuSatz(line, fields));
                        break;
                    case "DV":
                        ddSatz?.DV.Add(new DvSatz(line, fields));
                        break;
                    case "DZ":
                        ddSatz?.DZ.Add(new DzSatz(line, fields));
                        break;
                    case "DF":
                        ddSatz?.DF.Add(new DfSatz(line, fields));
                        break;
                    case "DT":
                        ddSatz?.DT.Add(new DtSatz(line, fields));
                        break;
                    case "D0":
                        ddSatz?.D0.Add(new D0Satz(line, fields));
                        break;
                    case "D1":
                        ddSatz?.D1.Add(new D1Satz(line, fields));
                        break;
                    case "D2":
                        ddSatz?.D2.Add(new D2Satz(line, fields));
                        break;
                    case "D3":
                        ddSatz?.D3.Add(new D3Satz(line, fields));
                        break;
                    case "D4":
                        ddSatz?.D4.Add(new D4Satz(line, fields));
                        break;

                }              
            }                    
        }

        /// <summary>
        /// Handles each KD header in file order and decides between five outcomes. An older version
        /// is rejected. An already imported file is rejected. A cancellation (Korrekturcode 0)
        /// deletes an unsent order. A changed amount after a sent invoice creates a correction
        /// order. Otherwise an existing record is updated or a new order is created. Returns false
        /// at the first rejection, so the caller moves the file to the error folder.
        /// </summary>
        private bool GenerateAufträge(string filename)
        {
            foreach (var kd in _kd)
            {
                int? mandantennummer = kd.GetIntValue(KdSatz.KdFelder.Mandantennummer);
                int? auftragsnummer = kd.GetIntValue(KdSatz.KdFelder.Auftragsnummer);
                int? blattnummer = kd.GetIntValue(KdSatz.KdFelder.Blattnummer);
                // Identity of a declaration across versions, e.g. Mandant 5, Auftrag 1234, Blatt 2
                // gives "5.1234.2". A null field leaves its part empty, as in "5..2".
                string key = $"{mandantennummer}.{auftragsnummer}.{blattnummer}";

                // Loads the highest stored version for this key, or null when the key was never
                // imported.
                zolldeklaration zd= DBService.BDE.zolldeklaration.Where(o=>o.zolldeklaration_key== key).OrderByDescending(o => o.zolldeklaration_versionsnummer).FirstOrDefault();

                zolldeklaration oldZd =null;
                int? versionsnummer = kd.GetIntValue(KdSatz.KdFelder.Versionsnummer);

                // Stored version 3 and incoming version 2 is rejected; incoming 3 or higher
                // continues. If either version is null the lifted comparison is false, so the file
                // is not rejected here.
                if (zd!= null && zd.zolldeklaration_versionsnummer > versionsnummer && zd.zolldeklaration_versionsnummer!= null)
                {
                    BDEMessage.ShowInfo(string.Format("Diese Zolldeklaration ist veraltet, es wurde bereits die Version {0} von '{1}' am {2:dd.MM.yyyy HH:mm} eingelesen", zd.zolldeklaration_versionsnummer, zd.zolldeklaration_usr, zd.zolldeklaration_importtime));
                   return false;
                }
                else
                {
                    // The comparison uses the full path from the import folder, so the same file
                    // name imported again is treated as a repeat.
                    if (zd != null && zd.zolldeklaration_filename== filename)
                    {
                        BDEMessage.ShowInfo(string.Format("Diese Zolldeklaration wurde bereits von '{0}' am {1:dd.MM.yyyy HH:mm} eingelesen", zd.zolldeklaration_usr, zd.zolldeklaration_importtime));
                        return false;
                    }
                    else
                    {
                        int? korrekturcode = kd.GetIntValue(KdSatz.KdFelder.Korrekturcode);
                        // Korrekturcode 0 marks a cancellation. Without a stored record there is
                        // nothing to cancel and the file is rejected.
                        if (korrekturcode == 0)
                        {
                            if (zd == null)
                            {
                                BDEMessage.ShowInfo(string.Format("Die Zolldeklaration {0} wurde annuliert und wird nicht eingelesen. Sie können die Datei im Errorverzeichnis einsehen.", key));
                                return false;
                            }
                            else
                            {
                                // An invoice document with the status from GetDokStatusVersandId
                                // blocks deletion. In that case the cancellation is booked as a
                                // correction instead.
                                List<dok> dokList = DBService.BDE.dok.Where(o => o.projstrukt_id == zd.projstrukt_id).ToList();
                                dok dok = dokList.Where(o => o.txt_doktype_id == TableTxt.GetRechnungDokId() && o.txt_status_id== TableTxt.GetDokStatusVersandId()).FirstOrDefault();
                                if (dok == null)
                                {
                                    foreach (var d in dokList)
                                    {
                                        DBService.BDE.DeleteObject(d);
                                    }
                                    var projstrukt = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == zd.projstrukt_id).FirstOrDefault();
                                    if (projstrukt != null)
                                    {                                      
                                        // Removes the order from the in-memory list views before
                                        // the database row goes, so the UI caches do not keep
                                        // showing it.
                                        DeleteTeilprojekt(projstrukt.proj_id, projstrukt.projstrukt_id);   // delete Infos in ListView
                                        string name = projstrukt.projstrukt_name;
                                        DBService.BDE.DeleteObject(projstrukt);
                                        DBService.BDE.SaveChanges();
                                        BDEMessage.ShowInfo(string.Format("Das Teilprojekt {0} wurde gelöscht, da die Rechnug annuliert wurde.", name));
                                        Utils.LogText(string.Format("Das Teilprojekt {0} wurde gelöscht, da die Rechnug annuliert wurde.", name));
                                        return false;
                                    }
                                  
                                }
                                else
                                {
                                    // Keeps the stored record as the "before" state and sets zd to
                                    // null, so a new record is built and passed to
                                    // CreateKorrekturAuftrag.
                                    oldZd = zd;

                                    zd = null;
                                }
                            }

                        }
                        // Reached for a normal import, and for a cancellation whose order
                        // structure was not found. If the billable amount changed and an invoice
                        // was already sent, the change must go through a correction order rather
                        // than an in-place update.
                        if (zd != null)
                        {
                            // Both overloads compute the amount the same way, so stored and
                            // incoming figures compare directly.
                            decimal check = GetRechnungsBetrag(zd);
                            decimal? check1 = GetRechnungsBetrag(kd);
                            if (check != check1)
                            {
                                dok dok = DBService.BDE.dok.Where(o => o.projstrukt_id == zd.projstrukt_id &&
                                     o.txt_doktype_id == TableTxt.GetRechnungDokId() && o.txt_status_id == TableTxt.GetDokStatusVersandId()).FirstOrDefault();
                                if (dok != null)
                                {
                                    oldZd = zd;

                                    zd = null;
                                }
                            }

                           
                        }
                        // Snapshot of the stored values before zd is overwritten, passed to
                        // UpdateAuftrag as the previous state. When zd is null every copied field
                        // stays null.
                        var newZd = new zolldeklaration { projstrukt_id = oldZd?.projstrukt_id ?? -1 };     // kopieren von alt
                        newZd.zolldeklaration_kontozoll = zd?.zolldeklaration_kontozoll;
                        newZd.zolldeklaration_zollabgaben= zd?.zolldeklaration_zollabgaben;
                        newZd.zolldeklaration_kontomwst= zd?.zolldeklaration_kontomwst;
                        newZd.zolldeklaration_mwstabgaben= zd?.zolldeklaration_mwstabgaben;
                        newZd.zolldeklaration_zusatzabgaben= zd?.zolldeklaration_zusatzabgaben;
                        newZd.zolldeklaration_gebühren= zd?.zolldeklaration_gebühren;
                        newZd.zolldeklaration_zollabgabenEvv= zd?.zolldeklaration_zollabgabenEvv;
                        newZd.zolldeklaration_mwstabgabenEvv= zd?.zolldeklaration_mwstabgabenEvv;
                        newZd.zolldeklaration_zusatzabgabenEvv= zd?.zolldeklaration_zusatzabgabenEvv;
                        newZd.zolldeklaration_gebührenEvv= zd?.zolldeklaration_gebührenEvv;
                        newZd.zolldeklaration_beschreibung= zd?.zolldeklaration_beschreibung;
                        newZd.zolldeklaration_kontozollEin = zd?.zolldeklaration_kontozollEin;
                        newZd.zolldeklaration_kontomwstEin = zd?.zolldeklaration_kontomwstEin;
                        newZd.zolldeklaration_versionsnummer = zd?.zolldeklaration_versionsnummer;
                        // A new record takes the old order structure id in the correction case;
                        // otherwise -1 marks that no order exists yet.
                        if (zd == null)
                            zd = new zolldeklaration { projstrukt_id = oldZd?.projstrukt_id ?? -1 };

                        zd.zolldeklaration_filename = filename;
                        zd.zolldeklaration_key= key;
                        zd.zolldeklaration_mandantennummer= mandantennummer;
                        zd.zolldeklaration_auftragsnummer= auftragsnummer;
                        zd.zolldeklaration_blattnummer= blattnummer;
                        zd.zolldeklaration_versionsnummer = versionsnummer;
                        zd.zolldeklaration_typ = "mercurio";
                        zd.zolldeklaration_importtime = DateTime.Now;
                        zd.zolldeklaration_usr = Utils.UserName;
                        zd.zolldeklaration_importeurkundennummer = kd.GetIntValue(KdSatz.KdFelder.ImporteurKundennummer);
                        zd.zolldeklaration_empfängerkundennummer = kd.GetIntValue(KdSatz.KdFelder.EmpfängerKundennummer);
                        zd.zolldeklaration_versenderkundennummer = kd.GetIntValue(KdSatz.KdFelder.VersenderKundennummer);
                        zd.zolldeklaration_spediteurkundennummer = kd.GetIntValue(KdSatz.KdFelder.SpediteurKundennummer);
                        zd.zolldeklaration_korrekturcode = korrekturcode;
                        // Fallback acceptance date; it is replaced below when the file holds a
                        // valid dd.MM.yyyy date.
                        zd.zolldeklaration_annahmedatum = DateTime.Today;
                        // The position name shown on the order is the declaration key.
                        zd.zolldeklaration_posName= zd.zolldeklaration_key;
                        zd.zolldeklaration_kontozoll = kd.GetSringValue(KdSatz.KdFelder.KontoZoll);
                        zd.zolldeklaration_zollabgaben = kd.GetDecimalValue(KdSatz.KdFelder.TotalZollabgaben);
                        zd.zolldeklaration_kontomwst = kd.GetSringValue(KdSatz.KdFelder.KontoMWST);
                        zd.zolldeklaration_mwstabgaben = kd.GetDecimalValue(KdSatz.KdFelder.TotalMwStAbgaben);
                        zd.zolldeklaration_zusatzabgaben = kd.GetDecimalValue(KdSatz.KdFelder.TotalZusatzabgaben);
                        zd.zolldeklaration_gebühren = kd.GetDecimalValue(KdSatz.KdFelder.TotalGebühren);
                        zd.zolldeklaration_zollabgabenEvv = kd.GetDecimalValue(KdSatz.KdFelder.TotalZollabgabenEvv);
                        zd.zolldeklaration_mwstabgabenEvv = kd.GetDecimalValue(KdSatz.KdFelder.TotalMwStAbgabenEvv);
                        zd.zolldeklaration_zusatzabgabenEvv = kd.GetDecimalValue(KdSatz.KdFelder.TotalZusatzabgabenEvv);
                        zd.zolldeklaration_gebührenEvv = kd.GetDecimalValue(KdSatz.KdFelder.TotalGebührenEvv);

                        if (DateTime.TryParseExact(kd.GetSringValue(KdSatz.KdFelder.Annahmedatum), "dd.MM.yyyy", CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out DateTime result))
                            zd.zolldeklaration_annahmedatum = result;

                        zd.zolldeklaration_annahmezeit = kd.GetSringValue(KdSatz.KdFelder.Annahmezeit);
                        // The acceptance date doubles as the service date printed in the article
                        // description.
                        zd.zolldeklaration_beschreibung = GetArtikelBeschreibung(kd, zd.zolldeklaration_annahmedatum);

                        if (oldZd != null)
                        {
                            PrireroUtils.CreateKorrekturAuftrag(oldZd, zd, _mainModel, LAND);                            
                            ShowProject(zd);

                        }
                        else
                        {
                            // A nonzero id means zd is the stored row, which is updated in place
                            // using newZd as the old values.
                            if (zd.zolldeklaration_id != 0)
                            {
                                PrireroUtils.UpdateAuftrag(newZd, zd, LAND);
                                ShowProject(zd);
                            }
                            else
                            {
                                CreatNewAuftrag(zd, kd);
                                // CreatNewAuftrag leaves projstrukt_id at -1 when the order
                                // template is missing, so the record is not saved and the file
                                // counts as failed.
                                if (zd.projstrukt_id == -1)
                                    return false;
                            }
                        }

                        // Id 0 means the record was never stored, so it is added; otherwise the
                        // tracked row is marked as changed.
                        if (zd.zolldeklaration_id == 0)
                            DBService.BDE.AddTozolldeklaration(zd);
                        else
                            DBService.BDE.UpdateObject(zd);
                        // Commits this header before the next one is handled, together with
                        // changes queued by the helpers on DBService.BDE.
                        DBService.BDE.SaveChanges();
                    }
                }
            }

            return true;
        }



                
        /// <summary>
        /// Makes the project of a declaration visible in the outlook bar. If the project item
        /// already has child entries it is left as is; otherwise one child entry for the order
        /// structure is added and the item is expanded.
        /// </summary>
        private void ShowProject(zolldeklaration zd)
        {
            
            v_projekteInPanelbar projekt= TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == zd.projstrukt_id).FirstOrDefault();
            // InsertNewProjektAoutlookItem returns the project's bar item, so its MenuItems can be
            // checked for existing children.
            OutlookBarItem si = _mainModel.InsertNewProjektAoutlookItem(projekt);
            if (si.MenuItems.Any())
                return;
            
            var vp = DBService.BDE.v_projekteInPanelbar.Where(o => o.projstrukt_id == zd.projstrukt_id).FirstOrDefault();
            OutlookBarItem si1 = new OutlookBarItem
            {
              
                Id = zd.projstrukt_id,
                ProjId = vp.proj_id,
                Name = vp.projstrukt_name,
                Icon = Utils.GetProjektIcon(vp.txt_projstatus_id ?? 0, null, vp.projstrukt_keineStundenerfassung ?? false),
                Action = Constants.OutlookBarActions.Proj_Auftrag,
                Parent=si,
                VProj= vp
            };
            si.MenuItems.Add(si1);
            si.IsExpanded = true;
        }

        /// <summary>
        /// Creates the order for a first-time declaration. It syncs the four party addresses, picks
        /// or creates the project, and copies the "Auftragsvorlage CHF" template into a new order,
        /// or adds a position to a collective order. It ends by writing the order structure id into
        /// zd; on an early return that id stays as it was (-1 from GenerateAufträge).
        /// </summary>
        private void CreatNewAuftrag(zolldeklaration zd, KdSatz kd)
        {
            // Party addresses keyed by their category id, handed to TableProj.NewProjekt when a
            // project must be created.
            var adRessen = new Dictionary<int, adr>();
            // Set when the importer or the shipping agent is flagged for collective invoicing. The
            // agent is checked last, so it wins when both are flagged.
            adr sammelAdr = null;

            // Only the importer's existing address sets this; it supplies the default payment term
            // for a new project.
            adr guiAdr=null;

            if (zd.zolldeklaration_importeurkundennummer != null)
            {
                var a = TableAdr.AlleAdressen.Where(o => o.adr_nr == zd.zolldeklaration_importeurkundennummer).FirstOrDefault();

                if (a != null && a.adr_sammelrechnung ==true)
                    sammelAdr = a;
                if (a!=null)
                    guiAdr = a;

                // Creates the address if the customer number is unknown, otherwise updates only
                // the fields that changed and are non-empty.
                a = InsertUpdateAdr(a, zd.zolldeklaration_importeurkundennummer.Value, kd.GetSringValue(KdSatz.KdFelder.ImporteurName), kd.GetSringValue(KdSatz.KdFelder.ImporteurStrasse),
                    kd.GetSringValue(KdSatz.KdFelder.ImporteurPLZ), kd.GetSringValue(KdSatz.KdFelder.ImporteurOrt), kd.GetSringValue(KdSatz.KdFelder.ImporteurBezeichnung1));

                adRessen.Add(TableKat.ImporteurId, a);
            }
           
            if (zd.zolldeklaration_empfängerkundennummer != null)
            {
                var a = TableAdr.AlleAdressen.Where(o => o.adr_nr == zd.zolldeklaration_empfängerkundennummer).FirstOrDefault();
                a = InsertUpdateAdr(a, zd.zolldeklaration_empfängerkundennummer.Value, kd.GetSringValue(KdSatz.KdFelder.EmpfängerName), kd.GetSringValue(KdSatz.KdFelder.EmpfängerStrasse),
                 kd.GetSringValue(KdSatz.KdFelder.EmpfängerPLZ), kd.GetSringValue(KdSatz.KdFelder.EmpfängerOrt), kd.GetSringValue(KdSatz.KdFelder.EmpfängerBezeichnung1));
                adRessen.Add(TableKat.EmpfängerId, a);
            }
          
            if (zd.zolldeklaration_versenderkundennummer != null)
            {
                var a = TableAdr.AlleAdressen.Where(o => o.adr_nr == zd.zolldeklaration_versenderkundennummer).FirstOrDefault();
                a = InsertUpdateAdr(a, zd.zolldeklaration_versenderkundennummer.Value, kd.GetSringValue(KdSatz.KdFelder.VersenderName), kd.GetSringValue(KdSatz.KdFelder.VersenderStrasse),
                 kd.GetSringValue(KdSatz.KdFelder.VersenderPLZ), kd.GetSringValue(KdSatz.KdFelder.VersenderOrt), kd.GetSringValue(KdSatz.KdFelder.VersenderBezeichnung1));
                adRessen.Add(TableKat.VersenderId, a);
            }

            if (zd.zolldeklaration_spediteurkundennummer != null)
            {
                var a = TableAdr.AlleAdressen.Where(o => o.adr_nr == zd.zolldeklaration_spediteurkundennummer).FirstOrDefault();

                if (a != null && a.adr_sammelrechnung == true)
                    sammelAdr = a;

                // No Bezeichnung1 is passed for the shipping agent, so InsertUpdateAdr leaves its
                // adr_nachname unchanged.
                a = InsertUpdateAdr(a, zd.zolldeklaration_spediteurkundennummer.Value, kd.GetSringValue(KdSatz.KdFelder.SpediteurName), kd.GetSringValue(KdSatz.KdFelder.SpediteurStrasse),
                 kd.GetSringValue(KdSatz.KdFelder.SpediteurPLZ), kd.GetSringValue(KdSatz.KdFelder.SpediteurOrt));
                adRessen.Add(TableKat.SpediteurId, a);
            }



            // Vorlage Auftrag

            proj templateProj = DBService.BDE.proj.Where(o => o.proj_nr == "000000").FirstOrDefault();

            // Stays null when an existing project is reused; it is filled later only if a new
            // order must be created.
            OutlookBarItem si = null;
            // Collective invoices group all declarations of a month into one order named
            // year_month; otherwise the order is named after the declaration key.
            string projstruktName = sammelAdr != null ? $"{DateTime.Today:yyyy_MM}" : zd.zolldeklaration_key;
            // For a collective address the project name is "1." followed by the firm name, or the
            // address number when the firm is null, e.g. "1.4711".
            string adrName = sammelAdr != null ? $"{1}.{sammelAdr.adr_firma?? sammelAdr.adr_nr.ToString()}" : zd.zolldeklaration_key;
            // For a collective address the project stored in proj_id_sammel is reused. Otherwise
            // the lookup uses zd.projstrukt_id, which GenerateAufträge sets to -1 for new records.
            v_projekteInPanelbar projekt = sammelAdr == null ? TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == zd.projstrukt_id).FirstOrDefault() :
                TableProj.AllePanelbarProjekte.Where(o => o.proj_id == sammelAdr.proj_id_sammel).FirstOrDefault();
            if (projekt == null)
            {
                proj proj = TableProj.NewProjekt(adrName, sammelAdr?.adr_nachname, adRessen, templateProj, guiAdr?.adr_DefaultZahlungsfrist);
                si = _mainModel.InsertNewProjektAoutlookItem(proj);
                projekt = si.VProj;
            }
            else
            {
                // A reused project in passive status is switched back to active, so the new order
                // is not placed under an inactive project.
                if (projekt.txt_projstatus_id == TableTxt.GetProjektStatusPassivId())
                {
                    proj proj=DBService.BDE.proj.Where(o => o.proj_id == projekt.proj_id).FirstOrDefault();
                    if (proj != null)
                    {
                        proj.txt_projstatus_id = TableTxt.GetProjektStatusAktivId();
                        proj.proj_updatedatum = DateTime.Now;
                        DBService.BDE.UpdateObject(proj);
                        UpdateEvents.UpdateProjektView(proj);
                    }                   
                }
            }

            // The template order must sit in project "000000" under the exact name
            // "Auftragsvorlage CHF".
            v_projekteInPanelbar templateVProj = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_name == "Auftragsvorlage CHF" && o.proj_id== templateProj?.proj_id).FirstOrDefault(); 

            if (templateVProj == null)
            {
                BDEMessage.ShowInfo("Die Auftragsvorlage CHF wurde nicht gefunden, bitte richten Sie zuerst die Vorlagen ein.");
                return;
            }
            ProjektOfferteViewModel templateProjekt = Utils.GetProjektOfferteViewModel(templateVProj.proj_id, templateVProj.projstrukt_id);
            // The first section of the template is the anchor for the article that
            // PrireroUtils.InsertArtikel adds.
            ProjektArtikelListItem templateArtikel = templateProjekt.ProjektArtikel.Where(o => o.ItemType == Constants.ProjektArtikelListItemType.Abschnitt).FirstOrDefault();
            if (templateArtikel == null)
            {
                BDEMessage.ShowInfo("Die Auftragsvorlage CHF enthält keinen Projektabschnitt.");
                return;
            }

            v_projekteInPanelbar projekt_sammel = null;

            if (sammelAdr != null)
            {
                // Looks for this month's collective order in the project; the name is passed by
                // ref and may be changed by the call.
                projekt_sammel = PrireroUtils.GetSammelTeilprojekt(projekt.proj_id, null, ref projstruktName);

                if (projekt_sammel != null)
                    PrireroUtils.InsertArtikel(projekt_sammel, true, zd.zolldeklaration_posName, zd, templateArtikel, LAND);
            }

            // No collective order was found, or the address is not collective: a new order is
            // created from the template and the declaration article is inserted into it.
            if (projekt_sammel == null)
            {
                // The template's billing year wins; the current year is used only when the
                // template has none.
                int verrechnungsjahr = templateVProj.projstrukt_verrechnungsjahr ?? DateTime.Today.Year;
                if (si == null)
                    si = _mainModel.InsertNewProjektAoutlookItem(projekt);

                OutlookBarItem si_new = _mainModel.NeueOfferte(si, projstruktName, Constants.OutlookBarActions.Proj_Auftrag, TableTxt.GetAuftragStatusAktivId(), null, verrechnungsjahr);

                // Copies the template's contents into the new order, which NeueOfferte created
                // with id si_new.Id.
                _mainModel.CopyTeilprojekt(templateVProj.projstrukt_id, si_new.Id.GetValueOrDefault(), templateVProj.projstrukt_name, projstruktName, true, false, false);

                projekt_sammel = si_new.VProj;

                PrireroUtils.InsertArtikel(projekt_sammel, sammelAdr != null, zd.zolldeklaration_posName, zd, templateArtikel, LAND);

            }

            // Remembers the project on the collective address so later declarations find it. The
            // change is only marked here and is saved by the caller's SaveChanges.
            if (sammelAdr != null && sammelAdr.proj_id_sammel!= projekt.proj_id)
            {
                sammelAdr.proj_id_sammel = projekt.proj_id;
                DBService.BDE.UpdateObject(sammelAdr);
            }

            // A value other than -1 tells GenerateAufträge that an order now exists and the record
            // may be saved.
            zd.projstrukt_id = projekt_sammel.projstrukt_id;


            
        }

        /// <summary>
        /// Removes an order structure from the in-memory caches only: its article rows from the
        /// project view model and its entries from the panel bar list. The database rows are
        /// deleted by the caller.
        /// </summary>
        private void DeleteTeilprojekt(int projId, int projstruktId)
        {            
            ProjektOfferteViewModel projekt=Utils.GetProjektOfferteViewModel(projId, projstruktId);
            // ToList copies the matches first, because removing while enumerating the live
            // collection would throw.
            foreach (var item in projekt.ProjektArtikel.Where(o=>o.ProjStruktId== projstruktId).ToList())
            {                
                item.Parent.Childs.Remove(item);
            }

            foreach(var item in TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == projstruktId).ToList())
            {
                TableProj.AllePanelbarProjekte.Remove(item);
            }           
            
        }

        /// <summary>
        /// Amount billed for a stored declaration. VAT counts only if booked to TableTxt.MwstKonto,
        /// duty only if booked to TableTxt.Zollkonto, and each Evv value is preferred over its base
        /// value. Example: VAT account matches, mwstEvv null, mwst 80, duty account differs, both
        /// surcharges null and gebührenEvv 10, which gives 80 + 10 = 90.
        /// </summary>
        private decimal GetRechnungsBetrag(zolldeklaration zd)
        {

            decimal betrag = 0;
            bool konto = false;
            if (zd.zolldeklaration_kontomwst == TableTxt.MwstKonto)
            {
                betrag += zd.zolldeklaration_mwstabgabenEvv ?? zd.zolldeklaration_mwstabgaben ?? 0;
                konto = true;
            }
            if (zd.zolldeklaration_kontozoll == TableTxt.Zollkonto)
            {               
                betrag += zd.zolldeklaration_zollabgabenEvv?? zd.zolldeklaration_zollabgaben?? 0;               
                konto = true;
            }
            // Exactly one extra value is added: fees count only when both surcharge values are
            // null. If neither account matches, the result is 0.
            if (konto)
            {              
                betrag += zd.zolldeklaration_zusatzabgabenEvv ?? zd.zolldeklaration_zusatzabgaben?? 
                    zd.zolldeklaration_gebührenEvv ?? zd.zolldeklaration_gebühren?? 0;
             }

            return betrag;
           
        }

        private decimal? GetRechnungsBetrag(KdSatz kd)
        {
            
            decimal? z1 = kd.GetDecimalValue(KdSatz.KdFelder.TotalZollabgaben);
            decimal? mwst1 = kd.GetDecimalValue(KdSatz.KdFelder.TotalMwStAbgaben);
            decimal? za1 = kd.GetDecimalValue(KdSatz.KdFelder.TotalZusatzabgaben);
            decimal? g1 = kd.GetDecimalValue(KdSatz.KdFelder.TotalGebühren);

            decimal? z2 = kd.GetDecimalValue(KdSatz.KdFelder.TotalZollabgabenEvv);
            decimal? mwst2 = kd.GetDecimalValue(KdSatz.KdFelder.TotalMwStAbgabenEvv);
            decimal? za2 = kd.GetDecimalValue(KdSatz.KdFelder.TotalZusatzabgabenEvv);
            decimal? g2 = kd.GetDecimalValue(KdSatz.KdFelder.TotalGebührenEvv);          
            decimal? betrag = 0;
            bool konto = false;
            if (kd.GetSringValue(KdSatz.KdFelder.KontoMWST) == TableTxt.MwstKonto)
            {
                betrag += mwst2 ?? mwst1 ?? 0;
                konto = true;
            }
            if (kd.GetSringValue(KdSatz.KdFelder.KontoZoll) == TableTxt.Zollkonto)
            {
                betrag += z2 ?? z1 ?? 0;
                konto = true;
            }
            if (konto)
            {               
                betrag += za2 ?? za1 ?? g2 ?? g1 ?? 0;
            }

            return betrag;

        }

        /// <summary>
        /// Returns a stored address for the customer number: it creates one when a is null,
        /// otherwise it updates a in place. Public and static, so it needs no PowerSuite state.
        /// </summary>
        public static adr InsertUpdateAdr(adr a, int knr, string firma, string strasse, string plz, string ort, string name = null)
        {
            if (a == null)
            {
                 a = new adr
                 {
                      adr_nr = knr,
                      adr_firma = firma,
                      adr_nachname= name,
                      adr_strasse = strasse,
                      adr_plz = plz,
                      adr_wohnort = ort,
                      adr_activ = true
                 };

                // Saved right away so adr_id is assigned before the category link below refers to
                // it.
                DBService.BDE.AddToadr(a);
                DBService.BDE.SaveChanges();

                TableAdr.InsertNewAdr(a);         
                // The customer list is only extended when it has already been loaded, so an
                // unloaded cache is not filled partially.
                if (TableAdr.KundenAdressenLoaded)
                    TableAdr.KundenAdressen.Add(a);
                // A new address is always linked to the customer category.
                var ak = new adr_kat { kat_id = TableKat.KundeId, adr_id = a.adr_id };
                DBService.BDE.AddToadr_kat(ak);
                DBService.BDE.SaveChanges();
                TableAdr.AlleAdrKat.Add(ak);

            }
            else
            {
                bool changed = false;

                // Empty or null incoming values never overwrite stored data; only non-empty values
                // that differ are taken.
                if (a.adr_firma != firma && !string.IsNullOrEmpty(firma))
                {
                    a.adr_firma = firma;
                    changed = true;
                }
                if (a.adr_nachname != name && !string.IsNullOrEmpty(name))
                {
                    a.adr_nachname = name;
                    changed = true;
                }
                if (a.adr_strasse != strasse && !string.IsNullOrEmpty(strasse))
                {
                    a.adr_strasse = strasse;
                    changed = true;
                }
                if (a.adr_plz != plz && !string.IsNullOrEmpty(plz))
                {
                    a.adr_plz = plz;
                    changed = true;
                }
                if (a.adr_wohnort != ort && !string.IsNullOrEmpty(ort))
                {
                    a.adr_wohnort = ort;
                    changed = true;
                }
                // Nothing is written when every field already matches.
                if (changed)
                {
                    DBService.BDE.UpdateObject(a);
                    DBService.BDE.SaveChanges();
                }
            }

            return a;
        }



        /// <summary>
        /// Builds the HTML description of the order article. It starts from the configured text
        /// "PrireroArtikelformatierung", adds one paragraph per known fact and closes the document.
        /// Returns an empty string when there is no transport, Incoterms or goods data; the date
        /// alone does not count.
        /// </summary>
        private string GetArtikelBeschreibung(KdSatz kd, DateTime? leistungsdatum)
        {
            bool has = false;
            string beschreibung = TableTxt.GetTxt("config", "PrireroArtikelformatierung").txt_name;
            if (leistungsdatum != null)
                beschreibung += $"<p class=\"Normal p_961CBE86\"><span class=\"s_3E579BA1\">{leistungsdatum:dd.MM.yyyy}</span></p>";

            string kennz = kd.GetSringValue(KdSatz.KdFelder.BeförderungsmittelKennz);
            string lcd = kd.GetSringValue(KdSatz.KdFelder.BeförderungsmittelLandCd);
            if (!string.IsNullOrEmpty(kennz) ||!string.IsNullOrEmpty(lcd))
            {
                beschreibung+= $"<p class=\"Normal p_961CBE86\"><span class=\"s_3E579BA1\">Bef&ouml;rderungsmittel: {Utils.GetTextWithSpace(kennz,lcd)}</span></p>";
                has = true;
            }
            string code = kd.GetSringValue(KdSatz.KdFelder.IncotermsCode);
            string description = kd.GetSringValue(KdSatz.KdFelder.IncotermsText);
            if (!string.IsNullOrEmpty(code) || !string.IsNullOrEmpty(description))
            {
                beschreibung += $"<p class=\"Normal p_961CBE86\"><span class=\"s_3E579BA1\">Incoterms: {Utils.GetTextWithSpace(code, description)}</span></p>";
                has = true;
            }
            foreach (var item in kd.DD)
            {
                int? anzahlPack = item.GetIntValue(DdSatz.DdFelder.AnzahlPackstücke);
                decimal? rohmasse = item.GetDecimalValue(DdSatz.DdFelder.Rohmasse);

                // Lifted comparisons are false for null, so missing counts are skipped. For
                // example, 3 packages and no gross mass give "Anzahl Packst&uuml;cke: 3 ".
                if ((anzahlPack > 0) || (rohmasse > 0))
                {
                    string text ="";
                    if (anzahlPack> 0)
                        text += $"Anzahl Packst&uuml;cke: {anzahlPack} ";
                    if (rohmasse > 0)
                        text += $"Rohmasse: {rohmasse}";

                    beschreibung += $"<p class=\"Normal p_961CBE86\"><span class=\"s_3E579BA1\">{text}</span></p>";                    
                    has = true;

                }

                if (!string.IsNullOrEmpty(item.GetSringValue(DdSatz.DdFelder.Warenbezeichnung1)))
                {
                    beschreibung += $"<p class=\"Normal p_961CBE86\"><span class=\"s_3E579BA1\">{item.GetSringValue(DdSatz.DdFelder.Warenbezeichnung1)}</span></p>";
                    has = true;

                }
                if (!string.IsNullOrEmpty(item.GetSringValue(DdSatz.DdFelder.Warenbezeichnung2)))
                {
                    beschreibung += $"<p class=\"Normal p_961CBE86\"><span class=\"s_3E579BA1\">{item.GetSringValue(DdSatz.DdFelder.Warenbezeichnung2)}</span></p>";
                    has = true;

                }
            }            

            // The configured prefix is expected to open the html and body elements that are closed
            // here.
            beschreibung += "</body></html>";

            return has ? beschreibung : "";
        }





    }


}
