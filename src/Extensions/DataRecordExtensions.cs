using System.Data;

using Prireto.Common.Core.Utils;

using Serilog;

using TypeConverter = Prireto.Common.Core.Utils.TypeConverter;

namespace Prireto.Common.Core.Extensions;

public static class DataRecordExtensions
{
    /// <summary>
    /// Gets enum from a data reader by column name
    /// </summary>
    /// <typeparam name="TEnum"></typeparam>
    /// <param name="record"></param>
    /// <param name="fieldName"></param>
    /// <returns></returns>
    public static TEnum GetEnum<TEnum>(this IDataRecord record, string fieldName) where TEnum : struct, Enum
    {
        var index = record.GetOrdinal(fieldName);
        return GetEnum<TEnum>(record, index);
    }

    /// <summary>
    /// Gets enum from a data reader by index
    /// </summary>
    /// <typeparam name="TEnum"></typeparam>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static TEnum GetEnum<TEnum>(this IDataRecord record, int index) where TEnum : struct, Enum
    {
        var value = string.Empty;
        // GetString throws if the column is not a text type, so numeric enum columns fail here.
        if (!record.IsDBNull(index)) value = record.GetString(index); // If the value is not null, get it as string

        // A single character is mapped through CharToEnum, so even "1" goes through that path
        // rather than numeric parsing.
        if (!string.IsNullOrEmpty(value) && value.Length == 1) // If there is a string with 1 char, get this as enum char
            return TypeConverter.CharToEnum<TEnum>(value.ToCharArray()[0]);

        if (string.IsNullOrEmpty(value)) // If the value is still empty, get enum as 0
            return GetEnumFromInt<TEnum>(0);

        // Longer text is parsed by name, ignoring case; numeric text also parses.
        return GetEnumFromString<TEnum>(value); // Try to get enum from the string
    }

    /// <summary>
    /// Safely gets a long from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static long GetLong(this IDataRecord record, string columnName)
    {
        try
        {
            var i = record.GetOrdinal(columnName);
            return record.IsDBNull(i) ? 0 : record.GetInt64(i);
        }
        catch (IndexOutOfRangeException)
        {
            // Missing columns throw ArgumentException here, whereas GetInteger by name returns 0.
            throw new ArgumentException("Field [" + columnName + "] does not exist in DataRecord. ");
        }
        catch (Exception e)
        {
            // Any other failure, including a cast error from a non-bigint column, is rethrown as
            // ArgumentException and loses the original type.
            throw new ArgumentException($"Field [{columnName}] is not a long. [{e.Message}]");
        }
    }

    /// <summary>
    /// Safely gets a long from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static long GetLong(this IDataRecord record, int index)
    {
        return record.IsDBNull(index) ? 0 : record.GetInt64(index);
    }

    /// <summary>
    /// Safely gets a long from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static long? GetNullableLong(this IDataRecord record, int index)
    {
        return record.IsDBNull(index) ? null : record.GetInt64(index);
    }

    /// <summary>
    /// Safely gets a long from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    public static long? GetNullableLong(this IDataRecord record, string columnName)
    {
        try
        {
            var i = record.GetOrdinal(columnName);
            return record.IsDBNull(i) ? null : record.GetInt64(i);
        }
        catch (IndexOutOfRangeException)
        {
            throw new ArgumentException("Field [" + columnName + "] does not exist in DataRecord. ");
        }
        catch (Exception e)
        {
            throw new ArgumentException($"Field [{columnName}] is not a long. [{e.Message}]");
        }
    }

    /// <summary>
    /// Safely gets an integer from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static int GetInteger(this IDataRecord record, string columnName)
    {
        try
        {
            var i = record.GetOrdinal(columnName);
            return record.IsDBNull(i) ? 0 : record.GetInt32(i);
        }
        catch (IndexOutOfRangeException)
        {
            // A missing column returns 0, so it is indistinguishable from a null or zero value.
            return 0;
        }
        catch (Exception e)
        {
            throw new ArgumentException($"Field [{columnName}] is not an integer. [{e.Message}]");
        }
    }

    /// <summary>
    /// Safely gets an integer from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static int GetInteger(this IDataRecord record, int index)
    {
        if (!record.IsDBNull(index))
            return record.GetInt32(index);

        return 0;
    }

    /// <summary>
    /// Safely gets an integer from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static int? GetNullableInteger(this IDataRecord record, string columnName)
    {
        try
        {
            var i = record.GetOrdinal(columnName);
            return record.IsDBNull(i) ? null : record.GetInt32(i);
        }
        catch (IndexOutOfRangeException)
        {
            // A missing column yields null, the same as a null value.
            return null;
        }
        catch (Exception e)
        {
            throw new ArgumentException($"Field [{columnName}] is not an integer. [{e.Message}]");
        }
    }

    /// <summary>
    /// Safely gets an integer from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static int? GetNullableInteger(this IDataRecord record, int index)
    {
        return record.IsDBNull(index) ? null : record.GetInt32(index);
    }

