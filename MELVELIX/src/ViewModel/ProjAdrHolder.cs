/*
 * Wraps one project-address record for a WPF view and exposes its fields as change-notifying
 * properties, plus combo box lists of selectable addresses and contact persons built from TableAdr
 * on every read. Setters cascade: a new category clears the address and contact, and a new address
 * clears the contact. If the internal category is the project-leader category, a new address also
 * pulls that leader's team into the parent's address list as personnel entries and saves them.
 * Setting the invoice address type reports the address through UpdateEvents. Parent must be set
 * before these team or project-name paths run, because they dereference it.
 */
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using GalaSoft.MvvmLight.CommandWpf;
using System.Collections.Generic;
using System.Linq;
using static MELVELIX.Utilities.Constants;

namespace MELVELIX.ViewModel
{
    public class ProjAdrHolder : BaseViewModel
    {
        /// <summary>
        /// Backing record read and written by every property except Parent, so it must be assigned
        /// before any other property is touched.
        /// </summary>
        BDEModel.projadr _projadr;
        public ProjektDatenTabViewModel Parent { get; set; }
        /// <summary>
        /// The setter raises no change notification, so swapping the record does not refresh bound
        /// properties by itself.
        /// </summary>
        public BDEModel.projadr ProjAdr
        {
            get
            {
                return _projadr;
            }
            set
            {
                _projadr = value;
            }
        }
        public int KatId
        {
            get
            {
                return _projadr.kat_id;
            }
            set
            {
                if (_projadr.kat_id != value)
                {
                    // Computed before the overwrite, because project names are updated only when
                    // the category being left was "Kunde".
                    var isKundeOld = _projadr.kat_id == TableKat.GetKat("Kunde").kat_id;
                    _projadr.kat_id = value;
                    // The internal category follows the new category, so the project-leader check
                    // in AdrId below sees the new value.
                    KatIdIntern = _projadr.kat_id;
                    // The address and contact came from the old category's list, so both are
                    // cleared. Setting AdrId to null skips team handling, because that branch
                    // needs a non-null value.
                    AdrId = null;
                    AdrIdAnsprech = null;
                    OnPropertyChanged(() => KatId);
                    //Projektnamen ändern falls neuer Kunde oder Rollback
                    if (isKundeOld)
                        Parent.UpdateProjektnamen(_projadr.proj_id, _projadr.kat_id);
                }
            }
        }
        public int? KatIdIntern
        {
            get
            {
                return _projadr.kat_id_intern;
            }
            set
            {
                if (_projadr.kat_id_intern != value)
                {
                    _projadr.kat_id_intern = value;
                    OnPropertyChanged(() => KatIdIntern);
                }
            }
        }
        public int? AdrId
        {
            get
            {
                return _projadr.adr_id;
            }
            set
            {
                if (_projadr.adr_id != value)
                {
                    // Team handling applies only to the project-leader internal category. Null to
                    // a value inserts the new leader's team, and one value to another lets
                    // CheckTeam ask the user. Clearing to null removes nothing.
                    if (KatIdIntern == TableKat.ProjektleiterKatId)
                    {  
                        if (_projadr.adr_id == null && value != null)
                        {
                            InsertTeam((int)value);
                        }
                        else if (_projadr.adr_id != null && value != null)
                            CheckTeam((int)_projadr.adr_id, (int)value);
                    }
                    // The old id has already been passed to CheckTeam, so overwriting it here is
                    // safe. The contact is cleared because contacts are chosen relative to this
                    // address.
                    _projadr.adr_id = value;
                    AdrIdAnsprech = null;
                    OnPropertyChanged(() => AdrId);
                }
            }
        }
       
