/*
 * Defines two data holders for a project closing view. PersonBuchungen keeps one text label with
 * twelve monthly double values and adds them up into a yearly total. ProjektTemplateValues fills
 * about forty string properties from the first matching row of the project view in DBService.BDE,
 * and it does this only when ProjId is assigned. Missing values become a single space, and dates
 * are turned into text. PropertyNames and PropertyValue then let a caller walk these properties by
 * name through reflection, reading each value without knowing the property list in advance.
 */
using System.Linq;
using MELVELIX.Service;
using GalaSoft.MvvmLight.Command;
using MELVELIX.Utilities;
using Telerik.Windows.Controls.GridView;
using BDEModel;
using System.Data.Services.Client;
using System.Windows;
using System.Reflection;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace MELVELIX.ViewModel
{
	public class PersonBuchungen
	{
		public string Text { get; set; }
		public double Jan { get; set; }
		public double Feb { get; set; }
		public double Mar { get; set; }
		public double Apr { get; set; }
		public double Mai { get; set; }
		public double Jun { get; set; }
		public double Jul { get; set; }
		public double Aug { get; set; }
		public double Sep { get; set; }
		public double Okt { get; set; }
		public double Nov { get; set; }
		public double Dez { get; set; }

		/// <summary>
		/// The sum of the twelve plain doubles is never null, even though the type is nullable. For
		/// example, Jan 2.5, Feb 1.5 and all other months 0 give 4.0.
		/// </summary>
		public double? Total
		{
			get
			{
				return Jan + Feb + Mar + Apr + Mai + Jun + Jul + Aug + Sep + Okt + Nov + Dez;
			}
		}

		/// <summary>
		/// Month 1 maps to Jan and month 12 to Dez. The value replaces the stored one and is not
		/// added to it. Any month outside 1 to 12 matches no case and changes nothing.
		/// </summary>
		public void SetVal(int month, double val)
		{
			switch (month)
			{
				case 1: Jan = val; break;
				case 2: Feb = val; break;
				case 3: Mar = val; break;
				case 4: Apr = val; break;
				case 5: Mai = val; break;
				case 6: Jun = val; break;
				case 7: Jul = val; break;
				case 8: Aug = val; break;
				case 9: Sep = val; break;
				case 10: Okt = val; break;
				case 11: Nov = val; break;
				case 12: Dez = val; break;
			}
		}
	}

	public class ProjektTemplateValues
	{
		/// <summary>
		/// Holds the last id assigned through ProjId, starting at 0. It is a decimal, so the int
		/// value is widened for the comparison and the query.
		/// </summary>
		decimal _projId;

		/// <summary>
		/// This property has a setter but no getter. CanRead is therefore false, so PropertyNames
		/// leaves it out and it never shows up as a template field.
		/// </summary>
		public int ProjId
		{
			set
			{
				// Assigning the same id again does no database work. Because the field starts at
				// 0, assigning 0 to a new instance loads nothing and leaves every property null.
				if (_projId != value)
				{
					// The id is stored before the lookup. If no row matches, the properties keep
					// their earlier values (null on a fresh instance), and assigning the same id
					// again does not retry the query.
					_projId = value;
					// Only the first row the view returns for this id is used. Any further rows
					// are ignored.
					v_projektTemplateValues p = DBService.BDE.v_projektTemplateValues.Where(o => o.proj_id == _projId).FirstOrDefault();
					if (p != null)
					{
						// Text columns go through CheckStr, so a null or empty column becomes " ".
						this.proj_nr = CheckStr(p.proj_nr);
						this.proj_name = CheckStr(p.proj_name);
						this.txt_objart_name = CheckStr(p.txt_objart_name);
						// A date is written as two-digit day, two-digit month and four-digit year,
						// separated by dots. A missing date also becomes " ", which matches what
						// CheckStr does for text.
						this.proj_erstelldatum = p.proj_erstelldatum == null ? " " : string.Format("{0:dd.MM.yyyy}", p.proj_erstelldatum);
						this.proj_bestelldatum = p.proj_bestelldatum == null ? " " : string.Format("{0:dd.MM.yyyy}", p.proj_bestelldatum);
						this.projektstrukt_name = CheckStr(p.projstrukt_name);
						this.Kunde = CheckStr(p.Kunde);
						// The address number is not a string, so it is converted with ToString. A
						// null value becomes " " directly.
						this.Kunde_adr_nr = p.Kunde_adr_nr == null ? " " : p.Kunde_adr_nr.ToString();
						this.Kunde_adr_firma = CheckStr(p.Kunde_adr_firma);
						this.Kunde_adr_position = CheckStr(p.Kunde_adr_position);
						this.Kunde_adr_anrede = CheckStr(p.Kunde_adr_anrede);
						this.Kunde_adr_vorname = CheckStr(p.Kunde_adr_vorname);
						this.Kunde_adr_nachname = CheckStr(p.Kunde_adr_nachname);
						this.Kunde_adr_strasse = CheckStr(p.Kunde_adr_strasse);
						this.Kunde_adr_postfach = CheckStr(p.Kunde_adr_postfach);
						this.Kunde_adr_plz = CheckStr(p.Kunde_adr_plz);
						this.Kunde_adr_wohnort = CheckStr(p.Kunde_adr_wohnort);
						this.Kunde_adr_telefonP = CheckStr(p.Kunde_adr_telefonP);
						this.Kunde_adr_telefonG = CheckStr(p.Kunde_adr_telefonG);
						this.Kunde_adr_telefonI = CheckStr(p.Kunde_adr_telefonI);
						this.Kunde_adr_mobil = CheckStr(p.Kunde_adr_mobil);
						this.Kunde_adr_emailP = CheckStr(p.Kunde_adr_emailP);
						this.Kunde_adr_emailG = CheckStr(p.Kunde_adr_emailG);
						this.Kunde_adr_homepage = CheckStr(p.Kunde_adr_homepage);
						this.Kunde_adr_nachvorname = CheckStr(p.Kunde_adr_nachvorname);
						this.Kunde_adr_vornachname = CheckStr(p.Kunde_adr_vornachname);
						this.Kunde_adr_plzwohnort = CheckStr(p.Kunde_adr_plzwohnort);
						// The source column is lowercase projektleiter, while the target property
						// is capitalised.
						this.Projektleiter = CheckStr(p.projektleiter);
						this.Projektleiter_adr_nr = p.Projektleiter_adr_nr == null ? " " : p.Projektleiter_adr_nr.ToString();
						this.Projektleiter_adr_firma = CheckStr(p.Projektleiter_adr_firma);
						this.Projektleiter_adr_position = CheckStr(p.Projektleiter_adr_position);
						this.Projektleiter_adr_anrede = CheckStr(p.Projektleiter_adr_anrede);
						this.Projektleiter_adr_vorname = CheckStr(p.Projektleiter_adr_vorname);
						this.Projektleiter_adr_nachname = CheckStr(p.Projektleiter_adr_nachname);
						this.Projektleiter_adr_strasse = CheckStr(p.Projektleiter_adr_strasse);
						this.Projektleiter_adr_postfach = CheckStr(p.Projektleiter_adr_postfach);
						this.Projektleiter_adr_plz = CheckStr(p.Projektleiter_adr_plz);
						this.Projektleiter_adr_wohnort = CheckStr(p.Projektleiter_adr_wohnort);
						this.Projektleiter_adr_telefonP = CheckStr(p.Projektleiter_adr_telefonP);
						this.Projektleiter_adr_telefonG = CheckStr(p.Projektleiter_adr_telefonG);
						this.Projektleiter_adr_telefonI = CheckStr(p.Projektleiter_adr_telefonI);
						this.Projektleiter_adr_mobil = CheckStr(p.Projektleiter_adr_mobil);
						this.Projektleiter_adr_emailP = CheckStr(p.Projektleiter_adr_emailP);
						this.Projektleiter_adr_emailG = CheckStr(p.Projektleiter_adr_emailG);
						this.Projektleiter_adr_homepage = CheckStr(p.Projektleiter_adr_homepage);
						this.Projektleiter_adr_nachvorname = CheckStr(p.Projektleiter_adr_nachvorname);
						this.Projektleiter_adr_vornachname = CheckStr(p.Projektleiter_adr_vornachname);
						this.Projektleiter_adr_plzwohnort = CheckStr(p.Projektleiter_adr_plzwohnort);

					}
				}
			}
		}

		/// <summary>
		/// Lists every readable public property, so a newly added public property with a getter
		/// automatically becomes a template field.
		/// </summary>
		public string[] PropertyNames()
		{
			return GetType().GetProperties().Where(p => p.CanRead).Select(p => p.Name).ToArray();
		}

		/// <summary>
		/// The name lookup is case-sensitive. An unknown name makes GetProperty return null, so the
		/// call throws NullReferenceException. Asking for ProjId finds the property, but GetValue
		/// throws because it has no getter.
		/// </summary>
		public object PropertyValue(string propertyName)
		{
			object o = GetType().GetProperty(propertyName).GetValue(this, null);
			return o;
		}

		public string proj_nr { get; set; }
		public string proj_name { get; set; }
		public string txt_objart_name { get; set; }
		public string proj_erstelldatum { get; set; }
		public string proj_bestelldatum { get; set; }
		public string projektstrukt_name { get; set; }
		public string Kunde { get; set; }
		public string Kunde_adr_nr { get; set; }
		public string Kunde_adr_firma { get; set; }
		public string Kunde_adr_position { get; set; }
		public string Kunde_adr_anrede { get; set; }
		public string Kunde_adr_vorname { get; set; }
		public string Kunde_adr_nachname { get; set; }
		public string Kunde_adr_strasse { get; set; }
		public string Kunde_adr_postfach { get; set; }
		public string Kunde_adr_plz { get; set; }
		public string Kunde_adr_wohnort { get; set; }
		public string Kunde_adr_telefonP { get; set; }
		public string Kunde_adr_telefonG { get; set; }
		public string Kunde_adr_telefonI { get; set; }
		public string Kunde_adr_mobil { get; set; }
		public string Kunde_adr_emailP { get; set; }
		public string Kunde_adr_emailG { get; set; }
		public string Kunde_adr_homepage { get; set; }
		public string Kunde_adr_nachvorname { get; set; }
		public string Kunde_adr_vornachname { get; set; }
		public string Kunde_adr_plzwohnort { get; set; }
		public string Projektleiter { get; set; }
		public string Projektleiter_adr_nr { get; set; }
		public string Projektleiter_adr_firma { get; set; }
		public string Projektleiter_adr_position { get; set; }
		public string Projektleiter_adr_anrede { get; set; }
		public string Projektleiter_adr_vorname { get; set; }
		public string Projektleiter_adr_nachname { get; set; }
		public string Projektleiter_adr_strasse { get; set; }
		public string Projektleiter_adr_postfach { get; set; }
		public string Projektleiter_adr_plz { get; set; }
		public string Projektleiter_adr_wohnort { get; set; }
		public string Projektleiter_adr_telefonP { get; set; }
		public string Projektleiter_adr_telefonG { get; set; }
		public string Projektleiter_adr_telefonI { get; set; }
		public string Projektleiter_adr_mobil { get; set; }
		public string Projektleiter_adr_emailP { get; set; }
		public string Projektleiter_adr_emailG { get; set; }
		public string Projektleiter_adr_homepage { get; set; }
		public string Projektleiter_adr_nachvorname { get; set; }
		public string Projektleiter_adr_vornachname { get; set; }
		public string Projektleiter_adr_plzwohnort { get; set; }

		/// <summary>
		/// Turns null or empty into a single space, so every property filled from a found row holds
		/// a non-empty string.
		/// </summary>
		private string CheckStr(string val)
		{
			if (string.IsNullOrEmpty(val)) return " ";
			return val;
		}
	}
}
