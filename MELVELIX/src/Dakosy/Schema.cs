/*
 * Plain property classes for the assessment tree, with AbgabenbescheidTyp as the root and the
 * other classes as element groups beneath it. They contain no logic. Whatever code fills them
 * decides which properties get values, and anything left unfilled keeps its C# default.
 */
using System;
using System.Collections.Generic;

namespace MELVELIX.Dakosy
{
    // Customs assessment (Abgabenbescheid) as delivered by the customs system; filled element by
    // element from the XML file, so the property names are the element names.

    public class AbgabenbescheidTyp
    {
        /// <summary>
        /// Both children are created together with the root, so Transaktion and
        /// EinzelAbgabenbescheid can be walked without null checks even when the XML had no such
        /// elements.
        /// </summary>
        public TransaktionTyp Transaktion { get; set; } = new TransaktionTyp();
        public EinzelAbgabenbescheidTyp EinzelAbgabenbescheid { get; set; } = new EinzelAbgabenbescheidTyp();
    }

    public class AbgabenNachArtTyp
    {
        public string AbgabeArt { get; set; }
        public decimal Abgabenbetrag { get; set; }
        public string Zahlungsart { get; set; }
        public string AufschubnehmerName { get; set; }
        public string AufschubnehmerTIN { get; set; }
        public string ArtAufschubAntrag { get; set; }
        public string KennBuchstabenAufschub { get; set; }
        public string AufschubkontoNr { get; set; }
        /// <summary>
        /// Faelligkeit is a non-nullable DateTime, so an absent element leaves DateTime.MinValue
        /// rather than null; comparing with that value is the only way to tell it was not given.
        /// </summary>
        public DateTime Faelligkeit { get; set; }
    }

    public class AbzugHinzurechnungenTyp
    {
        public string ArtAbHinzu { get; set; }
        /// <summary>
        /// AngewandterKurs is a double while the amounts elsewhere are decimal. C# has no implicit
        /// conversion between the two, so mixing them in arithmetic needs an explicit cast.
        /// </summary>
        public double AngewandterKurs { get; set; }
    }

    public class AngemeldeteUnterlageTyp
    {
        public string UnterlageArt { get; set; }
        public string UnterlageBereich { get; set; }
        public string UnterlageNr { get; set; }
        public string AnerkennungKz { get; set; }
        public string AbschreibungKz { get; set; }
        public string EinbehaltenKz { get; set; }
        public string PeriodischeVorlageKz { get; set; }
    }

    public class AbweichendeFestsetzungTyp
    {
        public string Feldname { get; set; }
        public string Qualifikator { get; set; }
        public string QualifikatorInhalt { get; set; }
        public string ArtAbweichendeFestsetzung { get; set; }
        public string FestgesetztVon { get; set; }
        public string FestgesetztAuf { get; set; }
    }

    public class AbgabenTyp
    {
        public string Abgabengruppe { get; set; }
        public string AbgabeArt { get; set; }
        public string Berechnungshinweis { get; set; }
        public decimal AngewandterPVMinderungsBetrag { get; set; }
        public decimal ErrechneterAbgabenbetrag { get; set; }
        public decimal Abgabenbetrag { get; set; }
        public string AbgabensatzKontNr { get; set; }
        public string VerbrauchssteuerCode { get; set; }
        public decimal VerbrauchssteuerMenge { get; set; }
        public string VerbrauchssteuerMasseinheit { get; set; }
        public string VerbrauchssteuerQualifikator { get; set; }
        public decimal VerbrauchssteuerGradProzent { get; set; }
        public decimal VerbrauchssteuerWert { get; set; }
        /// <summary>
        /// Starts as an empty list, so rates can be added straight away, and an entry with no rates
        /// reports Count 0, not null.
        /// </summary>
        public List<EinzelAbgabenSatzTyp> EinzelAbgabenSatz { get; set; } = new List<EinzelAbgabenSatzTyp>();
    }
}