    /// <summary>
    /// Safely gets a double from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static double GetDouble(this IDataRecord record, string columnName)
    {
        try
        {
            var i = record.GetOrdinal(columnName);
            return record.IsDBNull(i) ? 0 : record.GetDouble(i);
        }
        catch (IndexOutOfRangeException)
        {
            // A missing column yields 0, as in GetInteger.
            return 0;
        }
        catch (Exception e)
        {
            throw new ArgumentException($"Field [{columnName}] is not a double. [{e.Message}]");
        }
    }

    /// <summary>
    /// Safely gets a double from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static double GetDouble(this IDataRecord record, int index)
    {
        return record.IsDBNull(index) ? 0 : record.GetDouble(index);
    }

    /// <summary>
    /// Safely gets a double from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static double? GetNullableDouble(this IDataRecord record, string columnName)
    {
        try
        {
            var i = record.GetOrdinal(columnName);
            return record.IsDBNull(i) ? null : record.GetDouble(i);
        }
        catch (IndexOutOfRangeException)
        {
            return null;
        }
        catch (Exception e)
        {
            throw new ArgumentException($"Field [{columnName}] is not a double. [{e.Message}]");
        }
    }

    /// <summary>
    /// Safely gets a double from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static double? GetNullableDouble(this IDataRecord record, int index)
    {
        return record.IsDBNull(index) ? null : record.GetDouble(index);
    }

    /// <summary>
    /// Safely gets a date time from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static DateTime GetDateTime(this IDataRecord record, string columnName)
    {
        try
        {
            var i = record.GetOrdinal(columnName);
            // There is no null check, so a null value throws from the reader. Only a missing
            // column is translated into ArgumentException.
            return record.GetDateTime(i);
        }
        catch (IndexOutOfRangeException)
        {
            throw new ArgumentException("Field [" + columnName + "] does not exist in DataRecord. ");
        }
    }

    /// <summary>
    /// Safely gets a date time from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static DateTime GetDateTime(this IDataRecord record, int index)
    {
        return record.GetDateTime(index);
    }

    /// <summary>
    /// Safely gets a date time from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static DateTime? GetNullableDateTime(this IDataRecord record, string columnName)
    {
        int i;
        try
        {
            i = record.GetOrdinal(columnName);
        }
        catch (IndexOutOfRangeException)
        {
            throw new ArgumentException("Field [" + columnName + "] does not exist in DataRecord. ");
        }

        // Only the lookup is wrapped, so reader errors in the conversion propagate as they are.
        return record.IsDBNull(i) ? null : record.GetDateTime(i);
    }

    /// <summary>
    /// Safely gets a date time from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static DateTime? GetNullableDateTime(this IDataRecord record, int index)
    {
        return record.IsDBNull(index) ? null : record.GetDateTime(index);
    }

    /// <summary>
    /// Gets a timespan as string from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public static string GetTimeSpanAsString(this IDataRecord record, string columnName)
    {
        int i;
        try
        {
            i = record.GetOrdinal(columnName);
        }
        catch (IndexOutOfRangeException)
        {
            throw new ArgumentException("Field [" + columnName + "] does not exist in DataRecord. ");
        }

        // Returns the provider's text form of the value; its format depends on the column type.
        return record.IsDBNull(i) ? string.Empty : record[i].ToString() ?? string.Empty;
    }

    /// <summary>
    /// Gets a timespan from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static TimeSpan GetTimeSpan(this IDataRecord record, string columnName)
    {
        int i;
        try
        {
            i = record.GetOrdinal(columnName);
        }
        catch (IndexOutOfRangeException)
        {
            throw new ArgumentException("Field [" + columnName + "] does not exist in DataRecord. ");
        }

        if (!record.IsDBNull(i))
        {
            // Unparseable text becomes TimeSpan.Zero, the same as null.
            if (!TimeSpan.TryParse(record[i].ToString(), out var timeSpan)) return TimeSpan.Zero;
            return timeSpan;
        }

        return TimeSpan.Zero;
    }

