/*
 * Fills a context menu with e-mail recipients for the current send target and, when one is
 * clicked, writes a PDF into the temp folder and passes it to OutlookMail for sending.
 * MailMenuOpening reads the project e-mail view for Utils.SendProjId and groups its rows under one
 * item per category. If there are none, it offers the business and private addresses of
 * Utils.SendAdrId instead. MailMenuClick builds the attachment from Utils.SendReport or copies
 * Utils.ReportFileName. Both handlers read static Utils values that must be set before the menu
 * opens.
 */
using BDEModel;
using MELVELIX.Reporting;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MELVELIX.Controls
{
    public partial class SendButton : System.Windows.Controls.UserControl
    {
        public SendButton()
        {
            InitializeComponent();
        }

        void MailMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            // Keyed by category name, so each category gets one top-level item, whose Data is the
            // first row of that category.
            Dictionary<string, ContextMenuItem> dictionary = new Dictionary<string, ContextMenuItem>();
            RadContextMenu radContextMenu = sender as RadContextMenu;
            List<ContextMenuItem> items = new List<ContextMenuItem>();
            string old = "";
            foreach (v_projektEmail item in from o in DBService.BDE.v_projektEmail
                                           where o.proj_id == Utils.SendProjId
                                           orderby o.kat_name, o.adr_firma, o.adr_nachname, o.adr_vorname, o.art
                                           select o)
            {
                ContextMenuItem newItem;
                string key = item.kat_name;
                if (!dictionary.TryGetValue(key, out newItem))
                {
                    newItem = new ContextMenuItem { Text = item.kat_name, Data = item };
                    dictionary.Add(key, newItem);
                    items.Add(newItem);
                }
                // Rows arrive sorted, so repeats sit next to each other; art is not part of the
                // key, so two adjacent rows that differ only in art add just the first sub-item.
                string neu = item.kat_name + item.adr_firma + item.adr_nachname + item.adr_vorname + item.adr_email;
                if (neu != old)
                    newItem.SubItems.Add(new ContextMenuItem { Text = GetName(item), Data = item });
                old = neu;
            }
            items = items.OrderBy(o => o.Text).ToList();
            // Only used when the project yields no rows; each fallback item carries a new
            // v_projektEmail with just adr_email set, so kat_id_intern keeps its default.
            if (!items.Any() && Utils.SendAdrId != 0)
            {
                // First throws if no address has this id.
                adr adr = DBService.BDE.adr.Where(o => o.adr_id == Utils.SendAdrId).First();
                if (!string.IsNullOrEmpty(adr.adr_emailG))
                    items.Add(new ContextMenuItem { Text = adr.adr_vorname + " " + adr.adr_nachname + " Geschäft", Data = new v_projektEmail { adr_email = adr.adr_emailG } });
                if (!string.IsNullOrEmpty(adr.adr_emailP))
                    items.Add(new ContextMenuItem { Text = adr.adr_vorname + " " + adr.adr_nachname + " privat", Data = new v_projektEmail { adr_email = adr.adr_emailP } });
            }
            if (radContextMenu != null) radContextMenu.ItemsSource = items;
        }

        /// <summary>
        /// Separators are added only after non-empty parts: firma "A AG", nachname "B", vorname
        /// "C", art "X" gives "A AG, B C, X: mail"; with no firma it gives "B C, X: mail".
        /// </summary>
        string GetName(v_projektEmail item)
        {
            string name = item.adr_firma;
            if (!string.IsNullOrEmpty(item.adr_firma)) name += ", ";
            name += item.adr_nachname;
            if (!string.IsNullOrEmpty(item.adr_nachname)) name += " ";
            name += item.adr_vorname;
            if (!string.IsNullOrEmpty(item.adr_vorname)) name += ", ";
            name += item.art + ": " + item.adr_email;
            return name;
        }

        void MailMenuClick(object sender, RadRoutedEventArgs e)
        {
            try
            {
                BusyIndicator.SetBusy();
                RadContextMenu menu = sender as RadContextMenu;
                RadMenuItem item = e.OriginalSource as RadMenuItem;
                if (item != null && menu != null)
                {
                    ContextMenuItem radItem = item.Header as ContextMenuItem;
                    if (radItem != null)
                    {
                        // An existing file is deleted first, because File.Copy without the
                        // overwrite flag fails when the target exists.
                        string file = Path.Combine(Path.GetTempPath(), Utils.RemoveIlegaleCharackter(Utils.SendDateiName) + ".pdf");
                        if (File.Exists(file)) File.Delete(file);

                        // Without a stored report file, the report in Utils.SendReport is rendered
                        // into the temp path.
                        if (string.IsNullOrEmpty(Utils.ReportFileName))
                        {
                            Utils.SaveReport(Utils.SendReport, file);
                        }
                        else
                        {
                            File.Copy(Utils.ReportFileName, file);
                        }
                        // Category items also carry a row as Data, so they resolve to that row's
                        // address.
                        v_projektEmail emailData = radItem.Data as v_projektEmail;
                        if (emailData != null)
                        {
                            // The extra document is built only when Utils.SendEz is set; otherwise
                            // an empty string is passed.
                            string ez = Utils.SendEz ? Print.EinzahlungsscheinErzeugen(false, true) : "";
                            string mailSender;
                            // Only internet-category recipients get the configured sender text;
                            // all others pass an empty sender.
                            if (emailData.kat_id_intern == TableAdr.InternetId)
                                mailSender = TableTxt.GetTxt("config", "dfsSender").txt_name;
                            else mailSender = "";

                            OutlookMail.SendEMail(emailData.adr_email, Utils.SendDateiName, OfferteHeaderDataSource.EmailText, file, ez, mailSender, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, from file handling through sending, ends here with the same
                // message.
                BDEMessage.ShowError("Der Report konnte nicht erstellt werden", ex);
            } 
        }
    }
}
