using System.IO;
using Microsoft.Office.Interop.Outlook;
using Application = Microsoft.Office.Interop.Outlook.Application;

namespace MELVELIX.Utilities
{
  public static class OutlookMail
  {
    #region field

    private static Application _oApp;

    #endregion

    #region public methods

    /// <summary>
    /// Opens a prepared mail for the user to review; it is displayed, never sent from here. Missing
    /// attachment files are skipped silently.
    /// </summary>
    public static void SendEMail(string to, string subject, string body, string filename, string filename2 = "", string sender = "", bool html = true)
    {
      try
      {
        // One Outlook instance is kept for the process lifetime and reused by later calls.
        _oApp = _oApp ?? new Application();
        MailItem oMsg = _oApp.CreateItem(OlItemType.olMailItem);
        if (html)
        {
          oMsg.HTMLBody = body;
        }
        else
        {
          oMsg.Body = body;
        }
        if (!string.IsNullOrEmpty(filename) && File.Exists(filename))
        {
          string displayName = Path.GetFileName(filename);
          // Position is one past the plain body text, so the attachment is placed after it.
          // Example: a 20-character body gives position 21. With no body it is 1.
          var pos = body == null || oMsg.Body == null ? 1 : oMsg.Body.Length + 1;

          oMsg.Attachments.Add(filename,
                               OlAttachmentType.olByValue,
                               pos,
                               displayName);
        }
        if (!string.IsNullOrEmpty(filename2) && File.Exists(filename2))
        {
          string displayName = Path.GetFileName(filename2);
          var pos = body == null || oMsg.Body == null ? 1 : oMsg.Body.Length + 1;

          oMsg.Attachments.Add(filename2,
                               OlAttachmentType.olByValue,
                               pos,
                               displayName);
        }

        oMsg.Subject = subject;

        if (!string.IsNullOrEmpty(sender))
        {
          // If several accounts share the display name, the last one is used. With no match,
          // Outlook's default account stays.
          foreach (Account account in _oApp.Session.Accounts)
          {
            if (account.DisplayName == sender)
              oMsg.SendUsingAccount = account;
          }
        }

        // Die Methode "Add" der Auflistung Recipients (Empfängerliste) fügt dieser Liste ein neues 
        //Recipient (Empfänger) hinzu, nämlich diejenige Person, die mittels des Argumentes EinEmpfaenger 
        // angegeben wird. EinEmpfänger ist hierbei die E-Mail-Adresse des Empfängers. Hier kann auch ein 
        // Objekt vom Typ AddressEntry oder der Empfänger/Kontakt im Klartext (Name) stehen. 
        Recipients oRecips = oMsg.Recipients;

        Recipient emlrcp = oRecips.Add(to);

        // Die Funktion Resolve der Methode Recipient prüft, ob der gegebene 
        // Empfänger im Adressbuch bekannt ist. & Falls der Empfänger im Klartext angegeben wurde, wird versucht, die E-Mail Adresse zu ermitteln.
        emlrcp.Resolve();

        // Now display the message
        oMsg.Display(System.Type.Missing);
      }
      catch (System.Exception ex)
      {
        // Every Outlook failure ends here, so callers never see an exception.
        BDEMessage.ShowError("Das Mailprogramm konnte nicht geöffnet werden", ex);
      }
    }

    #endregion
  }
}
