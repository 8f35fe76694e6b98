/*
 * Builds the rows an offer report binds to, renders header, footer and address texts to PNG files,
 * and saves or updates the matching document record. Callers set the static properties, such as
 * ProjId, ProjstruktId, Dokvorlage, Nachtrag and Währung, and then call LoadReport, which runs
 * LoadItems. LoadItems reads project, address, discount and deduction data and replaces
 * placeholders in the template texts. It then appends rows to HeaderReportDs in a fixed order:
 * sections, subtotal, addenda, deductions, discount, advance payments, VAT and total. All state is
 * static and shared between calls, so every run overwrites the previous run's results.
 */
using System.Linq;

namespace MELVELIX.Reporting
{
	/// <summary>
	/// Kopf/Fuss Informationen für den Offerten-Report
	/// </summary>
	public static class OfferteHeaderDataSource
	{
		/// <summary>
		/// Backing field for Dokvorlage. Write it only through the property so that HeaderImage and
		/// FooterImage are reloaded with it.
		/// </summary>
		private static BDEModel.dokvorlage _dokvorlage;

		/// <summary>
		/// Creates the row list once, so the first LoadItems run can call Clear on it.
		/// </summary>
		static OfferteHeaderDataSource()
		{
			HeaderReportDs = new System.Collections.Generic.List<OfferteHeaderItem>();
		}

		/// <summary>
		/// Copied into every section row and shown in the missing invoice address error.
		/// </summary>
		public static string ProjNr { get; set; }
		/// <summary>
		/// When true and DokId is null, no existing document is looked up, so the run always
		/// creates a new one.
		/// </summary>
		public static bool Mahnung { get; set; }
		/// <summary>
		/// When set, it takes precedence over the lookup by structure id and document type.
		/// </summary>
		public static int? DokId { get; set; }
		/// <summary>
		/// Loaded or created by LoadItems and written back to the database at its end.
		/// </summary>
		public static BDEModel.dok Dok { get; internal set; }
		public static int ProjId { get; set; }
		public static string TemplateName { get; set; }
		public static int DokvorlageId { get; set; }
		/// <summary>
		/// Keys the discount, project name, document and deduction lookups, and is part of every
		/// temp image file name.
		/// </summary>
		public static int ProjstruktId { get; set; }
		/// <summary>
		/// Structure rows whose Total-type rows are summed into the addenda line. It must not be
		/// null, because LoadItems iterates it directly.
		/// </summary>
		public static System.Collections.Generic.List<BDEModel.projstrukt> Nachtrag { get; set; }
		/// <summary>
		/// Only assigned when the template has an email text; otherwise it keeps the value from an
		/// earlier run.
		/// </summary>
		public static string EmailText { get; set; }

		/// <summary>
		/// Wenn gesetzt, dann wird dieses image im Report gezeigt
		/// </summary>
		public static System.Drawing.Image FooterImage { get; set; }

		/// <summary>
		/// Wenn gesetzt, dann wird dieses image im Report gezeigt
		/// </summary>
		public static System.Drawing.Image HeaderImage { get; set; }

		/// <summary>
		/// Ergebnis der Auswertung für die Datasource des Reportes
		/// </summary>
		public static System.Collections.Generic.List<OfferteHeaderItem> HeaderReportDs { get; set; }
		/// <summary>
		/// LoadItems resets it and refills it from the project name view after the address check.
		/// The missing address error therefore still shows the value it had before the call.
		/// </summary>
		public static string TeilprojektName { get; set; }
		/// <summary>
		/// Null makes LoadItems show an error and return false before any row is built.
		/// </summary>
		public static int? AdrId { get; set; } //Rechnungsadresse
		/// <summary>
		/// Taken from the project name view, with 0 when its mandant is null. It is left unchanged
		/// when no view row exists.
		/// </summary>
		public static int MandantId { get; set; }
		/// <summary>
		/// Company, department, first name and last name of the invoice address, joined line by
		/// line through GetAdresse.
		/// </summary>
		public static string KundenAdresse { get; set; }

		/// <summary>
		/// The Qr fields come from the invoice address outputs of GetRechnungsadresse. They are set
		/// even on the run that then aborts for a missing address id.
		/// </summary>
		public static string QrName { get; set; }
		public static string QrStrasse { get; set; }
		public static string QrPlz { get; set; }
		public static string QrOrt { get; set; }
		/// <summary>
		/// Invoice date plus the payment term in days; null when no term is set.
		/// </summary>
		public static System.DateTime? QrZahlbarBis { get; set; }
		/// <summary>
		/// Only inserted into the amount column caption as "Betrag [value]".
		/// </summary>
		public static string Währung { get; set; }

		/// <summary>
		/// Setting a template also reloads both images from its stored values. An empty value
		/// clears the matching image, while setting null leaves the previous images in place.
		/// </summary>
		public static BDEModel.dokvorlage Dokvorlage
		{
			get { return _dokvorlage; }
			set
			{
				_dokvorlage = value;
				if (_dokvorlage != null)
				{
					//header image
					if (!string.IsNullOrEmpty(Dokvorlage.dokvorlage_reportheaderimage))
						HeaderImage = MELVELIX.Utilities.Utils.GetImage(Dokvorlage.dokvorlage_reportheaderimage);
					else
						HeaderImage = null;
					//footer image
					if (!string.IsNullOrEmpty(Dokvorlage.dokvorlage_footerImage))
						FooterImage = MELVELIX.Utilities.Utils.GetImage(Dokvorlage.dokvorlage_footerImage);
					else
						FooterImage = null;
				}
			}
		}

		/// <summary>
		/// Hier die Belege auf das Reportobjekt packen
		/// </summary>
		/// <param name="changeRechnungsDate">Bei manueller Speicherung von Rechnungen resp. neuberechnung mit gleichbleibendem Datum</param>
		public static bool LoadReport(bool changeRechnungsDate, bool onlyRecalc = false)
		{
			// Public entry point. onlyRecalc only changes how an existing document is updated at
			// the end.
			return LoadItems(changeRechnungsDate, onlyRecalc);
		}

