using System;
using System.Diagnostics;
using System.IO;
namespace IxtaVik
{
  public static class TzLocalization
  {
    /// <summary>
    /// Builds the text for the given id from its default wording and the arguments.
    /// </summary>
    public static string CreateText(int id, string text, params object[] args)
    {
      return string.Format(text, args);
    }
  }

  public static class TzTypesSettings
  {
    /// <summary>Chunk size in bytes for file copies.</summary>
    public static int BufferFileSize = 64 * 1024;

    /// <summary>
    /// A new unique name in the temp folder; the file itself is made only with create.
    /// </summary>
    public static string GetTempFileName(bool create)
    {
      string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tmp");
      if(create) File.Create(path).Dispose();
      return path;
    }

    public static void LogMessage(object source, string message)
    {
      Trace.WriteLine(message, source?.ToString());
    }

    public static void LogException(object source, Exception ex)
    {
      LogMessage(source, ex.ToString());
    }
  }

  public static class TzUtils
  {
    public static void DeleteFile(string path)
    {
      if(File.Exists(path)) File.Delete(path);
    }
  }
}
