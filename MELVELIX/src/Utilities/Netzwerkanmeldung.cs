/*
 * Connects the SharePoint document share in the background, first with stored credentials and then
 * by asking the user. Login starts Check on a worker thread. Check runs net use with the
 * configured domain, user name and password unless the share is already reachable, then queues
 * OpenDialog on the UI dispatcher. OpenDialog asks for credentials and runs net use again if the
 * share is still missing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using MELVELIX.Properties;
using MELVELIX.Service;
using MELVELIX.View;

namespace MELVELIX.Utilities
{
  public static class Netzwerkanmeldung
  {
    #region public methods

    public static void Login()
    {
      // Nothing happens unless TableTxt.IsSharePoint() returns true.
      if (!TableTxt.IsSharePoint()) return;

      var bgw = new BackgroundWorker();
      bgw.DoWork += Check;
      bgw.RunWorkerAsync();
    }

    #endregion

    #region private methods

    private static void Check(object sender, DoWorkEventArgs e)
    {
      try
      {
        var share = Utils.GetDokBasisPath();
        // An already reachable share needs neither a login nor the dialog.
        if (Directory.Exists(share))
          return;

        var process = new Process();
        process.StartInfo.FileName = "net";
        process.StartInfo.Arguments = $"use {QuoteArgument(share)} /user:{QuoteArgument($"{Settings.Default.SharepointDomain}\\{Utils.UserName}")} {QuoteArgument(Utils.UserPwd)}";
        process.StartInfo.UseShellExecute = false;
        process.StartInfo.CreateNoWindow = true;
        // Start does not wait for net to finish, so whether the share became reachable is checked
        // later in OpenDialog.
        process.Start();

        // The dialog is a window and must be created on the UI thread, so it is queued on the
        // dispatcher instead of being shown from this worker thread.
        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => OpenDialog(share)));
      }
      catch (Exception ex)
      {
        // Errors on the worker thread are also shown through the dispatcher.
        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => BDEMessage.ShowError("Die Netzwerkauthentifizierung für Sharepoint konnte nicht duchgeführt werden", ex)));
      }
    }

    private static void OpenDialog(string share)
    {
      // This pause runs on the dispatcher thread and gives the net use started by Check time to
      // finish before the share is tested again.
      Thread.Sleep(1000);

      if (Directory.Exists(share))
        return;

      string user = $"{Settings.Default.SharepointDomain}\\{Utils.UserName}";
      var inputWindow = new InputSharepointWindow(user);
      inputWindow.ShowDialog();
      // Only when GetValues returns true is net use run again, with the user as returned by the
      // dialog and the entered password; its outcome is not checked here.
      if (inputWindow.GetValues(out user, out string pwd))
      {
        var process = new Process();
        process.StartInfo.FileName = "net";
        process.StartInfo.Arguments = $"use {QuoteArgument(share)} /user:{QuoteArgument(user)} {QuoteArgument(pwd)}";
        process.StartInfo.UseShellExecute = false;
        process.StartInfo.CreateNoWindow = true;
        process.Start();
      }

      inputWindow.Close();
    }

    /// <summary>
    /// Wraps a value in double quotes for the net command line. Backslashes stay literal unless
    /// they precede a quote, where they are doubled and one more is added. Null becomes an empty
    /// quoted string. Example: a\"b becomes "a\\\"b".
    /// </summary>
    private static string QuoteArgument(string value)
    {
      var sb = new StringBuilder("\"");
      int backslashes = 0;
      foreach (var ch in value ?? string.Empty)
      {
        if (ch == '\\')
        {
          backslashes++;
          continue;
        }
        if (ch == '"')
          sb.Append('\\', backslashes * 2 + 1);
        else
          sb.Append('\\', backslashes);
        sb.Append(ch);
        backslashes = 0;
      }
      // Trailing backslashes are doubled so the closing quote still ends the argument; for
      // example, C:\dir\ becomes "C:\dir\\".
      sb.Append('\\', backslashes * 2);
      sb.Append('"');
      return sb.ToString();
    }

    #endregion
  }
}