        /// <summary>
        /// Rebuilds the full AdressenAuswahl list on each read and matches the current id, with
        /// null treated as 0. Returns an empty string when nothing matches.
        /// </summary>
        public string AdressTooltip
        {
            get
            {
                var tip = "";
                var add = AdressenAuswahl.Where(o => o.id == AdrId.GetValueOrDefault()).FirstOrDefault();
                if (add != null)
                {
                    tip = add.Tooltip;
                }
                return tip;
            }
        }
        public string WWWTooltip
        {
            get
            {
                var tip = "";
                var add = AdressenAuswahl.Where(o => o.id == AdrId.GetValueOrDefault()).FirstOrDefault();
                if (add != null)
                {
                    tip = add.WWWTooltip;
                }
                return tip;
            }
        }
        /// <summary>
        /// Same lookup as the tooltips, but returns null instead of an empty string when the
        /// address is not in the list.
        /// </summary>
        public string MailG
        {
            get
            {
                var add = AdressenAuswahl.Where(o => o.id == AdrId.GetValueOrDefault()).FirstOrDefault();
                return add?.MailG;
            }
        }
        public string MailP
        {
            get
            {
                var add = AdressenAuswahl.Where(o => o.id == AdrId.GetValueOrDefault()).FirstOrDefault();
                return add?.MailP;
            }
        }
        public string Homepage
        {
            get
            {
                var add = AdressenAuswahl.Where(o => o.id == AdrId.GetValueOrDefault()).FirstOrDefault();
                return add?.Homepage;
            }
        }
        /// <summary>
        /// The contact id is looked up in AdressenAuswahl, the category-based list, so the result
        /// is empty unless the contact appears there.
        /// </summary>
        public string AnsprechTooltip
        {
            get
            {
                var tip = "";
                var add = AdressenAuswahl.Where(o => o.id == AdrIdAnsprech.GetValueOrDefault()).FirstOrDefault();
                if (add != null)
                {
                    tip = add.Tooltip;
                }
                return tip;
            }
        }
        public string WWWAnsprechTooltip
        {
            get
            {
                var tip = "";
                var add = AdressenAuswahl.Where(o => o.id == AdrIdAnsprech.GetValueOrDefault()).FirstOrDefault();
                if (add != null)
                {
                    tip = add.WWWTooltip;
                }
                return tip;
            }
        }
        public string AnsprechMailG
        {
            get
            {
                var add = AdressenAuswahl.Where(o => o.id == AdrIdAnsprech.GetValueOrDefault()).FirstOrDefault();
                return add?.MailG;
            }
        }
        public string AnsprechMailP
        {
            get
            {
                var add = AdressenAuswahl.Where(o => o.id == AdrIdAnsprech.GetValueOrDefault()).FirstOrDefault();
                return add?.MailP;
            }
        }
        public string AnsprechHomepage
        {
            get
            {
                var add = AdressenAuswahl.Where(o => o.id == AdrIdAnsprech.GetValueOrDefault()).FirstOrDefault();
                return add?.Homepage;
            }
        }
        /// <summary>
        /// Plain stored value with notification. The KatId and AdrId setters reset it to null.
        /// </summary>
        public int? AdrIdAnsprech
        {
            get
            {
                return _projadr.adr_id_ansprech;
            }
            set
            {
                if (_projadr.adr_id_ansprech != value)
                {
                    _projadr.adr_id_ansprech = value;
                    OnPropertyChanged(() => AdrIdAnsprech);
                }
            }
        }
        /// <summary>
        /// After notifying, if the new type is the invoice type, the record for the current adr_id
        /// is fetched from AlleAdressen. Only a found record is reported as the project's invoice
        /// address.
        /// </summary>
        public int? AdrTypId
        {
            get
            {
                return _projadr.adrtyp_id;
            }
            set
            {
                if (_projadr.adrtyp_id != value)
                {
                    _projadr.adrtyp_id = value;
                    OnPropertyChanged(() => AdrTypId);
                    //Adresse für Rechnungsversand
                    if (_projadr.adrtyp_id == TableAdr.RechnungTypId)
                    {
                        var adr = TableAdr.AlleAdressen.Where(o => o.adr_id == _projadr.adr_id).FirstOrDefault();
                        if (adr != null)
                            UpdateEvents.ChangeRechnungsadresse(_projadr.proj_id, adr);
                    }
                }
            }
        }
        public string Bemerkung
        {
            get
            {
                return _projadr.projadr_bemerkung;
            }
            set
            {
                if (_projadr.projadr_bemerkung != value)
                {
                    _projadr.projadr_bemerkung = value;
                    OnPropertyChanged(() => Bemerkung);
                }
            }
        }
        /// <summary>
        /// Uses the same firm, surname and first-name display format as the combo lists. A null
        /// adr_id is looked up as key 0, and an empty string is returned on a miss.
        /// </summary>
        public string GuiAddress
        {
            get
            {
                if (TableAdr.AlleAdressenDic.TryGetValue(ProjAdr.adr_id.GetValueOrDefault(), out BDEModel.adr r))
                {
                    return Utils.GetTextWithSpace(r.adr_firma) + Utils.GetTextWithSpace(r.adr_nachname) + r.adr_vorname;
                }
                else
                    return "";
            }
        }
        /// <summary>
        /// Offers the current category plus every category whose kat_idto points to it.
        /// </summary>
        public List<BDEModel.kat> KatAuswahl
        {
            get
            {
                return TableKat.Kat.Where(o => o.kat_idto == ProjAdr.kat_id || o.kat_id == ProjAdr.kat_id).ToList();
            }
        }
        /// <summary>
        /// Takes the addresses of the current category and keeps only active ones. For the
        /// personnel category, an address must also appear in AktivePersonalAdressen. The result is
        /// sorted by display name.
        /// </summary>
        public List<ComboBoxItem> AdressenAuswahl
        {
            get
            {
                var adressenList = new List<ComboBoxItem>();
                var adressen = TableAdr
                    .GetKatAdressen(ProjAdr.kat_id);
                foreach (var adr in adressen)
                {
                    var bAdd = true;
                    //Bei Personalaktiv Filterung hinzu.
                    if (KatId == TableKat.PersonalId)
                    {
                        bAdd = TableAdr.AktivePersonalAdressen.Where(o => o.adr_id == adr.adr_id).FirstOrDefault() != null;
                    }
                    if (bAdd && adr.adr_activ)
                    {
                        adressenList.Add(new ComboBoxItem()
                        {
                            gui_name = Utils.GetTextWithSpace(adr.adr_firma) + Utils.GetTextWithSpace(adr.adr_nachname) + adr.adr_vorname,
                            id = adr.adr_id,
                            Tooltip = GetAdresssTooltip(adr),
                            WWWTooltip = GetWWWTooltip(adr),
                            MailG = adr.adr_emailG,
                            MailP = adr.adr_emailP,
                            Homepage = adr.adr_homepage,
                        });
                    }
                }
                var sortedAdressenList = adressenList.OrderBy(o => o.gui_name).ToList();
                return sortedAdressenList;
            }
        }
        /// <summary>
        /// Lists active addresses whose adr_idto equals the current address, that is, contacts
        /// belonging to it. They are sorted by firm, then surname, then first name.
        /// </summary>
        public List<ComboBoxItem> AnsprechAdressenAuswahl
        {
            get
            {
                var adressenList = new List<ComboBoxItem>();
                var adressen = TableAdr
                    .AlleAdressen
                    .Where(o => o.adr_idto == ProjAdr.adr_id && o.adr_activ)
                    .OrderBy(o => o.adr_firma)
                    .ThenBy(o => o.adr_nachname)
                    .ThenBy(o => o.adr_vorname);

                foreach (var adr in adressen)
                {
                    adressenList.Add(new ComboBoxItem()
                    {
                        gui_name = Utils.GetTextWithSpace(adr.adr_firma) + Utils.GetTextWithSpace(adr.adr_nachname) + adr.adr_vorname,
                        id = adr.adr_id,
                        Tooltip = GetAdresssTooltip(adr),
                        WWWTooltip = GetWWWTooltip(adr),
                        MailG = adr.adr_emailG,
                        MailP = adr.adr_emailP,
                        Homepage = adr.adr_homepage,
                    });
                }
                return adressenList;
            }
        }
        /// <summary>
        /// Shows no dialog when neither the old nor the new leader has a team. Insert adds the new
        /// team and keeps the old one. Replace first removes the old team's personnel entries. Any
        /// other choice changes nothing.
        /// </summary>
        private void CheckTeam(int oldAdrId, int newAdrId)
        {
            var oldTeam = TableProjektleiterAdr.GetTeam(oldAdrId);
            var newTeam = TableProjektleiterAdr.GetTeam(newAdrId);
            if (!oldTeam.Any() && !newTeam.Any())
                return;
            var wd = new TeamWindow();
            wd.ShowDialog();
            switch (wd.Handling)
            {
                case AdrHandling.Insert:
                    InsertTeam(newAdrId);
                    break;
                case AdrHandling.Replace:
                    RemoveTeam(oldTeam);
                    InsertTeam(newAdrId);
                    break;
            }
        }
        /// <summary>
        /// For each member of the old team, the matching personnel entry is removed both from the
        /// data context and from the parent's list, so the view and the database stay in step.
        /// Changes are saved once, after the loop.
        /// </summary>
        private void RemoveTeam(IEnumerable<BDEModel.projektleiteradr> list)
        {
            BusyIndicator.SetBusy();
            foreach (var item in list)
            {
                // Entries are matched by worker address and personnel category, so a worker who
                // was added under another category stays.
                var pa = Parent.ProjektAdressen.Where(o => o.AdrId == item.adr_id_arbeiter && o.KatId == TableAdr.PersonalId).FirstOrDefault();
                if (pa != null)
                {
                    DBService.BDE.DeleteObject(pa.ProjAdr);
                    Parent.ProjektAdressen.Remove(pa);
                }
            }
            DBService.BDE.SaveChanges();
        }
        /// <summary>
        /// Adds one personnel entry per team member who is not already listed as personnel, so
        /// repeated calls create no duplicates. Saving happens only when the team is non-empty.
        /// </summary>
        private void InsertTeam(int plId)
        {
            BusyIndicator.SetBusy();
            var team = TableProjektleiterAdr.GetTeam(plId);
            if (team.Any())
            {
                foreach (var item in team)
                {
                    var pa = Parent.ProjektAdressen.Where(o => o.AdrId == item.adr_id_arbeiter && o.KatId == TableAdr.PersonalId).FirstOrDefault();
                    if (pa == null)
                    {
                        // The personnel id is passed for both category arguments, so the new
                        // entry's category and internal category match.
                        var projAdr = TableProj.CreateProjAdr(ProjAdr.proj_id, item.adr_id_arbeiter, TableAdr.PersonalId, TableAdr.PersonalId, null);
                        // Each new holder gets the same Parent, so its own setters can later reach
                        // the shared list.
                        Parent.ProjektAdressen.Add(new ProjAdrHolder() { ProjAdr = projAdr, Parent = Parent });
                    }
                }
                DBService.BDE.SaveChanges();
            }
        }
        /// <summary>
        /// Builds a multi-line address card: firm, salutation and name, street, postcode and town,
        /// then labelled business, internal and private phone numbers. The mobile number comes last
        /// and has no trailing newline.
        /// </summary>
        private string GetAdresssTooltip(BDEModel.adr a)
        {
            var str = Utils.GetTextWithNewLine(a.adr_firma)
                + Utils.GetTextWithNewLine(Utils.GetTextWithSpace(a.adr_anrede) + Utils.GetTextWithSpace(a.adr_nachname) + Utils.GetTextWithSpace(a.adr_vorname))
                + Utils.GetTextWithNewLine(a.adr_strasse)
                + Utils.GetTextWithNewLine(Utils.GetTextWithSpace(a.adr_plz) + a.adr_wohnort)
                + Utils.GetTextWithNewLine(Utils.GetLabelTextWithSpace("TelG: ", a.adr_telefonG))
                + Utils.GetTextWithNewLine(Utils.GetLabelTextWithSpace("TelIntern: ", a.adr_telefonI))
                + Utils.GetTextWithNewLine(Utils.GetLabelTextWithSpace("TelP: ", a.adr_telefonP))
                + Utils.GetLabelTextWithSpace("Mobile: ", a.adr_mobil);
            return str;
        }
        /// <summary>
        /// Lists business mail and private mail on their own lines, followed by the homepage.
        /// </summary>
        private string GetWWWTooltip(BDEModel.adr a)
        {
            var str = Utils.GetTextWithNewLine(a.adr_emailG)
                + Utils.GetTextWithNewLine(a.adr_emailP)
                + Utils.GetTextWithSpace(a.adr_homepage);
            return str;
        }
    }
}
