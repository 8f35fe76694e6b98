// Stand-in for the Outlook interop types: Outlook is a host and is not reached here.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>Starting Outlook fails as on a machine where it is not installed.</summary>
    public class Application
    {
        public Application() => throw new COMException("Outlook ist auf diesem Rechner nicht installiert.", unchecked((int)0x80040154));
        /// <summary>
        /// Session is never set and stays null here, unlike Outlook, which returns the MAPI
        /// namespace.
        /// </summary>
        public NameSpace Session { get; }
        /// <summary>
        /// CreateItem gives null here, where Outlook returns a new item of the requested type.
        /// </summary>
        public dynamic CreateItem(OlItemType ItemType) => null;
    }

    public interface NameSpace
    {
        Accounts Accounts { get; }
        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
    }

    public interface Accounts : IEnumerable { }

    public interface Account
    {
        string DisplayName { get; }
    }

    public interface MAPIFolder
    {
        string Name { get; }
        Folders Folders { get; }
        Items Items { get; }
    }

    public interface Folders : IEnumerable
    {
        MAPIFolder Add(string Name, object Type);
    }

    public interface Items : IEnumerable
    {
        object Add(object Type);
    }

    public interface MailItem
    {
        string Subject { get; set; }
        string Body { get; set; }
        string HTMLBody { get; set; }
        Attachments Attachments { get; }
        Recipients Recipients { get; }
        Account SendUsingAccount { get; set; }
        void Display(object Modal);
    }

    public interface Attachments
    {
        void Add(object Source, object Type, object Position, object DisplayName);
    }

    public interface Recipients
    {
        Recipient Add(string Name);
    }

    public interface Recipient
    {
        bool Resolve();
    }

    public interface ContactItem
    {
        string CustomerID { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string Email1Address { get; set; }
        string Email2Address { get; set; }
        string PrimaryTelephoneNumber { get; set; }
        string MobileTelephoneNumber { get; set; }
        string BusinessTelephoneNumber { get; set; }
        string Business2TelephoneNumber { get; set; }
        string BusinessFaxNumber { get; set; }
        string BusinessHomePage { get; set; }
        string BusinessAddressStreet { get; set; }
        string BusinessAddressPostalCode { get; set; }
        string BusinessAddressPostOfficeBox { get; set; }
        string BusinessAddressCity { get; set; }
        void Save();
    }

    public enum OlItemType { olMailItem = 0, olContactItem = 2 }

    public enum OlAttachmentType { olByValue = 1 }

    public enum OlDefaultFolders { olFolderContacts = 10 }
}
