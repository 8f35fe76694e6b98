/*
 * Creates and updates billing orders ("Auftrag") for customs declarations (zolldeklaration). The
 * amounts are customs duty, VAT, additional charges, fees and a percentage provision.
 * UpdateAuftrag edits an existing order when a declaration changes, while CreateKorrekturAuftrag
 * books the old-to-new difference into a new correction subproject or a monthly collective one.
 * InsertArtikel, InsertSammelartikel and InsertSammelbemerkungen fill a subproject's offer view
 * model with positions, remarks and articles. Each method locates its section through the
 * "Auftragsvorlage CHF" template of project "000000" or the offer's first section, changes the
 * offer through the view model, and then calls UpdateGridListPos and Save. CheckSammelrechnung
 * decides whether collective-invoice rules apply, and the provision uses 1.5% with a minimum of 5,
 * or 2% with a minimum of 3 for "deutschland".
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using MELVELIX.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MELVELIX.Prirero
{
    /// <summary>
    /// Stateless helpers. All data is read from and written to DBService.BDE, the static TableProj
    /// and TableAdr lists and the offer view models that each method loads.
    /// </summary>
    public static class PrireroUtils
    {
        /// <summary>
        /// Brings the order of an already billed declaration in line with its edited version zd,
        /// using zdOld as the previous state. It needs the template section, the order's subproject
        /// and that section inside the order, and it stops with an info message if any of them is
        /// missing. It writes zd to the database, then adjusts only the article types whose amount
        /// changed, recalculates the provision when the overall total changed, and saves the offer
        /// last.
        /// </summary>
        public static void UpdateAuftrag(zolldeklaration zdOld, zolldeklaration zd, string land)
        {
            // Vorlage mit Artikel CHF finden
            var templateProj = DBService.BDE.proj.Where(o => o.proj_nr == "000000").FirstOrDefault();
            var vTeilprojVorlage = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_name == "Auftragsvorlage CHF" &&
                                                                        o.proj_id == templateProj?.proj_id).FirstOrDefault();
            if (vTeilprojVorlage == null)
            {
                BDEMessage.ShowInfo("Die Auftragsvorlage CHF wurde nicht gefunden, bitte richten Sie zuerst die Vorlagen ein.");
                return;
            }
            var po = Utils.GetProjektOfferteViewModel(vTeilprojVorlage.proj_id, vTeilprojVorlage.projstrukt_id);
            // The first section of the template is taken. Its ProjAbId is the key used to find the
            // matching section in the real order below.
            var vorlageAbschnitt = po.ProjektArtikel.Where(o => o.ItemType == ProjektArtikelListItemType.Abschnitt).FirstOrDefault();
            if (vorlageAbschnitt == null)
            {
                BDEMessage.ShowInfo("Die Auftragsvorlage CHF enthält keinen Projektabschnitt.");
                return;
            }

            // Auftrag finden
            var vTeilproj = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == zd.projstrukt_id).FirstOrDefault();
            if (vTeilproj == null)
            {
                BDEMessage.ShowInfo("Da Teilprojekt wurde nicht gefunden!");
                return;
            }
            var projektOfferte = Utils.GetProjektOfferteViewModel(vTeilproj.proj_id, vTeilproj.projstrukt_id);
            // The order's section must carry the same ProjAbId as the template's section, so this
            // works only for orders whose section came from that template.
            var projektArtikel = projektOfferte.ProjektArtikel.Where(o => o.ProjAbId == vorlageAbschnitt.ProjAbId &&
                                                                     o.ItemType == ProjektArtikelListItemType.Abschnitt).FirstOrDefault();
            if (projektArtikel == null)
            {
                BDEMessage.ShowInfo("Der Abschnitt der Vorlage wurde nicht gefunden!");
                return;
            }

            // Sonderregel bei Sammelrechnung
            var sammelRechnungAdresse = CheckSammelrechnung(zd);

            // A collective-invoice subproject groups many declarations, so it is never renamed.
            // Otherwise a new version number gives the subproject the name key + "-" + version,
            // for example key K and version 3 give "K-3".
            if (!sammelRechnungAdresse && zdOld.zolldeklaration_versionsnummer != zd.zolldeklaration_versionsnummer)
            {
                // Teilprojektname anpassen = zolldeklaration_key + "-" + zolldeklaration_versionsnummer
                var projstrukt = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == zd.projstrukt_id).FirstOrDefault();
                if(projstrukt != null)
                {
                    // The old name is kept because ChangeProjektStruktName gets both the old and
                    // the new name.
                    var orgName = projstrukt.projstrukt_name;
                    projstrukt.projstrukt_name = zd.zolldeklaration_key + "-" + zd.zolldeklaration_versionsnummer;
                    DBService.BDE.UpdateObject(projstrukt);
                    DBService.BDE.SaveChanges();

                    // Outlook aktualisieren
                    var vTeilprojVorlage1 = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == zd.projstrukt_id).FirstOrDefault();
                    if(vTeilprojVorlage1 != null)
                        vTeilprojVorlage1.projstrukt_name = projstrukt.projstrukt_name;
                    UpdateEvents.ChangeProjektStruktName(projstrukt.projstrukt_id, orgName, projstrukt.projstrukt_name, projstrukt.proj_id);
                    UpdateEvents.UpdateProjstruktTreeName(projstrukt.proj_id, projstrukt.projstrukt_id, projstrukt.projstrukt_name);
                }
            }

            // Artikel/Bemerkungen aktualisieren
            if (!string.IsNullOrEmpty(zd.zolldeklaration_beschreibung))
                projektOfferte.UpdatePrireroBemerkung(vTeilproj, projektArtikel, sammelRechnungAdresse, zd.zolldeklaration_posName, zd.zolldeklaration_beschreibung);

            // Only the exact lowercase string "deutschland" selects the German rules. Any other
            // value, null included, takes the other branch for accounts and provision.
            var deutschland = "deutschland" == land;

            // An amount counts only while its account flag is set. The Evv value wins when
            // present, otherwise the base amount or 0 is used. The old flag is taken as stored,
            // and it must be read before zd's flag is recomputed on the next line.
            var zollabgaben = zdOld.zolldeklaration_kontozollEin == true ? (zdOld.zolldeklaration_zollabgabenEvv ?? zdOld.zolldeklaration_zollabgaben.GetValueOrDefault()) : 0;
            // The flag is recomputed from the account string of the new version, so a changed
            // account can switch an amount on or off even when the amount itself is unchanged.
            zd.zolldeklaration_kontozollEin = CheckZollKonto(deutschland, zd.zolldeklaration_kontozoll);
            var zollabgabenNeu = zd.zolldeklaration_kontozollEin == true ? (zd.zolldeklaration_zollabgabenEvv ?? zd.zolldeklaration_zollabgaben.GetValueOrDefault()) : 0;

            var mwstabgaben = zdOld.zolldeklaration_kontomwstEin == true ? (zdOld.zolldeklaration_mwstabgabenEvv ?? zdOld.zolldeklaration_mwstabgaben.GetValueOrDefault()) : 0;
            zd.zolldeklaration_kontomwstEin = CheckMwstKonto(deutschland, zd.zolldeklaration_kontomwst);
            var mwstabgabenNeu = zd.zolldeklaration_kontomwstEin == true ? (zd.zolldeklaration_mwstabgabenEvv ?? zd.zolldeklaration_mwstabgaben.GetValueOrDefault()) : 0;

            // zd is saved before the articles change, so the database already holds the new flags
            // and amounts when later code queries it.
            DBService.BDE.UpdateObject(zd);
            DBService.BDE.SaveChanges();

            // Only a changed amount touches its article, and UpdatePrireroArtikel receives the new
            // absolute value, not a difference.
            if (zollabgaben != zollabgabenNeu)
            {
                projektOfferte.UpdatePrireroArtikel(vTeilproj, projektArtikel, sammelRechnungAdresse, zollabgabenNeu,
                                                     TableTxt.TotalZollabgaben, zd.zolldeklaration_posName, PrireroArtikel.Zollabgabe, land);
            }

            if (mwstabgaben != mwstabgabenNeu)
            {
                projektOfferte.UpdatePrireroArtikel(vTeilproj, projektArtikel, sammelRechnungAdresse, mwstabgabenNeu,
                                                     TableTxt.TotalMwstAbgaben, zd.zolldeklaration_posName, PrireroArtikel.MwstAbgaben, land);
            }

            // Additional charges and fees follow no account of their own. They count when either
            // the duty or the VAT flag is set, and are 0 otherwise.
            var zusatzabgabenTmp = zdOld.zolldeklaration_kontozollEin == true || zdOld.zolldeklaration_kontomwstEin == true ? zdOld.zolldeklaration_zusatzabgabenEvv ?? zdOld.zolldeklaration_zusatzabgaben.GetValueOrDefault() : 0;
            var zusatzabgaben = zusatzabgabenTmp;
            var zusatzabgabenNeu = zd.zolldeklaration_kontozollEin == true || zd.zolldeklaration_kontomwstEin == true ? zd.zolldeklaration_zusatzabgabenEvv ?? zd.zolldeklaration_zusatzabgaben.GetValueOrDefault() : 0;

            var gebuehrenTmp = zdOld.zolldeklaration_kontozollEin == true || zdOld.zolldeklaration_kontomwstEin == true ? zdOld.zolldeklaration_gebührenEvv ?? zdOld.zolldeklaration_gebühren.GetValueOrDefault() : 0;
            var gebuhren = gebuehrenTmp;
            var gebuhrenNeu = zd.zolldeklaration_kontozollEin == true || zd.zolldeklaration_kontomwstEin == true ? zd.zolldeklaration_gebührenEvv ?? zd.zolldeklaration_gebühren.GetValueOrDefault() : 0;

            // The old and new totals use the same four parts, so the provision is recalculated
            // only when the billed sum really moved.
            var total = zollabgaben + mwstabgaben + zusatzabgaben + gebuhren;
            var totalNeu = zollabgabenNeu + mwstabgabenNeu + zusatzabgabenNeu + gebuhrenNeu;

            if (totalNeu != total)
            {
                // Provision neu berechnen
                decimal provision;
                if (sammelRechnungAdresse)
                {
                    // For a collective invoice the provision covers the whole subproject. The list
                    // is newest first, and the set is seeded with zd's key, so zd's stored rows
                    // are skipped because its new values are already in totalNeu. For every other
                    // key only the newest row counts. Example: rows id 7 key A, id 5 key B, id 3
                    // key A with zd key C add rows 7 and 5 only.
                    var processed = new HashSet<string>() { zd.zolldeklaration_key };
                    var zdList = DBService.BDE.zolldeklaration.Where(o => o.projstrukt_id == zd.projstrukt_id).OrderByDescending(o => o.zolldeklaration_id).ToList();
                    foreach (var zdv in zdList)
                    {
                        if (!processed.Contains(zdv.zolldeklaration_key))
                        {
                            if (zdv.zolldeklaration_kontomwstEin == true)
                                totalNeu += zdv.zolldeklaration_mwstabgabenEvv ?? zdv.zolldeklaration_mwstabgaben.GetValueOrDefault();
                            if (zdv.zolldeklaration_kontozollEin == true)
                                totalNeu += zdv.zolldeklaration_zollabgabenEvv ?? zdv.zolldeklaration_zollabgaben.GetValueOrDefault();
                            if (zdv.zolldeklaration_kontomwstEin == true || zdv.zolldeklaration_kontozollEin == true)
                            {
                                totalNeu += zdv.zolldeklaration_zusatzabgabenEvv ?? zdv.zolldeklaration_zusatzabgaben.GetValueOrDefault();
                                totalNeu += zdv.zolldeklaration_gebührenEvv ?? zdv.zolldeklaration_gebühren.GetValueOrDefault();
                            }

                            processed.Add(zdv.zolldeklaration_key);
                        }
                    }
                }
                // The provision is 2% for Germany and 1.5% otherwise, with minimums of 3 and 5.
                // Example: a total of 200 gives 3, raised to 5 outside Germany. A total of 1000
                // gives 15. A German total of 100 gives 2, raised to 3.
                provision = deutschland ? totalNeu / 100 * (decimal)2 : totalNeu / 100 * (decimal)1.5;
                if (!deutschland && provision < 5)
                    provision = 5;
                if (deutschland && provision < 3)
                    provision = 3;
                // Without this reset the minimum would charge 5 or 3 even though nothing is
                // billed.
                if (totalNeu == 0)
                    provision = 0;

                // The provision article is always addressed by code "070" and has no position name
                // of its own.
                projektOfferte.UpdatePrireroArtikel(vTeilproj, projektArtikel, sammelRechnungAdresse, provision, TableTxt.TotalMwstAbgaben, "070", PrireroArtikel.Provision, land);
            }

            if (zusatzabgaben != zusatzabgabenNeu)
            {
                projektOfferte.UpdatePrireroArtikel(vTeilproj, projektArtikel, sammelRechnungAdresse, zusatzabgabenNeu, TableTxt.TotalZusatzabgaben, zd.zolldeklaration_posName, PrireroArtikel.Zusatzabgaben, land);
            }

            if (gebuhren != gebuhrenNeu)
            {
                projektOfferte.UpdatePrireroArtikel(vTeilproj, projektArtikel, sammelRechnungAdresse, gebuhrenNeu, TableTxt.TotalGebühren, zd.zolldeklaration_posName, PrireroArtikel.Gebühren, land);
            }

            // Liste aktualisieren
            projektOfferte.UpdateGridListPos(projektArtikel);
            // The UpdatePrirero calls only change the view model, so nothing from them is stored
            // until Save runs.
            projektOfferte.Save();
        }

        /// <summary>
        /// Collective-invoice rules apply when the declaration's subproject belongs to a project
        /// flagged proj_sammelprojekt, or when any of the four customer numbers (importeur,
        /// empfänger, versender, spediteur) matches an address flagged adr_sammelrechnung. The
        /// checks run in that order and stop at the first hit. Null numbers are skipped, and an
        /// unknown number counts as no.
        /// </summary>
        private static bool CheckSammelrechnung(zolldeklaration zd)
        {
            var teilproj = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == zd.projstrukt_id).FirstOrDefault();
            if (teilproj != null && teilproj.proj_sammelprojekt == true) return true;

            if (zd.zolldeklaration_importeurkundennummer != null)
            {
                var adr = TableAdr.AlleAdressen.Where(o => o.adr_nr == zd.zolldeklaration_importeurkundennummer).FirstOrDefault();
                if (adr != null && adr.adr_sammelrechnung == true) return true;
            }

            if (zd.zolldeklaration_empfängerkundennummer != null)
            {
                var adr = TableAdr.AlleAdressen.Where(o => o.adr_nr == zd.zolldeklaration_empfängerkundennummer).FirstOrDefault();
                if (adr != null && adr.adr_sammelrechnung == true) return true;
            }

            if (zd.zolldeklaration_versenderkundennummer != null)
            {
                var adr = TableAdr.AlleAdressen.Where(o => o.adr_nr == zd.zolldeklaration_versenderkundennummer).FirstOrDefault();
                if (adr != null && adr.adr_sammelrechnung == true) return true;
            }

            if (zd.zolldeklaration_spediteurkundennummer != null)
            {
                var adr = TableAdr.AlleAdressen.Where(o => o.adr_nr == zd.zolldeklaration_spediteurkundennummer).FirstOrDefault();
                if (adr != null && adr.adr_sammelrechnung == true) return true;
            }

            return false;
        }

        /// <summary>
        /// The euro argument receives the Germany flag from every caller. Germany compares the
        /// account against ZollkontoEuro, every other country against Zollkonto. A null or unknown
        /// account yields false, which turns the duty off.
        /// </summary>
        private static bool CheckZollKonto(bool euro, string zollkonto)
        {
            if (euro == true) return zollkonto == TableTxt.ZollkontoEuro;
            else return zollkonto == TableTxt.Zollkonto;
        }

        /// <summary>
        /// Germany accepts either of two euro VAT accounts. Every other country accepts only
        /// MwstKonto.
        /// </summary>
        private static bool CheckMwstKonto(bool euro, string mwstKonto)
        {
            if (euro == true) return mwstKonto == TableTxt.MwstKontoEuro || mwstKonto == TableTxt.MwstKontoEuro2;
            else return mwstKonto == TableTxt.MwstKonto;
        }

        /// <summary>
        /// Books a change of an already billed declaration as new articles instead of editing the
        /// old order. The old declaration's subproject supplies the project. With collective
        /// invoicing the difference goes into this month's collective subproject, which is created
        /// from the template when missing. Otherwise a new correction subproject is created and
        /// filled with the differences, and it is renamed to a credit ("Gutschrift") when the net
        /// difference is negative. zd is pointed at the subproject used, but this method does not
        /// write zd to the database.
        /// </summary>
        public static void CreateKorrekturAuftrag(zolldeklaration zdOld, zolldeklaration zd, MainWindowViewModel model, string land)
        {
            // Projekt finden
            var vProj = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == zdOld.projstrukt_id).FirstOrDefault();
            if(vProj == null)
            {
                BDEMessage.ShowInfo($"Das zu korrigierende Projekt '{zdOld.zolldeklaration_importeurkundennummer}' wurde nicht gefunden");
                return;
            }

            // Vorlage mit Artikel CHF finden
            var templateProj = DBService.BDE.proj.Where(o => o.proj_nr == "000000").FirstOrDefault();
            var vTeilprojVorlage = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_name == "Auftragsvorlage CHF" &&
                                                                        o.proj_id == templateProj?.proj_id).FirstOrDefault();
            if (vTeilprojVorlage == null)
            {
                BDEMessage.ShowInfo("Die Auftragsvorlage CHF wurde nicht gefunden, bitte richten Sie zuerst die Vorlagen ein.");
                return;
            }

            var po = Utils.GetProjektOfferteViewModel(vTeilprojVorlage.proj_id, vTeilprojVorlage.projstrukt_id);
            var vorlageAbschnitt = po.ProjektArtikel.Where(o => o.ItemType == ProjektArtikelListItemType.Abschnitt).FirstOrDefault();
            if (vorlageAbschnitt == null)
            {
                BDEMessage.ShowInfo("Die Auftragsvorlage CHF enthält keinen Projektabschnitt.");
                return;
            }

            // Sonderregel bei Sammelrechnung
            var sammelRechnungAdresse = CheckSammelrechnung(zd);

            if (sammelRechnungAdresse == true)
            {
                // The collective subproject is named after the current year and month as
                // "yyyy_MM".
                var teilprojektname = string.Format("{0:yyyy_MM}", DateTime.Today);
                // The month name is searched only within the same project, so every project has
                // its own monthly collective subproject.
                var vTeilproj = TableProj.AllePanelbarProjekte.Where(o => o.proj_id == vProj.proj_id && o.projstrukt_name == teilprojektname).FirstOrDefault();
                if (vTeilproj == null)
                {
                    // The first panel entry of the project serves as the parent item for the new
                    // subproject.
                    var tp = TableProj.AllePanelbarProjekte.Where(o => o.proj_id == vProj.proj_id).FirstOrDefault();
                    // The new subproject takes the template's billing year, or the current year if
                    // the template has none.
                    var verrJahr = vTeilprojVorlage.projstrukt_verrechnungsjahr ?? DateTime.Today.Year;
                    var outlookBarItem = model.InsertNewProjektAoutlookItem(tp);
                    var res = model.NeueOfferte(outlookBarItem, teilprojektname, OutlookBarActions.Proj_Auftrag,
                                                TableTxt.GetAuftragStatusAktivId(), null, verrJahr);

                    // The template subproject is copied into the new one, so its section with the
                    // template's ProjAbId exists before InsertArtikel looks it up.
                    model.CopyTeilprojekt(vTeilprojVorlage.projstrukt_id, res.Id.GetValueOrDefault(), vTeilprojVorlage.projstrukt_name, teilprojektname, true);
                    vTeilproj = res.VProj;
                }

                // The gutschrift argument is false here, so InsertArtikel books every amount with
                // its own sign.
                InsertArtikel(vTeilproj, sammelRechnungAdresse, zd.zolldeklaration_posName, zd, vorlageAbschnitt, land, false);
                // zd now refers to the collective subproject in memory, so later queries by
                // projstrukt_id find it only after the caller stores zd.
                zd.projstrukt_id = vTeilproj.projstrukt_id;
            }
            else
            {
                // Korrekturprojekt erstellen
                var deutschland = "deutschland" == land;
                // For Germany the name gets a "2." prefix. For example, key K and version 3 give
                // "2.K-3 Korrektur" in Germany and "K-3 Korrektur" elsewhere.
                var korrProjName = $"{(deutschland ? "2." : "")}{zd.zolldeklaration_key}-{zd.zolldeklaration_versionsnummer} Korrektur";

                var tp = TableProj.AllePanelbarProjekte.Where(o => o.proj_id == vProj.proj_id).FirstOrDefault();
                var verrJahr = vTeilprojVorlage.projstrukt_verrechnungsjahr ?? DateTime.Today.Year;
                var outlookBarItem = model.InsertNewProjektAoutlookItem(tp);
                var res = model.NeueOfferte(outlookBarItem, korrProjName, OutlookBarActions.Proj_Auftrag,
                                            TableTxt.GetAuftragStatusAktivId(), null, verrJahr);

                model.CopyTeilprojekt(vTeilprojVorlage.projstrukt_id, res.Id.GetValueOrDefault(), vTeilprojVorlage.projstrukt_name, korrProjName, true);
                var vTeilproj = res.VProj;

                // Artikel erfassen.
                var isGutschrift = InsertKorrektur(vTeilproj, sammelRechnungAdresse, zd.zolldeklaration_posName, zdOld, zd, vorlageAbschnitt,
                                                   zd.zolldeklaration_beschreibung, land);

                // Bei Gutschrift Projektname anpassen
                if (isGutschrift == true)
                {
                    // A negative net difference renames the item, turning "… Korrektur" into "…
                    // Gutschrift". Both the returned item and its panel entry get the new name.
                    korrProjName = korrProjName.Replace("Korrektur", "Gutschrift");
                    res.Name = korrProjName;
                    res.VProj.projstrukt_name = korrProjName;
                }
                // The declaration is pointed at the new correction subproject in memory.
                zd.projstrukt_id = vTeilproj.projstrukt_id;
            }

            // Anwendungsliste aktualisieren
            po.UpdateGridListPos(vorlageAbschnitt);
            // This refreshes and saves the template's view model po, not the subproject that was
            // just filled. That subproject is saved inside InsertArtikel or InsertKorrektur.
            po.Save();
        }

        /// <summary>
        /// Fills the subproject tp with the articles of one declaration. Duty and VAT each count
        /// only when their account matches the country, and additional charges and fees count when
        /// either one does. With sammelRechnung, a dated position holds the articles and the
        /// provision is based on the whole subproject. gutschrift negates every booked amount. It
        /// sets the Ein flags on zd, but it never clears them.
        /// </summary>
        public static void InsertArtikel(v_projekteInPanelbar tp, bool sammelRechnung, string posName,
                                         zolldeklaration zd, ProjektArtikelListItem vorlageAbschnitt, string land, bool gutschrift = false)
        {
            // The subproject's section must match the template section by ProjAbId. Without it
            // nothing is inserted.
            var projektOfferte = Utils.GetProjektOfferteViewModel(tp.proj_id, tp.projstrukt_id);
            var projektArtikel = projektOfferte.ProjektArtikel.Where(o => o.ProjAbId == vorlageAbschnitt.ProjAbId &&
                                                                     o.ItemType == ProjektArtikelListItemType.Abschnitt).FirstOrDefault();
            if (projektArtikel == null)
            {
                BDEMessage.ShowInfo("Der Abschnitt der Vorlage wurde nicht gefunden!");
                return;
            }

            var deutschland = "deutschland" == land;

            // The total collects only the amounts of this declaration that will be billed. It
            // decides whether a provision is charged at all.
            decimal total = default;

            decimal zollabgaben = default;
            // The flag is only ever set to true here. If zd already came in with a flag set, that
            // flag stays set even when the account does not match.
            if (CheckZollKonto(deutschland, zd.zolldeklaration_kontozoll))
            {
                zollabgaben = zd.zolldeklaration_zollabgabenEvv ?? zd.zolldeklaration_zollabgaben.GetValueOrDefault();
                total += zollabgaben;
                zd.zolldeklaration_kontozollEin = true;
            }

            decimal mwst = default;
            if (CheckMwstKonto(deutschland, zd.zolldeklaration_kontomwst))
            {
                mwst = zd.zolldeklaration_mwstabgabenEvv ?? zd.zolldeklaration_mwstabgaben.GetValueOrDefault();
                total += mwst;
                zd.zolldeklaration_kontomwstEin = true;
            }

            decimal gebuehren = default;
            decimal zusatz = default;
            // This reads the flags instead of the two checks above, so a flag that was already
            // true on zd also brings in additional charges and fees.
            if (zd.zolldeklaration_kontomwstEin == true || zd.zolldeklaration_kontozollEin == true)
            {
                zusatz = zd.zolldeklaration_zusatzabgabenEvv ?? zd.zolldeklaration_zusatzabgaben.GetValueOrDefault();
                gebuehren = zd.zolldeklaration_gebührenEvv ?? zd.zolldeklaration_gebühren.GetValueOrDefault();
                total += gebuehren;
                total += zusatz;
            }

            // Neue Anwendung/Abschnitt einfügen
            ProjektArtikelListItem abschnitt = null;
            ProjektArtikelListItem provisionPos = null;
            // Only a collective subproject can already hold a provision article. Finding one means
            // it gets updated instead of a second provision being added.
            var existingProv = sammelRechnung == false ? null : projektOfferte.ProjektArtikel.Where(o => o.ProjStruktId == tp.projstrukt_id && o.PrireroType.GetValueOrDefault() == (short)PrireroArtikel.Provision).FirstOrDefault();
            if (sammelRechnung == true)
            {
                // One "Provision" position is created per collective subproject, and only when
                // there is something to charge.
                if (total != 0 && existingProv == null)
                    provisionPos = projektOfferte.InsertPrireroPosition(tp, projektArtikel, "Provision");
                // Each declaration gets its own position, labelled with its acceptance date as
                // yyyy.MM.dd and then its position name. Outside collective invoicing abschnitt
                // stays null and the articles go straight under the section.
                abschnitt = projektOfferte.InsertPrireroPosition(tp, projektArtikel, $"{zd.zolldeklaration_annahmedatum:yyyy.MM.dd} {posName}");
            }

            // Bemerkungen einfügen
            if (!string.IsNullOrEmpty(zd.zolldeklaration_beschreibung))
                projektOfferte.InsertPrireroBemerkung(tp, projektArtikel, abschnitt, zd.zolldeklaration_beschreibung);

            // Artikel einfügen
            var mult = gutschrift == true ? -1 : 1;
            // The sign multiplier applies to every amount, so a credit books the same articles
            // with negative values.
            if (zd.zolldeklaration_kontomwstEin == true || zd.zolldeklaration_kontozollEin == true)
            {
                projektOfferte.InsertPrireroArtikel(tp, projektArtikel, abschnitt, mult * zusatz, TableTxt.TotalZusatzabgaben, posName, PrireroArtikel.Zusatzabgaben, land, false);
                projektOfferte.InsertPrireroArtikel(tp, projektArtikel, abschnitt, mult * gebuehren, TableTxt.TotalGebühren, posName, PrireroArtikel.Gebühren, land, false);
            }

            // Provision
            if (total != 0)
            {
                decimal provision;
                if (sammelRechnung)
                {
                    // The subproject total is built as in UpdateAuftrag. Rows with zd's own key
                    // are skipped, and for other keys only the newest row is added.
                    var processed = new HashSet<string>() { zd.zolldeklaration_key };
                    var zdList = DBService.BDE.zolldeklaration.Where(o => o.projstrukt_id == tp.projstrukt_id).OrderByDescending(o => o.zolldeklaration_id).ToList();
                    foreach (var zdv in zdList)
                    {
                        if (!processed.Contains(zdv.zolldeklaration_key))
                        {
                            if (zdv.zolldeklaration_kontomwstEin == true)
                                total += zdv.zolldeklaration_mwstabgabenEvv ?? zdv.zolldeklaration_mwstabgaben.GetValueOrDefault();
                            if (zdv.zolldeklaration_kontozollEin == true)
                                total += zdv.zolldeklaration_zollabgabenEvv ?? zdv.zolldeklaration_zollabgaben.GetValueOrDefault();
                            if (zdv.zolldeklaration_kontomwstEin == true || zdv.zolldeklaration_kontozollEin == true)
                            {
                                total += zdv.zolldeklaration_zusatzabgabenEvv ?? zdv.zolldeklaration_zusatzabgaben.GetValueOrDefault();
                                total += zdv.zolldeklaration_gebührenEvv ?? zdv.zolldeklaration_gebühren.GetValueOrDefault();
                            }

                            processed.Add(zdv.zolldeklaration_key);
                        }
                    }
                }
                // The rates and minimums are the same as elsewhere. No zero case is needed here,
                // because this block runs only when the total is not 0.
                provision = deutschland ? total / 100 * (decimal)2 : total / 100 * (decimal)1.5;
                if (!deutschland && provision < 5)
                    provision = 5;
                if (deutschland && provision < 3)
                    provision = 3;

                // There are three cases. A new collective subproject gets the provision under its
                // Provision position. A non-collective order gets it directly under the section.
                // An existing provision article has its ProjartikelEkp overwritten with the
                // recalculated amount.
                if (existingProv == null && sammelRechnung) projektOfferte.InsertPrireroArtikel(tp, projektArtikel, provisionPos, mult * provision, "070", null, PrireroArtikel.Provision, land, true);
                else if (existingProv == null) projektOfferte.InsertPrireroArtikel(tp, projektArtikel, null, mult * provision, "070", null, PrireroArtikel.Provision, land, false);
                else existingProv.ProjartikelEkp = mult * (double)provision;
            }

            // Duty and VAT articles are inserted regardless of the account checks. When the
            // account did not match, their amount is 0.
            projektOfferte.InsertPrireroArtikel(tp, projektArtikel, abschnitt, mult * zollabgaben, TableTxt.TotalZollabgaben, posName, PrireroArtikel.Zollabgabe, land, false);
            projektOfferte.InsertPrireroArtikel(tp, projektArtikel, abschnitt, mult * mwst, TableTxt.TotalMwstAbgaben, posName, PrireroArtikel.MwstAbgaben, land, false);
            projektOfferte.UpdateGridListPos(projektArtikel);
            // All insertions above exist only in the view model until this Save.
            projektOfferte.Save();
        }

        /// <summary>
        /// Builds a collective subproject from many declarations in one pass, using the Ein flags
        /// already stored on each of them. It first sums all billable amounts, then adds one
        /// Provision position when that sum is not 0, then one position per declaration with its
        /// remark and articles, and finally the provision. The dictionary keys are not used, only
        /// the declarations.
        /// </summary>
        public static void InsertSammelartikel(v_projekteInPanelbar tp, Dictionary<int, zolldeklaration> zdList, string land)
        {
            var projektOfferte = Utils.GetProjektOfferteViewModel(tp.proj_id, tp.projstrukt_id);
            // Unlike the other methods, this takes the offer's first section without matching a
            // template ProjAbId.
            var projektArtikel = projektOfferte.ProjektArtikel.Where(o => o.ItemType == ProjektArtikelListItemType.Abschnitt).FirstOrDefault();
            if (projektArtikel == null)
            {
                BDEMessage.ShowInfo("Der Abschnitt der Vorlage wurde nicht gefunden!");
                return;
            }

            var deutschland = "deutschland" == land;
            // The total covers every declaration in the dictionary, so the provision is charged
            // once on the sum and not once per declaration.
            decimal total = default;
            foreach (var kvp in zdList)
            {
                var zd = kvp.Value;
                if (zd.zolldeklaration_kontozollEin == true) total += zd.zolldeklaration_zollabgabenEvv ?? zd.zolldeklaration_zollabgaben.GetValueOrDefault();
                if (zd.zolldeklaration_kontomwstEin == true) total += zd.zolldeklaration_mwstabgabenEvv ?? zd.zolldeklaration_mwstabgaben.GetValueOrDefault();
                if (zd.zolldeklaration_kontomwstEin == true || zd.zolldeklaration_kontozollEin == true)
                {
                    total += zd.zolldeklaration_zusatzabgabenEvv ?? zd.zolldeklaration_zusatzabgaben.GetValueOrDefault();
                    total += zd.zolldeklaration_gebührenEvv ?? zd.zolldeklaration_gebühren.GetValueOrDefault();
                }
            }

            // Neue Anwendung/Abschnitt einfügen
            ProjektArtikelListItem provisionPos = null;
            // Creating the Provision position first places it ahead of the declaration positions.
            if (total != 0) provisionPos = projektOfferte.InsertPrireroPosition(tp, projektArtikel, "Provision");

            foreach (var kvp in zdList)
            {
                var zd = kvp.Value;

                // Neue Anwendung/Abschnitt einfügen
                var abschnitt = projektOfferte.InsertPrireroPosition(tp, projektArtikel, $"{DateTime.Today:yyyy.MM.dd} {zd.zolldeklaration_posName}");

                // Bemerkungen einfügen
                if (!string.IsNullOrEmpty(zd.zolldeklaration_beschreibung))
                    projektOfferte.InsertPrireroBemerkung(tp, projektArtikel, abschnitt, zd.zolldeklaration_beschreibung);

                // Artikel einfügen
                if (zd.zolldeklaration_kontomwstEin == true || zd.zolldeklaration_kontozollEin == true)
                {
                    // The nullable amount is passed on as it is, so a missing base amount reaches
                    // InsertPrireroArtikel as null and not as 0.
                    projektOfferte.InsertPrireroArtikel(tp, projektArtikel, abschnitt, zd.zolldeklaration_zusatzabgabenEvv ?? zd.zolldeklaration_zusatzabgaben, TableTxt.TotalZusatzabgaben, zd.zolldeklaration_posName, PrireroArtikel.Zusatzabgaben, land, false);
                    projektOfferte.InsertPrireroArtikel(tp, projektArtikel, abschnitt, zd.zolldeklaration_gebührenEvv ?? zd.zolldeklaration_gebühren, TableTxt.TotalGebühren, zd.zolldeklaration_posName, PrireroArtikel.Gebühren, land, false);
                }
                if (zd.zolldeklaration_kontozollEin == true) projektOfferte.InsertPrireroArtikel(tp, projektArtikel, abschnitt, zd.zolldeklaration_zollabgabenEvv ?? zd.zolldeklaration_zollabgaben, TableTxt.TotalZollabgaben, zd.zolldeklaration_posName, PrireroArtikel.Zollabgabe, land, false);
                if (zd.zolldeklaration_kontomwstEin == true) projektOfferte.InsertPrireroArtikel(tp, projektArtikel, abschnitt, zd.zolldeklaration_mwstabgabenEvv ?? zd.zolldeklaration_mwstabgaben, TableTxt.TotalMwstAbgaben, zd.zolldeklaration_posName, PrireroArtikel.MwstAbgaben, land, false);
            }

            // provisionPos exists only when the total was not 0, so the minimum can never turn a
            // zero total into a charge.
            if (provisionPos != null)
            {
                // Provision einfügen
                decimal provision = deutschland ? total / 100 * (decimal)2 : total / 100 * (decimal)1.5;
                if (!deutschland && provision < 5)
                    provision = 5;
                if (deutschland && provision < 3)
                    provision = 3;
                
                // For example, three declarations totalling 600 outside Germany give 9, and a
                // German total of 100 gives 2, raised to 3.
                projektOfferte.InsertPrireroArtikel(tp, projektArtikel, provisionPos, provision, "070", null, PrireroArtikel.Provision, land, true);
            }
            projektOfferte.UpdateGridListPos(projektArtikel);
            projektOfferte.Save();
        }

        /// <summary>
        /// Adds one position per declaration, dated today and carrying its remark, to the offer's
        /// first section without booking any amounts. It stops with a message when the offer has no
        /// section.
        /// </summary>
        public static void InsertSammelbemerkungen(v_projekteInPanelbar tp, Dictionary<int, zolldeklaration> zdList)
        {
            var projektOfferte = Utils.GetProjektOfferteViewModel(tp.proj_id, tp.projstrukt_id);
            var projektArtikel = projektOfferte.ProjektArtikel.Where(o => o.ItemType == ProjektArtikelListItemType.Abschnitt).FirstOrDefault();
            if (projektArtikel == null)
            {
                BDEMessage.ShowInfo("Der Abschnitt der Vorlage wurde nicht gefunden!");
                return;
            }

            foreach (var kvp in zdList)
            {
                var zd = kvp.Value;
                // Neue Anwendung/Abschnitt einfügen
                var abschnitt = projektOfferte.InsertPrireroPosition(tp, projektArtikel, $"{DateTime.Today:yyyy.MM.dd} {zd.zolldeklaration_posName}");

                // Bemerkungen einfügen
                if (!string.IsNullOrEmpty(zd.zolldeklaration_beschreibung))
                    projektOfferte.InsertPrireroBemerkung(tp, projektArtikel, abschnitt, zd.zolldeklaration_beschreibung);
            }

            projektOfferte.UpdateGridListPos(projektArtikel);
            projektOfferte.Save();
        }

        /// <summary>
        /// Books the differences between zdOld and zd into tp and returns true when their net sum
        /// is negative, which the caller treats as a credit. Old amounts count when zdOld's
        /// accounts match the country now, regardless of its stored flags. New amounts count when
        /// zd's accounts match, and zd's Ein flags are reset to reflect that. Example outside
        /// Germany: duty 100 drops to 60 with all else 0. Both provisions stay at the minimum 5, so
        /// the net is -40 and the result is true.
        /// </summary>
        private static bool InsertKorrektur(v_projekteInPanelbar tp, bool sammelRechnung, string posName,
                                            zolldeklaration zdOld, zolldeklaration zd, ProjektArtikelListItem vorlageAbschnitt, string beschreibung, 
                                            string land)
        {
            var projektOfferte = Utils.GetProjektOfferteViewModel(tp.proj_id, tp.projstrukt_id);
            var projektArtikel = projektOfferte.ProjektArtikel.Where(o => o.ProjAbId == vorlageAbschnitt.ProjAbId &&
                                                                     o.ItemType == ProjektArtikelListItemType.Abschnitt).FirstOrDefault();
            if (projektArtikel == null)
            {
                BDEMessage.ShowInfo("Der Abschnitt der Vorlage wurde nicht gefunden!");
                return false;
            }

            decimal total = default;
            var deutschland = "deutschland" == land;

            // hasOld means at least one of the old accounts matched. Only then do the old fees and
            // additional charges count.
            bool hasOld = false;
            decimal zollOld = default;
            if (CheckZollKonto(deutschland, zdOld.zolldeklaration_kontozoll))
            {
                zollOld = zdOld.zolldeklaration_zollabgabenEvv ?? zdOld.zolldeklaration_zollabgaben.GetValueOrDefault();
                hasOld = true;
            }

            decimal mwstOld = default;
            if (CheckMwstKonto(deutschland, zdOld.zolldeklaration_kontomwst))
            {
                mwstOld = zdOld.zolldeklaration_mwstabgabenEvv ?? zdOld.zolldeklaration_mwstabgaben.GetValueOrDefault();
                hasOld = true;
            }

            decimal gebuehrenOld = default;
            if (hasOld)
            {
                gebuehrenOld = zdOld.zolldeklaration_gebührenEvv ?? zdOld.zolldeklaration_gebühren.GetValueOrDefault();
            }

            decimal zusatzOld = default;
            if (hasOld)
            {
                zusatzOld = zdOld.zolldeklaration_zusatzabgabenEvv ?? zdOld.zolldeklaration_zusatzabgaben.GetValueOrDefault();
            }

            decimal zollNeu = default;
            // The flags are cleared first, so a declaration whose account no longer matches ends
            // up with false instead of a leftover true.
            zd.zolldeklaration_kontozollEin = false;
            if (CheckZollKonto(deutschland, zd.zolldeklaration_kontozoll))
            {
                zollNeu = zd.zolldeklaration_zollabgabenEvv ?? zd.zolldeklaration_zollabgaben.GetValueOrDefault();
                zd.zolldeklaration_kontozollEin = true;
            }

            decimal mwstNeu = default;
            zd.zolldeklaration_kontomwstEin = false;
            if (CheckMwstKonto(deutschland, zd.zolldeklaration_kontomwst))
            {
                mwstNeu = zd.zolldeklaration_mwstabgabenEvv ?? zd.zolldeklaration_mwstabgaben.GetValueOrDefault();
                zd.zolldeklaration_kontomwstEin = true;
            }

            decimal gebuehrenNeu = default;
            if (zd.zolldeklaration_kontozollEin == true || zd.zolldeklaration_kontomwstEin == true)
                gebuehrenNeu = zd.zolldeklaration_gebührenEvv ?? zd.zolldeklaration_gebühren.GetValueOrDefault();
            decimal zusatzNeu = default;
            if (zd.zolldeklaration_kontozollEin == true || zd.zolldeklaration_kontomwstEin == true)
                zusatzNeu = zd.zolldeklaration_zusatzabgabenEvv ?? zd.zolldeklaration_zusatzabgaben.GetValueOrDefault();

            // A provision difference is considered only when the sum of the four amounts changed.
            var provisionfahig = zollOld + mwstOld + gebuehrenOld + zusatzOld != zollNeu + mwstNeu + gebuehrenNeu + zusatzNeu;

            // Neue Anwendung/Abschnitt einfügen
            ProjektArtikelListItem abschnitt = null;
            ProjektArtikelListItem provisionPos = null;
            // In a collective subproject an existing provision article supplies its parent
            // position, so the correction lands beside it.
            var existingProv = sammelRechnung == false ? null : projektOfferte.ProjektArtikel.Where(o => o.ProjStruktId == tp.projstrukt_id && o.PrireroType.GetValueOrDefault() == (short)PrireroArtikel.Provision).FirstOrDefault();

            if (sammelRechnung)
            {
                // The provision position is reused when one exists and created otherwise. It is
                // only needed when the provision may change.
                if (provisionfahig == true) provisionPos = existingProv == null ? projektOfferte.InsertPrireroPosition(tp, projektArtikel, "Provision") : existingProv.Parent;
                abschnitt = projektOfferte.InsertPrireroPosition(tp, projektArtikel, $"{zd.zolldeklaration_annahmedatum:yyyy.MM.dd} {posName}");
            }

            // Bemerkungen einfügen
            if (!string.IsNullOrEmpty(beschreibung)) projektOfferte.InsertPrireroBemerkung(tp, projektArtikel, abschnitt, beschreibung);

            // Artikel einfügen
            if(zollNeu != zollOld)
            {
                // Duty and VAT are booked only when they changed, and always as new minus old.
                projektOfferte.InsertPrireroArtikel(tp, projektArtikel, abschnitt, zollNeu - zollOld, TableTxt.TotalZollabgaben, posName, PrireroArtikel.Zollabgabe, land, false);
                total += zollNeu - zollOld;
            }

            if (mwstNeu != mwstOld)
            {
                projektOfferte.InsertPrireroArtikel(tp, projektArtikel, abschnitt, mwstNeu - mwstOld, TableTxt.TotalMwstAbgaben, posName, PrireroArtikel.MwstAbgaben, land, false);
                total += mwstNeu - mwstOld;
            }

            // Provision
            if (provisionfahig)
            {
                // The old provision is worked out over the old subproject with an empty key set,
                // so the newest row of every key counts, zd's key included. The new one starts
                // from zd's new amounts and adds the newest row of every other key in tp.
                if (sammelRechnung)
                {
                    var processed = new HashSet<string>();
                    decimal totalOldVerr = default;

                    var zdList = DBService.BDE.zolldeklaration.Where(o => o.projstrukt_id == zdOld.projstrukt_id).OrderByDescending(o => o.zolldeklaration_id).ToList();
                    foreach (var olddzd in zdList)
                    {
                        if (!processed.Contains(olddzd.zolldeklaration_key))
                        {
                            if (olddzd.zolldeklaration_kontomwstEin == true)
                                totalOldVerr += olddzd.zolldeklaration_mwstabgabenEvv ?? olddzd.zolldeklaration_mwstabgaben.GetValueOrDefault();
                            if (olddzd.zolldeklaration_kontozollEin == true)
                                totalOldVerr += olddzd.zolldeklaration_zollabgabenEvv ?? olddzd.zolldeklaration_zollabgaben.GetValueOrDefault();
                            if (olddzd.zolldeklaration_kontomwstEin == true || olddzd.zolldeklaration_kontozollEin == true)
                            {
                                totalOldVerr += olddzd.zolldeklaration_zusatzabgabenEvv ?? olddzd.zolldeklaration_zusatzabgaben.GetValueOrDefault();
                                totalOldVerr += olddzd.zolldeklaration_gebührenEvv ?? olddzd.zolldeklaration_gebühren.GetValueOrDefault();
                            }

                            processed.Add(olddzd.zolldeklaration_key);
                        }
                    }

                    var provisionOld = deutschland ? totalOldVerr / 100 * (decimal)2 : totalOldVerr / 100 * (decimal)1.5;
                    // Only a provision that is not 0 is raised to the minimum, so an empty
                    // subproject keeps a provision of 0.
                    if (!deutschland && provisionOld != 0 && provisionOld < 5)
                        provisionOld = 5;
                    if (deutschland && provisionOld != 0 && provisionOld < 3)
                        provisionOld = 3;


                    processed = new HashSet<string>() { zd.zolldeklaration_key };
                    var zdList1 = DBService.BDE.zolldeklaration.Where(o => o.projstrukt_id == tp.projstrukt_id).OrderByDescending(o => o.zolldeklaration_id).ToList();
                    // The new total starts with zd's current amounts, because its stored rows may
                    // still hold the old values and are skipped by the seeded key set.
                    var totalNeu = zollNeu + mwstNeu + zusatzNeu + gebuehrenNeu;
                    foreach (var newdz in zdList1)
                    {
                        if (!processed.Contains(newdz.zolldeklaration_key))
                        {
                            if (newdz.zolldeklaration_kontomwstEin == true)
                                totalNeu += newdz.zolldeklaration_mwstabgabenEvv ?? newdz.zolldeklaration_mwstabgaben.GetValueOrDefault();
                            if (newdz.zolldeklaration_kontozollEin == true)
                                totalNeu += newdz.zolldeklaration_zollabgabenEvv ?? newdz.zolldeklaration_zollabgaben.GetValueOrDefault();
                            if (newdz.zolldeklaration_kontomwstEin == true || newdz.zolldeklaration_kontozollEin == true)
                            {
                                totalNeu += newdz.zolldeklaration_zusatzabgabenEvv ?? newdz.zolldeklaration_zusatzabgaben.GetValueOrDefault();
                                totalNeu += newdz.zolldeklaration_gebührenEvv ?? newdz.zolldeklaration_gebühren.GetValueOrDefault();
                            }

                            processed.Add(newdz.zolldeklaration_key);
                        }
                    }

                    var provisionNew = deutschland ? totalNeu / 100 * (decimal)2 : totalNeu / 100 * (decimal)1.5;
                    if (!deutschland && provisionNew != 0 && provisionNew < 5)
                        provisionNew = 5;
                    if (deutschland && provisionNew != 0 && provisionNew < 3)
                        provisionNew = 3;

                    // The provision difference is booked even when it is 0.
                    projektOfferte.InsertPrireroArtikel(tp, projektArtikel, provisionPos, provisionNew - provisionOld, "070", null, PrireroArtikel.Provision, land, false);
                    total += provisionNew - provisionOld;
                }
                else
                {
                    // Without collective invoicing the provision depends on this declaration
                    // alone. Example outside Germany: 1000 becomes 1200, so 15 becomes 18 and 3 is
                    // booked.
                    var totalNeu = zollNeu + mwstNeu + gebuehrenNeu + zusatzNeu;
                    decimal provisionNew = deutschland ? totalNeu / 100 * (decimal)2 : totalNeu / 100 * (decimal)1.5;
                    if (!deutschland && provisionNew != 0 && provisionNew < 5)
                        provisionNew = 5;
                    if (deutschland && provisionNew != 0 && provisionNew < 3)
                        provisionNew = 3;

                    // A zero total gives no provision, so dropping every amount reverses the whole
                    // old provision.
                    if (totalNeu == 0)
                        provisionNew = 0;

                    decimal totalOldTemp = zollOld + mwstOld + gebuehrenOld + zusatzOld;
                    decimal provisionOld = deutschland ? totalOldTemp / 100 * (decimal)2 : totalOldTemp / 100 * (decimal)1.5;
                    if (!deutschland && provisionOld != 0 && provisionOld < 5) 
                        provisionOld = 5;
                    if (deutschland && provisionOld != 0 && provisionOld < 3) 
                        provisionOld = 3;

                    if (totalOldTemp == 0)
                        provisionOld = 0;

                    // A difference is booked only when the provision changed, for example not when
                    // both old and new sit at the same minimum.
                    if (provisionOld != provisionNew) projektOfferte.InsertPrireroArtikel(tp, projektArtikel, null, provisionNew - provisionOld, "070", null, PrireroArtikel.Provision, land, false);
                    total += provisionNew - provisionOld;
                }
            }

            // Additional charges and fees are booked as differences without a check, so zero
            // differences are inserted too.
            projektOfferte.InsertPrireroArtikel(tp, projektArtikel, abschnitt, zusatzNeu - zusatzOld, TableTxt.TotalZusatzabgaben, posName, PrireroArtikel.Zusatzabgaben, land, false);
            total += zusatzNeu - zusatzOld;
            projektOfferte.InsertPrireroArtikel(tp, projektArtikel, abschnitt, gebuehrenNeu - gebuehrenOld, TableTxt.TotalGebühren, posName, PrireroArtikel.Gebühren, land, false);
            total += gebuehrenNeu - gebuehrenOld;

            // The total is the sum of all booked differences, provision included. A negative total
            // makes the caller rename the subproject to "Gutschrift".
            return total < 0;
        }

        /// <summary>
        /// Looks in project projId for a subproject named teilprojektname. An active one ("aktiv")
        /// is returned. For an inactive one, a numbered month name is tried next: pos null gives
        /// _1, then _2, and so on. When no subproject has the name, it returns null, and
        /// teilprojektname then holds the free name the caller can create.
        /// </summary>
        public static v_projekteInPanelbar GetSammelTeilprojekt(int projId, int? pos, ref string teilprojektname)
        {
            // A ref parameter cannot be captured by the lambda below, so its value is copied into
            // a local first.
            var name = teilprojektname;
            var teilproj = TableProj.AllePanelbarProjekte.Where(o => o.proj_id == projId && o.projstrukt_name == name).FirstOrDefault();
            if (teilproj != null)
            {
                if (teilproj.teilprojekt_status == "aktiv")
                {
                    return teilproj;
                }
                else
                {
                    // The next suffix follows the last one tried, and the new name is written back
                    // through ref.
                    pos = (pos == null) ? 1 : pos + 1;
                    teilprojektname = string.Format("{0:yyyy_MM}_{1}", DateTime.Today, pos);
                    // The recursion ends once a name is active or unused, so it goes as deep as
                    // the number of inactive numbered subprojects in a row.
                    return GetSammelTeilprojekt(projId, pos, ref teilprojektname);
                }
            }
            else return null;
        }

    }
}
