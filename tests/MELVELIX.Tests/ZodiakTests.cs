/*
 * Tests Zodiak's private XML reading and temp-path helper, reached by reflection. Read writes a
 * document to a temporary file, calls ReadXml with that path, and returns the private
 * _abgabenbescheid field, so the tests see exactly what one read leaves in the instance. The tests
 * cover trimming, number and date parsing, repeated and missing elements, resetting between reads,
 * and reducing a name to a file in the temp folder.
 */
using System;
using System.IO;
using System.Reflection;
using MELVELIX.Dakosy;
using Xunit;

public class ZodiakTests
{
  /// <summary>
  /// The sample has repeated AbgabenNachArt, Position and WarenNummerZusatzCode elements, one
  /// AbgabenNachArt without AufschubkontoNr, padded IOPartner text, and a second position that
  /// holds only its number.
  /// </summary>
  const string Bescheid = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Abgabenbescheid>
  <Transaktion>
    <IOPartner> DAKOSY </IOPartner>
    <IOReferenz>REF-4711</IOReferenz>
    <IODatumZeit>2024-03-05T10:15:00</IODatumZeit>
    <Version>2.1</Version>
  </Transaktion>
  <EinzelAbgabenbescheid>
    <ObjektIdentifizierung>
      <ObjektName>Zollanmeldung</ObjektName>
    </ObjektIdentifizierung>
    <KopfDaten>
      <ErledigungKopfKz>3</ErledigungKopfKz>
      <AbgabenNachArt>
        <AbgabeArt>A00</AbgabeArt>
        <Abgabenbetrag>100.50</Abgabenbetrag>
        <AufschubkontoNr>1234567</AufschubkontoNr>
      </AbgabenNachArt>
      <AbgabenNachArt>
        <AbgabeArt>B00</AbgabeArt>
        <Abgabenbetrag>19</Abgabenbetrag>
      </AbgabenNachArt>
      <AnmelderName>Muster GmbH</AnmelderName>
      <Registrierdatum>2024-03-04T00:00:00</Registrierdatum>
    </KopfDaten>
    <Position>
      <PositionsNr>1</PositionsNr>
      <WarenNummerZusatzCode>A1</WarenNummerZusatzCode>
      <WarenNummerZusatzCode>B2</WarenNummerZusatzCode>
      <Abgaben>
        <AbgabeArt>C00</AbgabeArt>
        <Abgabenbetrag>60</Abgabenbetrag>
        <EinzelAbgabenSatz>
          <Abgabensatz>2.5</Abgabensatz>
        </EinzelAbgabenSatz>
      </Abgaben>
      <WarenBezeichnung>Schrauben</WarenBezeichnung>
    </Position>
    <Position>
      <PositionsNr>2</PositionsNr>
    </Position>
  </EinzelAbgabenbescheid>
</Abgabenbescheid>";

  static AbgabenbescheidTyp Read(Zodiak zodiak, string xml)
  {
    // ReadXml takes a path, not a string, so the text goes through a real file, deleted in finally
    // even when reading throws.
    var file = Path.GetTempFileName();
    try
    {
      File.WriteAllText(file, xml);
      typeof(Zodiak).GetMethod("ReadXml", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(zodiak, new object[] { file });
      return (AbgabenbescheidTyp)typeof(Zodiak).GetField("_abgabenbescheid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(zodiak);
    }
    finally { File.Delete(file); }
  }

  [Fact]
  public void ReadXmlFillsTheAssessmentFromTheFile()
  {
    var b = Read(new Zodiak(), Bescheid);
    // The spaces around DAKOSY in the file are expected to be trimmed.
    Assert.Equal("DAKOSY", b.Transaktion.IOPartner);
    Assert.Equal("REF-4711", b.Transaktion.IOReferenz);
    Assert.Equal(new DateTime(2024, 3, 5, 10, 15, 0), b.Transaktion.IODatumZeit);
    Assert.Equal("2.1", b.Transaktion.Version);
    Assert.Equal("Zollanmeldung", b.EinzelAbgabenbescheid.ObjektIdentifizierung.ObjektName);
    var kopf = b.EinzelAbgabenbescheid.KopfDaten;
    Assert.Equal("3", kopf.ErledigungKopfKz);
    Assert.Equal("Muster GmbH", kopf.AnmelderName);
    Assert.Equal(new DateTime(2024, 3, 4), kopf.Registrierdatum);
    Assert.Equal(2, kopf.AbgabenNachArt.Count);
    Assert.Equal("A00", kopf.AbgabenNachArt[0].AbgabeArt);
    // "100.50" must parse to the decimal 100.50 with a point as separator.
    Assert.Equal(100.50m, kopf.AbgabenNachArt[0].Abgabenbetrag);
    Assert.Equal("1234567", kopf.AbgabenNachArt[0].AufschubkontoNr);
    // A missing optional element yields null rather than an empty string.
    Assert.Null(kopf.AbgabenNachArt[1].AufschubkontoNr);
    Assert.Equal(19m, kopf.AbgabenNachArt[1].Abgabenbetrag);
    Assert.Equal(2, b.EinzelAbgabenbescheid.Positionen.Count);
    var pos = b.EinzelAbgabenbescheid.Positionen[0];
    Assert.Equal(1, pos.PositionsNr);
    // Repeated elements are collected into one list in document order.
    Assert.Equal(new[] { "A1", "B2" }, pos.WarenNummerZusatzCodes);
    Assert.Equal("Schrauben", pos.WarenBezeichnung);
    var abgabe = Assert.Single(pos.Abgaben);
    Assert.Equal("C00", abgabe.AbgabeArt);
    Assert.Equal(60m, abgabe.Abgabenbetrag);
    Assert.Equal(2.5, Assert.Single(abgabe.EinzelAbgabenSatz).Abgabensatz);
    // A position holding only its number is still read as a position.
    Assert.Equal(2, b.EinzelAbgabenbescheid.Positionen[1].PositionsNr);
  }

  [Fact]
  public void ReadXmlStartsEmptyForEachFile()
  {
    var zodiak = new Zodiak();
    Read(zodiak, Bescheid);
    // The same instance reads a minimal second document after the full one.
    var b = Read(zodiak, "<Abgabenbescheid><EinzelAbgabenbescheid><Position><PositionsNr>5</PositionsNr></Position></EinzelAbgabenbescheid></Abgabenbescheid>");
    Assert.Equal(5, Assert.Single(b.EinzelAbgabenbescheid.Positionen).PositionsNr);
    // The empty list and null reference show that nothing from the first file carries over into
    // the second result.
    Assert.Empty(b.EinzelAbgabenbescheid.KopfDaten.AbgabenNachArt);
    Assert.Null(b.Transaktion.IOReferenz);
  }

  [Fact]
  public void LocalTempPathKeepsOnlyTheFileName()
  {
    // The private static helper is wrapped so each case below is one call.
    Func<string, string> path = name => (string)typeof(Zodiak).GetMethod("GetLocalTempPath", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { name });
    // The expected value is built from the full temp path so it compares equal to the helper's
    // result.
    var temp = Path.GetFullPath(Path.GetTempPath());
    // The relative directory parts, including "..", are dropped and only bescheid.xml is placed in
    // the temp folder.
    Assert.Equal(Path.Combine(temp, "bescheid.xml"), path("../in/bescheid.xml"));
    // Inputs that name no file, "..", a path ending in a slash, or null, give null.
    Assert.Null(path(".."));
    Assert.Null(path("in/"));
    Assert.Null(path(null));
  }
}
