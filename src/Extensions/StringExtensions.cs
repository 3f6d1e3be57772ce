using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace Prireto.Common.Core.Extensions
{
  /// <summary>
  /// StringExtensions
  /// </summary>
  public static partial class StringExtensions
  {
    #region Booleans

    /// <summary>
    /// Matching is against the trimmed upper-cased input, so "yes", " On " and "t" all count.
    /// </summary>
    private static readonly IList<string> _TrueStrings = new List<string>() { "Y", "T", "O", "1", "YES", "TRUE", "ON" };
    private static readonly IList<string> _FalseStrings = new List<string>() { "N", "F", "0", "NO", "FALSE", "OFF" };

    #endregion Booleans

    #region Characters

    /// <summary>
    /// CharacterCount
    /// </summary>
    /// <param name="stringValue"></param>
    /// <param name="charValue"></param>
    /// <returns></returns>
    public static int CharacterCount(this string stringValue, char charValue)
    {
      return stringValue.Count(c => c == charValue);
    }

    /// <summary>
    /// LastChar
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string LastChar(this string value)
    {
      // Null and empty input are returned unchanged.
      return string.IsNullOrEmpty(value) ? value : value.Substring(value.Length - 1);
    }

    /// <summary>
    /// Split
    /// </summary>
    /// <param name="str"></param>
    /// <param name="controller"></param>
    /// <returns></returns>
    public static IEnumerable<string> Split(this string str, Func<char, bool> controller)
    {
      var nextPiece = 0;

      for (var c = 0; c < str.Length; c++)
      {
        if (controller(str[c]))
        {
          // Every matching character ends a piece, so adjacent separators yield empty pieces.
          yield return str.Substring(nextPiece, c - nextPiece);
          nextPiece = c + 1;
        }
      }

      // Always yields the trailing piece, so "a,b," gives "a", "b", "".
      yield return str.Substring(nextPiece);
    }

    /// <summary>
    /// TrimMatchingQuotes
    /// Looks for quotes at the beginning and end of a string, and removes the (first) quote found
    /// </summary>
    /// <param name="input"></param>
    /// <param name="quote"></param>
    /// <returns></returns>
    public static string TrimMatchingQuotes(this string input, char quote)
    {
      // Strips both ends only when the same quote char is at both; a lone quote of length 1 is
      // left alone.
      if ((input.Length >= 2) && (input[0] == quote) && (input[input.Length - 1] == quote))
        return input.Substring(1, input.Length - 2);

      return input;
    }

    /// <summary>
    /// EscapeString
    /// </summary>
    /// <param name="inputStr"></param>
    /// <returns></returns>
    public static string EscapeString(this string inputStr)
    {
      if (string.IsNullOrEmpty(inputStr))
      {
        return inputStr;
      }

      return Uri.EscapeDataString(inputStr);
    }

    /// <summary>
    /// SplitOnCarriageReturn
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static IList<string> SplitOnCarriageReturn(this string value)
    {
      value = value ?? "";
      // Empty lines are dropped; "\n" is matched first, so "\r\n" splits leaving a trailing "\r"
      // on each piece.
      var array = value.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

      return array.ToList();
    }

    /// <summary>
    /// SplitByDelimiter
    /// </summary>
    /// <param name="value"></param>
    /// <param name="delimiter"></param>
    /// <returns></returns>
    public static IList<string> SplitByDelimiter(this string value, string delimiter)
    {
      value = value ?? "";
      var array = value.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);

      return array.ToList();
    }

    /// <summary>
    /// SplitAndTrimByDelimiter
    /// </summary>
    /// <param name="value"></param>
    /// <param name="delimiter"></param>
    /// <returns></returns>
    public static IList<string> SplitAndTrimByDelimiter(this string value, string delimiter)
    {
      // Pieces that are blank after trimming are removed as well.
      var listOfStrings = SplitByDelimiter(value, delimiter)
        .Select(x => x.Trim()).Where(x => !string.IsNullOrWhiteSpace(x));

      return listOfStrings.ToList();
    }

    /// <summary>
    /// ToKeyValuePairFromSplit
    /// </summary>
    /// <param name="value"></param>
    /// <param name="delimiter"></param>
    /// <returns></returns>
    public static KeyValuePair<string, string> ToKeyValuePairFromSplit(this string value, string delimiter)
    {
      var list = SplitAndTrimByDelimiter(value, delimiter);
      // With no pieces list[0] throws; with three or more only the first is used as key and the
      // value is "".
      if (list.Count != 2)
      {
        return new KeyValuePair<string, string>(list[0], "");
      }

      return new KeyValuePair<string, string>(list[0], list[1]);
    }

    /// <summary>
    /// ToListOfInt
    /// </summary>
    /// <param name="value"></param>
    /// <param name="delimiter"></param>
    /// <returns></returns>
    public static IList<int> ToListOfInt(this string value, string delimiter = ",")
    {
      IList<int> list = new List<int>();
      var splitArray = SplitByDelimiter(value, delimiter);

      foreach (var item in splitArray)
      {
        if (!String.IsNullOrEmpty(item))
        {
          // Items that are not valid Int32 values are skipped silently rather than failing.
          if (IsIntegerString(item))
          {
            list.Add(ToInteger(item));
          }
        }
      }

      return list;
    }

    /// <summary>
    /// SafeTrim
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string SafeTrim(this string value)
    {
      return string.IsNullOrEmpty(value) ? value : value.Trim();
    }

    /// <summary>
    /// ToInteger
    /// </summary>
    /// <param name="value"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static int ToInteger(this string value, int defaultValue = 0)
    {
      // The IsIntegerString pre-check means a default is returned for null or overflow without
      // exception.
      if (IsIntegerString(value))
      {
        var result = defaultValue;
        if (int.TryParse(value, out result))
        {
          return result;
        }
      }

      return defaultValue;
    }

    /// <summary>
    /// ToDecimal
    /// </summary>
    /// <param name="value"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static decimal ToDecimal(this string value, decimal defaultValue = 0)
    {
      decimal result;
      if (decimal.TryParse(value, out result))
      {
        return result;
      }

      return defaultValue;
    }

    /// <summary>
    /// ToDouble
    /// </summary>
    /// <param name="value"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static double ToDouble(this string value, double defaultValue = 0)
    {
      double result;
      if (double.TryParse(value, out result))
      {
        return result;
      }

      return defaultValue;
    }

    /// <summary>
    /// ToNullableInteger
    /// </summary>
    /// <param name="value"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static int? ToNullableInteger(this string value, int? defaultValue = null)
    {
      if (IsIntegerString(value))
      {
        if (int.TryParse(value, out var result))
        {
          return result;
        }
      }

      return defaultValue;
    }

    /// <summary>
    /// ToLong
    /// </summary>
    /// <param name="value"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static long ToLong(this string value, long defaultValue = 0)
    {
      if (!string.IsNullOrEmpty(value))
      {
        var result = defaultValue;
        if (long.TryParse(value, out result))
        {
          return result;
        }
      }

      return defaultValue;
    }

    /// <summary>
    /// ToNullableLong
    /// </summary>
    /// <param name="value"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static long? ToNullableLong(this string value, long? defaultValue = null)
    {
      if (!string.IsNullOrEmpty(value))
      {
        if (long.TryParse(value, out var result))
        {
          return result;
        }
      }

      return defaultValue;
    }

    /// <summary>
    /// ToTime
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static TimeOnly ToTime(this string value)
    {
      // Reads "H:m:s" or "H:m", where missing seconds count as 0; a value without ':' throws
      // IndexOutOfRange.
      if (string.IsNullOrEmpty(value) || value.Equals(@"\0"))
      {
        return TimeOnly.MinValue;
      }

      var values = value.Split(':');
      var hours = values[0].ToInteger();
      var minutes = values[1].ToInteger();
      var seconds = values.Length > 2 ? values[2].ToInteger() : 0;

      // Hours of 24 or more wrap around to the start of the day
      if (hours >= 24)
      {
        // Only one wrap is applied, so 48 or more still makes TimeOnly throw. E.g. "25:10:00"
        // gives 01:10:00.
        hours = hours - 24;
      }

      return new TimeOnly(hours, minutes, seconds);
    }

    /// <summary>
    /// IsIntegerString
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static bool IsIntegerString(this string value)
    {
      var isInteger = false;

      if (!string.IsNullOrEmpty(value))
      {
        int result;

        if (int.TryParse(value, out result))
        {
          isInteger = true;
        }
      }

      return isInteger;
    }

    /// <summary>
    /// ClearSpaces
    /// Clears all spaces from a string
    /// " This is a test  of spaces " -> "Thisisatestofspaces"
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static string ClearSpaces(this string input)
    {
      var result = input;
      if (!string.IsNullOrEmpty(result))
      {
        result = result.Replace(" ", "");
      }

      return result;
    }

    /// <summary>
    /// ClearControlCharacters
    /// Removes control characters from strings and replaces with space.
    /// Control characters can cause problems to SQL Server
    /// Tab -> Space
    /// CarriageReturn -> Space
    /// LineFeed -> Space
    /// NewPage -> Space
    /// VerticalTab -> Space
    /// Bell -> Space
    /// Backspace -> Space
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static string ClearControlCharacters(this string input)
    {
      var result = input;
      if (!string.IsNullOrEmpty(input))
      {
        // Each control character is replaced with one space, so "\r\n" becomes two spaces.
        result = result.Replace('\t', ' ');
        result = result.Replace('\n', ' ');
        result = result.Replace('\f', ' ');
        result = result.Replace('\r', ' ');
        result = result.Replace('\v', ' ');
        result = result.Replace('\a', ' ');
        result = result.Replace('\b', ' ');
      }

      return result;
    }

    /// <summary>
    /// IsDecimalString
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static bool IsDecimalString(this string value)
    {
      var isDecimal = false;

      if (!string.IsNullOrEmpty(value))
      {
        decimal result;

        if (decimal.TryParse(value, out result))
        {
          isDecimal = true;
        }
      }

      return isDecimal;
    }

    /// <summary>
    /// EnsureStringLength
    /// </summary>
    /// <param name="value"></param>
    /// <param name="maxLength"></param>
    /// <returns></returns>
    public static string EnsureStringLength(this string value, int maxLength)
    {
      if (string.IsNullOrEmpty(value))
      {
        return value;
      }

      // Trim happens before the length check, so the limit applies to the trimmed text.
      var result = value.Trim();

      if (result.Length > maxLength)
      {
        result = result.Substring(0, maxLength);
      }

      return result;
    }

    /// <summary>
    /// CapFirst
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string CapFirst(this string source)
    {
      if (string.IsNullOrEmpty(source))
      {
        return "";
      }

      var result = source.Trim();

      // Everything after the first letter is lowered, so "mcDONALD" gives "Mcdonald".
      return result.Length <= 1 ? result.ToUpper() : result.Substring(0, 1).ToUpper() + result.Substring(1).ToLower();
    }

    /// <summary>
    /// LowFirst
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string LowFirst(this string source)
    {
      if (string.IsNullOrEmpty(source))
      {
        return "";
      }

      var result = source.Trim();

      return result.Length <= 1 ? result.ToLower() : result.Substring(0, 1).ToLower() + result.Substring(1);
    }

    /// <summary>
    /// ToCamelCase
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string ToCamelCase(this string text)
    {
      // Text that does not start upper case is returned as is.
      if (string.IsNullOrEmpty(text) || !char.IsUpper(text[0]))
      {
        return text;
      }

      var sb = new StringBuilder();
      for (var i = 0; i < text.Length; i++)
      {
        var hasNext = i + 1 < text.Length;
        // Lowers the leading run of capitals but keeps the last capital before a lower-case
        // letter, e.g. "HTMLParser" gives "htmlParser".
        if (i == 0 || !hasNext || char.IsUpper(text[i + 1]))
        {
          var convertedChar = char.ToLower(text[i], CultureInfo.InvariantCulture);
          sb.Append(convertedChar);
        }
        else
        {
          sb.Append(text.Substring(i));
          break;
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// Truncate
    /// </summary>
    /// <param name="value"></param>
    /// <param name="maxLength"></param>
    /// <returns></returns>
    public static string Truncate(this string value, int maxLength)
    {
      if (string.IsNullOrEmpty(value))
      {
        return value;
      }
      else if (value.Length > maxLength)
      {
        return value.Substring(0, maxLength);
      }
      else
      {
        return value;
      }
    }

    /// <summary>
    /// StringBefore
    /// </summary>
    /// <param name="source"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public static string StringBefore(this string source, string separator)
    {
      var result = source;

      if (string.IsNullOrEmpty(source))
      {
        return result;
      }

      var idx = source.IndexOf(separator, StringComparison.Ordinal);

      if (idx > -1)
      {
        // A separator at index 0 gives ""; if it is absent the whole source is returned.
        result = idx > 0 ? source.Substring(0, idx) : "";
      }

      return result;
    }

    /// <summary>
    /// StringAfter
    /// </summary>
    /// <param name="source"></param>
    /// <param name="separator"></param>
    /// <returns></returns>
    public static string StringAfter(this string source, string separator)
    {
      var result = "";

      if (string.IsNullOrEmpty(source))
      {
        // Unlike StringBefore, empty or null source throws.
        throw new ArgumentNullException("source");
      }

      var idx = source.IndexOf(separator, StringComparison.Ordinal);
      // An empty separator is treated as length 1, so the first character is skipped.
      var separatorLength = Math.Max(separator.Length, 1);

      // Returns "" when the separator is missing or ends the string.
      if (idx > -1 && idx + separatorLength < source.Length)
      {
        result = source.Substring(idx + separatorLength);
      }

      return result;
    }

    // "Hello".Occurrences("l")
    /// <summary>
    /// Occurrences
    /// </summary>
    /// <param name="input"></param>
    /// <param name="value"></param>
    /// <param name="stringComparisonType"></param>
    /// <returns></returns>
    public static int Occurrences(this string input, string value, StringComparison stringComparisonType = StringComparison.Ordinal)
    {
      if (string.IsNullOrEmpty(value))
        return 0;

      int index = 0, count = 0;

      // Matches do not overlap: "aaaa".Occurrences("aa") is 2.
      while ((index = input.IndexOf(value, index, stringComparisonType)) != -1)
      {
        index += value.Length;
        count++;
      }

      return count;
    }

    /// <summary>
    /// Occurrences
    /// </summary>
    /// <param name="input"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static int Occurrences(this string input, char value)
    {
      var count = 0;

      foreach (var c in input)
      {
        if (c == value)
          count++;
      }

      return count;
    }
    #endregion Characters

    #region DateTime

    /// <summary>
    /// ConvertIsoToDateTime
    /// </summary>
    /// <param name="isoString"></param>
    /// <returns></returns>
    public static DateTime ConvertIsoToDateTime(this string isoString)
    {
      if (IsIsoDateFormat(isoString))
      {
        // RoundtripKind on a date-only string gives a Kind of Unspecified.
        return DateTime.ParseExact(isoString, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
      }

      if (IsIsoDateTimeFormat(isoString))
      {
        return DateTime.ParseExact(isoString, "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture,
          DateTimeStyles.RoundtripKind);
      }
      else
      {
        // Anything in neither format falls back to today's date, not an error.
        return DateTime.Today;
      }
    }

    /// <summary>
    /// IsIsoDateOrDateTimeFormat
    /// </summary>
    /// <param name="isoString"></param>
    /// <returns></returns>
    public static bool IsIsoDateOrDateTimeFormat(this string isoString)
    {
      if (IsIsoDateFormat(isoString) || IsIsoDateTimeFormat(isoString))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// IsDateFormat
    /// </summary>
    /// <param name="thisString"></param>
    /// <param name="format"></param>
    /// <returns></returns>
    public static bool IsDateFormat(this string thisString, string format)
    {
      return DateTime.TryParseExact(thisString, format, CultureInfo.InvariantCulture,
        DateTimeStyles.None, out var _);
    }

    /// <summary>
    /// IsIsoDateFormat
    /// </summary>
    /// <param name="isoString"></param>
    /// <returns></returns>
    public static bool IsIsoDateFormat(this string isoString)
    {
      return DateTime.TryParseExact(isoString, "yyyy-MM-dd", CultureInfo.InvariantCulture,
        DateTimeStyles.None, out var _);
    }

    /// <summary>
    /// IsIsoDateTimeFormat
    /// </summary>
    /// <param name="isoString"></param>
    /// <returns></returns>
    public static bool IsIsoDateTimeFormat(string isoString)
    {
      return DateTime.TryParseExact(isoString, "yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture,
        DateTimeStyles.AssumeUniversal, out var _);
    }

    /// <summary>
    /// ConvertToNullableDateTime
    /// </summary>
    /// <param name="dateTimeStr"></param>
    /// <returns></returns>
    public static DateTime? ConvertToNullableDateTime(this string dateTimeStr)
    {
      DateTime? result = null;

      if (string.IsNullOrEmpty(dateTimeStr))
      {
        return result;
      }

      try
      {
        // Parse throws FormatException on bad text, which gives null below.
        result = DateTime.Parse(dateTimeStr, CultureInfo.InvariantCulture);
      }
      catch (FormatException)
      {
        Serilog.Log.Logger.Warning("StringExtensions.ConvertToNullableDateTime. Invalid string [{dateTimeStr}].", dateTimeStr);

        result = null;
      }

      return result;
    }

    /// <summary>
    /// ConvertToNullableDateTime
    /// </summary>
    /// <param name="dateTimeStr"></param>
    /// <param name="format"></param>
    /// <returns></returns>
    public static DateTime? ConvertToNullableDateTime(this string dateTimeStr, string format)
    {
      DateTime? result = null;

      if (string.IsNullOrEmpty(dateTimeStr))
      {
        return result;
      }

      try
      {
        result = DateTime.ParseExact(dateTimeStr, format, CultureInfo.InvariantCulture);
      }
      catch (FormatException)
      {
        Serilog.Log.Logger.Warning("StringExtensions.ConvertToNullableDateTime. Invalid string [{dateTimeStr}] for format[{dateTimeFormat}].", dateTimeStr, format);

        result = null;
      }

      return result;
    }

    /// <summary>
    /// ConvertToDateTime
    /// </summary>
    /// <param name="dateTimeStr"></param>
    /// <param name="format"></param>
    /// <returns></returns>
    public static DateTime ConvertToDateTime(this string dateTimeStr, string format)
    {
      var result = new DateTime();

      // A mismatched length returns default(DateTime), 0001-01-01.
      if (dateTimeStr.Length != format.Length)
      {
        return result;
      }

      try
      {
        result = DateTime.ParseExact(dateTimeStr, format, CultureInfo.InvariantCulture);
      }
      catch (FormatException)
      {
        Serilog.Log.Logger.Warning("StringExtensions.ConvertToDateTime. Invalid string [{dateTimeStr}] for format[{dateTimeFormat}].", dateTimeStr, format);
      }

      return result;
    }

    #endregion Datetime

    #region Boolean

    /// <summary>
    /// ToBoolean
    /// </summary>
    /// <param name="value"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static bool ToBoolean(this string value, bool defaultValue = false)
    {
      if (string.IsNullOrWhiteSpace(value))
      {
        return defaultValue;
      }

      var clean = value.Trim().ToUpper();

      if (_TrueStrings.Contains(clean))
      {
        return true;
      }

      if (_FalseStrings.Contains(clean))
      {
        return false;
      }

      return defaultValue;
    }

    #endregion

    #region Case

    /// <summary>
    /// ToSnakeCase
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static string ToSnakeCase(this string input)
    {
      if (string.IsNullOrEmpty(input))
      {
        return input;
      }

      // An underscore goes before a capital that follows a lower-case letter or starts a new word,
      // e.g. "HTTPRequest" gives "http_request".
      return string.Concat(input.Select((x, i) => i > 0 && char.IsUpper(x) && (char.IsLower(input[i - 1])
        || (i < input.Length - 1 && char.IsLower(input[i + 1]))) ? "_" + x : x.ToString())).ToLowerInvariant();
    }

    /// <summary>
    /// FromSnakeCaseToCamelCase
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static string FromSnakeCaseToCamelCase(this string input)
    {
      if (string.IsNullOrEmpty(input))
      {
        return input;
      }

      // Uses the current culture, so results can differ between machines.
      return string.Concat(input.Split('_')
        .Select((s, i) => i == 0 ? s : CultureInfo.CurrentCulture.TextInfo.ToTitleCase(s)));
    }

    /// <summary>
    /// FromSnakeCaseToPascalCase
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static string FromSnakeCaseToPascalCase(this string input)
    {
      if (string.IsNullOrEmpty(input))
      {
        return input;
      }

      return string.Concat(input.Split('_')
        .Select((s) => CultureInfo.CurrentCulture.TextInfo.ToTitleCase(s)));
    }

    /// <summary>
    /// FromKebabCaseToPascalCase
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static string FromKebabCaseToPascalCase(this string input)
    {
      if (string.IsNullOrEmpty(input))
      {
        return input;
      }

      var modifiedInput = input;

      // An all-upper input is lowered first, because ToTitleCase leaves all-capital words
      // unchanged.
      if (!input.Any(char.IsLower))
        modifiedInput = modifiedInput.ToLowerInvariant();

      return string.Concat(modifiedInput.Split('-')
        .Select(CultureInfo.CurrentCulture.TextInfo.ToTitleCase));
    }

    /// <summary>
    /// ToTitleCase
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static string ToTitleCase(this string input)
    {
      if (string.IsNullOrWhiteSpace(input))
      {
        return input;
      }

      // Lowering first makes all-capital words title-case too, e.g. "HELLO WORLD" gives "Hello
      // World".
      var inputField = input.ToLower();

      return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(inputField);
    }

    #endregion

    #region IpAddress

    /// <summary>
    /// IsValidIpAddress
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static bool IsValidIpAddress(this string input)
    {
      if (string.IsNullOrEmpty(input) || string.IsNullOrWhiteSpace(input))
      {
        return false;
      }

      // IPAddress.TryParse accepts bare numbers such as "1" as IPv4; the shortest IP it accepts
      // otherwise is longer.
      if (input.Length < 2)
      {
        return false;
      }

      if (IPAddress.TryParse(input, out var ipAddress))
      {
        return ipAddress.AddressFamily switch
        {
          System.Net.Sockets.AddressFamily.InterNetwork => true,// IPv4
          System.Net.Sockets.AddressFamily.InterNetworkV6 => true,// IPv6
          _ => false,
        };
      }
      return false;
    }

    #endregion

    #region Misc

    /// <summary>
    /// SurroundWith
    /// </summary>
    /// <param name="input"></param>
    /// <param name="ends"></param>
    /// <returns></returns>
    public static string SurroundWith(this string input, string ends)
    {
      return ends + input + ends;
    }

    /// <summary>
    /// Scramble
    /// Masks all but first and last char for use with sensitive data, viz Encryption Keys
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string Scramble(this string value)
    {
      if (string.IsNullOrEmpty(value))
      {
        return "***";
      }

      if (value.Length < 3)
      {
        return "***";
      }

      // E.g. "secret" gives "s****t"; inputs under three characters give "***" so nothing is
      // revealed.
      return value[0] + new string('*', value.Length - 2) + value[^1];
    }

    /// <summary>
    /// SurroundWithDoubleQuotes
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static string SurroundWithDoubleQuotes(this string input)
    {
      return SurroundWith(input, "\"");
    }

    /// <summary>
    /// OrEmpty
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string OrEmpty(this string str)
    {
      return str ?? String.Empty;
    }

    /// <summary>
    /// ValueOrNull
    /// </summary>
    /// <param name="value"></param>
    /// <param name="condition"></param>
    /// <returns></returns>
    public static string? ValueOrNull(this string value, bool condition)
    {
      // Returns null when the condition is true, otherwise the value.
      return condition ? null : value;
    }

    /// <summary>
    /// ToNullableTimeSpan
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static TimeSpan? ToNullableTimeSpan(this string input)
    {
      if (!TimeSpan.TryParse(input, out TimeSpan result))
      {
        return null;
      }

      return result;
    }

    #endregion

    #region Normalize

    // Combined tokenizer: match whitespace runs or punctuation as delimiters (and capture them)
    [GeneratedRegex(@"(\s+|[-(),])")]
    private static partial Regex TokenSplitter();

    /// <summary>
    /// These passes run in order after tokens are rejoined; spaces are collapsed before punctuation
    /// spacing is removed.
    /// </summary>
    [GeneratedRegex(@"([([{])\s+")]
    private static partial Regex RemoveSpaceAfterOpen();

    [GeneratedRegex(@"\s+([)\]}])")]
    private static partial Regex RemoveSpaceBeforeClose();

    [GeneratedRegex(@"\s{2,}")]
    private static partial Regex CollapseMultipleSpaces();

    [GeneratedRegex(@"\s+([,.;!?])")]
    private static partial Regex RemoveSpaceBeforePunctuation();

    [GeneratedRegex(@"\s*-\s*")]
    private static partial Regex NormalizeHyphens();

    /// <summary>
    /// Normalize the specified input using rules.
    /// Split the string into an array of tokens based on whitespace and punctuation (while also capturing them);
    /// Process each token with the dictionary, replacing all instances of terms and synonyms (variants) with the canonical term
    /// Reconstruct string with processed (or unprocessed tokens).
    /// This ensures that brackets and hypens don't have the expense of padded spaces, while also ensuring spaces between words are respected.
    /// </summary>
    /// <param name="input"></param>
    /// <param name="rules"></param>
    /// <returns></returns>
    public static string Normalize(this string input, IDictionary<string, string> rules)
    {
      // The capture group keeps delimiters in the token array, so concatenation rebuilds the full
      // text.
      var tokens = TokenSplitter().Split(input);

      // Process each token with the dictionary.
      for (int i = 0; i < tokens.Length; i++)
      {
        string token = tokens[i];

        // Keys are matched against whole tokens using the dictionary's own comparer.
        if (rules.TryGetValue(token, out string? normalized))
        {
          tokens[i] = normalized;
        }
      }

      // Reconstruct the string.
      string output = string.Concat(tokens);

      output = RemoveSpaceAfterOpen().Replace(output, "$1");
      output = RemoveSpaceBeforeClose().Replace(output, "$1");
      output = CollapseMultipleSpaces().Replace(output, " ");
      output = RemoveSpaceBeforePunctuation().Replace(output, "$1");
      output = NormalizeHyphens().Replace(output, "-");

      // Only leading and trailing hyphens are trimmed; whitespace at the ends is left.
      return output.Trim("-".ToCharArray());
    }

    #endregion
  }
}
