using System.Reflection;
using MELVELIX.Utilities;
using Xunit;

public class TopalTests
{
  static object Call(string name, params object[] args) { return typeof(Topal).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args); }

  [Fact]
  public void ReferenzIsTheSeventhSlipFieldWithoutSpaces()
  {
    Assert.Equal("120000000000000000000012343", Call("GetReferenzNummer", "CH44 3199 9123 0008 8901 2|1077|70|Muster AG|Weg 1|8000 Zürich|12 00000 00000 00000 00000 12343||Auftrag 5"));
    Assert.Null(Call("GetReferenzNummer", "CH44|1077|70|Muster AG|Weg 1|8000 Zürich|12 00000"));
    Assert.Null(Call("GetReferenzNummer", new object[] { null }));
  }

  [Fact]
  public void PartyNamesAndFreeNumbers()
  {
    Assert.Equal("Muster AG", Call("GetAdressName", "Muster AG", "Hans", "Meier"));
    Assert.Equal("Hans Meier", Call("GetAdressName", "", "Hans", "Meier"));
    Assert.Equal("0000000042", Call("GetNum10", 42));
  }
}
