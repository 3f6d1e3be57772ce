using System;
using System.IO;
using System.Text;

namespace Prireto.Common.Core.Extensions
{
  /// <summary>
  /// MemoryStreamExtensions
  /// </summary>
  public static class MemoryStreamExtensions
  {
    /// <summary>
    /// ReadToString
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    public static string ReadToString(this MemoryStream stream)
    {
      if (stream == null)
      {
        return string.Empty;
      }

      try
      {
        // Rewinds so text written before the call is read from the start.
        stream.Position = 0;

        // The reader leaves the stream open, so the caller can use it afterwards.
        using (var reader = new StreamReader(stream, Encoding.UTF8, true, -1, true))
        {
          return reader.ReadToEnd();
        }
      }
      catch (Exception)
      {
        // Any read or decode error yields an empty string rather than an exception.
        return string.Empty;
      }
    }
  }
}
