using System;
using System.Windows.Forms;
namespace IxtaVik
{
  public delegate void QueryEventHandler(TzQuery query);

  public delegate void NullEventHandler();

  public enum TzQueryType { Request, Abort }

  /// <summary>
  /// None and OK both mean success: None for the accounting server calls, OK for queries and checks.
  /// </summary>
  public enum TzCommandError { None = 0, OK = None, CANCEL, SERVER_EXCEPTION, RECURRENT_TRANSACTION_END_DATE, InvoicePersonFailed }

  public static class ubResult
  {
    public const TzCommandError OK = TzCommandError.OK;
  }

  public class TzCommandErrorException : Exception
  {
    public TzCommandErrorException(TzCommandError error) : base($"Command error '{error}'") { }
  }

  /// <summary>
  /// Server query: a command with its GUID, type, result and attached files.
  /// </summary>
  public class TzQuery : ICloneable
  {
    public Guid CmdGUID { get; set; } = Guid.NewGuid();
    public string Cmd { get; set; }
    public TzQueryType QueryType { get; set; }
    public TzCommandError Result { get; set; }
    /// <summary>Set once the result has been handled, so the query data may be released.</summary>
    public bool AutoDisposingDS { get; set; }
    public TzQueryAttachments Attachments { get; } = new TzQueryAttachments();

    /// <summary>
    /// The clone keeps the GUID, so it answers for the same command.
    /// </summary>
    public object Clone()
    {
      TzQuery query = new TzQuery();
      query.Copy(this, true, true);
      return query;
    }

    /// <summary>
    /// Takes command, type and result of the given query; the GUID and the attachments only when asked.
    /// Attachments are copied one by one, so both queries name the same files.
    /// </summary>
    public void Copy(TzQuery query, bool withGuid, bool withAttachments)
    {
      if(withGuid) CmdGUID = query.CmdGUID;
      Cmd = query.Cmd;
      QueryType = query.QueryType;
      Result = query.Result;
      if(!withAttachments) return;
      Attachments.Clear();
      foreach(TzQueryAttachment attachment in query.Attachments)
        Attachments.Add(attachment.Copy());
    }

    public void Cancel()
    {
      Result = TzCommandError.CANCEL;
    }

    public void ShowMessage()
    {
      MessageBox.Show(new TzCommandErrorException(Result).Message, Cmd, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
  }
}
