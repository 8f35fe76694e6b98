/*
 * Gathers values shared across the program in one static class: int layout numbers, brace-wrapped
 * text tokens, many nested enums, and two nested static classes whose properties fetch txt ids
 * through Service.TableTxt on every read. The consts and enum values are fixed at compile time,
 * while the two nested classes depend on the data present when they are read. So the first group
 * can appear in switch labels and the last cannot. Most enums rely on implicit numbering from 0,
 * so inserting or reordering members shifts the numbers of every member that follows.
 */
namespace MELVELIX.Utilities
{
    /// <summary>
    /// Being static, Constants can't be instantiated; nested enums are named through it, as in
    /// Constants.RowState.inserted. Const members are copied into each assembly that uses them when
    /// that assembly is compiled, so a changed value reaches only callers that are rebuilt.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Plain ints with no unit attached in this code; any arithmetic combining them, such as
        /// 730 - 2 * 25 = 680, stays in integer arithmetic, where division truncates.
        /// </summary>
        public const int PrintWindowWidth = 730;
        public const int OfferteMargin = 25;
        public const int OfferteLeftMargin = 16;
        //seitenadressen
        public const string Adr1="{adresszeile1}";
        /// <summary>
        /// Adr1 through Adr5 form a five-line group, and each token is literal text that includes
        /// its braces; the Versand, Rechnung and Bauleitung groups below repeat this shape with
        /// their own word before the digit.
        /// </summary>
        public const string Adr2="{adresszeile2}";
        public const string Adr3="{adresszeile3}";
        public const string Adr4="{adresszeile4}";
        public const string Adr5="{adresszeile5}";

        /// <summary>
        /// No address token is a substring of another: {adresszeile1} does not occur inside
        /// {adresszeileVersand1}, because the closing brace must follow the digit directly, so a
        /// plain search for one token never hits another group's line.
        /// </summary>
        public const string AdrVersand1="{adresszeileVersand1}";
        public const string AdrVersand2="{adresszeileVersand2}";
        public const string AdrVersand3="{adresszeileVersand3}";
        public const string AdrVersand4="{adresszeileVersand4}";
        public const string AdrVersand5="{adresszeileVersand5}";

        public const string AdrRechnung1="{adresszeileRechnung1}";
        public const string AdrRechnung2="{adresszeileRechnung2}";
        public const string AdrRechnung3="{adresszeileRechnung3}";
        public const string AdrRechnung4="{adresszeileRechnung4}";
        public const string AdrRechnung5="{adresszeileRechnung5}";

        public const string AdrBauleitung1="{adresszeileBauleitung1}";
        public const string AdrBauleitung2="{adresszeileBauleitung2}";
        public const string AdrBauleitung3="{adresszeileBauleitung3}";
        public const string AdrBauleitung4="{adresszeileBauleitung4}";
        public const string AdrBauleitung5="{adresszeileBauleitung5}";


