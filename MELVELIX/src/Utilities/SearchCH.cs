/*
 * Queries a telephone directory web API and turns each feed entry into a TelAdr. LaodFeed builds
 * the query URL with Escape, reads the syndication feed and maps each entry's extension elements
 * onto TelAdr fields, formatting phone numbers with FormatTel. Any failure is shown through
 * BDEMessage, and the entries gathered up to that point are returned.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Syndication;
using System.Xml;

namespace MELVELIX.Utilities
{
    public class SearchCH
    {
        public List<TelAdr> LaodFeed(string vorname, string name, string strasse, string plz, string ort, string key)
        {
            List<TelAdr> DateList = new List<TelAdr>();

            try
            {
                // An empty key falls back to the key stored in the application settings.
                if (string.IsNullOrEmpty(key))
                    key = Properties.Settings.Default.SearchCHKey;

                // First and last name go into "was" and street, zip and city into "wo", joined by
                // '+'; an empty field leaves its slot blank, e.g. an empty first name with surname
                // X gives "was=+X".
                XmlReader reader = XmlReader.Create(String.Format("http://tel.search.ch/api/?was={0}+{1}&wo={2}+{3}+{4}&key={5}", Escape(vorname), Escape(name), Escape(strasse), Escape(plz), Escape(ort), Escape(key)));
                SyndicationFeed feed = SyndicationFeed.Load(reader);

                reader.Close();
                if (feed != null)
                {
                    foreach (SyndicationItem item in feed.Items)
                    {
                        TelAdr telAdr = new TelAdr();
                        // The entry is added before it is filled, so an exception partway through
                        // leaves it half filled in the returned list.
                        DateList.Add(telAdr);

                        telAdr.Title = item.Title.Text;
                        string nr = "";
                        // House number and city are held aside and appended after the loop, so the
                        // result does not depend on the order of the elements.
                        string city = "";

                        foreach (SyndicationElementExtension detail in item.ElementExtensions)
                        {
                            if (detail.OuterName == "name")
                                telAdr.Name = detail.GetObject<string>();
                            else if (detail.OuterName == "firstname")
                                telAdr.FirstName = detail.GetObject<string>();
                            else if (detail.OuterName == "street")
                                telAdr.Street = detail.GetObject<string>();
                            else if (detail.OuterName == "streetno")
                                nr = detail.GetObject<string>();
                            else if (detail.OuterName == "zip")
                                telAdr.ZipCity = detail.GetObject<string>();
                            else if (detail.OuterName == "city")
                                city = detail.GetObject<string>();
                            else if (detail.OuterName == "phone")
                                telAdr.PhoneP = FormatTel(detail.GetObject<string>());
                            else if (detail.OuterName == "type")
                                telAdr.Type = detail.GetObject<string>();
                            else if (detail.OuterName == "occupation" || detail.OuterName == "category")
                            {
                                string occupation = detail.GetObject<string>();
                                // Occupation and category values are joined with ", ", e.g.
                                // "painter" then "plasterer" gives "painter, plasterer"; empty
                                // parts add no separator.
                                if (!string.IsNullOrEmpty(telAdr.Info) && !string.IsNullOrEmpty(occupation))
                                    telAdr.Info += ", ";

                                telAdr.Info += occupation;
                            }
                            else if (detail.OuterName == "extra")
                            {
                                string extra = detail.GetObject<string>();

                                // A value containing "@" is taken as e-mail, otherwise one
                                // containing "www" as homepage with any "facebook: " prefix
                                // removed; other extras are dropped.
                                if (extra.Contains("@"))
                                    telAdr.EmailP = extra;
                                else if (extra.Contains("www"))
                                    telAdr.Homepage = extra.Replace("facebook: ", "");
                            }
                            else
                            {
                                string other = detail.GetObject<string>();
                            }
                        }

                        if (!string.IsNullOrEmpty(nr))
                            telAdr.Street = telAdr.Street + " " +  nr;

                        if (!string.IsNullOrEmpty(city))
                            telAdr.ZipCity = telAdr.ZipCity + " " + city;

                        // For organisations the name moves to Firma and the phone and e-mail move
                        // from PhoneP and EmailP to PhoneG and EmailG, clearing the former.
                        if (telAdr.Type == "Organisation")
                        {
                            telAdr.Firma = telAdr.Name;
                            telAdr.Name = "";
                            telAdr.PhoneG = telAdr.PhoneP;
                            telAdr.PhoneP = "";
                            telAdr.EmailG = telAdr.EmailP;
                            telAdr.EmailP = "";
                        }
                    }
                } 
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("telserach.ch verursacht folgenden Fehler", ex);
            }

            return DateList ;
        }

        private string Escape(string value)
        {
            // Null or empty gives "", otherwise the value is percent-encoded so spaces and '&'
            // cannot break the query.
            return string.IsNullOrEmpty(value) ? "" : Uri.EscapeDataString(value);
        }

        private string FormatTel(string phone)
        {
            // Twelve-character numbers are grouped 3-2-3-2-2, e.g. "+41991234567" becomes "+41 99
            // 123 45 67"; other lengths stay as they are.
            if (!string.IsNullOrEmpty(phone) && phone.Length == 12)
            {
                phone = phone.Substring(0, 3) + " " + phone.Substring(3, 2) + " " + phone.Substring(5, 3) + " " + phone.Substring(8, 2) + " " + phone.Substring(10, 2);
            }
            // Asterisks are then stripped, and null becomes an empty string.
            return (phone ?? "").Replace("*", "");
        }
    }
}
