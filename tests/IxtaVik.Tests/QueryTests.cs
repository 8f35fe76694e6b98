/*
 * Tests for TzQueryManager, TzQueryItems with their TzQueryItem entries, query attachments and two
 * exception messages. The manager takes a query and a method through Execute; the item runs once
 * started, one after another in the order they were executed, and its result can be awaited with
 * WaitResult. Abort cancels a queued or running item by GUID. Registered items hand a result on to
 * their callback once, and share one send slot that passes from item to item.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using IxtaVik;
using Xunit;

public class QueryTests
{
  /// <summary>
  /// Serves as the query method: it passes the item's result on through OnResult and returns a
  /// finished task.
  /// </summary>
  static Task Done(TzQueryItem item) { item.OnResult(); return Task.FromResult(0); }

  [Fact]
  public void ManagerRunsQueriesInOrderAndAbortCancelsOne()
  {
    var manager = new TzQueryManager();
    var done = new ConcurrentQueue<string>();
    var entered = new ManualResetEventSlim();
    var gate = new ManualResetEventSlim();
    Func<TzQueryItem, Task> method = i =>
    {
      // Query "a" blocks inside its method until the gate opens, so b and c are still waiting when
      // b is aborted.
      if(i.SendQuery.Cmd == "a") { entered.Set(); gate.Wait(5000); }
      done.Enqueue(i.SendQuery.Cmd);
      return Done(i);
    };
    var a = manager.Execute(new TzQuery { Cmd = "a" }, method);
    var b = manager.Execute(new TzQuery { Cmd = "b" }, method);
    var c = manager.Execute(new TzQuery { Cmd = "c" }, method);
    a.Start(); b.Start(); c.Start();
    Assert.True(entered.Wait(5000));
    // b is aborted before its turn, so its method never runs: done ends up as a then c, and b
    // reports CANCEL.
    Assert.True(manager.Abort(b.ID));
    gate.Set();
    Assert.True(b.WaitResult(5000));
    Assert.True(c.WaitResult(5000));
    Assert.Equal(new[] { "a", "c" }, done.ToArray());
    Assert.Equal(TzCommandError.CANCEL, b.ReadQuery.Result);
    Assert.Equal(TzCommandError.OK, c.ReadQuery.Result);
  }

  [Fact]
  public void ManagerRefusesDuplicateGuidButRunsAbortQueryInline()
  {
    var manager = new TzQueryManager();
    var gate = new ManualResetEventSlim();
    var query = new TzQuery();
    var item = manager.Execute(query, i => { gate.Wait(5000); return Done(i); });
    // A query built with no method and never started does not count as processing under its ID.
    Assert.False(manager.IsProcessing(manager.Execute(new TzQuery(), null).ID));
    Assert.False(manager.Abort(Guid.NewGuid()));
    // A GUID still held by the manager cannot be reused for an ordinary query.
    Assert.Throws<Exception>(() => manager.Execute(new TzQuery { CmdGUID = query.CmdGUID }, Done));
    bool inline = false;
    // An Abort query with that same GUID is accepted, and its method runs inside Execute before it
    // returns, which inline shows.
    manager.Execute(new TzQuery { CmdGUID = query.CmdGUID, QueryType = TzQueryType.Abort }, i => { inline = true; return Task.FromResult(0); });
    Assert.True(inline);
    item.Start();
    gate.Set();
    Assert.True(item.WaitResult(5000));
    // Polled rather than checked once, since the manager may still hold the item for a moment
    // after its result arrives.
    Assert.True(SpinWait.SpinUntil(() => !manager.IsProcessing(Guid.Empty), 5000));
  }

  [Fact]
  public void AbortQueryKeepsRunningGuidCancellableAndCancelDuringMethodGivesCancel()
  {
    var manager = new TzQueryManager();
    var entered = new ManualResetEventSlim();
    var query = new TzQuery { Cmd = "a" };
    // The method waits on the item's token, so a cancel reaches it while it runs.
    var item = manager.Execute(query, i => { entered.Set(); return Task.Delay(10000, i.Token); });
    item.Start();
    Assert.True(entered.Wait(5000));
    // The Abort query for the running GUID leaves the running item in place: the Abort call below
    // still finds and cancels it.
    manager.Execute(new TzQuery { CmdGUID = query.CmdGUID, QueryType = TzQueryType.Abort }, i => Task.FromResult(0));
    Assert.True(manager.Abort(query.CmdGUID));
    Assert.True(item.WaitResult(5000));
    // The cancelled delay ends as CANCEL, not as SERVER_EXCEPTION.
    Assert.Equal(TzCommandError.CANCEL, item.ReadQuery.Result);
  }

  [Fact]
  public void ManagerGivesServerExceptionWhenMethodFails()
  {
    // A method that throws gives SERVER_EXCEPTION as the item's result.
    var item = new TzQueryManager().Execute(new TzQuery(), i => { throw new InvalidOperationException(); }, false);
    item.Start();
    Assert.True(item.WaitResult(5000));
    Assert.Equal(TzCommandError.SERVER_EXCEPTION, item.ReadQuery.Result);
  }

  [Fact]
  public void ItemsHandResultOnOnce()
  {
    var items = new TzQueryItems();
    var query = new TzQuery();
    var item = items.Register(query);
    int calls = 0;
    item.callback = q => { calls++; Assert.Equal(TzCommandError.SERVER_EXCEPTION, q.Result); };
    Assert.Throws<ArgumentException>(() => items.Register(query));
    items.OnResult(new TzQuery { CmdGUID = query.CmdGUID, Result = TzCommandError.SERVER_EXCEPTION });
    // A second result for the same GUID is ignored; calls stays 1.
    items.OnResult(new TzQuery { CmdGUID = query.CmdGUID });
    Assert.Equal(1, calls);
    Assert.True(item.WaitResult(0));
    // The registered query still holds OK: the result went to the callback without being written
    // into it.
    Assert.Equal(TzCommandError.OK, query.Result);
    Assert.True(query.AutoDisposingDS);
    Assert.False(items.IsProcessing);
  }

  [Fact]
  public void ItemCancelReportsCancelAndReleasesWaiters()
  {
    var item = new TzQueryItems().Register(new TzQuery());
    TzQuery result = null;
    item.callback = q => result = q;
    // Cancel alone hands the callback a CANCEL result and releases WaitResult.
    item.Cancel();
    Assert.True(item.WaitResult(0));
    Assert.Equal(TzCommandError.CANCEL, result.Result);
  }

  [Fact]
  public void ItemsShareOneSendSlot()
  {
    var items = new TzQueryItems();
    var first = items.Register(new TzQuery());
    var second = items.Register(new TzQuery());
    // The first registered item takes the slot; the second cannot get it until the first gives it
    // up.
    Assert.False(first.IsBlocked);
    Assert.False(second.Wait());
    first.UnBlock();
    Assert.True(second.Wait());
    Assert.Equal(2, items.RemoveAll().Count);
    Assert.False(items.IsProcessing);
  }

  [Fact]
  public async Task WaitingItemTakesSlotReleasedDuringItsTimedWait()
  {
    var items = new TzQueryItems();
    var first = items.Register(new TzQuery());
    var second = items.Register(new TzQuery());
    Assert.False(first.IsBlocked);
    // Wait(null) blocks in a timed wait; the sleep lets it start waiting before the slot is freed.
    var waiting = Task.Run(() => second.Wait(null));
    Thread.Sleep(50);
    first.UnBlock();
    Assert.Same(waiting, await Task.WhenAny(waiting, Task.Delay(5000)));
    // Once second holds the slot, first cannot take it back.
    Assert.False(first.Wait());
    second.UnBlock();
  }

  [Fact]
  public void DisposingOneItemKeepsTheSharedSlotForOthers()
  {
    var items = new TzQueryItems();
    var first = items.Register(new TzQuery());
    var second = items.Register(new TzQuery());
    // Disposing the item that holds the slot frees it: second is not blocked afterwards.
    first.Dispose();
    Assert.False(second.IsBlocked);
    second.UnBlock();
  }

  [Fact]
  public void AttachmentsFoundByNameAndRefuseTakenNameOrMissingFile()
  {
    string source = Path.GetTempFileName();
    File.WriteAllText(source, "0123456789");
    var attachments = new TzQuery().Attachments;
    var attachment = new TzQueryAttachment("a", source);
    attachments.Add(attachment);
    Assert.Same(attachment, attachments["a"]);
    // size is the file length in bytes: ten ASCII characters give 10.
    Assert.Equal(10, attachment.size);
    Assert.Null(attachments["b"]);
    Assert.Throws<Exception>(() => attachments.Add(new TzQueryAttachment("a", source)));
    attachment.Remove();
    File.Delete(source);
    Assert.Throws<Exception>(() => attachments.Add(new TzQueryAttachment("b", source)));
    // attachment.Remove did not take "a" out of the collection, and neither refused add left an
    // entry behind.
    Assert.Equal(1, attachments.Count);
  }

  [Fact]
  public void ExceptionMessagesShowTheirValues()
  {
    // The timeout is given in milliseconds and shown in seconds: 30000 gives '30 sec'.
    Assert.Equal("Network operation timeout '30 sec' expired", new TzQueryTimeoutException(30000).Message);
    Assert.Equal("Unknown query version: '7'", new TzQueryWrongVersionException(7).Message);
  }
}
