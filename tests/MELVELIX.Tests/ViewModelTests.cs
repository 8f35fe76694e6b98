/*
 * Checks how Preis picks the current price and the next future price from PreisList by start date
 * and change date.
 */
using System;
using BDEModel;
using MELVELIX.ViewModel;
using Xunit;

public class ViewModelTests
{
  /// <summary>
  /// Both arguments are day offsets from today, for the start date and the change date.
  /// </summary>
  static preis P(int start, int changed) { return new preis { preis_datumVon = DateTime.Today.AddDays(start), preis_changeDate = DateTime.Today.AddDays(changed) }; }

  [Fact]
  public void PreisTakesLastStartedAsActualAndNextLaterAsFuture()
  {
    var newest = P(-9, -1);
    var future = P(10, 0);
    var preis = new Preis();
    // Two prices start at -9; the one changed later, at -1, is expected as the actual price. The
    // future price is the earliest start after today, 10 rather than 20.
    preis.PreisList.AddRange(new[] { P(-30, -30), P(20, 0), newest, P(-9, -5), future });
    Assert.Same(newest, preis.ActualPreis);
    Assert.Same(future, preis.FuturePreis);

    // A price starting today counts as actual, even against a later start-1 price changed more
    // recently.
    var today = P(0, -40);
    preis = new Preis();
    preis.PreisList.AddRange(new[] { today, P(-1, 0) });
    Assert.Same(today, preis.ActualPreis);
    Assert.Null(preis.FuturePreis);
    Assert.Null(new Preis().ActualPreis);
  }
}
