/*
 * Checks DebitorHolder: a Save and Load round trip keeps only part of the values, Load of null
 * gives empty lists, and the text and number setters of Abzüge, Akonto and Nachtrag feed their
 * totals.
 */
using System;
using MELVELIX.Utilities;
using Xunit;

public class DebitorHolderTests
{
  [Fact]
  public void SaveAndLoadKeepOnlyTheStoredValues()
  {
    var holder = new DebitorHolder { Rechnungsbetrag = 1077.7, Rechnungsdatum = new DateTime(2024, 3, 5), MWSTName = "Normal", SkontoAnzahlTage = 10, AbzugKontoNr = "3200", MwStFid = 4 };
    holder.Items.Add(new RechnungItem { ProjAbId = 7, Betrag = 1000, AbschnittName = "Ab 1", MwstPflichtig = true, KontoNr = "3400", AccountId = 2 });
    holder.AkontoItems.Add(new AkontoItem { Betrag = 200, MwstValue = 8.1, MWSTName = "Normal" });

    // Only some values survive: AbzugKontoNr, MwStFid and each item's KontoNr and AccountId come
    // back as null or 0, as asserted below.
    var loaded = DebitorHolder.Load(holder.Save());

    Assert.Equal(1077.7, loaded.Rechnungsbetrag);
    Assert.Equal(new DateTime(2024, 3, 5), loaded.Rechnungsdatum);
    Assert.Equal("Normal", loaded.MWSTName);
    Assert.Equal(10, loaded.SkontoAnzahlTage);
    Assert.Null(loaded.AbzugKontoNr);
    Assert.Equal(0, loaded.MwStFid);
    var item = Assert.Single(loaded.Items);
    Assert.Equal(7, item.ProjAbId);
    Assert.Equal(1000, item.Betrag);
    Assert.Equal("Ab 1", item.AbschnittName);
    Assert.True(item.MwstPflichtig);
    Assert.Null(item.KontoNr);
    Assert.Equal(0, item.AccountId);
    Assert.Equal(8.1, Assert.Single(loaded.AkontoItems).MwstValue);
  }

  [Fact]
  public void LoadOfNothingGivesAnEmptyHolder()
  {
    var holder = DebitorHolder.Load(null);
    Assert.Empty(holder.Items);
    Assert.Empty(holder.AkontoItems);
  }

  [Fact]
  public void AbzugAndAkontoTextsAddUpWhileNachtragReplaces()
  {
    var holder = new DebitorHolder();
    holder.AbzügeStr = "10";
    holder.AbzügeStr = "x";
    holder.AbzügeDouble = 5;
    holder.AkontoStr = "100";
    holder.AkontoDouble = 50;
    holder.NachtragStr = "30";
    holder.NachtragStr = "20";
    holder.NachtragStr = "x";
    // Abzüge adds 10 and 5 and Akonto adds 100 and 50, while each parsable Nachtrag text replaces
    // the one before; the text "x" changes none of them.
    Assert.Equal(15, holder.Abzüge);
    Assert.Equal(150, holder.Akonto);
    Assert.Equal(20, holder.Nachtrag);
  }
}
