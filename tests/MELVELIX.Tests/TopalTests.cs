/*
 * Tests private helpers of Topal through reflection: parsing the payment-slip reference, forming
 * party names, padding numbers and creating bookings. Buchen resets two static fields before each
 * booking so that tests do not share state.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using MELVELIX.Utilities;
using Xunit;

public class TopalTests
{
  /// <summary>
  /// Only non-public static methods are found, so the method name must match exactly, and the
  /// arguments must match its parameters in count and type.
  /// </summary>
  static object Call(string name, params object[] args) { return typeof(Topal).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args); }

  [Fact]
  public void ReferenzIsTheSeventhSlipFieldWithoutSpaces()
  {
    // Spaces inside the seventh pipe-separated field are removed, giving the 27-digit reference.
    Assert.Equal("120000000000000000000012343", Call("GetReferenzNummer", "CH44 3199 9123 0008 8901 2|1077|70|Muster AG|Weg 1|8000 Zürich|12 00000 00000 00000 00000 12343||Auftrag 5"));
    // The test expects null here even though a seventh field exists, because "12 00000" is not a
    // full reference.
    Assert.Null(Call("GetReferenzNummer", "CH44|1077|70|Muster AG|Weg 1|8000 Zürich|12 00000"));
    Assert.Null(Call("GetReferenzNummer", new object[] { null }));
  }

  [Fact]
  public void PartyNamesAndFreeNumbers()
  {
    Assert.Equal("Muster AG", Call("GetAdressName", "Muster AG", "Hans", "Meier"));
    // With an empty company name, first and last name are joined with one space.
    Assert.Equal("Hans Meier", Call("GetAdressName", "", "Hans", "Meier"));
    // 42 is padded with leading zeros to ten digits.
    Assert.Equal("0000000042", Call("GetNum10", 42));
  }

  // Books on a Topal manager that keeps what is saved; with no texts no customer settings apply.
  static bool Buchen(DebitorHolder dh, bool auftrag, double rate)
  {
    // Replacing the static text list with an empty one means no stored customer settings are
    // found.
    typeof(MELVELIX.Service.TableTxt).GetField("_txt", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new List<BDEModel.txt>());
    // Each call gets a fresh manager, so bookings from an earlier test are not carried over.
    typeof(Topal).GetField("_topalManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new TopalServerAPI.Manager());
    return (bool)Call("CreateBuchungen", "P1 Teil", "P1", 7, dh, new TopalServerAPI.Party { ID = 1 }, null, auftrag, rate, 3, 0, "");
  }

  [Fact]
  public void ForeignInvoiceConvertsAkontoNachtragAndAbzug()
  {
    // The amounts balance: 1000 item minus 200 Akonto plus 100 Nachtrag plus -50 Abzüge gives 850.
    var dh = new DebitorHolder { Rechnungsbetrag = 850, Akonto = 200, Nachtrag = 100, Abzüge = -50 };
    dh.Items.Add(new RechnungItem { Betrag = 1000, AccountId = 1 });
    Assert.True(Buchen(dh, true, 0.95));
  }

  [Fact]
  public async Task AkontoAtOtherVatRateWithoutSectionsEnds()
  {
    // -102.6 is minus the 100 Akonto plus 2.6 percent VAT, while the invoice itself uses 8.1
    // percent and has no items.
    var dh = new DebitorHolder { Rechnungsbetrag = -102.6, MwStValue = 8.1m };
    dh.AkontoItems.Add(new AkontoItem { Betrag = 100, MwstValue = 2.6 });
    var run = Task.Run(() => Buchen(dh, true, 1));
    // If the booking does not finish within ten seconds, WhenAny returns the delay task and the
    // assertion fails instead of hanging.
    Assert.Same(run, await Task.WhenAny(run, Task.Delay(10000)));
    Assert.True(await run);
  }
}
