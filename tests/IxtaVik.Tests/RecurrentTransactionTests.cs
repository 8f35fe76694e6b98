/*
 * Checks TzRecurrentTransaction: GetAmount returns a part of an amount for a date inside the span
 * from start to end, counted by days or months, and may switch the debit flag passed by ref;
 * GetPostings turns a header row and a table of posting lines into posting rows; both constructors
 * throw when the end lies before the start. D fixes the year to 2024.
 */
using System;
using System.Linq;
using IxtaVik;
using Xunit;

public class RecurrentTransactionTests
{
  static DateTime D(int month, int day) { return new DateTime(2024, month, day); }

  static TzRecurrentTransaction Transaction(DateTime from, DateTime until, DateTime value)
  {
    return new TzRecurrentTransaction(from, until, value, 2, 1);
  }

  [Fact]
  public void GetAmountOverDays()
  {
    var t = Transaction(D(1, 1), D(1, 10), D(1, 5));
    bool isDebit = true;
    // The ten days from 1 to 10 January make 400 and 500 four and five tenths of 1000; the flag
    // stays true before the value date and turns false on it.
    Assert.Equal(400m, t.GetAmount(1000, D(1, 4), TzPeriodType.Days, ref isDebit));
    Assert.True(isDebit);
    Assert.Equal(500m, t.GetAmount(1000, D(1, 5), TzPeriodType.Days, ref isDebit));
    Assert.False(isDebit);
    // The flag now stays false; a date after the end, or one before the start as in the next line,
    // gives 0.
    Assert.Equal(0m, t.GetAmount(1000, D(1, 11), TzPeriodType.Days, ref isDebit));
    Assert.Equal(0m, Transaction(D(1, 3), D(1, 10), D(1, 5)).GetAmount(1000, D(1, 1), TzPeriodType.Days, ref isDebit));
  }

  [Fact]
  public void GetAmountOverMonths()
  {
    bool isDebit = true;
    // 333.33 is a third of 1000 to cents; 15 January to 2 March runs into three calendar months.
    Assert.Equal(333.33m, Transaction(D(1, 15), D(3, 2), D(2, 1)).GetAmount(1000, D(2, 28), TzPeriodType.Monthes, ref isDebit));
    Assert.False(isDebit);
  }

  [Fact]
  public void GetPostingsBalancesLastPostingAndLeavesDiscountAside()
  {
    var header = new TzRecurrentTransactionDataRow();
    header[TzRecurrentTransactionFilter.dateFrom].Value = D(1, 1);
    header[TzRecurrentTransactionFilter.dateUntil].Value = D(3, 31);
    header[TzRecurrentTransactionFilter.dateValue].Value = D(1, 1);
    var lines = new TzDataTable(TzTable.RecurrentPosting);
    foreach(var line in new[] { (10m, true, 0), (5m, true, (int)TzPostingType.DiscountTiming), (10m, true, 0), (20m, false, 0) })
    {
      var row = new TzRecurrentPostingDataRow { LinkTag = lines.Rows.Count };
      row[TzRecurrentPostingFilter.amount].Value = line.Item1;
      row[TzRecurrentPostingFilter.isDebit].Value = line.Item2;
      row[TzRecurrentPostingFilter.postingTypeFID].Value = line.Item3;
      lines.Rows.Add(row);
    }
    var postings = new TzRecurrentTransaction(header, lines).GetPostings(D(1, 15), TzPeriodType.Monthes).Rows;
    // 6.67 and 3.33 are two thirds of 10 and 5 to cents, but the last line gives 13.34, the sum of
    // the two other non-discount postings, not two thirds of 20 (13.33), so the discount's 3.33
    // stays out of the balance.
    Assert.Equal(new[] { 6.67m, 3.33m, 6.67m, 13.34m }, postings.Select(r => r[TzPostingFilter.amount].DecimalValue));
    // Each posting takes the side opposite its line.
    Assert.Equal(new[] { false, false, false, true }, postings.Select(r => r[TzPostingFilter.isDebit].BooleanValue));
    Assert.Equal(new object[] { 0, 1, 2, 3 }, postings.Select(r => r.Tag));
    Assert.Equal(lines.Rows.Select(r => r.Guid), postings.Select(r => r.Guid));
  }

  [Fact]
  public void GetPostingsTakesAccrualAccountForDebitLastPosting()
  {
    var header = new TzRecurrentTransactionDataRow();
    header[TzRecurrentTransactionFilter.dateFrom].Value = D(1, 1);
    header[TzRecurrentTransactionFilter.dateUntil].Value = D(3, 31);
    header[TzRecurrentTransactionFilter.dateValue].Value = D(1, 1);
    header[TzRecurrentTransactionFilter.deferralAccountFID].Value = 2;
    header[TzRecurrentTransactionFilter.accrualAccountFID].Value = 1;
    var lines = new TzDataTable(TzTable.RecurrentPosting);
    foreach(var line in new[] { (true, 7), (false, -1) })
    {
      var row = new TzRecurrentPostingDataRow();
      row[TzRecurrentPostingFilter.amount].Value = 10m;
      row[TzRecurrentPostingFilter.isDebit].Value = line.Item1;
      row[TzRecurrentPostingFilter.accountFID].Value = line.Item2;
      lines.Rows.Add(row);
    }
    // The last line is a credit with account -1; its posting turns to debit and takes the header's
    // accrual account 1, not the deferral account 2.
    var last = new TzRecurrentTransaction(header, lines).GetPostings(D(1, 15), TzPeriodType.Monthes).Rows[1];
    Assert.True(last[TzPostingFilter.isDebit].BooleanValue);
    Assert.Equal(1, last[TzPostingFilter.accountFID].IntValue);
  }

  [Fact]
  public void EndDateBeforeStartRefused()
  {
    var e = Assert.Throws<TzCommandErrorException>(() => Transaction(D(1, 2), D(1, 1), D(1, 1)));
    Assert.Contains(nameof(TzCommandError.RECURRENT_TRANSACTION_END_DATE), e.Message);
    var header = new TzRecurrentTransactionDataRow();
    header[TzRecurrentTransactionFilter.dateFrom].Value = D(1, 2);
    header[TzRecurrentTransactionFilter.dateUntil].Value = D(1, 1);
    Assert.Throws<TzCommandErrorException>(() => new TzRecurrentTransaction(header, new TzDataTable(TzTable.RecurrentPosting)));
  }
}
