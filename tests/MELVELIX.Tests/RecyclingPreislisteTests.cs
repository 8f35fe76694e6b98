using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Xunit;

public class RecyclingPreislisteTests
{
  [Fact]
  public void PreislisteTemplateShipsBesideProgramWithKundeCell()
  {
    // "Preisliste erstellen" copies this file from the program's folder and fills the cell named "Kunde".
    var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KundenPreislisteTemplate.xlsx");
    using (var wb = new XLWorkbook(file))
      Assert.Equal("B2", wb.NamedRange("Kunde").Ranges.First().FirstCell().Address.ToString());
  }
}
