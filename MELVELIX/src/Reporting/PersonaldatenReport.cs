/*
 * Builds two Telerik reports in code: a per-person sheet grouped by PerId over the Personaldaten
 * member of PersonaldatenDataSource, and the yearly booking table embedded as a sub report in that
 * sheet's group footer. The group header prints image and title, and the detail prints the
 * labelled personal data, expense, hours and holiday figures. When the footer's sub report is
 * processed, its NeedDataSource handler reads PerId from the current group row and asks
 * PersonaldatenDataSource to load that person's bookings. It then hands the shared Buchungen
 * collection to the inner report. Loading and assigning must happen in that order within one call,
 * because the next group's load replaces the same shared collection.
 */
using System;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Personnel data sheet, one page per person: personal data, expenses, hours and holiday
    /// balance of the month, and the bookings of the year by month.
    /// </summary>
    public class PersonaldatenReport : Telerik.Reporting.Report
    {
        public PersonaldatenReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The bookings are loaded for the person of the current group, so each sheet shows its own.
        /// </summary>
        private void subReport1_NeedDataSource(object sender, EventArgs e)
        {
            // The sender is the processing instance of the sub report, not the definition item
            // subReport1; only it carries the DataObject of the group row being rendered.
            var subReport = (Telerik.Reporting.Processing.SubReport)sender;
            // The unboxing cast throws if PerId is null or not a boxed int; the load replaces
            // whatever Buchungen held for the previous person.
            PersonaldatenDataSource.LoadBuchungen((int)subReport.DataObject["PerId"]);
            // Setting the rows on the processing InnerReport feeds just this rendering, leaving
            // the single PersonaldatenBuchungenReport definition unchanged for the other groups.
            subReport.InnerReport.DataSource = PersonaldatenDataSource.Buchungen;
        }

        #region Component Designer generated code
        /// <summary>
        /// Detail rows sit on a 0.5 cm grid, with left labels at 0 cm and values at 3.5 cm, and
        /// right labels at 9.25 cm and values at 12.75 cm. The detail height of 14.55 cm ends
        /// exactly at the bottom of FerienKommentar (14.05 + 0.5). Money and hour values use N2, so
        /// 12.5 prints as 12.50. The NeedDataSource hook is what gives the sub report its rows.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.pictureBox1 = new PictureBox { Name = "pictureBox1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(1.5D)), Sizing = ImageSizeMode.ScaleProportional };
            this.pictureBox1.Bindings.AddRange(new[] { new Binding("Value", "=Fields.Image") });
            this.Titel = new TextBox { Name = "Titel", Location = new PointU(Unit.Cm(0D), Unit.Cm(1.6D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.7D)), Value = "= Fields.PersonaldatenblattMonat", Style = { Font = { Bold = true, Size = Unit.Point(14D) } } };
            this.PersonalNummerLabel = new TextBox { Name = "PersonalNummerLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Personalnummer:" };
            this.PersonalNummer = new TextBox { Name = "PersonalNummer", Location = new PointU(Unit.Cm(3.5D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(5.5D), Unit.Cm(0.5D)), Value = "= Fields.PersonalNummer" };
            this.KürzelLabel = new TextBox { Name = "KürzelLabel", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Kürzel:" };
            this.Kürzel = new TextBox { Name = "Kürzel", Location = new PointU(Unit.Cm(12.75D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.Kürzel" };
            this.NameLabel = new TextBox { Name = "NameLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.5D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Name:" };
            this.NameBox = new TextBox { Name = "NameBox", Location = new PointU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Size = new SizeU(Unit.Cm(5.5D), Unit.Cm(0.5D)), Value = "= Fields.Name" };
            this.GeschlechtLabel = new TextBox { Name = "GeschlechtLabel", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(0.5D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Geschlecht:" };
            this.Geschlecht = new TextBox { Name = "Geschlecht", Location = new PointU(Unit.Cm(12.75D), Unit.Cm(0.5D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.Geschlecht" };
            this.StrasseLabel = new TextBox { Name = "StrasseLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(1D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Strasse:" };
            this.Strasse = new TextBox { Name = "Strasse", Location = new PointU(Unit.Cm(3.5D), Unit.Cm(1D)), Size = new SizeU(Unit.Cm(5.5D), Unit.Cm(0.5D)), Value = "= Fields.Strasse" };
            this.ZivilstandLabel = new TextBox { Name = "ZivilstandLabel", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(1D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Zivilstand:" };
            this.Zivilstand = new TextBox { Name = "Zivilstand", Location = new PointU(Unit.Cm(12.75D), Unit.Cm(1D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.Zivilstand" };
            this.PLZWohnortLabel = new TextBox { Name = "PLZWohnortLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(1.5D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "PLZ/Ort:" };
            this.PLZWohnort = new TextBox { Name = "PLZWohnort", Location = new PointU(Unit.Cm(3.5D), Unit.Cm(1.5D)), Size = new SizeU(Unit.Cm(5.5D), Unit.Cm(0.5D)), Value = "= Fields.PLZWohnort" };
            this.AHVLabel = new TextBox { Name = "AHVLabel", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(1.5D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "AHV-Nr.:" };
            this.AHV = new TextBox { Name = "AHV", Location = new PointU(Unit.Cm(12.75D), Unit.Cm(1.5D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.AHV" };
            this.TelefonPMLabel = new TextBox { Name = "TelefonPMLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(2D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Telefon P/M:" };
            this.TelefonPM = new TextBox { Name = "TelefonPM", Location = new PointU(Unit.Cm(3.5D), Unit.Cm(2D)), Size = new SizeU(Unit.Cm(5.5D), Unit.Cm(0.5D)), Value = "= Fields.TelefonPM" };
            this.GeburiUndOrtLabel = new TextBox { Name = "GeburiUndOrtLabel", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(2D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Geburtsdatum/Ort:" };
            this.GeburiUndOrt = new TextBox { Name = "GeburiUndOrt", Location = new PointU(Unit.Cm(12.75D), Unit.Cm(2D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.GeburiUndOrt" };
            this.TelefonIGLabel = new TextBox { Name = "TelefonIGLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(2.5D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Telefon I/G:" };
            this.TelefonIG = new TextBox { Name = "TelefonIG", Location = new PointU(Unit.Cm(3.5D), Unit.Cm(2.5D)), Size = new SizeU(Unit.Cm(5.5D), Unit.Cm(0.5D)), Value = "= Fields.TelefonIG" };
            this.HeimatortLabel = new TextBox { Name = "HeimatortLabel", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(2.5D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Heimatort:" };
            this.Heimatort = new TextBox { Name = "Heimatort", Location = new PointU(Unit.Cm(12.75D), Unit.Cm(2.5D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.Heimatort" };
            this.EmailPLabel = new TextBox { Name = "EmailPLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(3D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "E-Mail privat:" };
            this.EmailP = new TextBox { Name = "EmailP", Location = new PointU(Unit.Cm(3.5D), Unit.Cm(3D)), Size = new SizeU(Unit.Cm(5.5D), Unit.Cm(0.5D)), Value = "= Fields.EmailP" };
            this.EinAustrittLabel = new TextBox { Name = "EinAustrittLabel", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(3D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Ein-/Austritt:" };
            this.EinAustritt = new TextBox { Name = "EinAustritt", Location = new PointU(Unit.Cm(12.75D), Unit.Cm(3D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.EinAustritt" };
            this.EmailGLabel = new TextBox { Name = "EmailGLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(3.5D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "E-Mail Geschäft:" };
            this.EmailG = new TextBox { Name = "EmailG", Location = new PointU(Unit.Cm(3.5D), Unit.Cm(3.5D)), Size = new SizeU(Unit.Cm(5.5D), Unit.Cm(0.5D)), Value = "= Fields.EmailG" };
            this.AnstellungLabel = new TextBox { Name = "AnstellungLabel", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(3.5D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Anstellung:" };
            this.Anstellung = new TextBox { Name = "Anstellung", Location = new PointU(Unit.Cm(12.75D), Unit.Cm(3.5D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.Anstellung" };
            this.ProduktivLabel = new TextBox { Name = "ProduktivLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(4D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Produktiv:" };
            this.Produktiv = new TextBox { Name = "Produktiv", Location = new PointU(Unit.Cm(3.5D), Unit.Cm(4D)), Size = new SizeU(Unit.Cm(5.5D), Unit.Cm(0.5D)), Value = "= Fields.Produktiv" };
            this.AusbildungLabel = new TextBox { Name = "AusbildungLabel", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(4D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Ausbildung:" };
            this.Ausbildung = new TextBox { Name = "Ausbildung", Location = new PointU(Unit.Cm(12.75D), Unit.Cm(4D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.Ausbildung" };
            this.BemerkungenLabel = new TextBox { Name = "BemerkungenLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(4.5D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Bemerkungen:" };
            this.Bemerkungen = new TextBox { Name = "Bemerkungen", Location = new PointU(Unit.Cm(3.5D), Unit.Cm(4.5D)), Size = new SizeU(Unit.Cm(15D), Unit.Cm(0.5D)), Value = "= Fields.Bemerkungen", CanGrow = true };
            this.SpesenTitel = new TextBox { Name = "SpesenTitel", Location = new PointU(Unit.Cm(0D), Unit.Cm(5.3D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), Value = "= Fields.SpesenFuer", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.MittagLabel = new TextBox { Name = "MittagLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(5.85D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "= Fields.MittagMalKosten" };
            this.Mittag = new TextBox { Name = "Mittag", Location = new PointU(Unit.Cm(6D), Unit.Cm(5.85D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Mittag", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.KilometerLabel = new TextBox { Name = "KilometerLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(6.35D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "= Fields.KilometerMalKosten" };
            this.Kilometer = new TextBox { Name = "Kilometer", Location = new PointU(Unit.Cm(6D), Unit.Cm(6.35D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Kilometer", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.SpesenLabel = new TextBox { Name = "SpesenLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(6.85D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Spesen" };
            this.Spesen = new TextBox { Name = "Spesen", Location = new PointU(Unit.Cm(6D), Unit.Cm(6.85D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Spesen", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.SaldoSpesenLabel = new TextBox { Name = "SaldoSpesenLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(7.35D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Saldo Spesen", Style = { Font = { Bold = true } } };
            this.SaldoSpesen = new TextBox { Name = "SaldoSpesen", Location = new PointU(Unit.Cm(6D), Unit.Cm(7.35D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.SaldoSpesen", Format = "{0:N2}", Style = { Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.StdTitel = new TextBox { Name = "StdTitel", Location = new PointU(Unit.Cm(0D), Unit.Cm(8.15D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), Value = "= 'Stunden bis ' + Fields.StundenabrechnungBis", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.StdSollstundenLabel = new TextBox { Name = "StdSollstundenLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(8.7D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Sollstunden" };
            this.StdSollstunden = new TextBox { Name = "StdSollstunden", Location = new PointU(Unit.Cm(6D), Unit.Cm(8.7D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Sollstunden", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.StdIstStundenLabel = new TextBox { Name = "StdIstStundenLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(9.2D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Iststunden" };
            this.StdIstStunden = new TextBox { Name = "StdIstStunden", Location = new PointU(Unit.Cm(6D), Unit.Cm(9.2D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.IstStunden", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.StdUeberstundenVorjahrLabel = new TextBox { Name = "StdUeberstundenVorjahrLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(9.7D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Überstunden Vorjahr" };
            this.StdUeberstundenVorjahr = new TextBox { Name = "StdUeberstundenVorjahr", Location = new PointU(Unit.Cm(6D), Unit.Cm(9.7D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.UeberstundenVorjahr", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.StdAusbezahlteUeberstundenLabel = new TextBox { Name = "StdAusbezahlteUeberstundenLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(10.2D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Ausbezahlte Überstunden" };
            this.StdAusbezahlteUeberstunden = new TextBox { Name = "StdAusbezahlteUeberstunden", Location = new PointU(Unit.Cm(6D), Unit.Cm(10.2D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.AusbezahlteUeberstunden", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.StdSaldoUeberstundenLabel = new TextBox { Name = "StdSaldoUeberstundenLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(10.7D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Saldo Überstunden" };
            this.StdSaldoUeberstunden = new TextBox { Name = "StdSaldoUeberstunden", Location = new PointU(Unit.Cm(6D), Unit.Cm(10.7D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.SaldoUeberstunden", Format = "{0:N2}", Style = { Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.FerTitel = new TextBox { Name = "FerTitel", Location = new PointU(Unit.Cm(0D), Unit.Cm(11.5D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), Value = "= 'Ferien bis ' + Fields.FerienabrechnungBis", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.FerFerienguthabenLabel = new TextBox { Name = "FerFerienguthabenLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(12.05D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Ferienguthaben" };
            this.FerFerienguthaben = new TextBox { Name = "FerFerienguthaben", Location = new PointU(Unit.Cm(6D), Unit.Cm(12.05D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Ferienguthaben", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.FerFerienguthabenVorjahrLabel = new TextBox { Name = "FerFerienguthabenVorjahrLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(12.55D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Ferienguthaben Vorjahr" };
            this.FerFerienguthabenVorjahr = new TextBox { Name = "FerFerienguthabenVorjahr", Location = new PointU(Unit.Cm(6D), Unit.Cm(12.55D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.FerienguthabenVorjahr", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.FerFerienbezugLabel = new TextBox { Name = "FerFerienbezugLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(13.05D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Ferienbezug" };
            this.FerFerienbezug = new TextBox { Name = "FerFerienbezug", Location = new PointU(Unit.Cm(6D), Unit.Cm(13.05D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Ferienbezug", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.FerSaldoFerienLabel = new TextBox { Name = "FerSaldoFerienLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(13.55D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Saldo Ferien" };
            this.FerSaldoFerien = new TextBox { Name = "FerSaldoFerien", Location = new PointU(Unit.Cm(6D), Unit.Cm(13.55D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.SaldoFerien", Format = "{0:N2}", Style = { Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.FerienKommentar = new TextBox { Name = "FerienKommentar", Location = new PointU(Unit.Cm(0D), Unit.Cm(14.05D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), Value = "= Fields.FerienKommentar", CanGrow = true, CanShrink = true };
            this.subReport1 = new SubReport { Name = "subReport1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.2D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), ReportSource = new InstanceReportSource { ReportDocument = new PersonaldatenBuchungenReport() } };
            this.subReport1.NeedDataSource += new System.EventHandler(this.subReport1_NeedDataSource);
            this.groupHeaderSection = new GroupHeaderSection { Name = "groupHeaderSection", Height = Unit.Cm(2.4D), Items = { this.pictureBox1, this.Titel } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(14.55D), Items = { this.PersonalNummerLabel, this.PersonalNummer, this.KürzelLabel, this.Kürzel, this.NameLabel, this.NameBox, this.GeschlechtLabel, this.Geschlecht, this.StrasseLabel, this.Strasse, this.ZivilstandLabel, this.Zivilstand, this.PLZWohnortLabel, this.PLZWohnort, this.AHVLabel, this.AHV, this.TelefonPMLabel, this.TelefonPM, this.GeburiUndOrtLabel, this.GeburiUndOrt, this.TelefonIGLabel, this.TelefonIG, this.HeimatortLabel, this.Heimatort, this.EmailPLabel, this.EmailP, this.EinAustrittLabel, this.EinAustritt, this.EmailGLabel, this.EmailG, this.AnstellungLabel, this.Anstellung, this.ProduktivLabel, this.Produktiv, this.AusbildungLabel, this.Ausbildung, this.BemerkungenLabel, this.Bemerkungen, this.SpesenTitel, this.MittagLabel, this.Mittag, this.KilometerLabel, this.Kilometer, this.SpesenLabel, this.Spesen, this.SaldoSpesenLabel, this.SaldoSpesen, this.StdTitel, this.StdSollstundenLabel, this.StdSollstunden, this.StdIstStundenLabel, this.StdIstStunden, this.StdUeberstundenVorjahrLabel, this.StdUeberstundenVorjahr, this.StdAusbezahlteUeberstundenLabel, this.StdAusbezahlteUeberstunden, this.StdSaldoUeberstundenLabel, this.StdSaldoUeberstunden, this.FerTitel, this.FerFerienguthabenLabel, this.FerFerienguthaben, this.FerFerienguthabenVorjahrLabel, this.FerFerienguthabenVorjahr, this.FerFerienbezugLabel, this.FerFerienbezug, this.FerSaldoFerienLabel, this.FerSaldoFerien, this.FerienKommentar } };
            this.groupFooterSection = new GroupFooterSection { Name = "groupFooterSection", Height = Unit.Cm(0.8D), PageBreak = PageBreak.After, Items = { this.subReport1 } };
            this.DataSource = new ObjectDataSource { Name = "PersonaldatenDS", DataSource = typeof(PersonaldatenDataSource), DataMember = "Personaldaten" };
            this.Groups.Add(new Group { Name = "groupPerson", GroupHeader = this.groupHeaderSection, GroupFooter = this.groupFooterSection, Groupings = { new Grouping("=Fields.PerId") } });
            this.Items.AddRange(new ReportItemBase[] { this.groupHeaderSection, this.detail, this.groupFooterSection });
            this.Name = "PersonaldatenReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private GroupHeaderSection groupHeaderSection;
        private PictureBox pictureBox1;
        private TextBox Titel;
        private DetailSection detail;
        private TextBox PersonalNummerLabel;
        private TextBox PersonalNummer;
        private TextBox KürzelLabel;
        private TextBox Kürzel;
        private TextBox NameLabel;
        private TextBox NameBox;
        private TextBox GeschlechtLabel;
        private TextBox Geschlecht;
        private TextBox StrasseLabel;
        private TextBox Strasse;
        private TextBox ZivilstandLabel;
        private TextBox Zivilstand;
        private TextBox PLZWohnortLabel;
        private TextBox PLZWohnort;
        private TextBox AHVLabel;
        private TextBox AHV;
        private TextBox TelefonPMLabel;
        private TextBox TelefonPM;
        private TextBox GeburiUndOrtLabel;
        private TextBox GeburiUndOrt;
        private TextBox TelefonIGLabel;
        private TextBox TelefonIG;
        private TextBox HeimatortLabel;
        private TextBox Heimatort;
        private TextBox EmailPLabel;
        private TextBox EmailP;
        private TextBox EinAustrittLabel;
        private TextBox EinAustritt;
        private TextBox EmailGLabel;
        private TextBox EmailG;
        private TextBox AnstellungLabel;
        private TextBox Anstellung;
        private TextBox ProduktivLabel;
        private TextBox Produktiv;
        private TextBox AusbildungLabel;
        private TextBox Ausbildung;
        private TextBox BemerkungenLabel;
        private TextBox Bemerkungen;
        private TextBox SpesenTitel;
        private TextBox MittagLabel;
        private TextBox Mittag;
        private TextBox KilometerLabel;
        private TextBox Kilometer;
        private TextBox SpesenLabel;
        private TextBox Spesen;
        private TextBox SaldoSpesenLabel;
        private TextBox SaldoSpesen;
        private TextBox StdTitel;
        private TextBox StdSollstundenLabel;
        private TextBox StdSollstunden;
        private TextBox StdIstStundenLabel;
        private TextBox StdIstStunden;
        private TextBox StdUeberstundenVorjahrLabel;
        private TextBox StdUeberstundenVorjahr;
        private TextBox StdAusbezahlteUeberstundenLabel;
        private TextBox StdAusbezahlteUeberstunden;
        private TextBox StdSaldoUeberstundenLabel;
        private TextBox StdSaldoUeberstunden;
        private TextBox FerTitel;
        private TextBox FerFerienguthabenLabel;
        private TextBox FerFerienguthaben;
        private TextBox FerFerienguthabenVorjahrLabel;
        private TextBox FerFerienguthabenVorjahr;
        private TextBox FerFerienbezugLabel;
        private TextBox FerFerienbezug;
        private TextBox FerSaldoFerienLabel;
        private TextBox FerSaldoFerien;
        private TextBox FerienKommentar;
        private GroupFooterSection groupFooterSection;
        private SubReport subReport1;
    }

    /// <summary>
    /// Bookings of one person for a year, one row per kind of hours with the twelve months and the
    /// total; the rows are handed over by the report that shows it.
    /// </summary>
    public class PersonaldatenBuchungenReport : Telerik.Reporting.Report
    {
        public PersonaldatenBuchungenReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Thirteen value columns of 1.18 cm start at 3.08 cm, each following the last, so Total
        /// spans 17.24 to 18.42 cm, inside the 18.5 cm width; header and detail boxes share these
        /// edges. Each detail box binds its background to the row's BackgroundColor, so one field
        /// colours the whole line.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.BuchungTitel = new TextBox { Name = "BuchungTitel", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), Value = "= Fields.BuchungTitel", Style = { Font = { Bold = true } } };
            this.hArbeitsart = new TextBox { Name = "hArbeitsart", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(3.08D), Unit.Cm(0.5D)), Value = "Art", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hJan = new TextBox { Name = "hJan", Location = new PointU(Unit.Cm(3.08D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.5D)), Value = "Jan", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hFeb = new TextBox { Name = "hFeb", Location = new PointU(Unit.Cm(4.26D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.5D)), Value = "Feb", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hMar = new TextBox { Name = "hMar", Location = new PointU(Unit.Cm(5.44D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.5D)), Value = "Mar", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hApr = new TextBox { Name = "hApr", Location = new PointU(Unit.Cm(6.62D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.5D)), Value = "Apr", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hMai = new TextBox { Name = "hMai", Location = new PointU(Unit.Cm(7.8D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.5D)), Value = "Mai", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hJun = new TextBox { Name = "hJun", Location = new PointU(Unit.Cm(8.98D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.5D)), Value = "Jun", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hJul = new TextBox { Name = "hJul", Location = new PointU(Unit.Cm(10.16D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.5D)), Value = "Jul", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hAug = new TextBox { Name = "hAug", Location = new PointU(Unit.Cm(11.34D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.5D)), Value = "Aug", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hSep = new TextBox { Name = "hSep", Location = new PointU(Unit.Cm(12.52D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.5D)), Value = "Sep", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hOkt = new TextBox { Name = "hOkt", Location = new PointU(Unit.Cm(13.7D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.5D)), Value = "Okt", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hNov = new TextBox { Name = "hNov", Location = new PointU(Unit.Cm(14.88D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.5D)), Value = "Nov", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hDez = new TextBox { Name = "hDez", Location = new PointU(Unit.Cm(16.06D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.5D)), Value = "Dez", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hTotal = new TextBox { Name = "hTotal", Location = new PointU(Unit.Cm(17.24D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.5D)), Value = "Total", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Arbeitsart = new TextBox { Name = "Arbeitsart", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3.08D), Unit.Cm(0.45D)), Value = "= Fields.Arbeitsart", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Arbeitsart.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.BackgroundColor") });
            this.Jan = new TextBox { Name = "Jan", Location = new PointU(Unit.Cm(3.08D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.45D)), Value = "= Fields.Jan", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Jan.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.BackgroundColor") });
            this.Feb = new TextBox { Name = "Feb", Location = new PointU(Unit.Cm(4.26D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.45D)), Value = "= Fields.Feb", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Feb.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.BackgroundColor") });
            this.Mar = new TextBox { Name = "Mar", Location = new PointU(Unit.Cm(5.44D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.45D)), Value = "= Fields.Mar", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Mar.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.BackgroundColor") });
            this.Apr = new TextBox { Name = "Apr", Location = new PointU(Unit.Cm(6.62D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.45D)), Value = "= Fields.Apr", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Apr.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.BackgroundColor") });
            this.Mai = new TextBox { Name = "Mai", Location = new PointU(Unit.Cm(7.8D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.45D)), Value = "= Fields.Mai", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Mai.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.BackgroundColor") });
            this.Jun = new TextBox { Name = "Jun", Location = new PointU(Unit.Cm(8.98D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.45D)), Value = "= Fields.Jun", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Jun.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.BackgroundColor") });
            this.Jul = new TextBox { Name = "Jul", Location = new PointU(Unit.Cm(10.16D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.45D)), Value = "= Fields.Jul", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Jul.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.BackgroundColor") });
            this.Aug = new TextBox { Name = "Aug", Location = new PointU(Unit.Cm(11.34D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.45D)), Value = "= Fields.Aug", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Aug.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.BackgroundColor") });
            this.Sep = new TextBox { Name = "Sep", Location = new PointU(Unit.Cm(12.52D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.45D)), Value = "= Fields.Sep", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Sep.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.BackgroundColor") });
            this.Okt = new TextBox { Name = "Okt", Location = new PointU(Unit.Cm(13.7D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.45D)), Value = "= Fields.Okt", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Okt.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.BackgroundColor") });
            this.Nov = new TextBox { Name = "Nov", Location = new PointU(Unit.Cm(14.88D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.45D)), Value = "= Fields.Nov", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Nov.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.BackgroundColor") });
            this.Dez = new TextBox { Name = "Dez", Location = new PointU(Unit.Cm(16.06D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.45D)), Value = "= Fields.Dez", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Dez.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.BackgroundColor") });
            this.Total = new TextBox { Name = "Total", Location = new PointU(Unit.Cm(17.24D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.18D), Unit.Cm(0.45D)), Value = "= Fields.Total", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Total.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.BackgroundColor") });
            this.reportHeaderSection1 = new ReportHeaderSection { Name = "reportHeaderSection1", Height = Unit.Cm(1.1D), Items = { this.BuchungTitel, this.hArbeitsart, this.hJan, this.hFeb, this.hMar, this.hApr, this.hMai, this.hJun, this.hJul, this.hAug, this.hSep, this.hOkt, this.hNov, this.hDez, this.hTotal } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(0.45D), Items = { this.Arbeitsart, this.Jan, this.Feb, this.Mar, this.Apr, this.Mai, this.Jun, this.Jul, this.Aug, this.Sep, this.Okt, this.Nov, this.Dez, this.Total } };
            this.Items.AddRange(new ReportItemBase[] { this.reportHeaderSection1, this.detail });
            this.Name = "PersonaldatenBuchungenReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private ReportHeaderSection reportHeaderSection1;
        private TextBox BuchungTitel;
        private TextBox hArbeitsart;
        private TextBox hJan;
        private TextBox hFeb;
        private TextBox hMar;
        private TextBox hApr;
        private TextBox hMai;
        private TextBox hJun;
        private TextBox hJul;
        private TextBox hAug;
        private TextBox hSep;
        private TextBox hOkt;
        private TextBox hNov;
        private TextBox hDez;
        private TextBox hTotal;
        private DetailSection detail;
        private TextBox Arbeitsart;
        private TextBox Jan;
        private TextBox Feb;
        private TextBox Mar;
        private TextBox Apr;
        private TextBox Mai;
        private TextBox Jun;
        private TextBox Jul;
        private TextBox Aug;
        private TextBox Sep;
        private TextBox Okt;
        private TextBox Nov;
        private TextBox Dez;
        /// <summary>
        /// Printed as the row delivers it; nothing in this report adds up the twelve month columns.
        /// </summary>
        private TextBox Total;
    }
}