        /// <summary>
        /// TProj and TProjId differ only by the Id suffix inside the braces; because {teilprojekt}
        /// ends with its closing brace, it is not contained in {teilprojektId}.
        /// </summary>
        public const string Proj="{projekt}";
        public const string TProj="{teilprojekt}";
        public const string TProjId = "{teilprojektId}";
        public const string PL="{pl}";
        public const string PLEmail="{plEmail}";
        public const string PLTel="{plTelefon}";
        /// <summary>
        /// The text inside these braces matches .NET custom date format patterns: dd is the
        /// two-digit day, and ddd and dddd are the abbreviated and full day name. The braces keep
        /// the tokens apart, because dd occurs inside ddd but {dd} does not occur inside {ddd}.
        /// </summary>
        public const string DD="{dd}";
        public const string DDD="{ddd}";
        public const string DDDD="{dddd}";
        /// <summary>
        /// Casing matters in these tokens: {MM} is not equal to {mm} under ordinal comparison, and
        /// in .NET date patterns MM means month while mm means minutes.
        /// </summary>
        public const string MM="{MM}";
        public const string MMM="{MMM}";
        public const string MMMM="{MMMM}";
        public const string YY="{yy}";
        public const string YYYY="{yyyy}";
        public const string Gee="{geehrt}";
        public const string AnsprechPer="{ansprechsperson}";
        public const string Frist="{frist}";
        /// <summary>
        /// {total} does not occur inside {sTotal}, because both the s prefix and the capital T
        /// break the match, so the two tokens are always found separately.
        /// </summary>
        public const string Total = "{total}";
        /// <summary>
        /// SFrist through SNettoBetrag share an s prefix inside the braces, and SProz is the only
        /// token whose inner text holds a % sign.
        /// </summary>
        public const string SFrist="{sFrist}";
        public const string SProz="{s%}";
        public const string SBetrag="{sBetrag}";
        public const string STotal="{sTotal}";
        /// <summary>
        /// {zDatum} is not contained in {zsDatum}, since in the second token the z is followed by s
        /// rather than D.
        /// </summary>
        public const string ZDatum="{zDatum}";
        public const string ZsDatum = "{zsDatum}";
        public const string SNettoBetrag = "{sNettoBetrag}";
        /// <summary>
        /// Values run implicitly from gruss = 0 to email = 10; default(TemplateType) is gruss, so
        /// an unset field of this type reads as gruss rather than as no template.
        /// </summary>
        public enum TemplateType
        {
            gruss,
            info,
            footer,
            header,
            adresse,
            absender,
            bezahlung,
            titel,
            ort,
            ausmass,
            email
        }
        /// <summary>
        /// None is 2, not 0: default(AdrHandling) is Insert, so a field that is never assigned
        /// reads as Insert, not None.
        /// </summary>
        public enum AdrHandling
        {
            Insert,
            Replace,
            None
        }
        /// <summary>
        /// Four members, kunde = 0 to bauleitung = 3, listed in the same order as the four address
        /// token groups above: plain, Versand, Rechnung and Bauleitung.
        /// </summary>
        public enum AdressType
        {
            kunde,
            versand,
            rechnung,
            bauleitung
        }
        /// <summary>
        /// orginal = 0 is the default, neu = 1 and update = 2; Enum.Parse and ToString work with
        /// these exact member names.
        /// </summary>
        public enum CheckArtikelType
        {
            orginal,
            neu,
            update
        }
        /// <summary>
        /// none = 0, read = 1, write = 2 and user = 3, so a new or zeroed value is none. A numeric
        /// test such as &gt;= read would also count write and user, so the declaration order
        /// carries meaning wherever values are compared as numbers.
        /// </summary>
        public enum ProfileRight
        {
            none,
            read,
            write,
            user
        }
        /// <summary>
        /// Configuration = 0 is the default, then Visible = 1 and Hidden = 2.
        /// </summary>
        public enum DescriptionType
        {
            Configuration,
            Visible,
            Hidden
        }
        /// <summary>
        /// Alle = 0 is the default; the trailing comma after Material is legal and adds no member,
        /// so there are three values, 0 to 2.
        /// </summary>
        public enum CockpitUpdateType
        {
            Alle,
            Stunden,
            Material,
        }
        /// <summary>
        /// Nine members numbered 0 to 8 in declaration order, from KategorieName = 0 to AmLager =
        /// 8; reordering them changes every number in between.
        /// </summary>
        public enum ArtikelImport
        {
            KategorieName,
            ArtikelName,
            Einheit,
            Einkausfspreis,
            GKZ,
            Verschnitt,
            Marge,
            Verpackungseinheit,
            AmLager
        }
        /// <summary>
        /// Erfassung = 0 is the default, Abrechnug = 1 and Regie = 2.
        /// </summary>
        public enum LagerReporting
        {
            Erfassung,
            Abrechnug,
            Regie
        }
        /// <summary>
        /// txt_sys codes of a time row's section, productivity and work type.
        /// </summary>
        public enum AbschnittSys { defaultabschnitt }
        /// <summary>
        /// Like AbschnittSys, each of these enums has a single member worth 0, so the default value
        /// equals that member. ToString() returns the member name, for example "produktiv" or "PL",
        /// so renaming a member changes that text.
        /// </summary>
        public enum ProduktivSys { produktiv }
        public enum ArbeitsartSys { PL }
        /// <summary>
        /// AlleArtikel = 0 is the default, Artikelnummer = 1 and Fremdmaterial = 2.
        /// </summary>
        public enum Artikelliste
        {
            AlleArtikel,
            Artikelnummer,
            Fremdmaterial
        }
        /// <summary>
        /// Explicit values 1 to 7, likely persisted or exchanged, so existing numbers must not
        /// change; there is no member for 0, so default(PrireroArtikel) is not a named value.
        /// </summary>
        public enum PrireroArtikel
        {
            /// <summary>
            /// C# allows casting any int to this enum, so (PrireroArtikel)0 or (PrireroArtikel)8
            /// compiles and carries an unnamed value; Enum.IsDefined tells such values apart from
            /// the seven named ones.
            /// </summary>
            MwstAbgaben=1,
            Zusatzabgaben=2,
            Gebühren=3,
            Bemerkung=4,
            Position=5,
            Zollabgabe=6,
            Provision=7
        }
        /// <summary>
        /// 51 members numbered 0 to 50, with NoAction = 0 as the default, so an unassigned value
        /// means no action. The prefixes group names, not numbers: Admin_Stundenverwaltung is 9,
        /// Admin_Standorte is 36 and Admin_Disposition is 50.
        /// </summary>
        public enum OutlookBarActions
        {
            NoAction,
            Proj_StartKnoten,
            Proj_Projekt,
            Proj_Offerte,
            Proj_Auftrag,
            Proj_Ticketübersicht,
            Proj_Team,
            Proj_AllgemeineDokumente,
            Proj_Controlling,
            Admin_Stundenverwaltung,
            Admin_Stundenverwaltung_Jahr,
            Admin_Stundenverwaltung_Monat,
            Admin_Stundenverwaltung_Day,
            Admin_Stundenverwaltung_Person,
            Admin_Personaldaten,
            Admin_Sollstunden,
            Admin_KreditorCheck,
            Admin_Ferienplanung,
            Adr_Adressen,
            Adr_Adressen_Personal,
            LstErf_NotFree,
            LstErf_Monatssicht,
            LstErf_Monatssicht_Monat,
            LstErf_Projektsicht,
            LstErf_Projektsicht_Projekt,
            LstErf_Monatssicht_Jahr,
            System_KategorieArtikel,
            System_MWST,
            System_Lohngruppen,
            System_TextTabelle,
            System_OfferteTemplate,
            System_Rabatt,
            System_Versand,
            Recycling_Kursliste,
            Berechtigung_User,
            Berechtigung_Profile,
            Admin_Standorte,
            Admin_Fahrzeuge,
            Admin_Stundenverwaltung_Alle,
            BuchhaltungMainOutlookItem,
            Recycling_Artikel,
            Recycling_Kunden,
            Recycling_Abnehmer,
            Recycling_Adressen,
            Recycling_Marge,
            Recycling_Abfallarten,
            Recycling_Bereitstellungen,
            Recycling_Gebinde,
            System_Mandanten,
            AnlassMainOutlookItem,
            Admin_Disposition,
        }
        /// <summary>
        /// Seven members, KategorienArtikel = 0 to User = 6.
        /// </summary>
        public enum OutlookBarStammdatenItems
        {
            KategorienArtikel,
            Mehrwertsteuer,
            BKP,
            Projektabschnitte,
            Bereiche,
            Lohngruppen,
            User
        }
        /// <summary>
        /// Nine members numbered 0 to 8, from Projekte to Berechtigungen.
        /// </summary>
        public enum OutlookBarMainItems
        {
            Projekte,
            Administration,
            Anlass,
            Recyclingverwaltung,
            Adressen,
            Leistungserfassung,
            Buchhaltung,
            System,
            Berechtigungen
        }
        /// <summary>
        /// Eleven tab members, from projektdatenTab = 0 to bilderTab = 10, with ticketTab at 7;
        /// inserting a tab shifts the numbers of all tabs after it.
        /// </summary>
        public enum ProjektTabs
        {
            projektdatenTab,
            dokumenteTab,
            kreditorenTab,
            stundenTab,
            lagerTab,
            mobilienTab,
            cockpitTab,
            ticketTab,   
            abzugTab,
            emailTab,
            bilderTab
        }
        /// <summary>
        /// inserted = 0 is the default, so a RowState that was never assigned reads as inserted
        /// rather than original, which is 3.
        /// </summary>
        public enum RowState
        {
            inserted,
            updated,
            deleted,
            original,
        }
        /// <summary>
        /// Only Abschnitt is given an explicit value, so Total stays 0 and no member has the value
        /// 1.
        /// </summary>
        public enum ProjektArtikelListItemType
        {
            Total,
            /// <summary>
            /// From here each member counts up by one: Position = 3, Komponente = 4, Artikel = 6,
            /// and the last, VerweisUnterposition, is 17. Adding a member in the middle shifts
            /// every member after it.
            /// </summary>
            Abschnitt = 2,
            Position,
            Komponente,
            NeueSeite,
            Artikel,
            Bemerkung,
            ArtikelBemerkung,
            Ausmass,
            Abstand,
            EndPlatzhalter,
            EndBemerkung,
            Verweis,
            VerweisArtikel,
            VerweisPosition,
            Unterposition,
            VerweisUnterposition,
        }
        /// <summary>
        /// 18 members numbered 0 to 17, from Teilprojekt = 0 to KreditorenTitel = 17; Stunden is 4
        /// and Material is 5.
        /// </summary>
        public enum CockbitItemType
        {
            Teilprojekt,
            Einnahme,
            Kosten,
            Abschnitt,
            Stunden,
            Material,
            Arbeitsart,
            Artikel,
            Mobilie,
            KreditorHead,
            Kreditor,
            StücklisteTitel,
            StücklisteEinteilung,
            Stückliste,
            StundenBuchungArbeitsart,
            StundenBuchung,
            MobilienTitel,
            KreditorenTitel
        }
        /// <summary>
        /// 319 members numbered 0 to 318 with no explicit values, and None = 0 is the default.
        /// Blank lines and name prefixes only group the source text: numbering runs on across them,
        /// and later entries mix prefixes again.
        /// </summary>
        public enum ContextMenuActions
        {
            None,
            New,
            Delete,
            Add,
            Off_Bereich,
            Off_NeuerAbschnitt,
            Off_AbschnittLöschen,
            Off_AbschnittAusblenden,
            Off_AbschnittEinblenden,
            Off_NeuePosition,
            Off_PositionLöschen,
            Off_NeueUnterPosition,
            Off_NeuerArtikel,
            Off_NeuerVerweis,
            Off_ArtikelLöschen,
            Off_ArtikelbemerkungEinblenden,
            Off_ArtikelBemerkungAusblenden,
            Off_NeueBemerkung,
            Off_BemerkungLöschen,
            Off_NeueKomponente,
            Off_KomponenteLöschen,
            Off_NeueUnterKomponente,
            Off_NeueSeite,
            Off_SeiteLöschen,
            Off_AusmassEinfügen,
            Off_AusmassLöschen,
            Off_InsertIntoStamm,
            Off_CopyStunden,
            Off_ArtikelCalcAdd,
            Off_ArtikelCalcDel,
            Off_ReplaceAllEKP,
            Off_ReplaceAbschnittEKP,
            Off_ReplaceEKP,

