/*
 * Copies application addresses into Outlook contacts. UpdateContacts walks all subfolders under
 * the default contacts folder and rewrites each contact whose CustomerID names a known address id,
 * recording those ids. It then creates contacts for the remaining customer, staff, supplier and
 * sponsor addresses, one folder per group, found or created on first need. The saved contacts, the
 * group folders and the application are kept in fields and released at the end.
 */
using System.Collections.Generic;
using BDEModel;
using MELVELIX.Properties;
using MELVELIX.Service;
using Microsoft.Office.Interop.Outlook;

namespace MELVELIX.Utilities
{
  /// <summary>
  /// Kontakte zu den großen Adressgruppen exportieren
  /// </summary>
  public class OutlookKontakt
  {
    #region field

    private Application _outlookApp;
    private MAPIFolder _fldContacts;
    private MAPIFolder _kundenFolder;
    private MAPIFolder _personalFolder;
    private MAPIFolder _lieferantenFolder;
    private MAPIFolder _sponsorenFolder;

    /// <summary>
    /// Holds each contact saved by UpdateAdresse until Dispose releases it.
    /// </summary>
    private readonly List<ContactItem> _contacts = new List<ContactItem>();

    #endregion

    #region public methods

    public void UpdateContacts()
    {
      // Access Outlook
      _outlookApp = new Application();

      // Kontakte holen
      _fldContacts = _outlookApp.Session.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
      // Used as a set of address ids already present in Outlook; the stored value is always 0 and
      // is never read.
      var doneDic = new Dictionary<int, int>();
      // Only subfolders are walked, so contacts stored directly in the default folder are not
      // matched, and their addresses get a new contact.
      UpdateContactsRek(_fldContacts.Folders, doneDic);

      //Kunden
      foreach (var adr in TableAdr.KundenAdressen)
      {
        // Addresses already linked to a contact were handled by the update pass. doneDic is not
        // extended here, so an address listed in several groups gets a contact in each group
        // folder.
        if (doneDic.ContainsKey(adr.adr_id)) continue;

        // The group folder is looked up or created only once a new contact is actually needed.
        if (_kundenFolder == null) _kundenFolder = CreateCustomFolder(TableKat.KundeKatName);
				// Create Contact item
				var contact = (ContactItem)_kundenFolder.Items.Add(OlItemType.olContactItem);
        UpdateAdresse(contact, adr);
      }

      //Personal
      foreach (var adr in TableAdr.PersonalAdressen)
      {
        if (doneDic.ContainsKey(adr.adr_id)) continue;

        if (_personalFolder == null) _personalFolder = CreateCustomFolder(TableKat.PersonalKatName);

        // Create Contact item
				var contact = (ContactItem)_personalFolder.Items.Add(OlItemType.olContactItem);
        UpdateAdresse(contact, adr);
      }

      //Lieferanten
      foreach (var adr in TableAdr.LieferantenAdressen)
      {
        if (doneDic.ContainsKey(adr.adr_id)) continue;

        if (_lieferantenFolder == null) _lieferantenFolder = CreateCustomFolder(TableKat.LieferantKatName);

        // Create Contact item
				var contact = (ContactItem)_lieferantenFolder.Items.Add(OlItemType.olContactItem);
        UpdateAdresse(contact, adr);
      }

      //Sponsoren
      foreach (var adr in TableAdr.SponsorenAdressen)
      {
        if (doneDic.ContainsKey(adr.adr_id)) continue;

        if (_sponsorenFolder == null) _sponsorenFolder = CreateCustomFolder(TableKat.SponsorKatName);

        // Create Contact item
				var contact = (ContactItem)_sponsorenFolder.Items.Add(OlItemType.olContactItem);
        UpdateAdresse(contact, adr);
      }

      // clean up references
      Dispose();
    }

