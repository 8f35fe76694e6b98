/*
 * Tests the utility classes: Levenshtein distance, upper-casing in SearchToken,
 * ObservableCollectionExt range methods and parsing of RechnungItem.BetragStr. Each range method
 * is expected to raise exactly one Reset notification and to reject a null argument.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using MELVELIX.Utilities;
using Xunit;

public class UtilitiesTests
{
  [Fact]
  public void LevenshteinCountsInsertDeleteAndSubstitute()
  {
    // One substitution, H to M.
    Assert.Equal(1, LevenshteinDistance.Calculate("Haus", "Maus"));
    // One insertion and then its reverse as one deletion, so the distance is the same in both
    // directions.
    Assert.Equal(1, LevenshteinDistance.Calculate("Haus", "Hause"));
    Assert.Equal(1, LevenshteinDistance.Calculate("Hause", "Haus"));
    // k to s, e to i, then insert g: three edits.
    Assert.Equal(3, LevenshteinDistance.Calculate("kitten", "sitting"));
    Assert.Equal(0, LevenshteinDistance.Calculate("Meier", "Meier"));
  }

  [Fact]
  public void LevenshteinOfEmptyIsOtherLength()
  {
    // Against an empty string every character must be inserted or deleted, so the distance is the
    // other string's length.
    Assert.Equal(3, LevenshteinDistance.Calculate("", "abc"));
    Assert.Equal(4, LevenshteinDistance.Calculate("abcd", ""));
  }

  [Fact]
  public void SearchTokenMatchesUpperCase()
  {
    // Upper-casing also converts the umlaut, Ü for ü.
    Assert.Equal("MÜLLER AG", new SearchToken("Müller AG", true, false).text);
  }

  static List<NotifyCollectionChangedAction> Watch<T>(ObservableCollection<T> c)
  {
    var actions = new List<NotifyCollectionChangedAction>();
    // The handler records each action in order, so the list shows how many events each call
    // raised.
    c.CollectionChanged += (s, e) => actions.Add(e.Action);
    return actions;
  }

  [Fact]
  public void CollectionExtRangesRaiseOneReset()
  {
    var c = new ObservableCollectionExt<int>(new[] { 1 });
    var actions = Watch(c);
    c.AddRange(new[] { 2, 2, 3 });
    Assert.Equal(new[] { 1, 2, 2, 3 }, c);
    // Only one of the two 2s is removed, and 9, which is not in the list, is ignored.
    c.RemoveRange(new[] { 2, 9 });
    Assert.Equal(new[] { 1, 2, 3 }, c);
    c.ReplaceRange(new[] { 7, 8 });
    Assert.Equal(new[] { 7, 8 }, c);
    // Replace leaves the single given item.
    c.Replace(5);
    Assert.Equal(new[] { 5 }, c);
    // Four calls raised four Resets, one each, with no per-item Add or Remove events.
    Assert.Equal(Enumerable.Repeat(NotifyCollectionChangedAction.Reset, 4), actions);
  }

  [Fact]
  public void CollectionExtRangesRefuseNull()
  {
    var c = new ObservableCollectionExt<int>();
    Assert.Throws<ArgumentNullException>(() => c.AddRange(null));
    Assert.Throws<ArgumentNullException>(() => c.RemoveRange(null));
    Assert.Throws<ArgumentNullException>(() => c.ReplaceRange(null));
  }

  [Fact]
  public void RechnungItemTakesBetragTextOnlyWhenItParses()
  {
    var item = new RechnungItem { Betrag = 5 };
    item.BetragStr = "12";
    Assert.Equal(12, item.Betrag);
    // Text that does not parse leaves the last valid value, 12, unchanged.
    item.BetragStr = "abc";
    Assert.Equal(12, item.Betrag);
  }
}
