/*
 * Keeps a set of amounts, percentages, a date and two item lists, and turns them into an XML
 * string and back with XmlSerializer. Save writes the public read-write properties, and the static
 * Load rebuilds an instance from that string. Members marked XmlIgnore stay out of the XML, among
 * them the write-only setters that parse text or take a double and either replace or add to a
 * stored amount. Load never returns null: null input or a deserialization error gives an empty
 * instance.
 */
using System;
using System.Collections.Generic;
using MELVELIX.Utilities;
using Utils = MELVELIX.Utilities.Utils;
using System.Xml;
using System.Xml.Serialization;
using BDEModel;
using System.IO;

namespace MELVELIX.Utilities
{
	[Serializable()]
	[XmlRoot("DebitorHolder")]
	public class DebitorHolder
	{
		/// <summary>
		/// Each entry of the list is written under this element name, and AkontoItems below works
		/// the same way.
		/// </summary>
		[XmlArrayItem("ListOfRechnungItem")]
		public List<RechnungItem> Items { get; set; }
		[XmlArrayItem("ListOfAkontoItem")]
		public List<AkontoItem> AkontoItems { get; set; }

		public double Rechnungsbetrag { get; set; }

		public DateTime Rechnungsdatum { get; set; }

		public double Abzüge { get; set; }

		public double Akonto { get; set; }

		public double Nachtrag { get; set; }

		public double MWSTProzent { get; set; }

		public double MWSTBetrag { get; set; }

		public double Rabatt { get; set; }

		public double Skonto { get; set; }

		public double SkontoProzent { get; set; }

		public double SkontoBetrag { get; set; }

		public int SkontoAnzahlTage { get; set; }

		public string MWSTName { get; set; }

		
		/// <summary>
		/// Replaces Nachtrag when the text parses as a double; text that does not parse leaves the
		/// old value.
		/// </summary>
		[XmlIgnore]
		public string NachtragStr
		{
			set
			{
				double d;
				if (Double.TryParse(value, out d))
					Nachtrag = d;
			}
		}
		/// <summary>
		/// Unlike NachtragStr, this adds to Abzüge, so setting "10" twice gives 20; text that does
		/// not parse is ignored.
		/// </summary>
		[XmlIgnore]
		public string AbzügeStr
		{
			set
			{
				double d;
				if (Double.TryParse(value, out d))
					Abzüge += d;
			}
		}
		/// <summary>
		/// Also accumulates: each assignment adds its value to Abzüge instead of replacing it.
		/// </summary>
		[XmlIgnore]
		public double AbzügeDouble
		{
			set
			{
				Abzüge += value;
			}
		}
		/// <summary>
		/// Adds to Akonto the same way AbzügeStr adds to Abzüge.
		/// </summary>
		[XmlIgnore]
		public String AkontoStr
		{
			set
			{
				double d;
				if (Double.TryParse(value, out d))
					Akonto += d;
			}
		}
		[XmlIgnore]
		public double AkontoDouble
		{
			set
			{
				Akonto += value;
			}
		}
		/// <summary>
		/// Replaces MWSTBetrag, just as RabattStr and SkontoBetragStr below replace their amounts.
		/// </summary>
		[XmlIgnore]
		public String MWSTBetragStr
		{
			set
			{
				double d;
				if (Double.TryParse(value, out d))
					MWSTBetrag = d;
			}
		}
		[XmlIgnore]
		public String RabattStr
		{
			set
			{
				double d;
				if (Double.TryParse(value, out d))
					Rabatt = d;
			}
		}
		[XmlIgnore]
		public String SkontoBetragStr
		{
			set
			{
				double d;
				if (Double.TryParse(value, out d))
					SkontoBetrag = d;
			}
		}
		
		/// <summary>
		/// The XmlIgnore properties from here on live only in memory and come back as their
		/// defaults after Load.
		/// </summary>
		[XmlIgnore]
		public double AbzügeMWST { get; set; }

		[XmlIgnore]
		public double NachtragMWST { get; set; }

		[XmlIgnore]
		public int KontokorrentAccountId { get; set; }

		[XmlIgnore]
		public string AkkontoKontoNr { get; set; }

		[XmlIgnore]
		public string NachtragKontoNr { get; set; }

		[XmlIgnore]
		public string AbzugKontoNr { get; set; }

		[XmlIgnore]
		public int AbzugAccountId { get; set; }

		[XmlIgnore]
		public int AkontoAccountId { get; set; }

		[XmlIgnore]
		public int NachtragAccountId { get; set; }

		[XmlIgnore]
		public int MwStFid { get; set; }

		[XmlIgnore]
		public int MwStFidNull { get; set; }

		[XmlIgnore]
		public decimal MwStValue { get; set; }

		[XmlIgnore]
		public int PayTermFID { get; set; }

		/// <summary>
		/// Both lists start empty, so callers can add items without a null check.
		/// </summary>
		public DebitorHolder()
		{
			Items = new List<RechnungItem>();
			AkontoItems = new List<AkontoItem>();
		}
		
		

		public String Save()
		{
			XmlSerializer ser = new XmlSerializer(typeof(DebitorHolder));
			using (StringWriter textWriter = new StringWriter())
			{
				using (XmlWriter xmlWriter = XmlWriter.Create(textWriter))
				{
					ser.Serialize(xmlWriter, this);
					return textWriter.ToString();
				}
			}
		}

		public static DebitorHolder Load(String xmlStr)
		{
			// Null gives an empty holder without a message; an empty string passes this check,
			// fails in the deserializer and ends in the catch below.
			if (xmlStr == null)
				return new DebitorHolder();

			try
			{
				XmlSerializer ser = new XmlSerializer(typeof(DebitorHolder));
				using (StringReader textReader = new StringReader(xmlStr))
				{
					return (DebitorHolder)ser.Deserialize(textReader);
				}
			}
			catch (Exception e)
			{
				// Any failure, such as malformed XML or a different root element, is shown to the
				// user and answered with an empty holder.
				BDEMessage.ShowError("Die Topal Debitoreninformationen konnten nicht geladen werden", e);
				return new DebitorHolder();
			}
		}
	}
}