    /// <summary>
    /// Walks the folders depth-first. Items that aren't a ContactItem, or whose CustomerID doesn't
    /// parse as an int, are skipped. For example, CustomerID "42" updates the contact from address
    /// 42 if that address exists, and otherwise leaves it unchanged. If several contacts carry the
    /// same id, each of them is updated.
    /// </summary>
    private void UpdateContactsRek(Folders folders, Dictionary<int, int> doneDic)
    {
      foreach (MAPIFolder folder in folders)
      {
        foreach (var item in folder.Items)
        {
          var contact = item as ContactItem;
          if (int.TryParse(contact?.CustomerID, out int adrid))
          {
            if (TableAdr.AlleAdressenDic.TryGetValue(adrid, out adr alt))
            {
              if (!doneDic.ContainsKey(adrid)) doneDic.Add(adrid, 0);

              UpdateAdresse(contact, alt);
            }

          }
        }
        UpdateContactsRek(folder.Folders, doneDic);
      }
    }

    /// <summary>
    /// Copies the address fields onto the contact and saves it. CustomerID receives the address id,
    /// which is the key UpdateContactsRek reads back on the next run.
    /// </summary>
    private void UpdateAdresse(ContactItem contact, adr a)
    {
      // write information into an outlook contact item
      contact.CustomerID = a.adr_id.ToString();
      contact.FirstName = a.adr_vorname;
      // Addresses without a surname use the company name as the last name.
      contact.LastName = string.IsNullOrEmpty(a.adr_nachname) ? a.adr_firma : a.adr_nachname;
      contact.Email1Address = a.adr_emailG;
      contact.Email2Address = a.adr_emailP;
      contact.PrimaryTelephoneNumber = a.adr_telefonP;
      contact.MobileTelephoneNumber = a.adr_mobil;
      contact.BusinessAddressCity = a.adr_wohnort;
      contact.BusinessAddressStreet = a.adr_strasse;
      contact.BusinessAddressPostalCode = a.adr_plz;
      contact.BusinessAddressPostOfficeBox = a.adr_postfach;
      contact.BusinessTelephoneNumber = a.adr_telefonG;
      contact.Business2TelephoneNumber = a.adr_telefonI;
      contact.BusinessFaxNumber = a.adr_fax;
      contact.BusinessHomePage = a.adr_homepage;
      contact.Save();
      // Kept so Dispose can release the COM reference.
      _contacts.Add(contact);
    }

    /// <summary>
    /// Releases the collected COM references in order: contacts, then folders, then the
    /// application. The null checks cover group folders that were never created.
    /// </summary>
    private void Dispose()
    {
      // Office addin lässt sich sonst nicht mehr beenden
      foreach (var contact in _contacts) Office.ReleaseObject(contact);

      if (_kundenFolder != null)
        Office.ReleaseObject(_kundenFolder);
      if (_personalFolder != null)
        Office.ReleaseObject(_personalFolder);
      if (_lieferantenFolder != null)
        Office.ReleaseObject(_lieferantenFolder);
      if (_sponsorenFolder != null)
        Office.ReleaseObject(_sponsorenFolder);
      if (_fldContacts != null)
        Office.ReleaseObject(_fldContacts);
      if (_outlookApp != null)
        Office.ReleaseObject(_outlookApp);
    }

    /// <summary>
    /// Searches only the direct subfolders of the default contacts folder, by exact name, and the
    /// last match wins. Without a match, a new contacts folder of that name is added. _fldContacts
    /// must already be set by UpdateContacts.
    /// </summary>
    private MAPIFolder CreateCustomFolder(string foldername)
    {
      MAPIFolder contactFolder = null;

      foreach (MAPIFolder folder in _fldContacts.Folders)
      {
        if (folder.Name == foldername)
        {
          contactFolder = folder;
        }
      }

      if (contactFolder == null)
      {
        contactFolder = _fldContacts.Folders.Add(foldername, OlDefaultFolders.olFolderContacts);
      }

      return contactFolder;
    }

    #endregion
  }
}
