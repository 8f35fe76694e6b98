/*
 * Checks what a TotalCell shows for a day, by the type of its row, from the Stunden rows of its
 * table.
 */
using System;
using System.Collections.ObjectModel;
using MELVELIX.Utilities;
using Xunit;

public class PlanningTests
{
  [Fact]
  public void TotalCellShowsPresentAndPresentPlusBookedOfTheDay()
  {
    var day = new DateTime(2024, 3, 5);
    var table = new ObservableCollection<PlanningRow>();
    foreach (var anzahl in new[] { 2.0, 1.0 })
    {
      var stunden = new PlanningRow(table, 1, null, PlanningRowType.StundenRow);
      stunden.Tage.Add(new DateCell(stunden, 9, day.AddDays(-1)));
      stunden.Tage.Add(new DateCell(stunden, anzahl, day));
      table.Add(stunden);
    }
    var anwesend = new PlanningRow(table, 1, null, PlanningRowType.AnwesendRow);
    var gebucht = new PlanningRow(table, 1, null, PlanningRowType.GebuchtRow);
    var titel = new PlanningRow(table, 1, null, PlanningRowType.TitelRow);
    // A present row shows the given 8; a booked row shows 11, the given 8 plus the day's Stunden
    // values 2 and 1, though asked at 10 o'clock and with the 9s of the day before left out; a
    // title row shows nothing.
    Assert.Equal("8", new TotalCell(anwesend, 8, day).Content);
    Assert.Equal("11", new TotalCell(gebucht, 8, day.AddHours(10)).Content);
    Assert.Equal("", new TotalCell(titel, 8, day).Content);
  }
}
