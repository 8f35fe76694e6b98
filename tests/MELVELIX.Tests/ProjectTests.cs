/*
 * Checks that every name returned by PropertyNames can be read back through PropertyValue, and
 * that a set field returns its value.
 */
using System.Linq;
using MELVELIX.ViewModel;
using Xunit;

public class ProjectTests
{
  [Fact]
  public void EveryTemplateFieldNameCanBeRead()
  {
    var values = new ProjektTemplateValues { proj_nr = "000123" };
    var names = values.PropertyNames();
    Assert.Contains("proj_nr", names);
    Assert.All(names, n => values.PropertyValue(n));
    Assert.Equal("000123", values.PropertyValue("proj_nr"));
  }
}
