// Stand-in for the Topal server API: the records the manager hands out and takes back.
using System;
using System.Collections.Generic;
using IxtaVik;

namespace TopalServerAPI
{
    public interface IClient
    {
        string Name { get; }
        List<IFiscalYear> FiscalYears { get; }
    }

    public interface IFiscalYear
    {
        DateTime DateFrom { get; }
    }

    public interface IParty
    {
        int ID { get; set; }
        int PartyNum { get; set; }
        string FreePartyNum { get; set; }
        string Name { get; set; }
        string ShortName { get; set; }
        string Address1 { get; set; }
        string Address2 { get; set; }
        string Zip { get; set; }
        string City { get; set; }
        int CountryFID { get; set; }
        string Telephone { get; set; }
        string Telefax { get; set; }
        string Email { get; set; }
        string Web { get; set; }
        Person Person { get; }
        Debtor Debtor { get; set; }
        bool IsHaveDebtor { get; set; }
        bool IsHaveCreditor { get; set; }
    }

    public class Party : IParty
    {
        public int ID { get; set; }
        public int PartyNum { get; set; }
        public string FreePartyNum { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public int CountryFID { get; set; }
        public string Telephone { get; set; }
        public string Telefax { get; set; }
        public string Email { get; set; }
        public string Web { get; set; }
        public Person Person { get; } = new Person();
        public Debtor Debtor { get; set; } = new Debtor();
        public bool IsHaveDebtor { get; set; }
        public bool IsHaveCreditor { get; set; }
    }

    public class Person
    {
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string JobTitle { get; set; }
        public string Telephone { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
    }

    public class Debtor
    {
        public int PartyFID { get; set; }
        public int PayTermFID { get; set; }
        public decimal CreditLine { get; set; }
        public List<IPayMethod> PayMethods { get; } = new List<IPayMethod>();
    }

    public class Creditor
    {
        public int PartyFID { get; set; }
        public decimal CreditLine { get; set; }
        public List<IPayMethod> PayMethods { get; } = new List<IPayMethod>();
    }

    public interface IPayMethod
    {
        int PartyFID { get; set; }
        int PersonRoleFID { get; set; }
        int AccountFID { get; set; }
    }

    public class PayMethod : IPayMethod
    {
        public int PartyFID { get; set; }
        public int PersonRoleFID { get; set; }
        public int AccountFID { get; set; }
    }

    public class PayTerm
    {
        public int ID { get; set; }
        public int DueDays { get; set; }
        public List<PayTermDetail> Details { get; } = new List<PayTermDetail>();
    }

    public class PayTermDetail
    {
        public decimal Discount { get; set; }
        public int WithinDays { get; set; }
    }

    public interface IInvoice
    {
        string FreeInvoiceNum { get; set; }
        Transaction Transaction { get; }
    }

    public class Invoice : IInvoice
    {
        public int InvoiceNum { get; set; }
        public string FreeInvoiceNum { get; set; }
        public DateTime InvoiceDate { get; set; }
        public int PartyFID { get; set; }
        public string PartyName { get; set; }
        public int PersonRoleFID { get; set; }
        public string Text { get; set; }
        public string Remarks { get; set; }
        public string PayslipCode { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalAmountFC { get; set; }
        public decimal ExchangeRate { get; set; }
        public decimal Balance { get; set; }
        public int PayTermFID { get; set; }
        public Transaction Transaction { get; } = new Transaction();
        public List<IPosting> PaymentPostings { get; } = new List<IPosting>();
    }

    public class Transaction
    {
        public DateTime DocDate { get; set; }
        public List<IPosting> Postings { get; } = new List<IPosting>();
    }

    public interface IPosting
    {
        int AccountFID { get; set; }
        int PostingTypeFID { get; set; }
        TzPostingType PostingType { get; }
        string Text { get; set; }
        string FreeCode { get; set; }
        decimal Amount { get; set; }
        decimal FcAmount { get; set; }
        decimal ExchangeRate { get; set; }
        decimal VatAmount { get; set; }
        decimal VatPercent { get; }
        int VatFID { get; set; }
        bool IsDebit { get; set; }
        bool IsInclusive { get; set; }
        int InvoiceNum { get; }
        DateTime InvoiceDate { get; }
        int PartyNum { get; }
        string PartyName { get; }
    }

    public class Posting : IPosting
    {
        public int AccountFID { get; set; }
        public int PostingTypeFID { get; set; }
        public TzPostingType PostingType => (TzPostingType)PostingTypeFID;
        public string Text { get; set; }
        public string FreeCode { get; set; }
        public decimal Amount { get; set; }
        public decimal FcAmount { get; set; }
        public decimal ExchangeRate { get; set; }
        public decimal VatAmount { get; set; }
        public decimal VatPercent { get; set; }
        public int VatFID { get; set; }
        public bool IsDebit { get; set; }
        public bool IsInclusive { get; set; }
        public int InvoiceNum { get; set; }
        public DateTime InvoiceDate { get; set; }
        public int PartyNum { get; set; }
        public string PartyName { get; set; }
    }

    public interface IAccount
    {
        int ID { get; }
        string CurrencyCode { get; }
    }

    public interface IVAT
    {
        int ID { get; }
        decimal Rate { get; }
    }
}