            /// <summary>
            /// The blank line above does not restart numbering: Off_ReplaceEKP is 32 and
            /// Proj_NeuesProjekt continues at 33.
            /// </summary>
            Proj_NeuesProjekt,
            Proj_DeleteProjekt,
            Proj_NeueOfferte,
            Proj_NeuerAuftrag,
            Proj_VorlagenAnzeigen,
            Proj_OfferteAusVorlageErzeugen,
            Proj_OfferteLöschen,
            Proj_OfferteMarkieren,
            Proj_OfferteMarkierungLöschen,
            Proj_OfferteLoose,
            Proj_NameÄndern,
            Proj_OfferteMoveToAuftrag,
            Proj_AuftragLöschen,
            Proj_AuftragCalc,
            Proj_AuftragClose,
            Proj_InsertOfferteIntoAuftrag,
            Proj_AuftragAktiv,
            Proj_AuftragAbrechnung,
            Proj_AuftragZahlung,
            Proj_StandardFilter,
            Proj_FavoritenFilter,
            Proj_letzteProjekteFilter,
            Proj_OfferteFilter,
            Proj_OfferteFilterItem,
            Proj_AuftragFilter,
            Proj_AuftragFilterItem,
            Proj_NeuesSharepointProjekt,
            Proj_AlleTeilprojekte,
            Proj_OfferteKopieren,
            Proj_AddOfferteToAuftrag,
            Proj_Nachtrag,
            Proj_OpenSharepointProjekt,
            Proj_AuftragKopieren,
            Proj_MoveAuftragToNachtrag,
            Proj_MoveNachtragBack,
            Proj_DokFilter,
            Proj_AuftragAusVorlageErzeugen,
            Proj_AddOfferteToOfferte,
            Proj_MarkierungVorlageLöschen,
            Proj_Terminplan,
            Proj_Disposition,

