#pragma warning disable 1591

namespace MELVELIX.Dakosy {
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "7.0.3608.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("EinzelAbgabenbescheid", Namespace="http://zoll.de/ATLAS/Ausgabe/Formular/Abgabenbescheid")]
    public partial class EinzelAbgabenbescheidTyp {
        
        private ObjektIdentifizierungTyp objektIdentifizierungField;
        
        private KopfDatenTyp kopfDatenField;

        private System.Collections.Generic.List<PositionTyp> positionenField;

        public ObjektIdentifizierungTyp ObjektIdentifizierung {
            get { return this.objektIdentifizierungField; }
            set { this.objektIdentifizierungField = value; }
        }

        public KopfDatenTyp KopfDaten {
            get {return this.kopfDatenField;}
            set {this.kopfDatenField = value;}
        }

        [System.Xml.Serialization.XmlElementAttribute("Position", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.Collections.Generic.List<PositionTyp> Positionen {
            get { return this.positionenField; }
            set { this.positionenField = value; }
        }

        public EinzelAbgabenbescheidTyp() {
            this.objektIdentifizierungField = new ObjektIdentifizierungTyp();
            this.kopfDatenField = new KopfDatenTyp();
            this.positionenField = new System.Collections.Generic.List<PositionTyp> ();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "7.0.3608.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://zoll.de/ATLAS/Ausgabe/Formular/Abgabenbescheid")]
    public partial class EinzelAbgabenSatzTyp {
        
        [System.Xml.Serialization.XmlElementAttribute("LfdNrAbgabensatz", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int LfdNrAbgabensatz { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Abgabensatz", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double Abgabensatz { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Bemessungsmassstab", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Bemessungsmassstab { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("GehaltsangabenArt", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string GehaltsangabenArt { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("GehaltsangabenGradProzent", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal GehaltsangabenGradProzent { get; set; }
        
        public string BemessungsgrundlageKz { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "7.0.3608.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://zoll.de/ATLAS/Ausgabe/Formular/Abgabenbescheid")]
    public partial class KontingentAngerechnetTyp {

        [System.Xml.Serialization.XmlElementAttribute("KontNrAngerechnet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string KontNrAngerechnet { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZollwertAngerechnet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal ZollwertAngerechnet { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EUStKostenAngerechnet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal EUStKostenAngerechnet { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("BeguenstMengeAngerechnet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal BeguenstMengeAngerechnet { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("MasseinhBegMengeAng", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string MasseinhBegMengeAng { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("QualifBegMengeAng", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string QualifBegMengeAng { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("WarenMenge", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public List<WarenMengeTyp> WarenMenge { get; set; }


        public KontingentAngerechnetTyp() {
            this.WarenMenge = new System.Collections.Generic.List<WarenMengeTyp>();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "7.0.3608.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://zoll.de/ATLAS/Ausgabe/Formular/Abgabenbescheid")]
    public partial class KopfDatenTyp {

        [System.Xml.Serialization.XmlElementAttribute("ArtAnmeldung", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ArtAnmeldung { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ErledigungKopfKz", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ErledigungKopfKz { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Waehrung", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Waehrung { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("GesamtabgabenBetrag", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal GesamtabgabenBetrag { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AbgabenbetragZuZahlen", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal AbgabenbetragZuZahlen { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AbgabenbetragZuErstatten")]
        public decimal AbgabenbetragZuErstatten { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Vertretungsverhaeltnis")]
        public string Vertretungsverhaeltnis { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZahlungsaufforderungArtAufschub")]
        public string ZahlungsaufforderungArtAufschub { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZahlungsaufforderungArtAbgaben", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZahlungsaufforderungArtAbgaben { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZahlungsaufforderungArtSicherheit", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZahlungsaufforderungArtSicherheit { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("KleinbetragKz", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string KleinbetragKz { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("KleinbetragRechtsbehelf", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string KleinbetragRechtsbehelf { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("GesamtschuldnerschaftKz")]
        public string GesamtschuldnerschaftKz { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EingangszollstelleGeaendertKz")]
        public string EingangszollstelleGeaendertKz { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("BenutzererstelltKz", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BenutzererstelltKz { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EUStKz", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EUStKz { get; set; }

        [XmlElement("UStID")]
        public string UstID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Registriernummer")]
        public string Registriernummer { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Registrierdatum", DataType="date", IsNullable = true)]
        public System.Nullable<System.DateTime> Registrierdatum { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("NizzaRegistrierKz")]
        public string NizzaRegistrierKz { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("NizzaRegistrierKzSicherheit")]
        public string NizzaRegistrierKzSicherheit { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("AbgabenNachArt")]
        public List<AbgabenNachArtTyp> AbgabenNachArt { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("Gesamtsicherheitssumme")]
        public decimal Gesamtsicherheitssumme { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ErrechneteSicherheitsSumme")]
        public decimal ErrechneteSicherheitsSumme { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("UnbarSicherheitsbetraege")]
        public decimal UnbarSicherheitsbetraege { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("BarSicherheitsbetraege")]
        public decimal BarSicherheitsbetraege { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("FreizugebenSicherheit")]
        public decimal FreizugebenSicherheit { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AuszuzahlenSicherheit")]
        public decimal AuszuzahlenSicherheit { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EinbehaltenSicherheit")]
        public decimal EinbehaltenSicherheit { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("SicherheitsleistungForm")]
        public string SicherheitsleistungForm { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("SicherheitsleistungsVerzicht")]
        public string SicherheitsleistungsVerzicht { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("AuszahlungsArt")]
        public string AuszahlungsArt { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("UnbareSicherheiten")]
        public List<UnbareSicherheitenTyp> UnbareSicherheiten { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("BescheidendeDienststelleNr", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BescheidendeDienststelleNr { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("BescheidendeDienststelleName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BescheidendeDienststelleName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("BescheidendeDienststelleStrasseHausNr", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BescheidendeDienststelleStrasseHausNr { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("BescheidendeDienststelleOrtS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BescheidendeDienststelleOrtS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("BescheidendeDienststellePLZS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BescheidendeDienststellePLZS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Bearbeiter")]
        public string Bearbeiter { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("BescheidendeDienststelleTelefonNr", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BescheidendeDienststelleTelefonNr { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RechtsbehelfHauptzollamt", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RechtsbehelfHauptzollamt { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RechtsbehelfHZAEmailAdresse", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RechtsbehelfHZAEmailAdresse { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RechtsbehelfHauptzollamtStrHausNr", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RechtsbehelfHauptzollamtStrHausNr { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RechtsbehelfHauptzollamtPLZS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RechtsbehelfHauptzollamtPLZS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RechtsbehelfHauptzollamtOrtS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RechtsbehelfHauptzollamtOrtS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RechtsbehelfHauptzollamtOrtsteil", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RechtsbehelfHauptzollamtOrtsteil { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RechtsbehelfHauptzollamtPostfach", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RechtsbehelfHauptzollamtPostfach { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RechtsbehelfHauptzollamtPLZP", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RechtsbehelfHauptzollamtPLZP { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RechtsbehelfHauptzollamtOrtP", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RechtsbehelfHauptzollamtOrtP { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Zollzahlstelle", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Zollzahlstelle { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZollzahlstelleKreditinstitut", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZollzahlstelleKreditinstitut { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZollzahlstelleStrasseHausNr", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZollzahlstelleStrasseHausNr { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZollzahlstellePLZS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZollzahlstellePLZS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZollzahlstelleOrtS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZollzahlstelleOrtS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZollzahlstellePostfach", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZollzahlstellePostfach { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZollzahlstellePLZP", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZollzahlstellePLZP { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZollzahlstelleOrtP", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZollzahlstelleOrtP { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZollzahlstelleIBAN", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZollzahlstelleIBAN { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZollzahlstelleBIC", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZollzahlstelleBIC { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AnmelderEORI", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AnmelderEORI { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AnmelderNLNR", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AnmelderNLNR { get; set; }

        [XmlElement("VorsteuerabzugKz")]
        public string VorsteuerabzugKz { get; set; }

        [XmlElement("AnmelderName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AnmelderName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AnmelderNationalitaet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AnmelderNationalitaet { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AnmelderStrasseHausNr", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AnmelderStrasseHausNr { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AnmelderPLZS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AnmelderPLZS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AnmelderOrtS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AnmelderOrtS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AnmelderOrtsteil", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AnmelderOrtsteil { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("VertreterEORI", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VertreterEORI { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("VertreterNLNR", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VertreterNLNR { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("VertreterName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VertreterName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("VertreterNationalitaet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VertreterNationalitaet { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("VertreterStrasseHausNr", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VertreterStrasseHausNr { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("VertreterPLZS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VertreterPLZS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("VertreterOrtS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VertreterOrtS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("VertreterOrtsteil", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VertreterOrtsteil { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FRechnungEORI", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FRechnungEORI { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FRechnungNLNR", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FRechnungNLNR { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FRechnungNationalitaet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FRechnungNationalitaet { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FRechnungName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FRechnungName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FRechnungStrasseHausNr", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FRechnungStrasseHausNr { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FRechnungPLZS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FRechnungPLZS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FRechnungOrtS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FRechnungOrtS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FRechnungOrtsteil", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FRechnungOrtsteil { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("LagerhalterEORI", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LagerhalterEORI { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("LagerhalterNLNR", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LagerhalterNLNR { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("LagerhalterName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LagerhalterName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("LagerhalterStrasseHausNr", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LagerhalterStrasseHausNr { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("LagerhalterNationalitaet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LagerhalterNationalitaet { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("LagerhalterPLZ", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LagerhalterPLZ { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("LagerhalterOrt", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LagerhalterOrt { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("LagerhalterOrtsteil", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LagerhalterOrtsteil { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EmpfaengerEORI", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EmpfaengerEORI { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EmpfaengerNLNR", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EmpfaengerNLNR { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EmpfaengerNationalitaet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EmpfaengerNationalitaet { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EmpfaengerName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EmpfaengerName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EmpfaengerStrasseHausNr", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EmpfaengerStrasseHausNr { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EmpfaengerPLZS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EmpfaengerPLZS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EmpfaengerOrtS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EmpfaengerOrtS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EmpfaengerOrtsteil", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EmpfaengerOrtsteil { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZahlungsEmpfaengerEORI", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZahlungsEmpfaengerEORI { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZahlungsEmpfaengerNLNR", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZahlungsEmpfaengerNLNR { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZahlungsEmpfaengerKreditinstitut", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZahlungsEmpfaengerKreditinstitut { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZahlungsEmpfaengerName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZahlungsEmpfaengerName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZahlungsEmpfaengerNationalitaet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZahlungsEmpfaengerNationalitaet { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZahlungsEmpfaengerStrasseHausNr", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZahlungsEmpfaengerStrasseHausNr { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZahlungsEmpfaengerPLZS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZahlungsEmpfaengerPLZS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZahlungsEmpfaengerOrtS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZahlungsEmpfaengerOrtS { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZahlungsEmpfaengerOrtsteil", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZahlungsEmpfaengerOrtsteil { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZahlungsEmpfaengerIBAN", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZahlungsEmpfaengerIBAN { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZahlungsEmpfaengerBIC", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZahlungsEmpfaengerBIC { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ErstellungsDatumBefund", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="date", IsNullable = true)]
        public System.Nullable<System.DateTime> ErstellungsDatumBefund { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Erfassungsdatum", DataType="date", IsNullable = true)]
        public System.Nullable<System.DateTime> Erfassungsdatum { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("BarzahlungFaelligkeit", DataType="date", IsNullable = true)]
        public System.Nullable<System.DateTime> BarzahlungFaelligkeit { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("SicherheitsleistungFaelligkeit", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SicherheitsleistungFaelligkeit { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AbrechnungszeitraumBeginn", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="date", IsNullable = true)]
        public System.Nullable<System.DateTime> AbrechnungszeitraumBeginn { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AbrechnungszeitraumEnde", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="date", IsNullable = true)]
        public System.Nullable<System.DateTime> AbrechnungszeitraumEnde { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Zollbefund")]
        public string Zollbefund { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Code", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LieferbedingungCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Text", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LieferbedingungText { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Ort", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LieferbedingungOrt { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Schluessel", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LieferbedingungSchluessel { get; set; }

        public KopfDatenTyp() {
            this.AbgabenNachArt = new System.Collections.Generic.List<AbgabenNachArtTyp>();
            this.UnbareSicherheiten = new List<UnbareSicherheitenTyp>();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "7.0.3608.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://zoll.de/ATLAS/Ausgabe/Formular/Abgabenbescheid")]
    public partial class ObjektIdentifizierungTyp {
        
        [System.Xml.Serialization.XmlElementAttribute("ObjektName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ObjektName { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("ObjektAlias", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ObjektAlias { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("EDIFACTNachrichtenNr", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EDIFACTNachrichtenNr { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("ZeitpunktEingang", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="dateTime", IsNullable = true)]
        public System.Nullable<System.DateTime> ZeitpunktEingang { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("ShipmentReferenz", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ShipmentReferenz { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "7.0.3608.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://zoll.de/ATLAS/Ausgabe/Formular/Abgabenbescheid")]
    public partial class PositionTyp {

        [System.Xml.Serialization.XmlElementAttribute("PositionsNr", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int PositionsNr { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("ErledigungKz", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ErledigungKz { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("WarenNummerEZT", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string WarenNummerEZT { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("WarenNummerZusatzCodes", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.Collections.Generic.List<string> WarenNummerZusatzCodes { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("WarenBezeichnung", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string WarenBezeichnung { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("BeschauMitteilung", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BeschauMitteilung { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("ErledigungMitteilung", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ErledigungMitteilung { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("AblehnungAenderung", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AblehnungAenderung { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("WeitererNachweis", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string WeitererNachweis { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("GewaehrteBeguenstigung", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string GewaehrteBeguenstigung { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("AnordnungKz", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AnordnungKz { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("EUStWert", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal EUStWert { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("KostenFuerEUSt", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal KostenFuerEUSt { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("ZollWert", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal ZollWert { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("AnnahmeAenderung", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AnnahmeAenderung { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("SicherheitsLeistungBetrag", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal SicherheitsLeistungBetrag { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("RegistrierNrvZAAZ", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RegistrierNrvZAAZ { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("PositionsNrInvZAAZ", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PositionsNrInvZAAZ { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("AnnahmeKz", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AnnahmeKz { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AnnahmeDatum", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="date", IsNullable = true)]
        public System.Nullable<System.DateTime> AnnahmeDatum { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("UeberlassungDatum", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="date", IsNullable = true)]
        public System.Nullable<System.DateTime> UeberlassungDatum { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Lagerfrist", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Lagerfrist { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("WiederAusfuhrFrist", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="date", IsNullable = true)]
        public System.Nullable<System.DateTime> WiederAusfuhrFrist { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Erledigungsfrist", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="date", IsNullable = true)]
        public System.Nullable<System.DateTime> Erledigungsfrist { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("FristWeitererNachweis", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="date", IsNullable = true)]
        public System.Nullable<System.DateTime> FristWeitererNachweis { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Befund", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Befund { get; set; }

        [XmlElement("DV1AbweichendFestgesetztKz")]
        public string DV1AbweichendFestgesetztKz { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("SonderfalleingabeKz", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SonderfalleingabeKz { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AngewandterKursNettopreis")]
        public double AngewandterKursNettopreis { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AngewandterKursMittelbZahlungen", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double AngewandterKursMittelbZahlungen { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AbzugHinzurechnung")]
        public List<AbzugHinzurechnungenTyp> AbzugHinzurechnungen { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("LuftFrachtGesamtProzentsatz", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int LuftFrachtGesamtProzentsatz { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("LuftFrachtGesamtAngewandterKurs", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double LuftFrachtGesamtAngewandterKurs { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("AngemeldeteUnterlage", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.Collections.Generic.List<AngemeldeteUnterlageTyp> AngemeldeteUnterlage { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("SonderabgabenGruppe", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.Collections.Generic.List<SonderabgabenGruppeTyp> SonderabgabenGruppe { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("KontNrAngewandt", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.Collections.Generic.List<string> KontNrAngewandt { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("KontingentAngerechnet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.Collections.Generic.List<KontingentAngerechnetTyp> KontingentAngerechnet { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("AbweichendeFestsetzung", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.Collections.Generic.List<AbweichendeFestsetzungTyp> AbweichendeFestsetzung { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("Abgaben", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.Collections.Generic.List<AbgabenTyp> Abgaben { get; set; }

        public PositionTyp() {
            this.WarenNummerZusatzCodes = new System.Collections.Generic.List<string>();
            this.AngemeldeteUnterlage = new System.Collections.Generic.List<AngemeldeteUnterlageTyp>();
            this.AbzugHinzurechnungen = new System.Collections.Generic.List<AbzugHinzurechnungenTyp>();
            this.SonderabgabenGruppe = new System.Collections.Generic.List<SonderabgabenGruppeTyp>();
            this.KontNrAngewandt = new System.Collections.Generic.List<string>();
            this.KontingentAngerechnet = new System.Collections.Generic.List<KontingentAngerechnetTyp>();
            this.AbweichendeFestsetzung = new System.Collections.Generic.List<AbweichendeFestsetzungTyp>();
            this.Abgaben = new System.Collections.Generic.List<AbgabenTyp>();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "7.0.3608.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://zoll.de/ATLAS/Ausgabe/Formular/Abgabenbescheid")]
    public partial class SonderabgabenGruppeTyp {

        [System.Xml.Serialization.XmlElementAttribute("SonderabgabenGruppe")]
        public string SonderabgabenGruppe { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Anwendungsart", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Anwendungsart { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("SatzBetragFaktor")]
        public double SatzBetragFaktor { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "7.0.3608.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://zoll.de/ATLAS/Ausgabe/Formular/Abgabenbescheid")]
    public partial class TransaktionTyp {
        
        [System.Xml.Serialization.XmlElementAttribute("IOPartner", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IOPartner { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("IOReferenz", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IOReferenz { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("IODatumZeit", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="dateTime")]
        public System.DateTime IODatumZeit { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("Version")]
        public string Version { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "7.0.3608.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://zoll.de/ATLAS/Ausgabe/Formular/Abgabenbescheid")]
    public partial class UnbareSicherheitenTyp {
        
        [System.Xml.Serialization.XmlElementAttribute("EinzelbetragUnbareSicherheit", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal EinzelbetragUnbareSicherheit { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("ArtUnbareSicherheitsleistung", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ArtUnbareSicherheitsleistung { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "7.0.3608.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://zoll.de/ATLAS/Ausgabe/Formular/Abgabenbescheid")]
    public partial class WarenMengeTyp {

        [System.Xml.Serialization.XmlElementAttribute("Menge", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Menge { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Masseinheit", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Masseinheit { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("Qualifier", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Qualifier { get; set; }
    }
}