		/// <summary>
		/// Returns false when no template is set or the project has no invoice address. Otherwise
		/// it fills HeaderReportDs, the address data sources and the temp images, saves Dok and
		/// returns true.
		/// </summary>
		private static bool LoadItems(bool changeRechnungsDate, bool onlyRecalc)
		{
			string docTypeName;
			// Defaults apply when the structure has no discount row: no discount, no cash
			// discount, no terms and 8 % VAT.
			double? skonto = 0;
			double? rabat = 0;
			int? rabatFristRg = null;
			int? skontoFristTg = null;
			double? mwstProzent = 8;
			bool editDoc = false;
			// Today, unless an existing document is found and changeRechnungsDate is false.
			System.DateTime rechnungsdatum = System.DateTime.Today;
			string mwstName = null;
			string fontName;
			bool? positionTitelBold;
			bool? positionBold;
			double? positionTitelSize;
			double? positionSize;
			string headerzeile;
			string footerzeile;
			string headerzeileDok;
			string footerzeileDok;
			string versandadresse = "";
			string bauleitungsadresse = "";

			// Each flag is true when the project has an address of that type. It is cleared again
			// further down when no matching template exists.
			var versand = MELVELIX.Service.DBService.BDE.v_projadr.Where(o => o.proj_id == ProjId && o.adrtyp_sys == "versand").FirstOrDefault() != null;
			var bauleitung = MELVELIX.Service.DBService.BDE.v_projadr.Where(o => o.proj_id == ProjId && o.adrtyp_sys == "bauleitung").FirstOrDefault() != null;
			// The first discount row of the structure supplies the discount, the payment terms and
			// the VAT rate and code.
			var rabatt = MELVELIX.Service.DBService.BDE.v_projrabatt.Where(o => o.projstrukt_id == ProjstruktId).FirstOrDefault();
			if (rabatt != null)
			{
				rabat = rabatt.proj_rabatt;
				rabatFristRg = rabatt.proj_fristrg;
				skonto = rabatt.proj_skonto;
				skontoFristTg = rabatt.proj_fristskonto;
				// A missing VAT rate on the row falls back to 8 as well.
				mwstProzent = rabatt.mwst_satz != null ? rabatt.mwst_satz : 8;
				mwstName = rabatt.mwst_code;
			}

			// Everything below needs a template. Without one the run stops before HeaderReportDs
			// is touched.
			if (Dokvorlage != null)
			{
				// The document type text is later passed to GetDokName for the document name.
				docTypeName = MELVELIX.Service.TableTxt.GetTxt(Dokvorlage.txt_doktype_id).txt_name;

				fontName = MELVELIX.Service.TableTxt.GetTxt(Dokvorlage.txt_font_id).txt_name;
				// Missing formatting values default to not bold and size 10; "pt" is appended when
				// the rows are built.
				positionTitelBold = Dokvorlage.dokvorlage_positiontitel_bold != null ? Dokvorlage.dokvorlage_positiontitel_bold : false;
				positionBold = Dokvorlage.dokvorlage_position_bold != null ? Dokvorlage.dokvorlage_position_bold : false;
				positionTitelSize = Dokvorlage.dokvorlage_positiontitel_size != null ? Dokvorlage.dokvorlage_positiontitel_size : 10;
				positionSize = Dokvorlage.dokvorlage_position_size != null ? Dokvorlage.dokvorlage_position_size : 10;
				// The same lock guards the save at the end, so lookups and writes on dok do not
				// overlap.
				lock (MELVELIX.Service.TableLock.dok_lock)
				{
					if (DokId != null)
						Dok = MELVELIX.Service.DBService.BDE.dok.Where(o => o.dok_id == DokId).FirstOrDefault();
					else if (!Mahnung)
						Dok = MELVELIX.Service.DBService.BDE.dok.Where(o => o.projstrukt_id == ProjstruktId && o.txt_doktype_id == Dokvorlage.txt_doktype_id).FirstOrDefault();
					else
						Dok = null;
				}

				// Keeps the stored invoice date of an existing document and falls back to today
				// when it is null.
				if (Dok != null && !changeRechnungsDate)
					rechnungsdatum = Dok.dok_rechnungsDatum ?? System.DateTime.Today;
					
				// header text editieren?
				if (Dok != null && Dokvorlage.dokvorlage_id != Dok.dokvorlage_id)
				{
					// Asks the user only when the existing document was built from another
					// template. Yes makes the texts come from the new template and makes InitDok
					// rewrite the template fields.
					if (MELVELIX.Utilities.BDEMessage.ShowQuestion("Das Dokument-Template hat gewechselt, sollen die Angaben überschrieben werden?"))
						editDoc = true;
				}

				// header, footer
				string email;
				// A new document or an overwrite takes the raw template texts; otherwise the texts
				// saved on the document are reused. The email text always comes from the template.
				if (Dok == null || editDoc)
				{
					headerzeile = Dokvorlage.dokvorlage_header;
					footerzeile = Dokvorlage.dokvorlage_footer;
					email = Dokvorlage.dokvorlage_email;
				}
				else
				{
					headerzeile = Dok.dok_headerzeile;
					footerzeile = Dok.dok_footerzeile;
					email = Dokvorlage.dokvorlage_email;
				}

				// Rechnungsadresse setzen
				string kunde_firma;
				string kunde_abteilung;
				string kunde_vorname;
				string kunde_nachname;
				string kunde_titel;
				string kunde_ansprache;
				string adrAnz;

				string adrArt;
				string adrStrasse;
				string adrPlz;
				string adrOrt;

				// Returns the invoice address id. Its outputs feed the kunde placeholders,
				// KundenAdresse and the Qr fields.
				AdrId = MELVELIX.Utilities.Utils.GetRechnungsadresse(ProjId, out kunde_firma, out kunde_abteilung, out kunde_vorname, out kunde_nachname, out kunde_titel, out kunde_ansprache, out adrAnz, out adrArt, out adrStrasse, out adrPlz, out adrOrt);

				// Versandadresse setzen
				string vers_firma;
				string vers_abteilung;
				string vers_vorname;
				string vers_nachname;
				string vers_titel;

				// Bauleitung setzen
				string bl_firma;
				string bl_abteilung;
				string bl_vorname;
				string bl_nachname;
				string bl_titel;

				// The salutation and contact person stay those of the invoice address.
				MELVELIX.Utilities.Utils.GetAdresse(ProjId, MELVELIX.Utilities.Constants.AdressType.versand, out vers_firma, out vers_abteilung, out vers_vorname, out vers_nachname, out vers_titel, out _, out _);

				// The invoice address is read a second time through GetAdresse. It fills the rg
				// placeholders, which are separate from the kunde values returned by
				// GetRechnungsadresse.
				MELVELIX.Utilities.Utils.GetAdresse(ProjId, MELVELIX.Utilities.Constants.AdressType.rechnung, out string rg_firma, out string rg_abteilung, out string rg_vorname, out string rg_nachname, out string rg_titel, out _, out _);

				MELVELIX.Utilities.Utils.GetAdresse(ProjId, MELVELIX.Utilities.Constants.AdressType.bauleitung, out bl_firma, out bl_abteilung, out bl_vorname, out bl_nachname, out bl_titel, out _, out _);

				QrName = adrArt;
				QrStrasse = adrStrasse;
				QrPlz = adrPlz;
				QrOrt = adrOrt;

				if (AdrId == null)
				{
					MELVELIX.Utilities.BDEMessage.ShowError(string.Format("Für das Projekt {0} {1} ist keine Rechnungsadresse definiert!", ProjNr, TeilprojektName));
					return false;
				}

				// Built only after the address check, so it is not updated on an aborted run.
				KundenAdresse = GetAdresse(kunde_firma, kunde_abteilung, kunde_vorname, kunde_nachname);

				// Template setzen
				var v_projektName = (MELVELIX.Service.DBService.BDE.v_projektName.Where(o => o.projstrukt_id == ProjstruktId)).FirstOrDefault();
				// These stay empty when the structure has no project name row, and the
				// placeholders then get empty values.
				string pnr = "";
				TeilprojektName = "";
				string kontact_intern = "";
				string telefon = "";
				string email_intern = "";
				if (v_projektName != null)
				{
					// Project number, passed through GetTextWithSpace, followed by the project
					// name.
					pnr = MELVELIX.Utilities.Utils.GetTextWithSpace(v_projektName.proj_nr) + v_projektName.proj_name;
					TeilprojektName = v_projektName.projstrukt_name;
					MandantId = v_projektName.mandant_id ?? 0;
					kontact_intern = v_projektName.projektleiter;
					telefon = v_projektName.adr_telefonI;
					email_intern = v_projektName.adr_emailG;
				}

				// Header and footer get the same placeholder values. The out strings go to
				// InitDok, which stores them on the document.
				headerzeile = MELVELIX.Utilities.Utils.ReplaceReportAdr(headerzeile, kunde_firma, kunde_abteilung, kunde_vorname, kunde_nachname, kunde_titel, vers_firma, vers_abteilung, vers_vorname, vers_nachname, vers_titel, rg_firma, rg_abteilung, rg_vorname, rg_nachname, rg_titel, bl_firma, bl_abteilung, bl_vorname, bl_nachname, bl_titel, pnr, TeilprojektName, ProjstruktId, kontact_intern, telefon, email_intern, kunde_ansprache, adrAnz, rechnungsdatum, out headerzeileDok);
				footerzeile = MELVELIX.Utilities.Utils.ReplaceReportAdr(footerzeile, kunde_firma, kunde_abteilung, kunde_vorname, kunde_nachname, kunde_titel, vers_firma, vers_abteilung, vers_vorname, vers_nachname, vers_titel, rg_firma, rg_abteilung, rg_vorname, rg_nachname, rg_titel, bl_firma, bl_abteilung, bl_vorname, bl_nachname, bl_titel, pnr, TeilprojektName, ProjstruktId, kontact_intern, telefon, email_intern, kunde_ansprache, adrAnz, rechnungsdatum, out footerzeileDok);

				// A versand address is only printed when a template with the versand document type
				// exists. Otherwise the flag is cleared, which hides the block and skips its
				// image.
				if (versand)
				{
					//Template suchen
					BDEModel.dokvorlage versanddokvorlage = MELVELIX.Service.DBService.BDE.dokvorlage.Where(o => o.txt_doktype_id == MELVELIX.Service.TableTxt.GetTxt("doktypeProj", "versand", "template").txt_id).FirstOrDefault();
					if (versanddokvorlage != null)
					{
						versandadresse = MELVELIX.Utilities.Utils.ReplaceReportAdr(versanddokvorlage.dokvorlage_header, kunde_firma, kunde_abteilung, kunde_vorname, kunde_nachname, kunde_titel, vers_firma, vers_abteilung, vers_vorname, vers_nachname, vers_titel, rg_firma, rg_abteilung, rg_vorname, rg_nachname, rg_titel, bl_firma, bl_abteilung, bl_vorname, bl_nachname, bl_titel, pnr, TeilprojektName, ProjstruktId, kontact_intern, telefon, email_intern, kunde_ansprache, adrAnz, rechnungsdatum, out string _);
					}
					else
					{
						versand = false;
					}
				}

				// Same rule for the bauleitung address and its template.
				if (bauleitung)
				{
					//Template suchen
					BDEModel.dokvorlage bauleitungdokvorlage = MELVELIX.Service.DBService.BDE.dokvorlage.Where(o => o.txt_doktype_id == MELVELIX.Service.TableTxt.GetTxt("doktypeProj", "bauleitung", "template").txt_id).FirstOrDefault();
					if (bauleitungdokvorlage != null)
					{
						bauleitungsadresse = MELVELIX.Utilities.Utils.ReplaceReportAdr(bauleitungdokvorlage.dokvorlage_header, kunde_firma, kunde_abteilung, kunde_vorname, kunde_nachname, kunde_titel, vers_firma, vers_abteilung, vers_vorname, vers_nachname, vers_titel, rg_firma, rg_abteilung, rg_vorname, rg_nachname, rg_titel, bl_firma, bl_abteilung, bl_vorname, bl_nachname, bl_titel, pnr, TeilprojektName, ProjstruktId, kontact_intern, telefon, email_intern, kunde_ansprache, adrAnz, rechnungsdatum, out string _);
					}
					else
					{
						bauleitung = false;
					}
				}

				// The out argument overwrites the local email text, which is not read again
				// afterwards.
				if (!string.IsNullOrEmpty(email))
					EmailText = MELVELIX.Utilities.Utils.ReplaceReportAdr(email, kunde_firma, kunde_abteilung, kunde_vorname, kunde_nachname, kunde_titel, vers_firma, vers_abteilung, vers_vorname, vers_nachname, vers_titel, rg_firma, rg_abteilung, rg_vorname, rg_nachname, rg_titel, bl_firma, bl_abteilung, bl_vorname, bl_nachname, bl_titel, pnr, TeilprojektName, ProjstruktId, kontact_intern, telefon, email_intern, kunde_ansprache, adrAnz, rechnungsdatum, out email);

			}
			else
			{
				// Stops without building rows or touching the document.
				MELVELIX.Utilities.BDEMessage.ShowInfo("Bitte zuerst die Dokumentenvorlage für Offerten und Aufträge einrichten.");
				return false;
			}

			// Baugruppen setzen
			HeaderReportDs.Clear();

			// totalSumme is the running net total. It collects sections, addenda, deductions and
			// discount, and feeds the running-total rows and the cash discount. The two sums below
			// are only filled in the Prirero path.
			double? totalSumme = 0;
			double summeWithMWST = 0;
			double summeWithOutMWST = 0;
			OfferteHeaderItem tmpOfferteHeaderItem = null;

			// Collects the invoice breakdown. Its Save result ends up in dok_rechnung, the same
			// field that DebitorHolder.Load reads for advance invoices below.
			MELVELIX.Utilities.DebitorHolder debitorHolder = new MELVELIX.Utilities.DebitorHolder { MWSTName = mwstName };

			// Every row carries the template header image value.
			string headerimagepath = Dokvorlage.dokvorlage_reportheaderimage;

			var offerteViewModel = MELVELIX.Utilities.Utils.GetProjektOfferteViewModel(ProjId, ProjstruktId);

			// Only Abschnitt-type items become report rows, ordered by ProjartikelOrder.
			var offerteitems = offerteViewModel.ProjektArtikel
						.Where(o => o.ItemType == MELVELIX.Utilities.Constants.ProjektArtikelListItemType.Abschnitt)
							.OrderBy(o => o.ProjartikelOrder).ToList();

			// Prirero path: each section child is walked up to two levels deeper. An item whose
			// ArtIdfrom resolves to an article is booked under that article's art_idto section; an
			// item that does not resolve has its children examined instead. Example: two items
			// with totals 100 and 50 mapped to section 7 give one entry for key 7 with Betrag 150.
			if (MELVELIX.Service.TableTxt.Prirero)
			{
				System.Collections.Generic.Dictionary<int, MELVELIX.Utilities.RechnungItem> mwstArtikelDict = new System.Collections.Generic.Dictionary<int, MELVELIX.Utilities.RechnungItem>();

				foreach (var ptopitem in offerteitems)
				{
					foreach (var item in ptopitem.Childs)
					{
						BDEModel.art origArtikel = null;
						if (item.ArtIdfrom.HasValue)
							origArtikel = MELVELIX.Service.TableArt.AllArtikel.Where(o => o.art_id == item.ArtIdfrom).FirstOrDefault();
						if (origArtikel != null)
						{
							BDEModel.art abschnitt = MELVELIX.Service.TableArt.AllArtikel.Where(o => o.art_id == origArtikel?.art_idto).FirstOrDefault();
							// The key is the section article id, or 0 when the section article is
							// not found. A missing section is treated as taxable.
							if (!mwstArtikelDict.TryGetValue(abschnitt?.art_id ?? 0, out MELVELIX.Utilities.RechnungItem rechnungItem))
							{
								rechnungItem = new MELVELIX.Utilities.RechnungItem { AbschnittName = abschnitt?.art_name, ProjAbId = abschnitt?.art_id ?? 0, Betrag = 0, MwstPflichtig = abschnitt?.art_mwstPflicht ?? true };
								mwstArtikelDict.Add(abschnitt?.art_id ?? 0, rechnungItem);
							}
							rechnungItem.Betrag += item.ProjartikelTotal ?? 0;

						}
						else
						{
							// Second level, reached only when the child did not resolve to an
							// article.
							foreach (var aitem in item.Childs)
							{

								if (aitem.ArtIdfrom.HasValue)
									origArtikel = MELVELIX.Service.TableArt.AllArtikel.Where(o => o.art_id == aitem.ArtIdfrom).FirstOrDefault();
								if (origArtikel != null)
								{
									BDEModel.art abschnitt = MELVELIX.Service.TableArt.AllArtikel.Where(o => o.art_id == origArtikel?.art_idto).FirstOrDefault();
									if (!mwstArtikelDict.TryGetValue(abschnitt?.art_id ?? 0, out MELVELIX.Utilities.RechnungItem rechnungItem))
									{
										rechnungItem = new MELVELIX.Utilities.RechnungItem { AbschnittName = abschnitt?.art_name, ProjAbId = abschnitt?.art_id ?? 0, Betrag = 0, MwstPflichtig = abschnitt?.art_mwstPflicht ?? true };
										mwstArtikelDict.Add(abschnitt?.art_id ?? 0, rechnungItem);
									}
									rechnungItem.Betrag += aitem.ProjartikelTotal ?? 0;

								}
								else
								{
									// Third and deepest level. Items here that do not resolve are
									// not booked.
									foreach (var pitem in aitem.Childs)
									{

										if (pitem.ArtIdfrom.HasValue)
											origArtikel = MELVELIX.Service.TableArt.AllArtikel.Where(o => o.art_id == pitem.ArtIdfrom).FirstOrDefault();
										if (origArtikel != null)
										{
											BDEModel.art abschnitt = MELVELIX.Service.TableArt.AllArtikel.Where(o => o.art_id == origArtikel?.art_idto).FirstOrDefault();
											if (!mwstArtikelDict.TryGetValue(abschnitt?.art_id ?? 0, out MELVELIX.Utilities.RechnungItem rechnungItem))
											{
												rechnungItem = new MELVELIX.Utilities.RechnungItem { AbschnittName = abschnitt?.art_name, ProjAbId = abschnitt?.art_id ?? 0, Betrag = 0, MwstPflichtig = abschnitt?.art_mwstPflicht ?? true };
												mwstArtikelDict.Add(abschnitt?.art_id ?? 0, rechnungItem);
											}
											rechnungItem.Betrag += pitem.ProjartikelTotal ?? 0;

										}
									}
								}
							}
						}
					}
				}

				// Only the Prirero path fills the taxable and non-taxable sums. Elsewhere they
				// stay 0 and the VAT text is just "MWST".
				foreach (var item in mwstArtikelDict)
				{
					// Each section sum goes into the debitor items and into either the taxable or
					// the non-taxable sum. A null MwstPflichtig counts as taxable.
					debitorHolder.Items.Add(item.Value);
					if (item.Value.MwstPflichtig ?? true)
						summeWithMWST += item.Value.Betrag;
					else
						summeWithOutMWST += item.Value.Betrag;
				}
			}

			// One report row per section, and each section total is added to the running net
			// total.
			foreach (var item in offerteitems)
			{
				totalSumme += item.ProjartikelTotal;
				// With hideDetailPrice the row shows no amount. In the non-Prirero path the
				// debitor item then records 0 for it.
				double? projartikelTotal = Dokvorlage.dokvorlage_hideDetailPrice ? null : item.ProjartikelTotal;

				// When hidePrice is set, the amount shows PriceHolder; otherwise it is formatted
				// with two decimals.
				var offerteHeaderItem = new OfferteHeaderItem
				{
					ProjNr = ProjNr,
					FontName = fontName,
					PositionTitelBold = positionTitelBold ?? false,
					PositionTitelSize = positionTitelSize + "pt",
					PositionBold = positionBold ?? false,
					PositionSize = positionSize + "pt",
					Pos = item.ProjartikelPos,
					Text = item.ProjartikelName,
					Masseinheit = MELVELIX.Service.TableTxt.GetEinheit(item.EinheitId ?? 0),
					Menge = item.ProjartikelIstMenge,
					Betrag = (Dokvorlage.dokvorlage_hidePrice ?? false) ? MELVELIX.Utilities.Utils.PriceHolder : string.Format("{0:N2}", projartikelTotal),
					Unterstrich1Height = "0pt",
					Versandadresse = versand,
					Bauleitungsadresse = bauleitung,
					ReportHeaderImageUrl = headerimagepath,
					BetragWährung = string.Format("Betrag [{0}]", Währung)
				};

				// Keeps the last section row so that it can get the closing underline after the
				// loop.
				tmpOfferteHeaderItem = offerteHeaderItem;
				HeaderReportDs.Add(offerteHeaderItem);

				// Outside Prirero, each section goes into the debitor items as shown, so the
				// amount is 0 when detail prices are hidden.
				if (!MELVELIX.Service.TableTxt.Prirero)
					debitorHolder.Items.Add(new MELVELIX.Utilities.RechnungItem { ProjAbId = item.ProjAbId ?? 0, Betrag = projartikelTotal ?? 0, AbschnittName = item.ProjartikelName });
			}
			//untersrich für die letzte Zeile
			if (tmpOfferteHeaderItem != null)
			{
				// Only the last section row gets the 2 pt underline.
				tmpOfferteHeaderItem.Unterstrich1 = true;
				tmpOfferteHeaderItem.Unterstrich1Height = "2pt";
			}


			// die MWST braucht einen Zwischentotal 
			bool showzwischensumme = !MELVELIX.Service.TableTxt.Prirero || summeWithMWST > 0 ? true : false;
			// The flag is true outside Prirero, and in Prirero only when there is a taxable sum.
			// The same flag controls the VAT row and the "inkl. MWST" wording of the total.
			if (showzwischensumme)
			{
				// Subtotal row with the sum of all section totals.
				HeaderReportDs.Add(new OfferteHeaderItem
				{
					Text = "Zwischentotal",
					FontName = fontName,
					PositionTitelSize = positionTitelSize + "pt",
					PositionTitelBold = positionTitelBold ?? false,
					PositionSize = positionSize + "pt",
					PositionBold = positionBold ?? false,
					Betrag = (Dokvorlage.dokvorlage_hidePrice ?? false) ? MELVELIX.Utilities.Utils.PriceHolder : string.Format("{0:N2}", totalSumme),
					Unterstrich1Height = "0pt",
					Versandadresse = versand,
					Bauleitungsadresse = bauleitung,
					ReportHeaderImageUrl = headerimagepath,
					BetragWährung = string.Format("Betrag [{0}]", Währung)
				});
			}

			//Nachtrag
			int nachtragCount = 0;
			string nachtragBezeichnung = "";
			// Addenda: their totals, how many have a Total-type row, and the last one's name.
			double nachtragTotal = 0;
			foreach (var item in Nachtrag)
			{
				// Builds the full offer view model for each addendum structure and takes its first
				// Total-type row. Structures without one are skipped and not counted.
				var nachtragAbschnitt = MELVELIX.Utilities.Utils.GetProjektOfferteViewModel(ProjId, item.projstrukt_id).ProjektArtikel
						.Where(o => o.ItemType == MELVELIX.Utilities.Constants.ProjektArtikelListItemType.Total).FirstOrDefault();
				if (nachtragAbschnitt != null)
				{
					nachtragBezeichnung = nachtragAbschnitt.ProjartikelName;
					nachtragTotal += nachtragAbschnitt.ProjartikelTotal ?? 0;
					nachtragCount++;
				}
			}

			// With several addenda the label becomes "Nachträge"; with one it keeps that
			// addendum's name.
			if (nachtragCount > 1)
				nachtragBezeichnung = "Nachträge";

			if (nachtragCount > 0)
			{
				// The addenda join the running net total. An underlined addenda row is followed by
				// an unlabelled running-total row.
				totalSumme += nachtragTotal;
				HeaderReportDs.Add(new OfferteHeaderItem
				{
					Text = nachtragBezeichnung,
					Masseinheit = "CHF",
					FontName = fontName,
					PositionTitelSize = positionTitelSize + "pt",
					PositionTitelBold = positionTitelBold ?? false,
					PositionSize = positionSize + "pt",
					PositionBold = positionBold ?? false,
					Betrag = (Dokvorlage.dokvorlage_hidePrice ?? false) ? MELVELIX.Utilities.Utils.PriceHolder : string.Format("{0:N2}", nachtragTotal),
					Unterstrich1 = true,
					Unterstrich1Height = "2pt",
					Versandadresse = versand,
					Bauleitungsadresse = bauleitung,
					ReportHeaderImageUrl = headerimagepath,
					BetragWährung = string.Format("Betrag [{0}]", Währung)
				});

				// Only the summed addenda amount is recorded, not the individual addenda.
				debitorHolder.Nachtrag = nachtragTotal;

				// Unlabelled row that shows the running total after the addenda.
				HeaderReportDs.Add(new OfferteHeaderItem
				{
					Text = "",
					Masseinheit = "",
					FontName = fontName,
					PositionTitelSize = positionTitelSize + "pt",
					PositionTitelBold = positionTitelBold ?? false,
					PositionSize = positionSize + "pt",
					PositionBold = positionBold ?? false,
					Betrag = (Dokvorlage.dokvorlage_hidePrice ?? false) ? MELVELIX.Utilities.Utils.PriceHolder : string.Format("{0:N2}", totalSumme),
					Unterstrich1Height = "0pt",
					Versandadresse = versand,
					Bauleitungsadresse = bauleitung,
					ReportHeaderImageUrl = headerimagepath,
					BetragWährung = string.Format("Betrag [{0}]", Währung)
				});
			}

			// Deductions are applied in abzug_pos order, each to the running total left by the
			// ones before. A fixed value is subtracted as is; a fixed value with VAT is first
			// reduced to net, for example 108 at 8 % gives -100. Otherwise abzug_value is a
			// percentage: 2 on 5000 gives Round05(-100).
			foreach (var item in MELVELIX.Service.DBService.BDE.abzug.Where(o => o.projstrukt_id == ProjstruktId).OrderBy(o => o.abzug_pos).ToList())
			{
				double abzugBetrag;
				if (item.abzug_fix && item.abzug_mitMwst == false)
					abzugBetrag = -item.abzug_value;
				else if (item.abzug_fix && item.abzug_mitMwst)
					abzugBetrag = -(item.abzug_value / (1 + mwstProzent / 100)) ?? 0;
				else
					abzugBetrag = MELVELIX.Utilities.Utils.Round05(totalSumme * -(item.abzug_value / 100));

				// Each deduction lowers the running total before the next percentage is computed.
				totalSumme += abzugBetrag;
				// The percentage appears in the quantity column only for percentage deductions
				// with visible prices.
				HeaderReportDs.Add(new OfferteHeaderItem
				{
					Text = item.abzug_text,
					Masseinheit = item.abzug_fix ? "CHF" : "%",
					FontName = fontName,
					PositionTitelSize = positionTitelSize + "pt",
					PositionTitelBold = positionTitelBold ?? false,
					PositionSize = positionSize + "pt",
					PositionBold = positionBold ?? false,
					Menge = item.abzug_fix || Dokvorlage.dokvorlage_hidePrice == true ? null : (double?)item.abzug_value,
					Betrag = (Dokvorlage.dokvorlage_hidePrice ?? false) ? MELVELIX.Utilities.Utils.PriceHolder : string.Format("{0:N2}", abzugBetrag),
					Unterstrich1 = true,
					Unterstrich1Height = "2pt",
					Versandadresse = versand,
					Bauleitungsadresse = bauleitung,
					ReportHeaderImageUrl = headerimagepath,
					BetragWährung = string.Format("Betrag [{0}]", Währung)
				});

				// Holds only the most recent deduction, and a discount below replaces it again.
				debitorHolder.AbzügeDouble = abzugBetrag;

				HeaderReportDs.Add(new OfferteHeaderItem
				{
					Text = "",
					Masseinheit = "",
					FontName = fontName,
					PositionTitelSize = positionTitelSize + "pt",
					PositionTitelBold = positionTitelBold ?? false,
					PositionSize = positionSize + "pt",
					PositionBold = positionBold ?? false,
					Betrag = (Dokvorlage.dokvorlage_hidePrice ?? false) ? MELVELIX.Utilities.Utils.PriceHolder : string.Format("{0:N2}", totalSumme),
					Unterstrich1Height = "0pt",
					Versandadresse = versand,
					Bauleitungsadresse = bauleitung,
					ReportHeaderImageUrl = headerimagepath,
					BetragWährung = string.Format("Betrag [{0}]", Währung)
				});
			}
			// Unlike abzug_value, rabat is a fraction. For example 0.05 on 4900 gives
			// Round05(-245), and the row shows 5 as the percentage.
			if (rabat != 0 && rabat != null)
			{
				double? rabatSum = MELVELIX.Utilities.Utils.Round05(totalSumme * -rabat ?? 0);
				totalSumme += rabatSum;

				HeaderReportDs.Add(new OfferteHeaderItem
				{
					Text = "Rabatt",
					Masseinheit = "%",
					FontName = fontName,
					PositionTitelSize = positionTitelSize + "pt",
					PositionTitelBold = positionTitelBold ?? false,
					PositionSize = positionSize + "pt",
					PositionBold = positionBold ?? false,
					Menge = (Dokvorlage.dokvorlage_hidePrice ?? false) ? null : rabat * 100,
					Betrag = (Dokvorlage.dokvorlage_hidePrice ?? false) ? MELVELIX.Utilities.Utils.PriceHolder : string.Format("{0:N2}", rabatSum),
					Unterstrich1 = true,
					Unterstrich1Height = "2pt",
					Versandadresse = versand,
					Bauleitungsadresse = bauleitung,
					ReportHeaderImageUrl = headerimagepath,
					BetragWährung = string.Format("Betrag [{0}]", Währung)
				});

				debitorHolder.RabattStr = string.Format("{0:N2}", rabatSum);
				// A null rounded discount is recorded as 0.
				debitorHolder.AbzügeDouble = rabatSum ?? 0;

				HeaderReportDs.Add(new OfferteHeaderItem
				{
					Text = "",
					Masseinheit = "",
					FontName = fontName,
					PositionTitelSize = positionTitelSize + "pt",
					PositionTitelBold = positionTitelBold ?? false,
					PositionSize = positionSize + "pt",
					PositionBold = positionBold ?? false,
					Betrag = (Dokvorlage.dokvorlage_hidePrice ?? false) ? MELVELIX.Utilities.Utils.PriceHolder : string.Format("{0:N2}", totalSumme),
					Unterstrich1Height = "0pt",
					Versandadresse = versand,
					Bauleitungsadresse = bauleitung,
					ReportHeaderImageUrl = headerimagepath,
					BetragWährung = string.Format("Betrag [{0}]", Währung)
				});
			}

			// Starts as the net total after deductions and discount. Advance payments are then
			// subtracted, and later it becomes the gross total.
			double? totalweitereunterspalte = totalSumme;


			// Remembers the last advance row so that it can be underlined.
			OfferteHeaderItem headerakontoItem = null;

			//Akontorechnungen
			var akontoLastId = MELVELIX.Service.TableTxt.GetIdFromTxt("doktypeProj", "akontotemplate") ?? 0;
			// Advance invoices of the same structure, by invoice date and then payment date.
			var akontoList = MELVELIX.Service.DBService.BDE.dok.Where(o => o.projstrukt_id == ProjstruktId && o.txt_doktype_id == akontoLastId).OrderBy(o => o.dok_rechnungsDatum).ThenBy(o => o.dok_zahlungsDatum).ToList();

			foreach (var item in akontoList)
			{
				// A missing or zero stored VAT rate falls back to 8, and a missing VAT code falls
				// back to the current one.
				var akontoDebitorHolder = MELVELIX.Utilities.DebitorHolder.Load(item.dok_rechnung);
				double akontoMwstProz = akontoDebitorHolder?.MWSTProzent ?? 0;
				if (akontoMwstProz == 0)
					akontoMwstProz = 8;
				string akontoMwstName = akontoDebitorHolder?.MWSTName ?? mwstName;

				var akontotext = string.Format("Offene Akontorechnung vom {0:dd.MM.yyyy} exkl. MWST", item.dok_rechnungsDatum);

				// Gross to net: an advance of 1080 at 8 % gives 1080 / 1.08 = 1000. A non-zero
				// payment amount replaces the invoice amount, and the row text then uses the
				// payment date.
				var akontoMWST1 = 1 + akontoMwstProz / 100;
				double akontobetrag = (item.dok_rechnungsBetrag ?? 0) / akontoMWST1;
				if (item.dok_zahlungsBetrag != null && item.dok_zahlungsBetrag != 0)
				{
					akontotext = string.Format("Akontozahlung vom {0:dd.MM.yyyy} exkl. MWST", item.dok_zahlungsDatum);
					akontobetrag = (item.dok_zahlungsBetrag ?? 0) / akontoMWST1;
				}

				headerakontoItem = new OfferteHeaderItem
				{
					Text = akontotext,
					FontName = fontName,
					PositionTitelSize = positionTitelSize + "pt",
					PositionTitelBold = positionTitelBold ?? false,
					PositionSize = positionSize + "pt",
					PositionBold = positionBold ?? false,
					Betrag = (Dokvorlage.dokvorlage_hidePrice ?? false) ? MELVELIX.Utilities.Utils.PriceHolder : string.Format("{0:N2}", -akontobetrag),
					Unterstrich1 = false,
					Unterstrich1Height = "2pt",
					Versandadresse = versand,
					Bauleitungsadresse = bauleitung,
					ReportHeaderImageUrl = headerimagepath,
					BetragWährung = string.Format("Betrag [{0}]", Währung)
				};

				HeaderReportDs.Add(headerakontoItem);
				// Advances reduce only this total, not totalSumme, so the cash discount below is
				// still based on the amount before advances.
				totalweitereunterspalte -= akontobetrag;
				debitorHolder.AkontoItems.Add(new MELVELIX.Utilities.AkontoItem { Betrag = akontobetrag, MwstValue = akontoMwstProz, MWSTName = akontoMwstName });
			}

			//Total Zeile
			if (headerakontoItem != null)
			{
				// The Total row appears only when at least one advance exists and shows the net
				// amount after advances.
				headerakontoItem.Unterstrich1 = true;
				HeaderReportDs.Add(new OfferteHeaderItem
				{
					Text = "Total",
					Masseinheit = "",
					FontName = fontName,
					PositionTitelSize = positionTitelSize + "pt",
					PositionTitelBold = positionTitelBold ?? false,
					PositionSize = positionSize + "pt",
					PositionBold = positionBold ?? false,
					Betrag = (Dokvorlage.dokvorlage_hidePrice ?? false) ? MELVELIX.Utilities.Utils.PriceHolder : string.Format("{0:N2}", totalweitereunterspalte),
					Unterstrich1Height = "0pt",
					Versandadresse = versand,
					Bauleitungsadresse = bauleitung,
					ReportHeaderImageUrl = headerimagepath,
					BetragWährung = string.Format("Betrag [{0}]", Währung)
				});
			}

			// Despite its name, this holds the net amount after advances, before VAT. The cash
			// discount figure below uses it.
			double? totalincludingmwst = totalweitereunterspalte;

			// VAT and the gross total are added only when the subtotal was shown.
			if (showzwischensumme)
			{
				double totaltemp;
				// With Prirero, VAT is charged only on the taxable section sums, and the
				// non-taxable sum is added without VAT. Otherwise, VAT applies to the whole net
				// total after advance payments.
				if (MELVELIX.Service.TableTxt.Prirero)
				{
					// Example: taxable 1000 and non-taxable 200 at 8 % give 80 VAT and 1280 gross.
					// This figure is built only from the section sums, so addenda, deductions,
					// discount and advances do not enter it.
					totaltemp = summeWithMWST + summeWithOutMWST;
					double mwstValue = (summeWithMWST * mwstProzent) / 100 ?? 0;
					totalweitereunterspalte = summeWithOutMWST + summeWithMWST + mwstValue;
				}
				else
				{
					// The base is the net amount after advances, and VAT is charged on all of it.
					totaltemp = totalincludingmwst ?? 0;
					double mwstValue = (totalweitereunterspalte * mwstProzent) / 100 ?? 0;
					totalweitereunterspalte = totalweitereunterspalte + mwstValue;
				}

				// The VAT shown is the rounded gross total minus the net base, so any change from
				// Round10 ends up in the VAT amount.
				totalweitereunterspalte = MELVELIX.Utilities.Utils.Round10(totalweitereunterspalte);
				double tmptotal = totaltemp;
				double? mwstSatzCalculated = totalweitereunterspalte - tmptotal;
				mwstSatzCalculated = System.Math.Round((double)mwstSatzCalculated, 2);

				HeaderReportDs.Add(new OfferteHeaderItem
				{
					Text = (summeWithOutMWST == 0) ? "MWST" : string.Format("MWST auf den Betrag {0:N2}", summeWithMWST),
					Masseinheit = "%",
					FontName = fontName,
					PositionTitelSize = positionTitelSize + "pt",
					PositionTitelBold = positionTitelBold ?? false,
					PositionSize = positionSize + "pt",
					PositionBold = positionBold ?? false,
					Menge = mwstProzent,
					Betrag = (Dokvorlage.dokvorlage_hidePrice ?? false) ? MELVELIX.Utilities.Utils.PriceHolder : string.Format("{0:N2}", mwstSatzCalculated),
					Unterstrich1 = true,
					Unterstrich1Height = "2pt",
					Versandadresse = versand,
					Bauleitungsadresse = bauleitung,
					ReportHeaderImageUrl = headerimagepath,
					BetragWährung = string.Format("Betrag [{0}]", Währung)
				});

				// A null rate is stored as 0.
				debitorHolder.MWSTProzent = mwstProzent ?? 0;
				debitorHolder.MWSTBetragStr = string.Format("{0:N2}", mwstSatzCalculated);
			}

			// Gross total when the VAT row was shown, otherwise the net amount after advances.
			string totaltxt = string.Format("{0:N2}", totalweitereunterspalte);

			// Closing row, labelled with the VAT rate when VAT was added.
			HeaderReportDs.Add(new OfferteHeaderItem
			{
				Text = showzwischensumme ? string.Format("Total inkl. {0} % MWST", mwstProzent) : "Total",
				FontName = fontName,
				PositionTitelSize = positionTitelSize + "pt",
				PositionTitelBold = positionTitelBold ?? false,
				PositionSize = positionSize + "pt",
				PositionBold = positionBold ?? false,
				Betrag = (Dokvorlage.dokvorlage_hidePrice ?? false) ? MELVELIX.Utilities.Utils.PriceHolder : totaltxt,
				Unterstrich1 = true,
				Unterstrich1Height = "2pt",
				Versandadresse = versand,
				Bauleitungsadresse = bauleitung,
				ReportHeaderImageUrl = headerimagepath,
				BetragWährung = string.Format("Betrag [{0}]", Währung)
			});


			// Skontoinformationen ergänzen (falls es was auszubezahlen gibt)
			System.DateTime date = rechnungsdatum;
			// These stay empty unless payment terms exist, and the footer placeholders are then
			// replaced with empty text.
			string fristRG = "";
			string datumRG = "";
			string fristSkonto = "";
			string datumSkonto = "";
			string skontoinfo = "";
			string skontobetrag = "";
			string mwstbetrag = "";
			// Net total before advances, used for the footer total placeholder.
			string total = string.Format("{0:N2}", totalSumme);

			QrZahlbarBis = null;
			// Payment and cash discount dates count from the invoice date. A cash discount is only
			// used when a payment term exists as well.
			if (rabatFristRg != null && rabatFristRg != 0)
			{
				fristRG = string.Format("{0}", rabatFristRg);
				datumRG = string.Format("{0:dd.MM.yyyy}", date.AddDays((int)rabatFristRg));
				QrZahlbarBis = date.AddDays((int)rabatFristRg);

				if (skonto != null && skonto != 0 && skontoFristTg != null && skontoFristTg != 0)
				{
					fristSkonto = string.Format("{0}", skontoFristTg);
					datumSkonto = string.Format("{0:dd.MM.yyyy}", date.AddDays((int)skontoFristTg));
					skontoinfo = string.Format("{0}", skonto * 100);
					// The cash discount is on the running net total, for example 0.02 on 5000
					// gives Round05(-100). The skonto fraction is shown times 100.
					double noSkonto = MELVELIX.Utilities.Utils.Round05(totalSumme * -skonto ?? 0);
					skontobetrag = string.Format("{0:N2}", noSkonto);
					// The cash discount is applied to the net amount after advances and then VAT
					// is added: (4000 - 100) × 1.08 = 4212 before Round05.
					double mwstskonto = MELVELIX.Utilities.Utils.Round05((totalincludingmwst + noSkonto) * (1 + mwstProzent / 100));
					mwstbetrag = string.Format("{0:N2}", mwstskonto);

					debitorHolder.SkontoProzent = skonto ?? 0;
					debitorHolder.SkontoBetragStr = skontobetrag;
					debitorHolder.SkontoAnzahlTage = skontoFristTg ?? 0;
				}
			}

			// Skontoinformationen in Fusszeile ersetzen
			footerzeile = MELVELIX.Utilities.Utils.ReplaceReportBez(footerzeile, fristRG, datumRG, fristSkonto, datumSkonto, skontoinfo, totaltxt, skontobetrag, mwstbetrag, total);

			// Bild als HTML aufbauen, mit festen Grössen
			// headerzeile
			var pwindow = new MELVELIX.View.PrintWindow(headerzeile, 100, 730);
			// Cash discount placeholders in the footer are replaced before rendering. One window
			// renders each text in turn through SetText, Show and CreateImage, and each PNG is
			// named by kind and ProjstruktId, so runs for the same structure overwrite the same
			// files.
			double headerImageWidth;
			double headerImageHeight;
			string headerTmpfile = MELVELIX.Utilities.Utils.GetTmpPath() + "Header" + ProjstruktId + ".png";
			pwindow.Show();
			pwindow.CreateImage(headerTmpfile, out headerImageWidth, out headerImageHeight);

			// footerzeile
			pwindow.SetText(footerzeile, 40, 730);
			double footerImageWidth;
			double foterImageHeight;
			string footerTmpfile = MELVELIX.Utilities.Utils.GetTmpPath() + "Footer" + ProjstruktId + ".png";
			pwindow.Show();
			pwindow.CreateImage(footerTmpfile, out footerImageWidth, out foterImageHeight);

			// Scales the rendered height to a width of 524 pt while keeping the aspect ratio: 1048
			// by 200 gives 100 pt. The invariant culture keeps the decimal point a dot.
			double tmp = headerImageHeight / (headerImageWidth / 524);
			string headerImageHeightStr = tmp.ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt";

			tmp = foterImageHeight / (footerImageWidth / 524);
			string footerImageHeightStr = tmp.ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt";

			// Every row carries the same header and footer images, because the report reads them
			// per row.
			foreach (var rowitem in HeaderReportDs)
			{
				rowitem.HeaderHTMLImage = headerTmpfile;
				rowitem.HeaderHTMLImageWidth = "524pt";
				rowitem.HeaderHTMLImageHeight = headerImageHeightStr;
				rowitem.FooterHTMLImage = footerTmpfile;
				rowitem.FooterHTMLImageWidth = "524pt";
				rowitem.FooterHTMLImageHeight = footerImageHeightStr;
				rowitem.FooterImage = FooterImage;
			}

			// Versandadresse
			MELVELIX.Reporting.VersandadresseDataSource.AdressList.Clear();
			// Both address lists are cleared on every run, and they get one item only when their
			// flag survived the template check.
			if (versand)
			{
				pwindow.SetText(versandadresse, 40, 730);
				string versandimagetmpfile = MELVELIX.Utilities.Utils.GetTmpPath() + "Versandadresse" + ProjstruktId + ".png";
				pwindow.Show();
				pwindow.CreateImage(versandimagetmpfile, out double versandImageWidth, out double versandImageHeight);
				MELVELIX.Reporting.VersandadresseDataSource.AdressList.Add(new MELVELIX.Reporting.VersandadresseItem
				{
					VersandadresseHTMLImage = versandimagetmpfile,
					VersandadresseHTMLImageWidth = "524pt",
					VersandadresseHTMLImageHeight = (versandImageHeight / (versandImageWidth / 524)).ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt"
				});
			}

			MELVELIX.Reporting.BauleitungsadresseDataSource.AdressList.Clear();
			if (bauleitung)
			{
				pwindow.SetText(bauleitungsadresse, 40, 730);
				string bauleitungTmpfile = MELVELIX.Utilities.Utils.GetTmpPath() + "Bauleitungsadresse" + ProjstruktId + ".png";
				pwindow.Show();
				pwindow.CreateImage(bauleitungTmpfile, out double bauleitungImageWidth, out double bauleitungImageHeight);
				// The bauleitung image reuses VersandadresseItem and the same 524 pt scaling.
				MELVELIX.Reporting.BauleitungsadresseDataSource.AdressList.Add(new MELVELIX.Reporting.VersandadresseItem
				{
					VersandadresseHTMLImage = bauleitungTmpfile,
					VersandadresseHTMLImageWidth = "524pt", 
					VersandadresseHTMLImageHeight = (bauleitungImageHeight / (bauleitungImageWidth / 524)).ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt"
				});
			}
			// Closed only after the last CreateImage, because all renders share this window.
			pwindow.Close();


			// The final total, gross when VAT was added, becomes the invoice amount in the
			// breakdown.
			debitorHolder.Rechnungsbetrag = totalweitereunterspalte ?? 0;
			debitorHolder.Rechnungsdatum = rechnungsdatum;

			// Dok-Informationen soeichern oder ergänzen
			if (Dok == null)
			{
				// A new document gets today as its creation and invoice date, the final total, the
				// active status and the serialized breakdown.
				Dok = new BDEModel.dok
				{
					proj_id = ProjId,
					projstrukt_id = ProjstruktId,
					dok_erstelldatum = System.DateTime.Today,
					dok_rechnungsDatum = System.DateTime.Today,
					dok_rechnungsBetrag = totalweitereunterspalte,
					txt_status_id = MELVELIX.Service.TableTxt.GetDokStatusAktivId(),
					dok_rechnung = debitorHolder.Save(),
					adr_id_kunde = AdrId,
					mandant_id = MandantId
				};
				// Must run after Dok is assigned, since it writes the template fields and texts
				// onto it.
				InitDok(headerzeileDok, footerzeileDok, docTypeName);

				lock (MELVELIX.Service.TableLock.dok_lock)
				{
					// Insert and save happen under the same lock as the lookup.
					MELVELIX.Service.DBService.BDE.AddTodok(Dok);
					MELVELIX.Service.DBService.BDE.SaveChanges();
				}

				// Announces the new document together with the id assigned on save.
				MELVELIX.Utilities.UpdateEvents.ChangeProjektDokument(Dok, Dok.dok_id);//Konsolidierte Belegsicht
			}
			else
			{
				// A recalculation refreshes only the breakdown, the customer address and the
				// mandant, and keeps the stored amount and texts.
				if (onlyRecalc)
				{
					Dok.dok_rechnung = debitorHolder.Save();
					Dok.adr_id_kunde = AdrId;
					Dok.mandant_id = MandantId;
				}
				else
				{
					// Template fields and texts are only rewritten after the user agreed to the
					// overwrite.
					if (editDoc)
						InitDok(headerzeileDok, footerzeileDok, docTypeName);

					Dok.dok_rechnungsBetrag = totalweitereunterspalte;
					Dok.dok_rechnung = debitorHolder.Save();
					Dok.adr_id_kunde = AdrId;
					Dok.mandant_id = MandantId;
					// A full update also clears dok_inserted.
					Dok.dok_inserted = null;
				}

				lock (MELVELIX.Service.TableLock.dok_lock)
				{
					// Update and save happen under the shared document lock.
					MELVELIX.Service.DBService.BDE.UpdateObject(Dok);
					MELVELIX.Service.DBService.BDE.SaveChanges();
				}
			}

			return true;
		}

