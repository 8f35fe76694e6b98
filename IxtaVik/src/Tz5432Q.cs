/*
 * Provides two things: file attachments for queries, and a manager that runs query methods as
 * tasks. An attachment can copy its source into a temp file that it later deletes. The collection
 * indexes attachments both by position and by unique name. Execute gives each CmdGUID one
 * cancellation source, queues the item and starts a task. Waiting tasks are chained so they run
 * one after another. QueryHandler takes a queued item, runs the method, and maps a cancellation or
 * an error to a result code. It then frees the GUID so that Abort and IsProcessing no longer see
 * it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
namespace IxtaVik
{

  #region TzQueryAttachment

  public class TzQueryAttachment
  {
    public readonly string name;

    public readonly string filePath;

    public long size;

    public bool removable = false;

    /// <summary>
    /// With useTemp, the source file is copied to a new temp file and filePath is switched to the
    /// copy. Setting removable makes Remove delete only that copy. Size is left as given here,
    /// because Add later overwrites it with the real file length.
    /// </summary>
    public TzQueryAttachment(string name, string filePath, bool useTemp = false, long size = 0)
    {
      this.name = name;
      this.filePath = filePath;
      this.size = size;
      if(useTemp)
      {
        removable = true;
        string tempFilePath = TzTypesSettings.GetTempFileName(false);
        using(FileStream fsSource = new FileStream(filePath, FileMode.Open, FileAccess.Read))
        {
          long len = fsSource.Length;
          fsSource.Lock(0, len);
          try
          {
            int length = TzTypesSettings.BufferFileSize;
            byte[] buffer = new byte[length];
            long pos = 0;
            using(FileStream fsDest = new FileStream(tempFilePath, FileMode.CreateNew, FileAccess.Write))
            {
              while(pos < len)
              {
                long remaining = len - pos;
                // Each read is capped at one buffer. For example, len 10000 with a 4096 buffer
                // reads 4096, 4096 and then 1808 bytes.
                int bytesRead = fsSource.Read(buffer, 0, remaining < length ? (int)remaining : length);
                pos += bytesRead;
                fsDest.Write(buffer, 0, bytesRead);
              }
            }
            // filePath changes only after the whole copy succeeds. Any failure throws out of the
            // constructor, and the finally block still unlocks the source.
            this.filePath = tempFilePath;
          }
          finally
          {
            fsSource.Unlock(0, len);
          }
        }
      }
    }

    public TzQueryAttachment Copy()
    {
      // The copy points at the same file and keeps removable, so Remove on either object deletes
      // that file. Its size starts at 0 until Add sets it.
      return new TzQueryAttachment(name, filePath) { removable = removable };
    }

    public void Remove()
    {
      if(removable)
      {
        TzUtils.DeleteFile(filePath);
      }
    }
  }

  public class TzQueryAttachments : IEnumerable
  {
    private List<TzQueryAttachment> list;
    /// <summary>
    /// Maps each name to its list index. Only Add and Clear change it, which keeps it in step with
    /// the list.
    /// </summary>
    private Dictionary<string, int> hash;

    internal TzQueryAttachments()
    {
      list = new List<TzQueryAttachment>();
      hash = new Dictionary<string, int>();
    }

    public byte Count { get { return (byte)list.Count; } }

    public TzQueryAttachment this[int index]
    {
      get
      {
        // An out-of-range index returns null instead of throwing.
        if(index < 0 || index > Count - 1) return null;
        return list[index];
      }
    }

    public TzQueryAttachment this[string name]
    {
      get
      {
        int index = -1;
        if(Contains(name))
        {
          index = hash[name];
        }
        // An unknown name leaves the index at -1, which the int indexer turns into null.
        return this[index];
      }
    }

    public void Clear()
    {
      list.Clear();
      hash.Clear();
    }

    public void Add(TzQueryAttachment attachment)
    {
      // A duplicate name or a missing file throws before anything is stored.
      if(Count > byte.MaxValue || hash.ContainsKey(attachment.name) || !File.Exists(attachment.filePath)) throw new Exception("Add QueryAttachment Exception");

      // Count read before the add equals the new item's position, e.g. 0 for the first attachment.
      int index = Count;
      list.Add(attachment);
      hash.Add(attachment.name, index);

      FileInfo fi = new FileInfo(attachment.filePath);
      attachment.size = fi.Length;
    }

    public bool Contains(string name)
    {
      return hash.ContainsKey(name);
    }

    public IEnumerator GetEnumerator()
    {
      return (IEnumerator)list.GetEnumerator();
    }
  }
  #endregion

  #region public class TzQueryManager

  /// <summary>
  /// Класс обеспечивающий синхронную обработку задач
  /// </summary>
  public class TzQueryManager
  {
    Task _lastTask = null;
    readonly object _syncLastTask = new object();
    /// <summary>
    /// Holds one entry per CmdGUID from Execute until QueryHandler's finally block removes it.
    /// </summary>
    System.Collections.Concurrent.ConcurrentDictionary<Guid, CancellationTokenSource> _dictTasks = new System.Collections.Concurrent.ConcurrentDictionary<Guid, CancellationTokenSource>();
    readonly object _syncObj = new object();
    /// <summary>
    /// Starts signalled and is shared by every item created with waitPreviousTask. Calls passing
    /// false get their own fresh signalled event instead.
    /// </summary>
    AutoResetEvent _waitEvent = new AutoResetEvent(true);
    System.Collections.Concurrent.ConcurrentQueue<TzQueryItem> _queue = new System.Collections.Concurrent.ConcurrentQueue<TzQueryItem>();

    public bool IsProcessing(Guid cmdGuid)
    {
      if(cmdGuid == Guid.Empty)
        return _dictTasks.Count > 0;
      else
        return _dictTasks.ContainsKey(cmdGuid);
    }

    public TzQueryItem Execute(TzQuery query, Func<TzQueryItem, Task> method, bool waitPreviousTask = true)
    {
      AutoResetEvent _waitEvent = waitPreviousTask ? this._waitEvent : new AutoResetEvent(true);
      TzQueryItem item = new TzQueryItem(_waitEvent, query);
      if(method == null)
      {
        // A null method returns the item without registering its GUID, queuing it or starting a
        // task.
        return item;
      }

      // Only one running task per CmdGUID. A second Abort query for a running GUID keeps the
      // running task's source, so that task can still be cancelled, and runs its method inline,
      // bypassing the queue; any other duplicate throws.
      CancellationTokenSource tokenSource = _dictTasks.AddOrUpdate(
        query.CmdGUID,
        (_guid) => item.cts,
        (_guid, _cts) =>
        {
          if(query.QueryType == TzQueryType.Abort)
            return _cts;
          else
            throw new Exception("Query task allready added");
        });

      if(tokenSource != item.cts)
      {
        if(method != null)
          method(item);
        return item;
      }

      _queue.Enqueue(item);

      // The task is created unstarted, with the method passed as its state, so that starting it
      // can be chained after the previous task.
      Task queryTask = new Task(QueryHandler, method);
      lock(_syncLastTask)
      {
        if(waitPreviousTask)
        {
          if(_lastTask == null) queryTask.Start();
          else _lastTask.ContinueWith(t => queryTask.Start());
          _lastTask = queryTask;
        }
        else
        {
          // Non-waiting tasks start at once and are not recorded as _lastTask.
          queryTask.Start();
        }
      }
      return item;
    }

    public bool Abort(Guid cmdGuid)
    {
      if(cmdGuid == Guid.Empty)
      {
        // The sources are copied to a list first so the loop can run while handlers remove
        // entries. An empty GUID returns true even when nothing is running.
        var ctss = _dictTasks.Values.ToList();
        foreach(var cts in ctss)
          cts.Cancel();
      }
      else
      {
        CancellationTokenSource _cts;
        if(!_dictTasks.TryGetValue(cmdGuid, out _cts))
          return false;
        _cts.Cancel();
      }
      return true;
    }

    void QueryHandler(object state)
    {
      Guid cmdGuid = Guid.Empty;
      TzQueryItem item = null;
      try
      {
        Func<TzQueryItem, Task> method = state as Func<TzQueryItem, Task>;
        // Takes the oldest queued item, which is not necessarily the item whose Execute started
        // this task.
        _queue.TryDequeue(out item);
        CancellationToken token = item.Token;

        cmdGuid = item.ReadQuery.CmdGUID;
        // A query cancelled before its turn stops here, before waiting or running the method; one
        // cancelled during the method comes out of Wait wrapped in an AggregateException.
        token.ThrowIfCancellationRequested();
        item.WaitStart();

        method(item).Wait();
      }
      catch(Exception ex) when (ex.GetBaseException() is OperationCanceledException)
      {
        // A result is reported only when there is a sent query. In that case the read query's
        // Result is set before OnResult(null) is called.
        if(item != null && item.SendQuery != null)
        {
          TzTypesSettings.LogMessage(null, $"Task cancelled: CMD: {item.SendQuery.Cmd}");
          item.ReadQuery.Result = TzCommandError.CANCEL;
          item.OnResult(null);
        }
      }
      catch(Exception ex)
      {
        // Unwraps the AggregateException thrown by Wait so that the inner error is logged.
        ex = ex.GetBaseException();
        TzTypesSettings.LogException(null, ex);
        if(item != null && item.SendQuery != null)
        {
          TzTypesSettings.LogMessage(null, $"Exception: '{ex.Message}' CMD: {item.SendQuery.Cmd}");
          item.ReadQuery.Result = TzCommandError.SERVER_EXCEPTION;
          item.OnResult(null);
        }
      }
      finally
      {
        CancellationTokenSource _cts;
        // If a failure happens before cmdGuid is read, cmdGuid is still Guid.Empty. Removing the
        // entry lets a later Execute reuse the same CmdGUID.
        if(!_dictTasks.TryRemove(cmdGuid, out _cts))
          throw new Exception("Query task allready removed");
      }
    }
  }

  #endregion
}
