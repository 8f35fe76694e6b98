/*
 * Checks the Prirero record classes, which read typed values by field enum from the column array
 * given to their constructors, and PowerSuite, whose private LoadZolldeklaration hangs lines under
 * their KD and DD records. Getters give null for a column that is missing or does not parse, and
 * tests that parse dates or decimals run under de-CH.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MELVELIX.Prirero;
using Xunit;

public class PrireroTests
{
  // A record whose column i holds "c<i>", so a read shows which column a field maps to.
  static string[] Cols(int count) { return Enumerable.Range(0, count).Select(i => "c" + i).ToArray(); }

  /// <summary>
  /// Runs the test with de-CH as current culture and restores the previous culture in finally, even
  /// when an assertion throws.
  /// </summary>
  static void InSwissCulture(Action test)
  {
    var culture = CultureInfo.CurrentCulture;
    CultureInfo.CurrentCulture = new CultureInfo("de-CH");
    try { test(); } finally { CultureInfo.CurrentCulture = culture; }
  }

  [Fact]
  public void KdFieldsReadTheirColumnsAcrossTheGaps()
  {
    var kd = new KdSatz("KD", Cols(192));
    // The line argument is just "KD", so the values come from the column array; each assertion
    // pins one field to its column, so a shifted enum member or mapping fails here.
    Assert.Equal("c10", kd.GetSringValue(KdSatz.KdFelder.Relationsnummer));
    Assert.Equal("c46", kd.GetSringValue(KdSatz.KdFelder.VerkehrszweigCode));
    Assert.Equal("c50", kd.GetSringValue(KdSatz.KdFelder.BeförderungsmittelKennz));
    Assert.Equal("c57", kd.GetSringValue(KdSatz.KdFelder.KontoZoll));
    Assert.Equal("c70", kd.GetSringValue(KdSatz.KdFelder.ImporteurName));
    Assert.Equal("c90", kd.GetSringValue(KdSatz.KdFelder.SpediteurStrasse));
    Assert.Equal("c97", kd.GetSringValue(KdSatz.KdFelder.MwStZahler));
    Assert.Equal("c106", kd.GetSringValue(KdSatz.KdFelder.Korrekturcode));
    Assert.Equal("c187", kd.GetSringValue(KdSatz.KdFelder.TotalMwStAbgabenEvv));
    Assert.Equal("c191", kd.GetSringValue(KdSatz.KdFelder.TotalGebührenEvv));
  }

  [Fact]
  public void KdValuesParseOrGiveNull() => InSwissCulture(() =>
  {
    // Mandantennummer, Auftragsnummer, Versionsnummer and Sammelnummer read columns 1, 2, 4 and 5,
    // as asserted below.
    var kd = new KdSatz("KD;12;;x;05.03.2024;1234.55;9999999999", new[] { "KD", "12", "", "x", "05.03.2024", "1234.55", "9999999999" });
    Assert.Equal(12, kd.GetIntValue(KdSatz.KdFelder.Mandantennummer));
    Assert.Equal(new DateTime(2024, 3, 5), kd.GetDateValue(KdSatz.KdFelder.Versionsnummer));
    Assert.Equal(1234.55m, kd.GetDecimalValue(KdSatz.KdFelder.Sammelnummer));
    // An empty column reads as the empty string but as no number, and a value that does not parse
    // gives null instead of throwing; Sendezeit gives null from every getter, the string one
    // included.
    Assert.Equal("", kd.GetSringValue(KdSatz.KdFelder.Auftragsnummer));
    Assert.Null(kd.GetIntValue(KdSatz.KdFelder.Auftragsnummer));
    Assert.Null(kd.GetIntValue(KdSatz.KdFelder.Sendedatum));
    Assert.Null(kd.GetDateValue(KdSatz.KdFelder.Blattnummer));
    Assert.Null(kd.GetDecimalValue(KdSatz.KdFelder.Blattnummer));
    Assert.Null(kd.GetSringValue(KdSatz.KdFelder.Sendezeit));
    Assert.Null(kd.GetIntValue(KdSatz.KdFelder.Sendezeit));
    Assert.Null(kd.GetDateValue(KdSatz.KdFelder.Sendezeit));
    Assert.Null(kd.GetDecimalValue(KdSatz.KdFelder.Sendezeit));
  });

  [Fact]
  public void DdFieldsReadTheirColumnsAndGiveNullPastTheEnd() => InSwissCulture(() =>
  {
    var cols = Cols(38);
    cols[14] = "2.5"; cols[35] = "7"; cols[6] = "31.12.2023";
    var dd = new DdSatz("DD", cols);
    Assert.Equal(2.5m, dd.GetDecimalValue(DdSatz.DdFelder.Rohmasse));
    Assert.Equal(7, dd.GetIntValue(DdSatz.DdFelder.AnzahlPackstücke));
    Assert.Equal(new DateTime(2023, 12, 31), dd.GetDateValue(DdSatz.DdFelder.Statuscode));
    Assert.Equal("c36", dd.GetSringValue(DdSatz.DdFelder.Warenbezeichnung1));
    Assert.Equal("c37", dd.GetSringValue(DdSatz.DdFelder.Warenbezeichnung2));
    Assert.Null(dd.GetIntValue(DdSatz.DdFelder.Statustext));
    // With only 37 columns, Warenbezeichnung2's column 37 lies past the end, and every getter
    // gives null rather than throwing.
    var shortDd = new DdSatz("DD", Cols(37));
    Assert.Null(shortDd.GetSringValue(DdSatz.DdFelder.Warenbezeichnung2));
    Assert.Null(shortDd.GetIntValue(DdSatz.DdFelder.Warenbezeichnung2));
    Assert.Null(shortDd.GetDateValue(DdSatz.DdFelder.Warenbezeichnung2));
    Assert.Null(shortDd.GetDecimalValue(DdSatz.DdFelder.Warenbezeichnung2));
  });

  [Fact]
  public void OtherRecordsReadTheirFieldsByPosition() => InSwissCulture(() =>
  {
    var cols = Cols(8);
    cols[7] = "-80.05";
    Assert.Equal("c6", new K0Satz("K0", cols).GetSringValue(K0Satz.K0Felder.AccessCode));
    Assert.Equal(-80.05m, new K1Satz("K1", cols).GetDecimalValue(K1Satz.K1Felder.BetragInCh));
    Assert.Equal("c5", new KcSatz("KC", cols).GetSringValue(KcSatz.KcFelder.Containernummer));
    Assert.Equal("c8", new KsSatz("KS", Cols(9)).GetSringValue(KsSatz.KsFelder.ArtVorpapierText));
    Assert.Equal("c5", new KvSatz("KV", cols).GetSringValue(KvSatz.KvFelder.Vermerke));
    Assert.Equal("c4", new DnSatz("DN", cols).GetSringValue(D3Satz.KvFelder.Versionsnummer));
  });

  [Fact]
  public void PowerSuiteHangsRecordsUnderTheirKdAndDd()
  {
    var suite = new PowerSuite();
    var lines = new[] { "KS;vor KD", "DN;vor DD", "KD;1", "KS;1", "KC;1", "KV;1", "K0;1", "K1;1", "DD;1", "DN;1", "D4;1", "XX;1", "KD;2", "DD;2", "DD;3" };
    // The loader and the _kd list are private and reached by reflection, so renaming either makes
    // GetMethod or GetField return null and the test fail with a NullReferenceException at run
    // time instead of a compile error.
    typeof(PowerSuite).GetMethod("LoadZolldeklaration", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(suite, new object[] { lines });
    var kd = (List<KdSatz>)typeof(PowerSuite).GetField("_kd", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(suite);
    // The KS and DN lines before any KD or DD are not kept, and the unknown XX line leaves no
    // trace in these lists; KS, KC, KV, K0 and K1 hang under the KD before them, DN and D4 under
    // the DD before them.
    Assert.Equal(2, kd.Count);
    Assert.Equal("1", kd[0].GetSringValue(KdSatz.KdFelder.Mandantennummer));
    Assert.Equal("1", Assert.Single(kd[0].KS).GetSringValue(KsSatz.KsFelder.Mandantennummer));
    Assert.Single(kd[0].KC);
    Assert.Single(kd[0].KV);
    Assert.Single(kd[0].K1);
    Assert.NotNull(kd[0].K0);
    var dd = Assert.Single(kd[0].DD);
    Assert.Equal("1", Assert.Single(dd.DN).GetSringValue(D3Satz.KvFelder.Mandantennummer));
    Assert.Single(dd.D4);
    // The second KD has no K0 or KS of its own, and both DD lines after it hang under it in order.
    Assert.Null(kd[1].K0);
    Assert.Empty(kd[1].KS);
    Assert.Equal(new[] { "2", "3" }, kd[1].DD.Select(d => d.GetSringValue(DdSatz.DdFelder.Mandantennummer)));
  }
}
