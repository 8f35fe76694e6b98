/*
 * Synchronizes the BDE database with a Topal accounting server through TopalServerAPI. Supplier
 * addresses become Topal parties with creditors. BDE invoice documents become Topal debtor
 * invoices with postings. Payments, fully paid supplier invoices and unassigned supplier postings
 * flow back into BDE. Each public method logs in on one lazily built shared Manager, selects each
 * mandant's Topal client by name through SetClient, and works on the parties, invoices or accounts
 * loaded for that client. BDE rows and Topal records are linked by a ten-digit zero-padded BDE id
 * written into the free party or free invoice number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.Reporting;
using MELVELIX.Service;
using MELVELIX.ViewModel;
using TopalServerAPI;
using IxtaVik;

namespace MELVELIX.Utilities
{
    public static class Topal
    {
        /// <summary>
        /// Built once on first access through TopalManager and reused for the life of the process.
        /// Every public method logs in and logs out on this one instance.
        /// </summary>
        private static TopalServerAPI.Manager _topalManager;
        /// <summary>
        /// Set by SetClient to the client that was selected last. UpdateDebitor and FindInvoice
        /// read its FiscalYears to switch years, so it only holds a value after a SetClient call
        /// has succeeded.
        /// </summary>
        private static TopalServerAPI.IClient _topalClient;
        /// <summary>
        /// Mandant id whose pay terms CheckKonti loaded last. It starts at 0, so the first
        /// CheckKonti call for any nonzero mandant reloads the pay terms, and the value stays set
        /// between runs.
        /// </summary>
        private static int _mandantId;

        /// <summary>
        /// Lazy accessor. UseSSL is read from TableTxt only when the manager is first built, so a
        /// later change to that setting does not reach the existing instance.
        /// </summary>
        private static TopalServerAPI.Manager TopalManager
        {
            get
            {
                if (_topalManager == null)
                {
                    var man = new TopalServerAPI.Manager();
                    man.UseSSL = TableTxt.TopalUseSSL;

                    _topalManager = man;
                }

                return _topalManager;
            }
        }

        /// <summary>
        /// Pushes the given suppliers into the party list of every mandant's Topal client, creating
        /// creditors where needed. It then pulls every Topal party that has no BDE link into BDE as
        /// a new supplier address. Suppliers without adr_nr are ignored.
        /// </summary>
        public static void UpdateKreditorenAdressen(List<adr> lieferanten)
        {
            // If the login fails, the message is shown and nothing else runs. No logout follows,
            // because the try block is never entered.
            if (!TopalManager.Login(Properties.Settings.Default.TopalURL, TableTxt.TopalUser, TableTxt.TopalPwd, out string errStr))
            {
                BDEMessage.ShowInfo(errStr);
                return;
            }

            try
            {
                // Keyed by adr_nr. When two suppliers share the same number, for example two with
                // adr_nr 500, only the first one is pushed. Parties imported from one mandant are
                // also added here, so the push loop of every following mandant receives them too.
                var topalAdrDic = new Dictionary<int, adr>();
                foreach (var adr in lieferanten.Where(o => o.adr_nr != null))
                    if (!topalAdrDic.ContainsKey(adr.adr_nr ?? 0))
                        topalAdrDic.Add(adr.adr_nr ?? 0, adr);

                // Turns true once UpdateAdressen reports a save that failed and was already shown.
                // In that case the success summary at the end is not shown.
                var isChanged = false;
                // Must run before SetClient, which looks the mandant name up in
                // TopalManager.Clients.
                TopalManager.LoadGlobalClients();
                var count = 0;
                var countNew = 0;
                // Each mandant is a separate Topal client, and the same supplier set is written to
                // each one. count therefore counts a supplier once per mandant in which it is new.
                foreach (var m in TableMandant.Mandanten)
                {
                    // An unknown or unloadable mandant ends the whole run after SetClient has
                    // shown its error. Mandants handled earlier stay updated, and the finally
                    // block still logs out.
                    if (!SetClient(m.mandant_name)) return;

                    // Parties must be loaded before FindFreeParty and FindParty can search them
                    // and before the Parties loop below.
                    if (TopalManager.LoadParties() != (int) TzCommandError.None)
                    {
                        BDEMessage.ShowError(
                            "Die Lieferanten konnten nicht geladen werden: Errorcode = " +
                            TopalManager.ErrorMessage);
                        return;
                    }

                    foreach (var kvp in topalAdrDic)
                    {
                        var adrItem = kvp.Value;
                        IParty party;
                        // The party is looked up by the BDE id stored as its free number, then by
                        // address number. One found by number without a free number is linked by
                        // writing the adr_id as its free number. If both give PartyNum -1, it
                        // counts as new to Topal and UpdateAdressen creates it.
                        TopalManager.FindFreeParty(GetNum10(adrItem.adr_id), out party);
                        if (party.PartyNum == -1)
                            TopalManager.FindParty(adrItem.adr_nr ?? 0, out party);
                        if (party.PartyNum == -1)
                            count++;
                        else if (string.IsNullOrEmpty(party.FreePartyNum))
                            party.FreePartyNum = GetNum10(adrItem.adr_id);

                        // The result is ORed in, so one failed save anywhere in the run is enough
                        // to suppress the final summary.
                        isChanged |= UpdateAdressen(adrItem, true, ref party);
                    }

                    // Parties linked or created above carry a free number and are skipped. A party
                    // still without one exists only in Topal. It is copied into a new BDE address,
                    // tagged with the supplier category, and linked back through its new adr_id.
                    foreach (IParty p in TopalManager.Parties)
                        if (string.IsNullOrEmpty(p.FreePartyNum))
                        {
                            // adr_firma is filled only when the party name differs from the last
                            // and first name joined by GetLabelTextWithSpace. A party that holds
                            // just a person's name therefore gets an empty company field.
                            var adrItem = new adr
                            {
                                adr_nr = p.PartyNum,
                                adr_firma = Utils.GetLabelTextWithSpace(p.Person.LastName, p.Person.FirstName) !=
                                            p.Name
                                    ? p.Name
                                    : "",
                                adr_nachname = p.Person.LastName,
                                adr_vorname = p.Person.FirstName,
                                adr_strasse = p.Address1,
                                adr_postfach = p.Address2,
                                adr_plz = p.Zip,
                                adr_wohnort = p.City,
                                adr_fax = p.Telefax,
                                adr_telefonG = p.Telephone,
                                adr_emailG = p.Email,
                                adr_homepage = p.Web,
                                adr_anrede = p.Person.Title,
                                adr_telefonI = p.Person.Telephone,
                                adr_mobil = p.Person.Mobile,
                                adr_position = p.Person.JobTitle,
                                adr_emailP = p.Person.Email,
                                adr_activ = true
                            };
                            // Adding this key throws if the party number is already in the
                            // dictionary. The exception is handled by the catch block, which ends
                            // the run.
                            topalAdrDic.Add(p.PartyNum, adrItem);
                            // The address is saved right away so that adr_id holds its stored
                            // value before the category row and the free party number use it.
                            DBService.BDE.AddToadr(adrItem);
                            DBService.BDE.SaveChanges();

                            var adrKat2 = new adr_kat
                            {
                                kat_id = TableKat.LieferantId, adr_id = adrItem.adr_id
                            };
                            DBService.BDE.AddToadr_kat(adrKat2);
                            // Keeps the in-memory category list in step with the new adr_kat row,
                            // which is only saved by the SaveChanges after the loop.
                            TableAdr.AlleAdrKat.Add(adrKat2);
                            countNew++;

                            // Writes the ten-digit BDE id into the party, so the next run finds
                            // this supplier through FindFreeParty instead of importing it again.
                            p.FreePartyNum = GetNum10(adrItem.adr_id);

                            // A failed save is only reported. The new BDE address and its category
                            // stay in place, and the loop goes on with the next party.
                            if (TopalManager.SaveParty(p) != (int) TzCommandError.None)
                            {
                                BDEMessage.ShowInfo(string.Format(
                                    "Die Lieferantenadresse Nr={0} konnte nicht erzeugt werden: {1}", p.PartyNum,
                                    TopalManager.ErrorMessage));
                            }
                        }
                }

                // Persists the category rows added above. The address rows themselves were saved
                // one by one inside the loop.
                DBService.BDE.SaveChanges();

                // The summary lists new Topal parties (count) and new BDE addresses (countNew),
                // each only when it is above zero.
                if (!isChanged)
                {
                    var s = "Die Lieferanten wurden erfolgreich aktualisiert";
                    if (count > 0)
                        s += string.Format("\n{0} neue Adresse/n wurden ins Topal eingefügt", count);
                    if (countNew > 0)
                        s += string.Format("\n{0} neue Adresse/n wurden ins BDE eingefügt", countNew);

                    BDEMessage.ShowInfo(s);
                }
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Es ist folgender Fehler aufgetreten", ex);
            }
            finally
            {
                TopalManager.Logout();
            }
        }

        /// <summary>
        /// Renumbers the Topal party that carries oldAddrNr to the address's new AddrNr in every
        /// mandant, then rewrites its data from adr.Adr.
        /// </summary>
        public static void ChangeAdrNr(Adressen adr, int oldAddrNr)
        {
            if (!TopalManager.Login(Properties.Settings.Default.TopalURL, TableTxt.TopalUser, TableTxt.TopalPwd,
                out string errStr))
            {
                BDEMessage.ShowInfo(errStr);
                return;
            }

            try
            {
                TopalManager.LoadGlobalClients();
                foreach (var m in TableMandant.Mandanten)
                {
                    if (!SetClient(m.mandant_name)) return;

                    if (TopalManager.LoadParties() != (int) TzCommandError.None)
                    {
                        BDEMessage.ShowError(
                            "Die Lieferanten konnten nicht geladen werden: Errorcode = " +
                            TopalManager.ErrorMessage);
                        return;
                    }


                    // The code treats PartyNum -1 as "not found". In that case the number is not
                    // set here, and UpdateAdressen creates a new party with adr.Adr's own adr_nr.
                    TopalManager.FindParty(oldAddrNr, out var party);
                    if (party.PartyNum != -1)
                        party.PartyNum = adr.AddrNr ?? 0;

                    // No creditor is created here, and the return value is ignored, so a failed
                    // save only shows its message while the loop goes on to the next mandant.
                    UpdateAdressen(adr.Adr, false, ref party);
                }
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Es ist folgender Fehler aufgetreten", ex);
            }
            finally
            {
                TopalManager.Logout();
            }
        }

        /// <summary>
        /// Books BDE invoice documents into Topal and reads payments back, for all documents or
        /// only those of one projstrukt. Documents not yet inserted get a Topal debtor invoice;
        /// inserted ones whose Topal invoice is fully paid get their payment data and may close
        /// their sub-project. Returns true only when no per-document error was collected. A failed
        /// login, mandant switch, account check or debtor save ends the run early with false.
        /// </summary>
        public static bool UpdateDebitor(int? projstruktId = null)
        {
            if (!TopalManager.Login(Properties.Settings.Default.TopalURL, TableTxt.TopalUser, TableTxt.TopalPwd,
                out string errStr))
            {
                BDEMessage.ShowInfo(errStr);
                return false;
            }

            var errorStr = "";
            var rechnungsName = "";
            // projList and akontoList collect pipe-separated protocol rows. The finally block
            // hands them to Office.CreateDebitorenRechnungsProtokoll, so documents handled before
            // an early return or an exception still appear in the protocol.
            var projList = new List<string>();
            var akontoList = new List<string>();

            try
            {
                TopalManager.LoadGlobalClients();
                var prevMand = "";
                var count = 0;
                var countPayed = 0;
                TopalManager.LoadVATCodes();

                // With a projstruktId, the whole view is read into memory before filtering. Both
                // branches sort by dok_statusDatum, not by mandant, so the client may be switched
                // many times in one run.
                var rechnungsItems = projstruktId.HasValue
                    ? DBService.BDE.v_rechnung.ToList().Where(o => o.projstrukt_id == projstruktId).OrderBy(o => o.dok_statusDatum).ToList()
                    : DBService.BDE.v_rechnung.OrderBy(o => o.dok_statusDatum).ToList();
                foreach (var d in rechnungsItems)
                {
                    // The doktype "auftragtemplate" marks a final invoice; every other type is
                    // handled as an akonto. The protocol rows label them "Rechnung" and "Akonto".
                    var auftrag = d.doktype == "auftragtemplate";

                    //Sonderfall APL Rechnung ohne Adresse
                    if (string.IsNullOrEmpty(d.dok_rechnung) || d.adr_id_kunde == null)
                    {
                        if (auftrag)
                        {
                            // For a final invoice, the missing invoice data is rebuilt by loading
                            // the offer report through the static OfferteHeaderDataSource fields.
                            // The serialized invoice data is then taken from its Dok.
                            OfferteHeaderDataSource.DokId = d.dok_id;
                            OfferteHeaderDataSource.ProjId = d.proj_id ?? 0;
                            OfferteHeaderDataSource.ProjNr = "";
                            OfferteHeaderDataSource.ProjstruktId = d.projstrukt_id ?? 0;
                            // The supplements are the sub-projects derived from this one whose
                            // status is not cancelled, active offer or order, sorted by name.
                            OfferteHeaderDataSource.Nachtrag = DBService.BDE.projstrukt
                                    .Where(o => o.projstrukt_idfrom == d.projstrukt_id
                                                && o.txt_projstatus_id != TableTxt.GetOfferteStatusAbsageId()
                                                && o.txt_projstatus_id != TableTxt.GetOfferteStatusAktivId()
                                                && o.txt_projstatus_id != TableTxt.GetOfferteStatusAuftragId())
                                    .OrderBy(o => o.projstrukt_name).ToList();
                            // First throws when no matching template exists, which ends the whole
                            // run through the catch block.
                            OfferteHeaderDataSource.Dokvorlage = DBService.BDE.dokvorlage.Where(o => (int?)o.dokvorlage_id == d.dokvorlage_id).First();
                            OfferteHeaderDataSource.Mahnung = false;
                            OfferteHeaderDataSource.LoadReport(false, true);
                            d.dok_rechnung = OfferteHeaderDataSource.Dok.dok_rechnung;
                        }
                        else
                        {
                            // Akonto path. The customer comes from the project's billing address,
                            // and all other outputs are discarded. The mandant comes from the
                            // panel bar cache. The new DebitorHolder uses the document amount as
                            // both the invoice amount and the akonto, today as a missing invoice
                            // date, and the VAT name "UStn".
                            d.adr_id_kunde = Utils.GetRechnungsadresse(d.proj_id ?? 0, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out _);
                            d.mandant_id = TableProj.AllePanelbarProjekte
                                .FirstOrDefault(o => o.proj_id == d.proj_id)?.mandant_id;
                            d.dok_rechnung = new DebitorHolder
                            {
                                Rechnungsbetrag = d.dok_rechnungsBetrag ?? 0,
                                Akonto = d.dok_rechnungsBetrag ?? 0,
                                Rechnungsdatum = d.dok_rechnungsDatum ?? DateTime.Today,
                                MWSTName = "UStn"
                            }.Save();
                            // The rebuilt customer, mandant and invoice data are written to the
                            // dok row and saved at once, so later runs do not need to rebuild
                            // them.
                            var doc = DBService.BDE.dok.FirstOrDefault(o => o.dok_id == d.dok_id);
                            if (doc != null)
                            {
                                doc.adr_id_kunde = d.adr_id_kunde;
                                doc.mandant_id = d.mandant_id;
                                doc.dok_rechnung = d.dok_rechnung;
                                DBService.BDE.UpdateObject(doc);
                                DBService.BDE.SaveChanges();
                            }
                        }
                    }

                    // Always true here, so the booking branch below runs for every document that
                    // is not yet inserted.
                    var bidirectional = true;
                    var dh = DebitorHolder.Load(d.dok_rechnung);
                    var mandItem = TableMandant.Mandanten.FirstOrDefault(o => o.mandant_id == d.mandant_id);
                    // Documents without a mandant are listed in errorStr and skipped, which makes
                    // the run end with false.
                    if (mandItem == null)
                    {
                        var projItem = TableProj.AllePanelbarProjekte.FirstOrDefault(o => o.proj_id == d.proj_id);
                        errorStr += string.Format("- Dem Projekt {0} wurde kein Mandant zugewiesen\n", projItem?.proj_nr);
                        continue;
                    }

                    // Accounts and pay terms belong to the client, so both are reloaded whenever
                    // the mandant changes. A failing SetClient ends the run with false after
                    // showing its message.
                    if (prevMand != mandItem.mandant_name)
                    {
                        if (!SetClient(mandItem.mandant_name))
                            return false;
                        TopalManager.LoadAccounts();
                        TopalManager.LoadPayTerms();
                    }

                    prevMand = mandItem.mandant_name;

                    // When the active fiscal year does not start in the invoice's year, every
                    // fiscal year of the current client that starts in that year is selected and
                    // its accounts are loaded. If none matches, the active year stays.
                    if (TopalManager.FiscalYear.DateFrom.Year != (d.dok_rechnungsDatum ?? DateTime.Today).Year)
                        foreach (IFiscalYear f in _topalClient.FiscalYears)
                            if (f.DateFrom.Year == (d.dok_rechnungsDatum ?? DateTime.Today).Year)
                            {
                                TopalManager.SetGlobalFiscalYear(f);
                                TopalManager.LoadAccounts();
                            }

                    // Also used by the catch block to name the invoice that failed. Under Prirero
                    // the sub-project id is appended, for example "P100 Rohbau / 57".
                    rechnungsName = Utils.GetLabelTextWithSpace(d.proj_nr, d.projstrukt_name);

                    if (TableTxt.Prirero)
                        rechnungsName += " / " + d.projstrukt_id;

                    // The data may still be missing after the rebuild above. Such a document is
                    // listed in errorStr and skipped.
                    if (d.dok_rechnung == null)
                    {
                        errorStr += string.Format(
                            "- Die Rechnungsinformationen für '{0}' konnten nicht erstellt werden\n", rechnungsName);
                        continue;
                    }

                    // A null dok_inserted means the document is not yet in Topal. The steps run in
                    // this order: find or create the customer party, resolve all accounts, VAT and
                    // pay terms, make sure a debtor with both pay methods exists, then build and
                    // save the invoice.
                    if (d.dok_inserted == null)
                    {
                        if (bidirectional)
                        {
                            // The customer is only searched by the ten-digit adr_id. There is no
                            // fallback to an address number, so an unlinked customer gets a new
                            // party from UpdateAdressen.
                            TopalManager.FindFreeParty(GetNum10(d.adr_id_kunde ?? 0), out var party);
                            var adrItem = GetTemAdr(d);
                            UpdateAdressen(adrItem, false, ref party);

                            // CheckKonti and CreateDebitoren show their own messages. A false
                            // result from either ends the whole run, and the finally block still
                            // logs out and writes the protocol.
                            if (!CheckKonti(dh, d.mandant_id ?? 0, rechnungsName, d.proj_id ?? 0))
                                return false;

                            if (!CreateDebitoren(adrItem, dh, party, rechnungsName))
                                return false;

                            // This sets the pay term on the in-memory debtor only; no save of the
                            // debtor follows here.
                            party.Debtor.PayTermFID = dh.PayTermFID;

                            // Euro documents are converted with the mandant's euro rate, which
                            // defaults to 1; all others use 1. Example: 1000 EUR at a rate of 0.95
                            // gives a Topal total of 950.00, while the foreign amount stays 1000.
                            var rate = d.txt_id_währung == TableTxt.GetWährungEuro()
                                ? mandItem.mandant_kursEuro ?? 1
                                : 1;

                            // A false result only adds text to errorStr, and the run continues. On
                            // success the document is stamped with today's date and saved, so it
                            // is not booked again.
                            if (CreateBuchungen(rechnungsName, d.proj_nr, d.dok_id, dh, party, d.dok_ez, auftrag, rate, d.projstrukt_id ?? 0, ref count, ref errorStr))
                            {
                                var doc = DBService.BDE.dok.FirstOrDefault(o => o.dok_id == d.dok_id);
                                if (doc != null)
                                {
                                    doc.dok_inserted = DateTime.Today;
                                    DBService.BDE.UpdateObject(doc);
                                    DBService.BDE.SaveChanges();
                                }

                                // Protocol row: project number, project name, sub-project name,
                                // formatted address, type, invoice amount and the quoted reference
                                // number.
                                projList.Add(string.Format("{0}|{1}|{2}|{3}|{4}|{5}|'{6}'", d.proj_nr,
                                    d.proj_name, d.projstrukt_name,
                                    Utils.GetAdresseFormatiert(d.adr_id_kunde ?? 0), auftrag ? "Rechnung" : "Akonto",
                                    dh.Rechnungsbetrag, GetReferenzNummer(d.dok_ez)));
                            }
                        }
                    }
                    else if (FindInvoice(d.dok_id, out Invoice invoice))
                    {
                        // Reached for inserted documents whose Topal invoice FindInvoice found
                        // with a zero balance. The payment postings give the paid amount and the
                        // latest payment date.
                        var doc = DBService.BDE.dok.FirstOrDefault(o => o.dok_id == d.dok_id);
                        if (doc != null)
                        {
                            // A load failure is recorded in errorStr, yet the document still
                            // counts as paid.
                            if (TopalManager.LoadInvoice(invoice) != (int) TzCommandError.None)
                            {
                                errorStr += string.Format(
                                    "- Die Buchungen für die Rechnung {0} konnten nicht geladen werden:{1}\n",
                                    rechnungsName, TopalManager.ErrorMessage);
                                countPayed++;
                                continue;
                            }

                            decimal zahlbetrag = 0;
                            var zahldatum = DateTime.MinValue;
                            foreach (var p in invoice.PaymentPostings)
                            {
                                // Debit payment postings are subtracted and credit ones added,
                                // each including VAT. Example: a credit of 1000 plus 77 VAT and a
                                // debit of 50 give 1027.
                                zahlbetrag += p.IsDebit ? -(p.Amount + p.VatAmount) : p.Amount + p.VatAmount;
                                // The date stays DateTime.MinValue when no payment transaction can
                                // be loaded.
                                if (TopalManager.LoadTransactionByPosting(p, out var trans) ==
                                    (int) TzCommandError.None)
                                    if (trans.DocDate > zahldatum)
                                        zahldatum = trans.DocDate;
                            }

                            doc.dok_zahlungsBetrag = (double) zahlbetrag;
                            doc.dok_zahlungsDatum = zahldatum;
                            DBService.BDE.UpdateObject(doc);
                            UpdateEvents.ChangeProjektDokument(doc, doc.dok_id);

                            // For final invoices, the sub-project is closed only when none of its
                            // akonto documents still lacks a payment amount or date. Closing also
                            // closes every derived sub-project whose status is an order status and
                            // updates the views. Otherwise a message names the sub-project that
                            // stays open.
                            if (auftrag)
                            {
                                var ps = DBService.BDE.projstrukt.FirstOrDefault(o =>
                                    o.projstrukt_id == (int?)d.projstrukt_id);
                                if (ps != null)
                                {
                                    var akontoVorlage =
                                        DBService.BDE.v_dok.Where(o => o.projstrukt_id == ps.projstrukt_id && o.dokvorlage_typ=="akontotemplate" && (o.dok_zahlungsBetrag == null || o.dok_zahlungsDatum==null)).FirstOrDefault();
                                    if (akontoVorlage == null)
                                    {
                                        ps.txt_projstatus_id = TableTxt.GetAuftragStatusGeschlossenId();
                                        DBService.BDE.UpdateObject(ps);

                                        var projStruktIds = DBService.BDE.projstrukt.Where(o => o.projstrukt_idfrom == ps.projstrukt_id).ToList();
                                        foreach (var item in projStruktIds)
                                        {
                                            if (Service.TableTxt.IsAuftrag(item.txt_projstatus_id))
                                            {
                                                item.txt_projstatus_id = TableTxt.GetAuftragStatusGeschlossenId();
                                                DBService.BDE.UpdateObject(item);
                                                UpdateEvents.ChangeProjektStrukt(item, true);
                                            }
                                        }

                                        UpdateEvents.UpdateGuiTeilprojektStatus(ps.projstrukt_id, TableTxt.GetAuftragStatusGeschlossenId(), "close");

                                    }
                                    else
                                    {
                                        var proj = DBService.BDE.proj.Where(o => o.proj_id == ps.proj_id).FirstOrDefault();
                                        BDEMessage.ShowInfo(string.Format("Das Teilprojekt {0} von Projekt {1} kann nicht geschlossen werden, da noch Akontorechnungen ausstehen.", ps.projstrukt_name, proj.proj_nr + " " + proj.proj_name));
                                    }
                                    // For Prirero the whole project becomes passive once none of
                                    // its sub-projects in the panel bar is still open, that is,
                                    // not closed or cancelled.
                                    if (TableTxt.Prirero)
                                    {
                                        var projItemFromPanelbar = TableProj.AllePanelbarProjekte.FirstOrDefault(o =>
                                            o.proj_id == ps.proj_id && o.teilprojekt_status != "close"
                                                                    && o.teilprojekt_status != "absage");
                                        if (projItemFromPanelbar == null)
                                        {
                                            var proj = DBService.BDE.proj.FirstOrDefault(o => o.proj_id == ps.proj_id);
                                            if (proj != null)
                                            {
                                                proj.txt_projstatus_id = TableTxt.GetProjektStatusPassivId();
                                                proj.proj_updatedatum = DateTime.Now;
                                                DBService.BDE.UpdateObject(proj);
                                                UpdateEvents.UpdateProjektView(proj);
                                            }
                                        }
                                    }

                                }
                            }

                            // One SaveChanges stores the payment fields together with any status
                            // changes made above.
                            DBService.BDE.SaveChanges();

                            // Protocol row: paid amount, payment date as dd.MM.yyyy, project
                            // number, project name, sub-project name, address, type and quoted
                            // reference.
                            akontoList.Add(string.Format("{0}|{1:dd.MM.yyyy}|{2}|{3}|{4}|{5}|{6}|'{7}'", zahlbetrag,
                                zahldatum, d.proj_nr, d.proj_name, d.projstrukt_name,
                                Utils.GetAdresseFormatiert(d.adr_id_kunde ?? 0), auftrag ? "Rechnung" : "Akonto",
                                GetReferenzNummer(d.dok_ez)));
                        }

                        // Every zero-balance invoice found is counted, including one whose dok row
                        // no longer exists.
                        countPayed++;
                    }
                }

                // The success summary is shown only for a run over all documents; a run for one
                // projstruktId returns true silently.
                if (string.IsNullOrEmpty(errorStr))
                {
                    if (projstruktId == null)
                        BDEMessage.ShowInfo(string.Format(
                            "Die Debitoren wurden erfolgreich aktualisiert:\n- {0} neue Debitorrechnungen wurden erstellt\n- {1} Zahlungen sind eingegangen",
                            count, countPayed));
                    return true;
                }

                BDEMessage.ShowInfo(string.Format(
                    "Die Aktualisierung war fehlerhaft:\n{0}\n- {1} neue Debitorrechnungen wurden erstellt\n- {2} Zahlungen sind eingegangen",
                    errorStr, count, countPayed));
                return false;
            }
            catch (Exception ex)
            {
                // rechnungsName holds the name of the last document that reached the naming step,
                // or stays empty if none did.
                if (string.IsNullOrEmpty(rechnungsName))
                    BDEMessage.ShowError("Folgender Fehler ist aufgetreten", ex);
                else
                    BDEMessage.ShowError(
                        string.Format("Folgender Fehler ist bei der Rechnung '{0}' aufgetreten", rechnungsName), ex);

                return false;
            }
            finally
            {
                // Logs out first; the protocol is written afterwards, and only when at least one
                // row was collected.
                TopalManager.Logout();
                if (projList.Any() || akontoList.Any())
                    Office.CreateDebitorenRechnungsProtokoll(projList, akontoList);
            }
        }

        /// <summary>
        /// Deletes the Topal invoice whose free number is the document's ten-digit dok_id, within
        /// the document's mandant. If no such invoice is found, nothing is deleted and the result
        /// is still true.
        /// </summary>
        public static bool DeleteRechnung(dok d)
        {
            if (!TopalManager.Login(Properties.Settings.Default.TopalURL, TableTxt.TopalUser, TableTxt.TopalPwd,
                out string errStr))
            {
                BDEMessage.ShowError("Die Rechnung konnte nicht gelöscht werden: " + errStr);
                return false;
            }

            try
            {
                var mandItem = TableMandant.Mandanten.FirstOrDefault(o => o.mandant_id == d.mandant_id);
                // A document without a known mandant passes null, which SetClient reports as a
                // mandant that was not found.
                if (!SetClient(mandItem?.mandant_name))
                    return false;

                if (TopalManager.FindFreeInvoice(GetNum10(d.dok_id), true, out IInvoice invoice) ==
                    (int) TzCommandError.None)
                    if (TopalManager.DeleteInvoice(invoice) != (int) TzCommandError.None)
                    {
                        BDEMessage.ShowError("Die Rechnung konnte nicht gelöscht werden: " +
                                             TopalManager.ErrorMessage);
                        return false;
                    }

                return true;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Rechnung konnte nicht gelöscht werden", ex);
                return false;
            }
            finally
            {
                TopalManager.Logout();
            }
        }

        /// <summary>
        /// Lists Topal supplier postings that are not yet in BDE and opens the sync window for
        /// them. Only linked invoices with PersonRoleFID 3 are read. Each row gets its matching
        /// sub-project and the BDE supplier behind the Topal party.
        /// </summary>
        public static void FindFehlende(KreditorenTabViewModel kreditorenTabViewModel)
        {
            if (!TopalManager.Login(Properties.Settings.Default.TopalURL, TableTxt.TopalUser, TableTxt.TopalPwd,
                out string errStr))
            {
                BDEMessage.ShowError("Die Rechnung konnte nicht gelöscht werden: " + errStr);
                return;
            }

            var list = new List<PostingHolder>();

            foreach (var m in TableMandant.Mandanten)
            {
                // A mandant whose client cannot be selected is skipped after SetClient's message,
                // and the others are still read.
                if (!SetClient(m.mandant_name))
                    continue;

                TopalManager.LoadInvoices();
                foreach (Invoice invoice in TopalManager.Invoices)
                    if (!string.IsNullOrEmpty(invoice.FreeInvoiceNum) && invoice.PersonRoleFID == 3)
                    {
                        TopalManager.LoadInvoice(invoice);
                        // The first posting of each transaction is skipped; only the postings
                        // after it become rows.
                        var isWaehrung = true;
                        foreach (IPosting posting in invoice.Transaction.Postings)
                        {
                            if (!isWaehrung)
                            {
                                // The text before the first ';' must be nine characters with
                                // exactly two dashes, for example "123-45-67". Otherwise the
                                // posting is skipped. The text after it, if any, becomes the row
                                // text; otherwise the party name is used.
                                var help = posting.Text.Split(';');
                                var textId = help[0];
                                var testArr = textId.Split('-');
                                if (testArr.Length != 3 || textId.Length != 9)
                                    continue;


                                list.Add(new PostingHolder
                                {
                                    Betrag = posting.IsDebit
                                        ? posting.Amount + posting.VatAmount
                                        : -(posting.Amount + posting.VatAmount),
                                    TopalRechnungsId = posting.InvoiceNum,
                                    Date = invoice.InvoiceDate,
                                    Text = help.Count() > 1
                                        ? help[1]
                                        : posting.PartyName,
                                    RechnungNr = invoice.InvoiceNum.ToString(),
                                    LieferantName = posting.PartyName,
                                    Mandant = m.mandant_name,
                                    Inv = invoice,
                                    Esr = invoice.PayslipCode,
                                    HelpTextList = help,
                                    HelpPartyNum = posting.PartyNum
                                });
                            }

                            isWaehrung = false;
                        }
                    }
            }

            // Keeps the first kreditorhead per Topal invoice id. The keys are then used to drop
            // every posting whose invoice is already known in BDE.
            var bdeKreditorenRechnung = new Dictionary<int, kreditorhead>();

            var bdeRaw = DBService.BDE.kreditorhead.Where(o =>
                                o.kreditorhead_topalRechnungsId != null)
                            .ToList();

            //Prevent invalid duplicates topalRechnungsId
            foreach (var item in bdeRaw)
            {
                if (!bdeKreditorenRechnung.ContainsKey(item.kreditorhead_topalRechnungsId ?? 0))
                {
                    bdeKreditorenRechnung.Add(item.kreditorhead_topalRechnungsId ?? 0, item);
                }
            }

            foreach (var p in list.ToList())
            {
                if (bdeKreditorenRechnung.ContainsKey(p.TopalRechnungsId))
                    list.Remove(p);
            }

            // One row per proj_nr is kept. The first row wins unless it is not "aktiv" and a later
            // row has the art "auftragstatus", which then replaces it.
            var teilProjekteDic = new Dictionary<string, v_projab_alle>();
            foreach (var projab in DBService.BDE.v_projab_alle.Where(o => o.proj_nr != null))
                if (!teilProjekteDic.TryGetValue(projab.proj_nr, out var teilProj))
                {
                    teilProjekteDic.Add(projab.proj_nr, projab);
                }
                else
                {
                    //Nur Aktive Teilprojekte an wkz anhängen
                    if (teilProj.projstrukt_status_sys != "aktiv" &&
                        projab.txt_art == "auftragstatus")
                    {
                        teilProjekteDic.Remove(projab.proj_nr);
                        teilProjekteDic.Add(projab.proj_nr, projab);
                    }
                }

            var updateKreditorenList = new List<UpdateKreditorHolder>();
            var mand = "";
            var mandOk = false;

            // The rows were built mandant by mandant, so the client is switched only once per
            // mandant. If the switch fails, all rows of that mandant get supplier id 0.
            foreach (var p in list)
            {
                teilProjekteDic.TryGetValue(p.HelpTextList[0], out var projab);

                var neuLieferantId = 0;
                if (mand != p.Mandant)
                {
                    mand = p.Mandant;
                    mandOk = SetClient(mand, out _);
                }

                // The supplier id is the party's free number parsed as an integer. It stays 0 when
                // the party is not found or the free number is not numeric.
                if (mandOk && TopalManager.FindParty(p.HelpPartyNum, out IParty party) == (int) TzCommandError.None)
                    int.TryParse(party.FreePartyNum, out neuLieferantId);

                // A missing id leaves Lieferant null.
                TableAdr.AlleAdressenDic.TryGetValue(neuLieferantId, out adr lieferant);

                p.VProjAb = projab;
                p.LieferantId = neuLieferantId;
                p.Lieferant = lieferant;
            }

            // Logs out before the window opens. The window receives the remaining rows and an
            // empty update list.
            TopalManager.Logout();

            var vm = new KreditorenSyncViewModel(kreditorenTabViewModel, list, updateKreditorenList);
            var w = new View.KreditorenSyncWindow
            { DataContext = vm };
            vm.Window = w;
            w.Show();
        }

        /// <summary>
        /// Reads every mandant's Topal supplier invoices in two ways. Unlinked invoices, without a
        /// free number, yield posting rows that wait for assignment. Linked invoices that match
        /// open BDE kreditorheads and are fully paid yield entries that close those heads with the
        /// computed skonto. Errors are written to errStr, and the list collected so far is always
        /// returned.
        /// </summary>
        public static List<PostingHolder> UpdateKreditorenRechnungen(out string errStr,
            out List<UpdateKreditorHolder> kreditorList)
        {
            var list = new List<PostingHolder>();

            errStr = "";
            kreditorList = new List<UpdateKreditorHolder>();

            // Id of the closed kreditor status. It excludes already closed heads and is also the
            // status set on every update entry.
            var closedId = TableTxt.GetTxt("kreditorstatus", "close").txt_id;

            if (!TopalManager.Login(Properties.Settings.Default.TopalURL, TableTxt.TopalUser, TableTxt.TopalPwd,
                out string errStrLogin))
            {
                errStr = "- Login Fehler: " + errStrLogin;
                return list;
            }

            try
            {
                var teilProjekteDic = new Dictionary<string, BDEModel.v_projab_alle>();
                // Maps each projstrukt_id to its first row and is used to check a head's mandant.
                // teilProjekteDic uses the same proj_nr rule as FindFehlende.
                var teilProjIdDic = new Dictionary<int, BDEModel.v_projab_alle>();
                foreach (var projab in DBService.BDE.v_projab_alle.Where(o => o.proj_nr != null))
                {
                    if (!teilProjekteDic.TryGetValue(projab.proj_nr, out var teilProj))
                    {
                        teilProjekteDic.Add(projab.proj_nr, projab);
                    }
                    else
                    {
                        //Nur Aktive Teilprojekte an wkz anhängen
                        if (teilProj.projstrukt_status_sys != "aktiv" && projab.txt_art == "auftragstatus")
                        {
                            teilProjekteDic.Remove(projab.proj_nr);
                            teilProjekteDic.Add(projab.proj_nr, projab);
                        }
                    }

                    if (!teilProjIdDic.ContainsKey(projab.projstrukt_id))
                        teilProjIdDic.Add(projab.projstrukt_id, projab);
                }

                TopalManager.LoadVATCodes();

                // Groups the open heads by Topal invoice number, since several heads can point to
                // one invoice.
                var bdeKreditorenRechnung = new Dictionary<int, List<BDEModel.kreditorhead>>();

                var bdeRaw = DBService.BDE.kreditorhead.Where(o =>
                                    o.txt_id_status != closedId
                                    && o.kreditorhead_topalRechnungsId != null)
                                .ToList();

                foreach (var item in bdeRaw)
                {
                    if (!bdeKreditorenRechnung.TryGetValue(item.kreditorhead_topalRechnungsId.GetValueOrDefault(), out var khList))
                    {
                        khList = new List<BDEModel.kreditorhead>();
                        bdeKreditorenRechnung.Add(item.kreditorhead_topalRechnungsId.GetValueOrDefault(), khList);
                    }

                    khList.Add(item);
                }

                foreach (var m in TableMandant.Mandanten)
                {
                    if (!SetClient(m.mandant_name))
                        continue;

                    TopalManager.LoadInvoices();
                    foreach (Invoice invoice in TopalManager.Invoices)
                    {
                        // Unlinked supplier invoices. As in FindFehlende, the first posting is
                        // skipped, but the project token is not checked here; a token without a
                        // match leaves VProjAb null.
                        if (string.IsNullOrEmpty(invoice.FreeInvoiceNum) && invoice.PersonRoleFID == 3)
                        {
                            TopalManager.LoadInvoice(invoice);
                            var isWaehrung = true;
                            foreach (Posting posting in invoice.Transaction.Postings)
                            {
                                if (!isWaehrung)
                                {
                                    var help = posting.Text.Split(';');
                                    teilProjekteDic.TryGetValue(help[0], out var projab);

                                    var partyId = 0;
                                    // The supplier id is the party's free number parsed as an
                                    // integer, and 0 when not found or not numeric. The address
                                    // lookup then leaves addr null.
                                    if (TopalManager.FindParty(posting.PartyNum, out IParty party) == (int) TzCommandError.None)
                                        int.TryParse(party.FreePartyNum, out partyId);

                                    TableAdr.AlleAdressenDic.TryGetValue(partyId, out adr addr);
                                    list.Add(new PostingHolder
                                    {
                                        Betrag = posting.IsDebit
                                            ? posting.Amount + posting.VatAmount
                                            : -(posting.Amount + posting.VatAmount),
                                        VProjAb = projab,
                                        TopalRechnungsId = posting.InvoiceNum,
                                        Date = posting.InvoiceDate,
                                        Text = help.Count() > 1 ? help[1] : posting.PartyName,
                                        RechnungNr = invoice.InvoiceNum.ToString(),
                                        LieferantName = posting.PartyName,
                                        LieferantId = partyId,
                                        Mandant = m.mandant_name,
                                        Inv = invoice,
                                        Esr = invoice.PayslipCode,
                                        Lieferant = addr
                                    });
                                }

                                isWaehrung = false;
                            }
                        }
                        else if (!string.IsNullOrEmpty(invoice.FreeInvoiceNum) && invoice.PersonRoleFID == 3 && bdeKreditorenRechnung.TryGetValue(invoice.InvoiceNum, out var khList))
                        {
                            // The open balance starts at the invoice total, and each debit payment
                            // posting is subtracted from it. Skonto postings are summed
                            // separately.
                            TopalManager.LoadInvoice(invoice);

                            var openBalance = invoice.TotalAmount;

                            decimal skontoAmount = 0;

                            // Starts at 8. Each skonto posting with a nonzero rate replaces it, so
                            // the last such posting wins.
                            var skontoVatPercent = new decimal(8);
                            foreach (var item in invoice.PaymentPostings)
                            {
                                if (item.IsDebit)
                                {
                                    openBalance = openBalance - item.Amount;
                                }

                                if (item.PostingType == TzPostingType.PcSkonto)
                                {
                                    skontoAmount = skontoAmount + item.Amount;
                                    if (item.VatPercent != 0)
                                        skontoVatPercent = item.VatPercent;
                                }
                            }

                            // Only fully paid invoices close heads. The skonto percentage is the
                            // skonto amount over the net total, rounded to a whole number.
                            // Example: a total of 1080 at 8 gives a net of 1000, and a skonto of
                            // 20 gives 2.
                            if (openBalance == 0)
                            {
                                decimal skonto = 0;
                                if (invoice.TotalAmount != 0)
                                    skonto = Math.Round((skontoAmount / (invoice.TotalAmount / (1 + skontoVatPercent / 100))) * 100);

                                // Only heads whose sub-project belongs to the current mandant are
                                // closed. A head of another mandant with the same Topal invoice
                                // number is left alone.
                                foreach (var item in khList)
                                {
                                    if (teilProjIdDic.TryGetValue(item.projstrukt_id, out var tp) &&
                                        tp.mandant_id == m.mandant_id)
                                    {
                                        kreditorList.Add(new UpdateKreditorHolder
                                        {
                                            KreditorHead = item,
                                            StatusId = closedId,
                                            Skonto = (double)skonto,
                                            Projekt = Utils.GetLabelTextWithSpace(tp.proj_nr, tp.proj_name),
                                            Teilprojekt = tp.projstrukt_name,
                                        });
                                    }
                                }
                            }
                        }
                    }
                }

                DBService.BDE.SaveChanges();

                return list;
            }
            catch (Exception ex)
            {
                // The exception is reported through errStr, and the rows collected so far are
                // still returned.
                errStr += "- System Fehler: " + ex.Message;
                return list;
            }
            finally
            {
                TopalManager.Logout();
            }
        }

        /// <summary>
        /// Writes each assigned BDE invoice number into its Topal invoice as the free number. The
        /// entries are ordered by mandant, so each client is selected once. A failed client switch
        /// returns false; save failures are only listed in errStr, and the result stays true.
        /// </summary>
        public static bool UpdateInvoices(List<ZuweisungHolder> zuweisungen, out string errStr)
        {
            if (!TopalManager.Login(Properties.Settings.Default.TopalURL, TableTxt.TopalUser, TableTxt.TopalPwd,
                out errStr))
            {
                errStr = "Die Rechnungen konnten nicht aktualisiert werden: " + errStr;
                return false;
            }

            try
            {
                var m = "";
                foreach (var h in zuweisungen.OrderBy(o => o.Mandant))
                {
                    if (m != h.Mandant)
                    {
                        m = h.Mandant;
                        if (!SetClient(m, out var clientErr))
                        {
                            errStr += clientErr;
                            return false;
                        }
                    }

                    TopalManager.LoadInvoice(h.Invoice);
                    // An empty number leaves the existing free number, but the invoice is still
                    // saved.
                    if (!string.IsNullOrEmpty(h.RechnungNr))
                    {
                        h.Invoice.FreeInvoiceNum = h.RechnungNr;
                    }
                    if (TopalManager.SaveInvoice(h.Invoice) != (int)TzCommandError.None)
                    {
                        errStr += string.Format(
                            "- Die Kreditorrechnung '{0}' von {1}, konnte nicht synchronisiert werden: {2}\n",
                            h.Invoice.FreeInvoiceNum, h.Invoice.PartyName, TopalManager.ErrorMessage);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                errStr += "Die Rechnungen konnten nicht aktualisiert werden: " + ex.Message;
                return false;
            }
            finally
            {
                TopalManager.Logout();
            }
        }

        /// <summary>
        /// Looks up the zero-balance invoice by the ten-digit dokId in the active fiscal year. If
        /// that fails, it selects every fiscal year of the current client that starts in today's
        /// year, loads its accounts and searches again. The year switch stays in effect for the
        /// documents that follow.
        /// </summary>
        private static bool FindInvoice(int dokId, out Invoice invoice)
        {
            if (TopalManager.FindFreeInvoice(GetNum10(dokId), true, out invoice) ==
                TzCommandError.None && invoice.Balance == 0)
                return true;

            if (TopalManager.FiscalYear.DateFrom.Year != DateTime.Today.Year)
                foreach (IFiscalYear f in _topalClient.FiscalYears)
                    if (f.DateFrom.Year == DateTime.Today.Year)
                    {
                        TopalManager.SetGlobalFiscalYear(f);
                        TopalManager.LoadAccounts();
                    }

            if (TopalManager.FindFreeInvoice(GetNum10(dokId), true, out invoice) ==
                TzCommandError.None && invoice.Balance == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Selects the client and shows any error as a message box. Used where an error should stop
        /// the current step with visible feedback.
        /// </summary>
        private static bool SetClient(string name)
        {
            if (!SetClient(name, out string errStr))
            {
                BDEMessage.ShowError(errStr);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Selects the first client whose name matches exactly and stores it in _topalClient. A
        /// name that is not found, or a client that fails to load, yields false with the German
        /// error text in errStr.
        /// </summary>
        private static bool SetClient(string name, out string errStr)
        {
            errStr = "";
            foreach (IClient c in TopalManager.Clients)
                if (c.Name == name)
                {
                    if (TopalManager.SetGlobalClient(c) != (int) TzCommandError.None)
                    {
                        errStr = string.Format("Der Mandant {0} konnte nicht geladen werden: {1}", c.Name,
                            TopalManager.ErrorMessage);
                        return false;
                    }

                    _topalClient = c;

                    return true;
                }

            errStr = string.Format("Der Mandant '{0}' wurde nicht gefunden", name);
            return false;
        }

        /// <summary>
        /// Resolves and checks everything a debtor invoice needs, writing the results into dh. This
        /// covers the debtor account, the account and VAT id of each section, and the deduction,
        /// akonto and supplement accounts. Every missing account is collected into one message. VAT
        /// and pay term checks then stop at the first failure, and the result is false after the
        /// message is shown.
        /// </summary>
        private static bool CheckKonti(DebitorHolder dh, int mandantId, string rechnungsname, int projId)
        {
            var error = "";

            var mandItems = TableMandant.Mandanten.FirstOrDefault(o => o.mandant_id == mandantId);
            var projItem = TableProj.AllePanelbarProjekte.FirstOrDefault(o => o.proj_id == projId);
            if (mandItems != null)
            {
                if (string.IsNullOrEmpty(mandItems.mandant_debitor))
                {
                    error += string.Format("Für den Mandant {0} ist kein Konotokorrent hinterlegt\n",
                        mandItems.mandant_name);
                }
                else
                {
                    // Euro projects use the mandant's euro debtor account, all others its normal
                    // one. Only the normal account is checked for being set.
                    if (TableTxt.GetWährungEuro() == projItem?.txt_id_währung)
                        dh.KontokorrentAccountId = TopalManager.FindAccountID(mandItems.mandant_debitorEuro);
                    else
                        dh.KontokorrentAccountId = TopalManager.FindAccountID(mandItems.mandant_debitor);

                    if (dh.KontokorrentAccountId == -1)
                        error += string.Format("Das Konto '{0}' ist nicht im Kontoplan enthalten.\n",
                            TableTxt.KontoAbzug);
                }
            }
            else
            {
                error += string.Format("Es is kein Mandant für die Rechnung '{0}' definiert.\n", rechnungsname);
            }

            // VAT ids by name and rate. Taxable items use dh.MWSTName at the invoice rate; exempt
            // items use "frei" or "freieuro" at 0. Each lookup falls back to 0 when no code
            // matches.
            var mwstFidPflicht = GetVatFid(dh.MWSTName ?? "UStn", 0, (decimal)dh.MWSTProzent);
            var mwstFidNichtPflicht = GetVatFid("frei", 0, 0);
            var mwstFidNichtPflichtEuro = GetVatFid("freieuro", 0, 0);

            foreach (var item in dh.Items)
            {
                // The account number and section name come from the article whose art_id equals
                // ProjAbId. An unknown article gives an empty account, which is reported as a
                // missing account.
                item.KontoNr = GetKonto(item.ProjAbId, out var abschnitt);
                if (string.IsNullOrEmpty(item.AbschnittName))
                    item.AbschnittName = abschnitt;
                if (string.IsNullOrEmpty(item.KontoNr))
                {
                    error += string.Format("Für den Projektabschnitt '{0}' ist kein Buchungskonto hinterlegt\n",
                        abschnitt);
                    continue;
                }

                var acctID = TopalManager.FindAccount(item.KontoNr);
                item.AccountId = acctID != null ? acctID.ID : -1;
                if (item.AccountId == -1)
                    error += string.Format("Das Konto '{0}' ist nicht im Kontoplan enthalten.\n",
                        item.KontoNr);

                // Exempt items on CHF accounts get the "frei" code; all others, including items
                // whose account was not found, get "freieuro". Items with MwstPflichtig unset
                // count as taxable.
                if (acctID?.CurrencyCode == "CHF")
                    item.MWSTAccountId = item.MwstPflichtig ?? true ? mwstFidPflicht : mwstFidNichtPflicht;
                else
                    item.MWSTAccountId = item.MwstPflichtig ?? true ? mwstFidPflicht : mwstFidNichtPflichtEuro;
            }

            if (string.IsNullOrEmpty(TableTxt.KontoAbzug))
            {
                error += string.Format("Für die Abzüge ist kein Buchungskonto hinterlegt\n");
            }
            else
            {
                dh.AbzugAccountId = TopalManager.FindAccountID(TableTxt.KontoAbzug);
                if (dh.AbzugAccountId == -1)
                    error += string.Format("Das Konto '{0}' ist nicht im Kontoplan enthalten.\n", TableTxt.KontoAbzug);
            }

            if (string.IsNullOrEmpty(TableTxt.KontoAkonto))
            {
                error += string.Format("Für die Akontobuchungen ist kein Buchungskonto hinterlegt\n");
            }
            else
            {
                dh.AkontoAccountId = TopalManager.FindAccountID(TableTxt.KontoAkonto);
                if (dh.AkontoAccountId == -1)
                    error += string.Format("Das Konto '{0}' ist nicht im Kontoplan enthalten.\n", TableTxt.KontoAkonto);
            }

            if (string.IsNullOrEmpty(TableTxt.KontoNachtrag))
            {
                error += string.Format("Für die Abzüge ist kein Buchungskonto hinterlegt\n");
            }
            else
            {
                dh.NachtragAccountId = TopalManager.FindAccountID(TableTxt.KontoNachtrag);
                if (dh.NachtragAccountId == -1)
                    error += string.Format("Das Konto '{0}' ist nicht im Kontoplan enthalten.\n", TableTxt.KontoNachtrag);
            }

            if (!string.IsNullOrEmpty(error))
            {
                BDEMessage.ShowInfo("Der Debitor konnte nicht gebucht werden:\n" + error);
                return false;
            }

            IVAT vat = null;
            // MWSTName may hold several VAT codes separated by ';'. The first code whose rate
            // equals the invoice rate wins.
            var strArr = (dh.MWSTName ?? "UStn").Split(';');
            foreach (var s in strArr)
            {
                var v = TopalManager.FindVAT(s);
                if (v != null && v.Rate == (decimal)dh.MWSTProzent)
                {
                    vat = v;
                    break;
                }
            }

            var vatFree = TopalManager.FindVAT("frei");
            dh.MwStFidNull = vatFree != null ? vatFree.ID : 0;

            // An invoice at 0 percent without a matching code falls back to the "frei" code.
            if (vat == null && dh.MWSTProzent == 0)
                vat = vatFree;

            if (vat == null)
            {
                BDEMessage.ShowInfo(string.Format(
                    "Der MwSt-Satz '{0}' wurde im Topal nicht gefunden, bitte gleichen Sie sie die BDE mit den Topal MwSt-Sätzen ab.",
                    dh.MWSTName));
                return false;
            }

            dh.MwStFid = vat.ID;
            dh.MwStValue = vat.Rate;

            // Pay terms are reloaded only when the mandant differs from the last call.
            // UpdateDebitor also reloads them on every client switch.
            if (_mandantId != mandantId)
            {
                TopalManager.LoadPayTerms();
                _mandantId = mandantId;
            }

            dh.PayTermFID = 0;
            // A pay term matches when its due days equal proj_fristrg. With no skonto days, the
            // first such term wins. With skonto days, a term needs a detail whose discount equals
            // proj_skonto times 100, so 0.02 gives 2, and whose days equal proj_fristskonto. That
            // inner break leaves only the detail loop, so a later matching term replaces an
            // earlier one.
            foreach (PayTerm payTerm in TopalManager.PayTerms)
                if (projItem?.proj_fristrg == payTerm.DueDays &&
                    (projItem?.proj_fristskonto == null || projItem?.proj_fristskonto == 0))
                {
                    dh.PayTermFID = payTerm.ID;
                    break;
                }
                else if (projItem?.proj_fristrg == payTerm.DueDays && projItem?.proj_fristskonto > 0)
                {
                    foreach (PayTermDetail item in payTerm.Details)
                        if (item.Discount == (decimal?)(projItem.proj_skonto * 100) &&
                            item.WithinDays == projItem.proj_fristskonto)
                        {
                            dh.PayTermFID = payTerm.ID;
                            break;
                        }
                }

            if (dh.PayTermFID == 0)
            {
                BDEMessage.ShowError(string.Format(
                    "Die Zahlungskonditionen (Zahlungsfrist={0} Tg, Skonto={1} % und Zahlungsfrist bei Skonto={2} Tg) wurden für die Rechnung '{3}' nicht gefunden, bitte richten Sie diese zuerst ein",
                    projItem?.proj_fristrg, projItem?.proj_skonto * 100, projItem?.proj_fristskonto, rechnungsname));
                return false;
            }

            // Invoice dates before the minimum year set in the code are moved to January 1 of that
            // year.
            if (dh.Rechnungsdatum.Year < 2017)
                dh.Rechnungsdatum = new DateTime(2017, 1, 1);

            return true;
        }

        /// <summary>
        /// Returns the article's account number and sets abschnitt to its name. If the article is
        /// not found, both are empty.
        /// </summary>
        private static string GetKonto(int? projAbId, out string abschnitt)
        {
            abschnitt = "";
            var pa = TableArt.AllArtikel.FirstOrDefault(o => o.art_id == projAbId);
            if (pa != null)
            {
                abschnitt = pa.art_name;
                return pa.art_kontoNr;
            }

            return "";
        }

        /// <summary>
        /// Builds and saves one Topal debtor invoice. The full amount is a debit on the debtor
        /// account; sections, supplements and deductions are credits; akontos are debits for final
        /// invoices and credits otherwise. Amounts are converted with rate and rounded to two
        /// places. A rounding difference of up to 1 is absorbed into the VAT of one posting.
        /// Returns false with text in errorStr on any failure; on success it increments count.
        /// </summary>
        private static bool CreateBuchungen(string rechnungsName, string projNr, int dokId, DebitorHolder dh, IParty party, string ez, bool auftrag,
            double rate, int projstruktId, ref int count, ref string errorStr)
        {
            // If an invoice with the same free number already exists, it is deleted first, so
            // booking a document again replaces it. A failed delete ends this document.
            var status = TopalManager.FindFreeInvoice(GetNum10(dokId), true, out IInvoice inv);
            if (status == (int)TzCommandError.None)
            {
                if (TopalManager.DeleteInvoice(inv) != (int)TzCommandError.None)
                {
                    errorStr += string.Format(
                        "- Die Rechnung '{0}' wurde neu erstellt, kann aber im Topal nicht aktualisiert werden: {1}\n",
                        rechnungsName, TopalManager.ErrorMessage);
                    return false;
                }
            }

            // Collects every posting, except the main debtor posting, that takes part in the
            // balance check at the end.
            var postingsMwSt = new List<IPosting>();

            // The total in the base currency, rounded to two places. The foreign amount keeps the
            // document currency.
            var totalAmount = (decimal)Math.Round(dh.Rechnungsbetrag * rate, 2);
            inv = new Invoice
            {
                FreeInvoiceNum = GetNum10(dokId),
                InvoiceDate = dh.Rechnungsdatum,
                PartyFID = party.ID,
                PersonRoleFID = (int)TzPersonRole.PcDebtor,
                Text = rechnungsName,
                PayslipCode = GetReferenzNummer(ez),
                TotalAmount = totalAmount,
                TotalAmountFC = (decimal)dh.Rechnungsbetrag,
                ExchangeRate = (decimal)rate,
                Remarks = rechnungsName,
                PayTermFID = dh.PayTermFID
            };
            // The document date starts as the invoice date. For Prirero it is replaced by the
            // service date of the sub-project when one exists.
            inv.Transaction.DocDate = dh.Rechnungsdatum;

            if (TableTxt.Prirero)
            {
                var dm = DBService.BDE.v_leistungsdatum.Where(o => o.projstrukt_id == projstruktId).FirstOrDefault();
                if (dm != null && dm.leistungsdatum != null)
                    inv.Transaction.DocDate = dm.leistungsdatum.Value;
            }

            //Fremdwährung
            IPosting rechnungPosting = new Posting
            {
                AccountFID = dh.KontokorrentAccountId,
                Text = rechnungsName,
                FreeCode = GetNum10(dokId),
                Amount = totalAmount,
                FcAmount = (decimal)dh.Rechnungsbetrag,
                ExchangeRate = (decimal)rate,
                IsDebit = true,
                PostingTypeFID = (int)TzPostingType.PcTransaction,
                IsInclusive = true
            };
            inv.Transaction.Postings.Add(rechnungPosting);

            //Akonto
            if ((decimal)dh.Akonto != 0)
            {
                // The akonto gross is split into net and VAT: VAT equals gross divided by (1 +
                // rate) times rate. Example: 1077 at 7.7 gives VAT 77.00 and a net of 1000.00.
                var akonto = (decimal)Math.Round(dh.Akonto * rate, 2);

                var vat = Math.Round(akonto / (1 + dh.MwStValue / 100) * (dh.MwStValue / 100), 2);
                rechnungPosting = new Posting
                {
                    AccountFID = dh.AkontoAccountId,
                    Text = "Akkontozahlungen",
                    FreeCode = "Akonto",
                    Amount = akonto - vat,
                    ExchangeRate = (decimal)rate,
                    VatAmount = vat,
                    IsDebit = auftrag,
                    PostingTypeFID = (int)TzPostingType.PcTransaction,
                    IsInclusive = true,
                    VatFID = dh.MwStFid

                };
                inv.Transaction.Postings.Add(rechnungPosting);
                postingsMwSt.Add(rechnungPosting);
            }

            // Holds the section and supplement postings that the VAT correction below may split.
            var postingList = new List<IPosting>();
            //Tenp-Liste, da wir nicht wissen ob die Mwst 7.68 oder 8 ist
            decimal betragMwStFalsch = 0;
            decimal mwstFalsch = 0;
            var mwstFalschFid = 0;

            //Akonto pro Abschnitt
            foreach (var item in dh.AkontoItems)
            {
                // Unlike the single akonto above, the posted amount here is the converted item
                // amount, and the VAT is that amount times the item's rate. Example: 500 at 8
                // gives VAT 40.00.
                var betragBrutto = (decimal)Math.Round(item.Betrag * rate, 2);
                var vatVal = Math.Round(betragBrutto * (decimal)item.MwstValue / 100, 2);
                rechnungPosting = new Posting
                {
                    AccountFID = dh.AkontoAccountId,
                    Text = "Akkontozahlungen",
                    FreeCode = "Akonto",
                    Amount = betragBrutto,
                    ExchangeRate = (decimal)rate,
                    VatAmount = vatVal,
                    IsDebit = auftrag,
                    PostingTypeFID = (int)TzPostingType.PcTransaction,
                    IsInclusive = true,
                    VatFID = GetVatFid(dh.MWSTName, dh.MwStFid, (decimal)item.MwstValue)
                };
                inv.Transaction.Postings.Add(rechnungPosting);
                postingsMwSt.Add(rechnungPosting);

                // Akonto items at a rate other than the invoice rate add their amounts to
                // betragMwStFalsch. The rate and VAT id of the last such item are used for the
                // correction.
                if (item.MwstValue != (double)dh.MwStValue)
                {
                    betragMwStFalsch += rechnungPosting.Amount;
                    mwstFalsch = (decimal)item.MwstValue;
                    mwstFalschFid = rechnungPosting.VatFID;
                }
            }

            var postings = new Dictionary<int, IPosting>();

            //Abschnitt
            var count2 = 0;
            foreach (var item in dh.Items)
            {
                // The section amount is rounded in the document currency, converted, and rounded
                // again. Example: 1234.567 at rate 1 gives 1234.57, with VAT 95.06 at 7.7. Items
                // with MwstPflichtig false get no VAT.
                var abschnittBetrag = (decimal)Math.Round(item.Betrag, 2);
                var betrag = Math.Round(abschnittBetrag * (decimal)rate, 2);
                var abschnittmwst = (item.MwstPflichtig ?? true) ? dh.MwStValue : 0;
                var mwst = Math.Round(betrag * abschnittmwst / 100, 2);
                // With TopalShrinkDebitoren, sections on the same account are merged into one
                // posting named after the invoice, and their amounts and VAT are summed. Otherwise
                // each section gets its own posting, keyed 0, 1, 2 and so on. In merged mode the
                // account, free code and VAT id below come from the last section added.
                if (TableTxt.TopalShrinkDebitoren)
                {
                    if (!postings.TryGetValue(item.AccountId, out rechnungPosting))
                    {
                        rechnungPosting = new Posting();
                        postingList.Add(rechnungPosting);
                        postings.Add(item.AccountId, rechnungPosting);
                        rechnungPosting.Text = rechnungsName;
                    }

                    rechnungPosting.Amount = rechnungPosting.Amount + betrag;
                    rechnungPosting.FcAmount = rechnungPosting.FcAmount + abschnittBetrag;
                    rechnungPosting.VatAmount = rechnungPosting.VatAmount + mwst;
                }
                else
                {
                    rechnungPosting = new Posting();
                    postingList.Add(rechnungPosting);
                    postings.Add(count2, rechnungPosting);
                    rechnungPosting.Text = projNr + " " + item.AbschnittName;
                    rechnungPosting.Amount = betrag;
                    rechnungPosting.FcAmount = abschnittBetrag;
                    rechnungPosting.ExchangeRate = (decimal)rate;
                    rechnungPosting.VatAmount = mwst;
                    count2++;
                }

                rechnungPosting.AccountFID = item.AccountId;
                rechnungPosting.FreeCode = item.ProjAbId.ToString();
                rechnungPosting.IsDebit = false;
                rechnungPosting.PostingTypeFID = (int)TzPostingType.PcTransaction;
                rechnungPosting.IsInclusive = true;

                // Under Prirero the per-item VAT id from CheckKonti is used. Otherwise taxable
                // items get the invoice VAT id and exempt ones the zero-rate id.
                if (TableTxt.Prirero)
                    rechnungPosting.VatFID = item.MWSTAccountId;
                else
                    rechnungPosting.VatFID = item.MwstPflichtig ?? true ? dh.MwStFid : dh.MwStFidNull;
            }

            //Nachtrag
            if ((decimal)dh.Nachtrag != 0)
            {
                // The supplement is a credit at the invoice rate. Key -1 keeps it apart from the
                // section keys, and the correction postings use -2, -3 and so on.
                var nachtrag = (decimal)Math.Round(dh.Nachtrag * rate, 2);
                var mwst = Math.Round(nachtrag * dh.MwStValue / 100, 2);
                rechnungPosting = new Posting();
                postingList.Add(rechnungPosting);
                rechnungPosting.AccountFID = dh.NachtragAccountId;
                rechnungPosting.Text = "Nachträge";
                rechnungPosting.FreeCode = "Nachtrag";
                rechnungPosting.Amount = nachtrag;
                rechnungPosting.ExchangeRate = (decimal)rate;
                rechnungPosting.VatAmount = mwst;
                rechnungPosting.IsDebit = false;
                rechnungPosting.PostingTypeFID = (int)TzPostingType.PcTransaction;
                rechnungPosting.IsInclusive = true;
                rechnungPosting.VatFID = dh.MwStFid;
                postings.Add(-1, rechnungPosting);
            }

            //MwSt - Korrektur
            var abs = -2;
            // Moves the amount of differently taxed akonto items onto section and supplement
            // postings at that other rate. A posting smaller than the remaining amount is switched
            // to the other rate as a whole. The first posting that can hold the rest is split.
            // Example: a rest of 300 over postings of 200 and 1000 switches the 200, keeps 900 at
            // the invoice rate and adds 100 at the other rate, with both texts tagged by their
            // rates.
            while (betragMwStFalsch > 0 && postingList.Sum(o => o.Amount) > 0)
                foreach (var post in postingList)
                    if (betragMwStFalsch > post.Amount)
                    {
                        post.VatAmount = Math.Round(post.Amount * mwstFalsch / 100, 2);
                        post.VatFID = mwstFalschFid;
                        betragMwStFalsch -= post.Amount;
                    }
                    else
                    {
                        var newBetrag = post.Amount - betragMwStFalsch;
                        post.Amount = newBetrag;
                        post.VatAmount = Math.Round(newBetrag * dh.MwStValue / 100, 2);
                        var s = post.Text;
                        post.Text = post.Text + string.Format(" ({0:0.0})", dh.MwStValue);
                        rechnungPosting = new Posting();
                        postings.Add(abs, rechnungPosting);
                        rechnungPosting.Text = s + string.Format(" ({0:0.0})", mwstFalsch);
                        rechnungPosting.AccountFID = post.AccountFID;
                        rechnungPosting.FreeCode = post.FreeCode;
                        rechnungPosting.IsDebit = false;
                        rechnungPosting.PostingTypeFID = post.PostingTypeFID;
                        rechnungPosting.IsInclusive = true;
                        rechnungPosting.Amount = betragMwStFalsch;
                        rechnungPosting.ExchangeRate = (decimal)rate;
                        rechnungPosting.VatAmount = Math.Round(betragMwStFalsch * mwstFalsch / 100, 2);
                        rechnungPosting.VatFID = mwstFalschFid;
                        betragMwStFalsch = 0;
                        abs--;
                        break;
                    }

            // Adds the section, supplement and correction postings to the invoice and to the
            // balance check.
            foreach (var item in postings)
            {
                inv.Transaction.Postings.Add(item.Value);
                postingsMwSt.Add(item.Value);
            }

            //Abzüge
            if ((decimal)dh.Abzüge != 0)
            {
                // Deductions are a credit at the invoice rate.
                var abzug = (decimal)Math.Round(dh.Abzüge * rate, 2);
                var mwst = Math.Round(abzug * dh.MwStValue / 100, 2);
                rechnungPosting = new Posting
                {
                    AccountFID = dh.AbzugAccountId,
                    Text = "Abzüge",
                    FreeCode = "Abzug",
                    Amount = abzug,
                    ExchangeRate = (decimal)rate,
                    VatAmount = mwst,
                    IsDebit = false,
                    PostingTypeFID = (int)TzPostingType.PcTransaction,
                    IsInclusive = true,
                    VatFID = dh.MwStFid
                };
                inv.Transaction.Postings.Add(rechnungPosting);
                postingsMwSt.Add(rechnungPosting);
            }

            // Sums credits minus debits, net and VAT, over the checked postings. rechnung2 ends as
            // the posting with the largest VAT; on ties, the first one found is kept.
            decimal betrag1 = 0, betrag1mwst = 0;
            IPosting rechnung2 = null;
            foreach (var item in postingsMwSt)
            {
                if (item.IsDebit)
                {
                    betrag1 -= item.Amount;
                    betrag1mwst -= item.VatAmount;
                }
                else
                {
                    betrag1 += item.Amount;
                    betrag1mwst += item.VatAmount;
                }

                if (rechnung2 == null || rechnung2.VatAmount < item.VatAmount)
                    rechnung2 = item;
            }

            // Example: credits of 1000 net plus 77.01 VAT against a total of 1077.00 give a rest
            // of 0.01, which is taken off the largest VAT credit. A rest above 1 in either
            // direction stops the invoice.
            var rest = betrag1 + betrag1mwst - totalAmount;

            if (rest != 0)
            {
                if (Math.Abs(rest) > 1)
                {
                    errorStr += string.Format(
                        "- Die Rechnung '{0}' ist nicht ausgeglichen und wird nicht mit Topal synchronisiert!\n",
                        rechnungsName);
                    return false;
                }

                if (rechnung2 != null)
                    if (rechnung2.IsDebit)
                        rechnung2.VatAmount += rest;
                    else
                        rechnung2.VatAmount -= rest;
            }


            // On InvoicePersonFailed the invoice date is moved back to the end of the previous
            // year in BDE, and the user is asked to run again. The document stays uninserted, so
            // the next run books it with the new date.
            if (TopalManager.SaveInvoice(inv) != (int)TzCommandError.None)
            {
                if (TopalManager.CmdError == TzCommandError.InvoicePersonFailed)
                {
                    errorStr += string.Format(
                        "- Das Geschäftsjahr der Rechnung '{0}' stimmt nicht. Das Rechnungsdatum wurde entsprechend geändert, bitte wiederholen Sie die Aktualisierung",
                        rechnungsName);
                    ChangeRechnungsdatum(dokId);
                }
                else
                {
                    errorStr += string.Format("- Die Rechnung '{0}' konnte nicht erstellt werden: {1}\n", rechnungsName,
                        TopalManager.ErrorMessage);
                }

                return false;
            }

            count++;

            return true;
        }

        /// <summary>
        /// Sets the document's invoice date to December 31 of the year before its current date, or
        /// before today's year if no date is set. It writes the same date into the serialized
        /// debtor data and saves at once.
        /// </summary>
        private static void ChangeRechnungsdatum(int dokId)
        {
            var item = DBService.BDE.dok.FirstOrDefault(o => o.dok_id == dokId);
            if (item != null)
            {
                var date = item.dok_rechnungsDatum ?? DateTime.Today;
                item.dok_rechnungsDatum = new DateTime(date.Year - 1, 12, 31);
                var dh = DebitorHolder.Load(item.dok_rechnung);
                dh.Rechnungsdatum = item.dok_rechnungsDatum.Value;
                item.dok_rechnung = dh.Save();
                DBService.BDE.UpdateObject(item);
                DBService.BDE.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the id of the first ';'-separated VAT code whose rate equals val exactly. Falls
        /// back to fid when the name is empty or no code matches.
        /// </summary>
        private static int GetVatFid(string name, int fid, decimal val)
        {
            if (string.IsNullOrEmpty(name))
                return fid;

            var strArr = name.Split(';');

            foreach (var s in strArr)
            {
                var v = TopalManager.FindVAT(s);
                if (v != null && v.Rate == val)
                    return v.ID;
            }

            return fid;
        }

        /// <summary>
        /// Splits ez on '|'. With at least eight fields it returns the seventh without spaces, for
        /// example "a|b|c|d|e|f|12 345|h" gives "12345"; otherwise it returns null.
        /// </summary>
        private static string GetReferenzNummer(string ez)
        {
            string s = null;
            var strArr = (ez ?? "").Split('|');
            if (strArr.Length >= 8)
                s = strArr[6].Replace(" ", "");
            return s;
        }

        /// <summary>
        /// Makes sure the party has a debtor with pay methods on both the debtor account and the
        /// akonto account. A missing debtor is created with both. An existing one gets the missing
        /// methods and is saved only if something was added. False means a failed save that was
        /// already shown.
        /// </summary>
        private static bool CreateDebitoren(adr adrItem, DebitorHolder dh, IParty party, string rechnungsname)
        {
            if (!party.IsHaveDebtor)
            {
                var deb = new Debtor
                {
                    PartyFID = party.ID,
                    PayTermFID = dh.PayTermFID,
                    CreditLine = 0
                };

                var p = new PayMethod
                {
                    PartyFID = party.ID,
                    PersonRoleFID = (int)TzPersonRole.PcDebtor,
                    AccountFID = dh.KontokorrentAccountId
                };
                deb.PayMethods.Add(p);
                p = new PayMethod
                {
                    PartyFID = party.ID,
                    PersonRoleFID = (int)TzPersonRole.PcDebtor,
                    AccountFID = dh.AkontoAccountId
                };
                deb.PayMethods.Add(p);
                if (TopalManager.SaveDebtor(deb) != (int)TzCommandError.None)
                {
                    BDEMessage.ShowInfo(string.Format(
                        "Der Rechnungs-Debitor '{0}' konnte für die Rechnung '{1}' nicht erzeugt werden: {2}",
                        GetAdressName(adrItem.adr_firma, adrItem.adr_vorname, adrItem.adr_nachname), rechnungsname,
                        TopalManager.ErrorMessage));
                    return false;
                }
            }
            else
            {
                var bHasKonto = false;
                var bHasAkonto = false;
                foreach (IPayMethod item in party.Debtor.PayMethods)
                    if (item.AccountFID == dh.KontokorrentAccountId)
                        bHasKonto = true;
                    else if (item.AccountFID == dh.AkontoAccountId)
                        bHasAkonto = true;

                if (!bHasKonto)
                {
                    var p = new PayMethod
                    {
                        PartyFID = party.ID,
                        PersonRoleFID = (int)TzPersonRole.PcDebtor,
                        AccountFID = dh.KontokorrentAccountId
                    };
                    party.Debtor.PayMethods.Add(p);
                }

                if (!bHasAkonto)
                {
                    var p = new PayMethod
                    {
                        PartyFID = party.ID,
                        PersonRoleFID = (int)TzPersonRole.PcDebtor,
                        AccountFID = dh.AkontoAccountId
                    };
                    party.Debtor.PayMethods.Add(p);
                }

                if (!bHasKonto || !bHasAkonto)
                {
                    if (TopalManager.SaveDebtor(party.Debtor) != (int)TzCommandError.None)
                    {
                        BDEMessage.ShowInfo(string.Format(
                            "Der Debitor '{0}' konnte für die Rechnung '{1}' nicht aktualisiert werden: {2}",
                            GetAdressName(adrItem.adr_firma, adrItem.adr_vorname, adrItem.adr_nachname), rechnungsname,
                            TopalManager.ErrorMessage));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the cached address of the document's customer. If it is not cached, it returns a
        /// new address that carries only the id, so the party gets that id as its free number.
        /// </summary>
        private static adr GetTemAdr(v_rechnung d)
        {
            if (TableAdr.AlleAdressenDic.TryGetValue(d.adr_id_kunde ?? 0, out adr a))
                return a;
            return new adr { adr_id = d.adr_id_kunde ?? 0 };
        }

        /// <summary>
        /// Returns the company if set, otherwise first and last name joined by a space.
        /// </summary>
        private static object GetAdressName(string adrFirma, string adrVorname, string adrNachname)
        {
            if (!string.IsNullOrEmpty(adrFirma))
                return adrFirma;

            return adrVorname + " " + adrNachname;
        }

        /// <summary>
        /// Copies the address into the party and saves it. A party with PartyNum -1 is replaced by
        /// a new one carrying the ten-digit adr_id, plus adr_nr as its number when set. Returns
        /// true when a save failed and was already shown, and false otherwise. A creditor is
        /// created only when requested, the address has a number, and the party has no creditor
        /// yet.
        /// </summary>
        private static bool UpdateAdressen(adr item, bool createCreditor, ref IParty party)
        {
            var isNew = party.PartyNum == -1;
            if (isNew)
            {
                party = new Party
                {
                    FreePartyNum = GetNum10(item.adr_id)
                };

                if (item.adr_nr != null)
                    party.PartyNum = item.adr_nr ?? 0;
            }

            // Companies use the company name; persons use last and first name joined by
            // GetLabelTextWithSpace.
            party.Name = string.IsNullOrEmpty(item.adr_firma)
                ? Utils.GetLabelTextWithSpace(item.adr_nachname, item.adr_vorname)
                : item.adr_firma;
            party.ShortName = GetShortName(item);
            party.Address1 = item.adr_strasse;
            party.Address2 = item.adr_postfach;
            // The postal code prefixes "D-", "F-" and "I-" select the country and are removed, so
            // "D-79539" becomes "79539". Any other code, including null, is kept as it is with
            // country "CH". Countries are loaded only in the "D-" branch, before its lookup.
            if (item.adr_plz?.StartsWith("D-") == true)
            {
                party.Zip = item.adr_plz.Replace("D-", "");
                TopalManager.LoadCountries();
                party.CountryFID = TopalManager.FindCountryID("DE");
            }
            else if (item.adr_plz?.StartsWith("F-") == true)
            {
                party.Zip = item.adr_plz.Replace("F-", "");
                party.CountryFID = TopalManager.FindCountryID("FR");
            }
            else if (item.adr_plz?.StartsWith("I-") == true)
            {
                party.Zip = item.adr_plz.Replace("I-", "");
                party.CountryFID = TopalManager.FindCountryID("IT");
            }
            else
            {
                party.Zip = item.adr_plz;
                party.CountryFID = TopalManager.FindCountryID("CH");
            }

            party.City = item.adr_wohnort;
            party.Telefax = item.adr_fax;
            party.Telephone = item.adr_telefonG;
            party.Email = item.adr_emailG;
            party.Web = item.adr_homepage;

            party.Person.Title = item.adr_anrede;
            party.Person.FirstName = item.adr_vorname;
            party.Person.LastName = item.adr_nachname;
            party.Person.Telephone = item.adr_telefonI;
            party.Person.Mobile = item.adr_mobil;
            party.Person.JobTitle = item.adr_position;
            party.Person.Email = item.adr_emailP;

            if (TopalManager.SaveParty(party) != (int)TzCommandError.None)
            {
                BDEMessage.ShowInfo(string.Format("Die Lieferantenadresse Nr={0} konnte nicht erzeugt werden: {1}",
                    item.adr_nr, TopalManager.ErrorMessage));
                return true;
            }

            // The new creditor gets one pay method with no account set.
            if (createCreditor && item.adr_nr != null && !party.IsHaveCreditor)
            {
                var c = new Creditor
                {
                    PartyFID = party.ID,
                    CreditLine = 0
                };
                var p = new PayMethod
                {
                    PartyFID = party.ID,
                    PersonRoleFID = (int)TzPersonRole.PcCreditor
                };
                c.PayMethods.Add(p);

                if (TopalManager.SaveCreditor(c) != (int)TzCommandError.None)
                {
                    BDEMessage.ShowInfo(string.Format(
                        "Der Kreditor zur Lieferantenadresse Nr={0} konnte nicht erzeugt werden: {1}", item.adr_nr,
                        TopalManager.ErrorMessage));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Pads the id to ten digits, so 4711 becomes "0000004711". The same format is used for
        /// free party numbers, free invoice numbers and posting free codes, which makes the lookups
        /// match.
        /// </summary>
        private static string GetNum10(int id)
        {
            return id.ToString("0000000000");
        }

        /// <summary>
        /// Uses the company name first, then first and last name, and finally street and city for
        /// an address with neither.
        /// </summary>
        private static string GetShortName(adr item)
        {
            if (!string.IsNullOrEmpty(item.adr_firma))
                return item.adr_firma;
            if (!string.IsNullOrEmpty(item.adr_vorname) || !string.IsNullOrEmpty(item.adr_nachname))
                return Utils.GetLabelTextWithSpace(item.adr_vorname, item.adr_nachname);
            return Utils.GetLabelTextWithSpace(item.adr_strasse, item.adr_wohnort);
        }
    }
}