            /// <summary>
            /// PrintAkonto_Date continues at 74, right after Proj_Disposition at 73.
            /// </summary>
            PrintAkonto_Date,
            PrintAkonto_ShowAkonto,
            PrintAkonto_NewHeader,
            PrintAkonto_NewAkonto,
            PrintAkonto_Template,
            PrintOfferte_Template,
            PrintOfferte_Offerte,
            PrintOfferte_Ausmass,
            PrintOfferte_BestelllisteNummer,
            PrintOfferte_BestelllisteId,
            PrintOfferte_Fremdmaterial,
            PrintRegie_Template,
            PrintMahnung_Template,
            PrintMahnung_Date,
            PrintMahnung_ShowMahnung,
            PrintMahnung_NewHeader,
            PrintMahnung_NewMahnung,

            /// <summary>
            /// Adr_NeueEinteilung is 91, and every member from here to the end counts on without
            /// gaps.
            /// </summary>
            Adr_NeueEinteilung,
            Adr_EinteilungLöschen,
            Adr_NeueAdresse,
            Adr_AdresseLöschen,
            Adr_Kategorisieren,
            Adr_SetHaupkategorie,
            Adr_SetTeilkategorie,
            Adr_RemoveKategorie,
            Adr_EinteilungChangeName,
            Adr_NeuerKontakt,
            Adr_KontaktLöschen,
            Adr_HaupkategorieFolder,
            Adr_Projekte,
            Adr_GoToProjekt,
            Adr_NeuesProjekt,
            Adr_ExportExcel,
            Adr_AdresseDeaktivieren,
            Adr_AdresseAktivieren,
            Adr_KontaktDeaktivieren,
            Adr_KontaktAktivieren,
            Adr_SendZugriffsdaten,
            Adr_NewDok,
            Adr_DokLöschen,
            Adr_OpenDok,
            Ticket_Neu,
            Ticket_Löschen,
            Personal_PrintPersonaldatenblatt,
            Personal_NeueJahreszeit,
            Personal_NeueArbeitszeit,
            Personal_JahreszeitLöschen,
            Personal_ArbeitszeitLöschen,
            Personal_NeuesPerDok,
            Personal_DeletePerDok,
            Personal_StundenabrechnungMonat,
            Personal_StundenFerienguthaben,
            Personal_PerDokKopieren,
            Personal_Spesen,
            Personal_OpenSharepoint,
            Personal_StundenSpesen,
            Personal_NeueMobilienBerechtigung,
            Personal_DeleteMobilienBerechtigung,
            Personal_NeuerTemporärarbeiter,
            Personal_DeleteTemporärarbeiter,
            Personal_EinsatztageTemporärarbeiter,
            Personal_AenderePasswort,
            Kreditor_NewHeader,
            Kreditor_DeleteHeader,
            Kreditor_NewDetail,
            Kreditor_DeleteDetail,
            Kreditor_Lieferantenrechnung,
            Kreditor_SplitNetto,
            Kreditor_SplitBrutto,
            Kreditor_Concat,
            Kreditor_Move,
            Kreditor_ChangeBetrag,
            ProjAdr_NewProjektAdresse,
            ProjAdr_DeleteProjektAdresse,
            ProjAdr_GoToAdress,
            Stueckliste_NewHeader,
            Stueckliste_DeleteHeader,
            Stueckliste_DeleteDetail,
            Stueckliste_Abrechnung,
            Stueckliste_Regie,
            Stueckliste_Erfassung,
            Stueckliste_DeleteVorlage,
            Stueckliste_AddVorlage,
            Stueckliste_CopyVorlage,
            Stueckliste_CreateFromAuftrag,
            Stueckliste_Split,
            Stueckliste_Concat,
            Stueckliste_RegieArtNr,
            Lohngruppe_New,
            Lohngruppe_Delete,
            Bereich_New,
            Bereich_Delete,
            BKP_New,
            BKP_Delete,
            ProjAb_New,
            ProjAb_Delete,
            Txt_New,
            Txt_Delete,
            Txt_Password,
            Std_New,
            Std_Copy,
            Std_Multi,
            Std_Delete,
            Std_Split,
            Std_Rejected,
            StdFreigabe_New,
            StdFreigabe_Delete,
            StdFreigabe_Free,
            StdFreigabe_AllFree,
            StdFreigabe_Password,
            StdFreigabe_Split,
            StdFreigabe_IntoAuftrag,
            Art_NewBereich,
            Art_NewProjAbschnitt,
            Art_NewDefaultAbschnitt,
            Art_NewArbeitsartAbschnitt,
            Art_NewMobilienAbschnitt,
            Art_NewKategorie,
            Art_NewArtikel,
            Art_Copy,
            Art_Cut,
            Art_Paste,
            Art_Delete,
            Art_Activate,
            Art_Deactivate,
            Art_ShowInfo,
            StdErf_Delete,
            StdErf_New,
            Mobilie_Delete,
            Debug_LogOfferte,
            Dokument_Neu,
            Dokument_Löschen,
            Dokument_Einteilung,
            Dokument_Template,
            Dokument_Kopieren,
            Dokument_Verschieben,
            Dokument_ProjTemplate,
            Dokument_UpdateBetrag,
            Dokument_ChangeStatus,
            Dokument_Senden,
            User_New,
            User_Delete,
            Profile_New,
            /// <summary>
            /// Profile is 217, and Profile_None at 219 is a different value from None at 0.
            /// </summary>
            Profile,
            Profile_Delete,
            Profile_None,
            Profile_Read,
            Profile_Write,
            Profile_Manager,
            Sollstunden_Delete,
            MwstHead_New,
            MwstHead_Delete,
            MwstHead_NewZeitabschnitt,
            Mwst_New,
            Mwst_Delete,
            ProjektView_NewProjekt,
            ProjektView_DeleteProjekt,
            Abzug_Neu,
            Abzug_Löschen,
            Cockbit_GKZ,
            Cockbit_ShowAll,
            Cockbit_SummeAbschnitte,
            Cockbit_ShowActive,
            Cockbit_AlleAbschnitte,
            Vorlage_New,
            Vorlage_Deactivate,
            Vorlage_Delete,
            Vorlage_Copy,
            Buch_NameÄndern,
            Buch_Delete,
            Buch_Open,
            Task_Aufteilen,
            Task_Zusammenfügen,
            Task_Löschen,
            Task_Umbenennen,
            Art_NewAbnehmer,
            Art_NewKunde,
            Art_NewGebinde,
            Art_NewBereitstellung,
            Art_NewNewRohmaterial,
            Art_NewAbnehmerArtikel,
            Art_NewKundeArtikel,
            Art_AbnehmerAuswählen,
            Art_EintragLöschen,
            Art_NewMaterialKategorie,
            Art_ShowPreisliste,
            Art_TiefsteAuswahl,
            Art_AktuelleAuswahl,
            Art_NeueAuswahl,
            Art_ResetMarge,
            Art_CreatePreisliste,
            Ticket_GoToProjekt,
            Rec_NeueEinteilung,
            Rec_EinteilungLöschen,
            Art_EintragDeaktivieren,
            Art_EintragAktivieren,
            /// <summary>
            /// Adr_ names resume here after other prefixes; Adr_Update is 270, far from
            /// Adr_NeueEinteilung at 91, so a prefix does not tell the number range.
            /// </summary>
            Adr_Update,
            Dokument_EzDrucken,
            Dokument_NeueVorlage,
            Dokument_VorlageEdit,
            Dokument_VorlageUpdate,
            Dokument_VorlageLöschen,
            Dokument_NeueEinteilung,
            Dokument_EinteilungUmbenennen,
            Dokument_EinteilungLöschen,
            Dokument_TemplProduktivMitarbeiter,
            Dokument_TemplProjektreport,
            PrintOfferte_Kanban,
            Adr_InhaltOjektart,
            Adr_Aktualisieren,
            Adr_InhaltStatus,
            Adr_InhaltOfferte,
            Adr_InhaltAuftrag,
            ProjAdr_OpenHomepage,
            ProjAdr_Mail,
            GoToProjekt,
            Load,
            Proj_Termin,
            Proj_AddTermin,
            Proj_AddFavorit,
            Proj_RemoveFavorit,
            Proj_ChangeVerrechnungsjahr,
            Personal_SetWarning,
            Proj_Reload,
            Anlass_New,
            Anlass_ShowAll,
            Anlass_Delete,
            Anlass_Edit,
            Anlass_ExportToExcel,
            Personal_UpdateJahresdaten,
            Art_ShowAll,
            Art_ShowActiv,
            Dokument_CreatePDF,
            Proj_stundenerfassungActivate,
            Proj_stundenerfassungDelete,
            Proj_GutschriftErzeugen,
            Proj_RechnungSplitten,
            ExportAll,
            ExportSelection,
            Off_AssignZolldeklarationMenu,
            Off_AssignZolldeklarationAction,
            Proj_NeuerSammelauftrag,
            Proj_NeuerSammelauftragGesplittet,
            Ferienplanung_genehmigen,
            /// <summary>
            /// Ferienplanung_ablehnen is the last value, 318; appending new actions after it keeps
            /// every existing number unchanged.
            /// </summary>
            Ferienplanung_ablehnen
        }