    /// <summary>
    /// Safely gets a string from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    public static string GetString(this IDataRecord record, string columnName)
    {
        try
        {
            // Goes through GetColumnIndex, which falls back to a case-insensitive search.
            var i = GetColumnIndex(record, columnName);
            return record.IsDBNull(i) ? string.Empty : record.GetString(i);
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Safely gets a string from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static string? GetNullableString(this IDataRecord record, int index)
    {
        return record.IsDBNull(index) ? null : record.GetString(index);
    }

    /// <summary>
    /// Safely gets an object from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public static object? GetObject(this IDataRecord record, string columnName)
    {
        int i;
        try
        {
            i = record.GetOrdinal(columnName);
        }
        catch (IndexOutOfRangeException)
        {
            throw new ArgumentException("Field [" + columnName + "] does not exist in DataRecord. ");
        }

        return record.IsDBNull(i) ? null : record.GetValue(i);
    }

    /// <summary>
    /// Safely gets a boolean from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public static bool GetBoolean(this IDataRecord record, string columnName)
    {
        int i;
        try
        {
            i = record.GetOrdinal(columnName);
        }
        catch (IndexOutOfRangeException)
        {
            throw new ArgumentException("Field [" + columnName + "] does not exist in DataRecord. ");
        }

        return !record.IsDBNull(i) && record.GetBoolean(i);
    }

    /// <summary>
    /// Safely gets a boolean from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static bool GetBooleanFixed(this IDataRecord record, int index)
    {
        return !record.IsDBNull(index) && record.GetBoolean(index);
    }

    /// <summary>
    /// Safely gets a string from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static string GetStringSafe(this IDataRecord record, int index)
    {
        var value = string.Empty;
        if (!record.IsDBNull(index))
            value = record.GetString(index);
        // The literal text "null" (any case) and whitespace-only values are treated as empty.
        if (value.ToLower() == "null" || string.IsNullOrWhiteSpace(value))
            return string.Empty;
        return value;
    }

    /// <summary>
    /// Safely gets a string from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static string GetStringExt(this IDataRecord record, int index)
    {
        var value = string.Empty;
        if (!record.IsDBNull(index)) value = record.GetString(index);
        return value;
    }

    /// <summary>
    /// Safely gets a decimal from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    public static decimal GetDecimalSafe(this IDataRecord record, string columnName)
    {
        var index = record.GetOrdinal(columnName);
        return record.GetDecimalSafe(index);
    }

    /// <summary>
    /// Safely gets a decimal from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static decimal GetDecimalSafe(this IDataRecord record, int index)
    {
        // decimal.MinValue marks null and unparseable values, so callers must test for it rather
        // than for 0.
        var value = decimal.MinValue;
        if (record.IsDBNull(index))
            return value;

        // Converts through text, so the result depends on the current culture's formatting of the
        // value.
        return TypeConverter.StringToDecimal(record.GetValue(index).ToString() ?? string.Empty, decimal.MinValue);
    }

    /// <summary>
    /// Safely gets a nullable decimal from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static decimal? GetNullableDecimalSafe(this IDataRecord record, int index)
    {
        if (record.IsDBNull(index))
            return null;

        return TypeConverter.StringToNullableDecimal(record.GetValue(index).ToString() ?? string.Empty);
    }

    /// <summary>
    /// Safely gets an integer from a data reader by column name.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    public static int GetIntegerSafe(this IDataRecord record, string columnName)
    {
        int i;
        try
        {
            i = record.GetOrdinal(columnName);
        }
        catch (IndexOutOfRangeException)
        {
            throw new ArgumentException("Field [" + columnName + "] does not exist in DataRecord. ");
        }

        // int.MinValue marks null or unconvertible values.
        var value = int.MinValue;
        if (!record.IsDBNull(i))
            try
            {
                value = TypeConverter.StringToInt(record.GetValue(i).ToString() ?? string.Empty, int.MinValue);
            }
            catch (Exception e)
            {
                // Conversion errors are logged and not thrown, so the caller gets int.MinValue.
                Log.Error(e, " -> Exception Field [{columnName}] gives error. [{exMessage}] ", columnName, e.Message);
            }

        return value;
    }

    /// <summary>
    /// Gets a byte array from a data reader by index.
    /// </summary>
    /// <param name="record"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static byte[] GetByteArray(IDataRecord record, int index)
    {
        var bytes = Array.Empty<byte>();

        if (!record.IsDBNull(index))
            bytes = (byte[])record.GetValue(index);

        return bytes;
    }

    //
    // Private Methods
    //

    private static int GetColumnIndex(this IDataRecord record, string columnName)
    {
        try
        {
            var value = record.GetOrdinal(columnName);
            // A non-negative ordinal returns at once.
            if (value >= 0) return value;
        }
        catch (IndexOutOfRangeException)
        {
            // Some readers throw on a case mismatch; this retries with an invariant,
            // case-insensitive match.
            var fieldCount = record.FieldCount;
            for (var i = 0; i < fieldCount; ++i)
                if (string.Compare(record.GetName(i), columnName, StringComparison.InvariantCultureIgnoreCase) == 0)
                    return i;
            throw new ArgumentException("Field [" + columnName + "] does not exist in DataRecord. ");
        }
        catch (Exception e)
        {
            // Other lookup errors are wrapped, and the caller GetString then swallows them.
            throw new ArgumentException($"GetColumnIndex -> ColumnName [{columnName}] in error. [{e.Message}]");
        }

        return -1;
    }

    private static TEnum GetEnumFromString<TEnum>(string stringValue)
    {
        try
        {
            return (TEnum)Enum.Parse(typeof(TEnum), stringValue, true);
        }
        catch (Exception)
        {
            throw new ArgumentException("Enum string " + stringValue + " doesn't correspond to enum");
        }
    }

    private static TEnum GetEnumFromInt<TEnum>(object enumValue)
    {
        TEnum enumCode;
        // Non-numeric or null input falls back to 0.
        if (enumValue == null || !int.TryParse(enumValue.ToString(), out var intValue)) intValue = 0;
        try
        {
            // ToObject does not check that the value is a defined member, so undefined numbers
            // still produce a value.
            enumCode = (TEnum)Enum.ToObject(typeof(TEnum), intValue);
        }
        catch (Exception)
        {
            throw new ArgumentException($"Value or default value {enumValue} doesn't correspond to enum value");
        }

        return enumCode;
    }
}