		/// <summary>
		/// Joins the four parts with line breaks. A break is added only when text came before and
		/// the next part is not empty, so ("A", null, "C", "D") gives three lines A, C, D, and
		/// empty leading parts leave no leading break.
		/// </summary>
		private static string GetAdresse(string adrz1, string adrz2, string adrz3, string adrz4)
		{
			string adresse = adrz1;
			if (!string.IsNullOrEmpty(adresse) && !string.IsNullOrEmpty(adrz2))
				adresse += System.Environment.NewLine;
			adresse += adrz2;
			if ((!string.IsNullOrEmpty(adresse) && !string.IsNullOrEmpty(adrz3)))
				adresse += System.Environment.NewLine;
			adresse += adrz3;
			if ((!string.IsNullOrEmpty(adresse) && !string.IsNullOrEmpty(adrz4)))
				adresse += System.Environment.NewLine;
			adresse += adrz4;
			return adresse;
		}

		/// <summary>
		/// Needs Dok and Dokvorlage to be set. It copies the template id and document type, stores
		/// the placeholder-processed texts and derives the name from the document type text.
		/// </summary>
		private static void InitDok(string headerzeile, string footerzeile, string dokName)
		{
			Dok.dokvorlage_id = Dokvorlage.dokvorlage_id;
			Dok.txt_doktype_id = Dokvorlage.txt_doktype_id;
			Dok.dok_headerzeile = headerzeile;
			Dok.dok_footerzeile = footerzeile;
			Dok.dok_name = MELVELIX.Utilities.Utils.GetDokName(dokName);
		}
	}
}
