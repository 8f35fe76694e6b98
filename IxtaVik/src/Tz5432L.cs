/*
 * Defines the exceptions raised when a network query fails. Each one overrides Message to return
 * localized text from TzLocalization.CreateText, using a numeric text id and a default English
 * string. The timeout and version exceptions keep an int that fills the {0} placeholder.
 */
using System;
namespace IxtaVik
{
  public class TzQueryTimeoutException : Exception
  {
    int timeout;
    public TzQueryTimeoutException(int timeout)
    {
      this.timeout = timeout;
    }

    public override string Message
    {
      get
      {
        // The stored timeout is divided by 1000 with integer division, so 2500 shows as '2 sec'.
        return TzLocalization.CreateText(520109, "Network operation timeout '{0} sec' expired", timeout / 1000);
      }
    }
  }

  public class TzQueryEventException : Exception
  {
    public override string Message { get { return TzLocalization.CreateText(520120, "Cancelled by event"); } }
  }

  public class TzQueryCancelledException : Exception
  {
    public override string Message { get { return TzLocalization.CreateText(510165, "Cancelled by user"); } }
  }

  public class TzQueryWrongHeaderException : Exception
  {
    public override string Message { get { return TzLocalization.CreateText(520121, "Network error: Wrong header"); } }
  }

  public class TzQueryWrongVersionException : Exception
  {
    int version;
    public TzQueryWrongVersionException(int version)
    {
      this.version = version;
    }

    public override string Message
    {
      get
      {
        // The version number appears in the message exactly as it was passed in.
        return TzLocalization.CreateText(520122, "Unknown query version: '{0}'", version);
      }
    }
  }

  public class TzQueryConnectionClosedException : Exception
  {
    public override string Message { get { return TzLocalization.CreateText(520085, "Obbenix Server closed connection"); } }
  }
}
