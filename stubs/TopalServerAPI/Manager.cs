// Stand-in for the Topal server API: no server is reached; the manager holds what is set on it.
using System.Collections.Generic;
using System.Linq;
using IxtaVik;

namespace TopalServerAPI
{
    public class Manager
    {
        public bool UseSSL { get; set; }
        public TzCommandError CmdError { get; private set; }
        public string ErrorMessage { get; private set; }
        public List<IClient> Clients { get; } = new List<IClient>();
        public List<IParty> Parties { get; } = new List<IParty>();
        public List<IInvoice> Invoices { get; } = new List<IInvoice>();
        public List<PayTerm> PayTerms { get; } = new List<PayTerm>();
        public IFiscalYear FiscalYear { get; private set; }
        private IClient _client;

        public bool Login(string url, string user, string password, out string errStr)
        {
            errStr = ErrorMessage = $"Unter '{url}' antwortet kein Topal-Server.";
            CmdError = TzCommandError.SERVER_EXCEPTION;
            return false;
        }

        public void Logout() { _client = null; }

        // Without a server there is nothing to fetch: the lists keep what was saved on this manager.
        public int LoadGlobalClients() => Done();
        public int LoadParties() => Done();
        public int LoadInvoices() => Done();
        public int LoadInvoice(IInvoice invoice) => Done();
        public int LoadVATCodes() => Done();
        public int LoadPayTerms() => Done();
        public int LoadAccounts() => Done();
        public int LoadCountries() => Done();

        public int LoadTransactionByPosting(IPosting posting, out Transaction transaction)
        {
            transaction = Invoices.Select(i => i.Transaction).FirstOrDefault(t => t.Postings.Contains(posting));
            return transaction != null ? Done() : Fail("Die Buchung ist nicht bekannt.");
        }

        public int SetGlobalClient(IClient client) { _client = client; return Done(); }
        public int SetGlobalFiscalYear(IFiscalYear fiscalYear) { FiscalYear = fiscalYear; return Done(); }

        /// <summary>An unknown number gives a new party with PartyNum -1.</summary>
        public int FindParty(int partyNum, out IParty party)
        {
            party = Parties.FirstOrDefault(p => p.PartyNum == partyNum) ?? new Party { PartyNum = -1 };
            return Done();
        }

        public int FindFreeParty(string freePartyNum, out IParty party)
        {
            party = Parties.FirstOrDefault(p => p.FreePartyNum == freePartyNum) ?? new Party { PartyNum = -1 };
            return Done();
        }

        public TzCommandError FindFreeInvoice(string freeInvoiceNum, bool inFiscalYear, out IInvoice invoice)
        {
            invoice = Invoices.FirstOrDefault(i => i.FreeInvoiceNum == freeInvoiceNum);
            if (invoice == null) Fail("Die Rechnung wurde nicht gefunden.");
            else Done();
            return CmdError;
        }

        public TzCommandError FindFreeInvoice(string freeInvoiceNum, bool inFiscalYear, out Invoice invoice)
        {
            var result = FindFreeInvoice(freeInvoiceNum, inFiscalYear, out IInvoice found);
            invoice = found as Invoice;
            return result;
        }

        public int SaveParty(IParty party)
        {
            if (!Parties.Contains(party)) Parties.Add(party);
            return Done();
        }

        public int SaveDebtor(Debtor debtor) => Save(debtor.PartyFID, p => { p.Debtor = debtor; p.IsHaveDebtor = true; });
        public int SaveCreditor(Creditor creditor) => Save(creditor.PartyFID, p => p.IsHaveCreditor = true);

        public int SaveInvoice(IInvoice invoice)
        {
            if (!Invoices.Contains(invoice)) Invoices.Add(invoice);
            return Done();
        }

        public int DeleteInvoice(IInvoice invoice) => Invoices.Remove(invoice) ? Done() : Fail("Die Rechnung ist nicht bekannt.");

        // Accounts, VAT codes and countries come only from a server.
        public IAccount FindAccount(string accountNum) => null;
        public int FindAccountID(string accountNum) => -1;
        public IVAT FindVAT(string code) => null;
        public int FindCountryID(string countryCode) => -1;

        private int Save(int partyId, System.Action<IParty> apply)
        {
            var party = Parties.FirstOrDefault(p => p.ID == partyId);
            if (party == null) return Fail("Die Person ist nicht bekannt.");
            apply(party);
            return Done();
        }

        private int Done()
        {
            CmdError = TzCommandError.None;
            ErrorMessage = "";
            return (int)CmdError;
        }

        private int Fail(string message)
        {
            CmdError = TzCommandError.CANCEL;
            ErrorMessage = message;
            return (int)CmdError;
        }
    }
}