        /// <summary>
        /// Order states the navigation bar groups sub-orders by: txt rows of art "auftragstatus",
        /// found by their sys code; a missing row gives 0, which matches no sub-order.
        /// </summary>
        public static class DokRechnungsart
        {
            /// <summary>
            /// Each property here is expression-bodied, so every read calls Service.TableTxt again
            /// and none stores its result; because they are not const, they can't serve as case
            /// labels.
            /// </summary>
            public static int AuftragStatusAktivId => Service.TableTxt.GetAuftragStatusAktivId();
            /// <summary>
            /// This property returns the id from GetAuftragStatusKalkulationId, and
            /// AuftragStatusAbgerechnetId below returns the id from GetAuftragStatusAbrechnungId.
            /// </summary>
            public static int AuftragStatusErfassungAbgeschlossenId => Service.TableTxt.GetAuftragStatusKalkulationId();
            public static int AuftragStatusAbgerechnetId => Service.TableTxt.GetAuftragStatusAbrechnungId();
            public static int AuftragStatusZahlungseingangId => Service.TableTxt.GetAuftragStatusZahlungseingangId();
            public static int AuftragStatusGeschlossenId => Service.TableTxt.GetAuftragStatusGeschlossenId();
            /// <summary>
            /// These three look the row up by the art held in AuftragStatusArt plus a fixed text;
            /// GetValueOrDefault is the step that turns a null from GetIdFromTxt into 0 without
            /// throwing.
            /// </summary>
            public static int AuftragStatusgedrucktId => Service.TableTxt.GetIdFromTxt(Service.TableTxt.AuftragStatusArt, "gedruckt").GetValueOrDefault();
            public static int AuftragStatusAbgeschlossenId => Service.TableTxt.GetIdFromTxt(Service.TableTxt.AuftragStatusArt, "abgeschlossen").GetValueOrDefault();
            public static int AuftragStatusStorniertId => Service.TableTxt.GetIdFromTxt(Service.TableTxt.AuftragStatusArt, "storniert").GetValueOrDefault();
        }

        /// <summary>
        /// Roles a sub-order plays in its project (projstrukt_typ): txt rows of art "projstrukttyp".
        /// </summary>
        public static class Rollen
        {
            /// <summary>
            /// The art is written as the literal "projstrukttyp" in both lines rather than taken
            /// from a shared property, so a change to that text must be made in both; when no row
            /// matches, GetValueOrDefault again yields 0.
            /// </summary>
            public static int SammelauftragId => Service.TableTxt.GetIdFromTxt("projstrukttyp", "sammelauftrag").GetValueOrDefault();
            public static int ErstellungFormularId => Service.TableTxt.GetIdFromTxt("projstrukttyp", "erstellungformular").GetValueOrDefault();
        }
    }
}
