/*
 * Reads typed values out of ADO.NET DataRow cells by column name or by index. Most getters find
 * the column with Columns.IndexOf, check IsNull, then either unbox a cell whose stored type
 * already matches or parse the cell's ToString text. Missing columns, DBNull, empty text and the
 * text "null" mostly become a sentinel rather than an exception: string.Empty, DateTime.MinValue,
 * Int32.MinValue, Decimal.MinValue or double.MinValue, or null in the Nullable variants.
 * GetRowValue dispatches to these getters by DbType, and GetDbType maps a column's CLR type back
 * to a DbType. Parse failures in the decimal and double getters are logged through Serilog.
 */
using Prireto.Common.Core.Utils;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Prireto.Common.Core.Extensions
{
    /// <summary>
    /// Several public helpers (GetIntegerValueFromDataRow, GetDecimal(DataRow, int),
    /// GetIntegerValue, GetLong, GetEnum&lt;TEnum&gt;(DataRow, int), SetRowValue) lack the this
    /// modifier, so they must be called as static methods on this class.
    /// </summary>
    public static class DataRowExtensions
    {
        /// <summary>
        /// LINQ ToList builds a new list from the rows present at call time, so rows added to or
        /// removed from the table afterwards do not appear in it.
        /// </summary>
        public static IList<DataRow> ToList(this DataRowCollection rows)
        {
            return rows.Cast<DataRow>().ToList();
        }

        /// <summary>
        /// Returns string.Empty for a missing column, DBNull, whitespace-only text or "null" in any
        /// casing; any other text is returned untrimmed.
        /// </summary>
        public static string GetString(this DataRow row, string columnKey)
        {
            string result = string.Empty;

            int index = row.Table.Columns.IndexOf(columnKey);
            if (index > -1)
            {
                if (!row.IsNull(index))
                {
                    // A direct cast, so a column whose stored value is not a string throws
                    // InvalidCastException; use GetStringSafe for non-string columns.
                    result = (string)row[index];
                }
            }

            // Catches both a real "NULL" text value and the empty default, so callers never need
            // to tell the two apart.
            if (result.ToLower() == "null" || string.IsNullOrWhiteSpace(result))
            {
                return string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Only the upper bound is checked here, so callers must pass a non-negative index.
        /// </summary>
        public static string GetString(this DataRow row, int columnIndex)
        {
            string result = string.Empty;

            if (columnIndex < row.Table.Columns.Count)
            {
                if (!row.IsNull(columnIndex))
                {
                    result = (string)row[columnIndex];
                }
            }

            if (result.ToLower() == "null" || string.IsNullOrWhiteSpace(result))
            {
                return string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Unlike GetString, this reads any column type through ToString and checks both bounds of
        /// the index. For example, an int cell 42 gives "42" and a cell holding "   " gives
        /// string.Empty.
        /// </summary>
        public static string GetStringSafe(this DataRow row, int columnIndex)
        {
            string result = string.Empty;
            if (columnIndex > -1 && columnIndex < row.Table.Columns.Count)
            {
                if (!row.IsNull(columnIndex))
                {
                    string aValue = row[columnIndex].ToString();
                    // This filters empty and "null" text; whitespace-only text still passes here
                    // and is caught by the check below.
                    if (!string.IsNullOrEmpty(aValue) && aValue.ToLower() != "null")
                    {
                        result = aValue;
                    }
                }
            }

            if (result.ToLower() == "null" || string.IsNullOrWhiteSpace(result))
            {
                return string.Empty;
            }

            return result;
        }

        /// <summary>
        /// A column name that is not found returns string.Empty at once instead of reaching the
        /// index checks.
        /// </summary>
        public static string GetStringSafe(this DataRow row, string columnKey)
        {
            string result = string.Empty;
            int columnIndex = row.Table.Columns.IndexOf(columnKey);
            if (columnIndex < 0)
            {
                return result;
            }

            if (columnIndex < row.Table.Columns.Count)
            {
                if (!row.IsNull(columnIndex))
                {
                    string aValue = row[columnIndex].ToString();
                    if (!string.IsNullOrEmpty(aValue) && aValue.ToLower() != "null")
                    {
                        result = aValue;
                    }
                }
            }

            if (result.ToLower() == "null" || string.IsNullOrWhiteSpace(result))
            {
                return string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Unlike the other string getters, this keeps whitespace-only text and the literal "null"
        /// as they are; only a missing column or DBNull gives string.Empty.
        /// </summary>
        public static string GetValueAsString(this DataRow row, int columnIndex)
        {
            string result = string.Empty;

            if (columnIndex < row.Table.Columns.Count)
            {
                if (!row.IsNull(columnIndex))
                {
                    if (row.Table.Columns[columnIndex].DataType == typeof(string))
                    {
                        result = (string)row[columnIndex];
                    }
                    else
                    {
                        string aValue = row[columnIndex].ToString(); 
                        if (!string.IsNullOrEmpty(aValue))
                        {
                            result = aValue;
                        }
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Returns null for a missing column, DBNull or empty text. A DateTime cell is returned as
        /// stored; other text is tried with DateTime.TryParse under the current culture first.
        /// </summary>
        public static DateTime? GetNullableDateTime(this DataRow row, string columnKey)
        {
            int index = row.Table.Columns.IndexOf(columnKey);
            // The index check must come first: DataRow.IsNull(string) throws for a column name
            // that is not in the table, and the && short-circuit avoids that call.
            if (index > -1 && !row.IsNull(columnKey))
            {
                if (row[index] is DateTime dateValue)
                {
                    return dateValue;
                }

                string dateStr = row[index].ToString();
                if (string.IsNullOrEmpty(dateStr))
                {
                    return null;
                }

                DateTime dateTime;

                if (DateTime.TryParse(dateStr, out dateTime))
                    return dateTime;

                // Text that TryParse rejects, other than "null" in any casing, goes to
                // TypeConverter.StringToDateTime with DateTime.MinValue as its default; "null"
                // falls through and gives null.
                if (!string.IsNullOrEmpty(dateStr) && dateStr.ToLower() != "null")
                {
                    dateTime = TypeConverter.StringToDateTime(dateStr, DateTime.MinValue);
                    return dateTime;
                }
            }

            return null;
        }

        /// <summary>
        /// DateTime.MinValue doubles as the "no value" marker for a missing column, DBNull or empty
        /// text. A DateTime cell is returned as stored; other cells are parsed from their text.
        /// TryParse resets result to MinValue on failure, and the fallback starts from that.
        /// </summary>
        public static DateTime GetDateTime(this DataRow row, string columnKey)
        {
            DateTime result = DateTime.MinValue;
            int index = row.Table.Columns.IndexOf(columnKey);
            // The short-circuit order matters here too, since IsNull(string) throws for an unknown
            // column.
            if (index > -1 && !row.IsNull(columnKey))
            {
                if (row[index] is DateTime dateValue)
                {
                    return dateValue;
                }

                string aValue = row[index].ToString();
                if (DateTime.TryParse(aValue, out result))
                {
                    return result;
                }

                // Unlike GetNullableDateTime, the text "null" is not filtered here and is passed
                // on to TypeConverter.StringToDateTime.
                if (!string.IsNullOrEmpty(aValue))
                {
                    result = TypeConverter.StringToDateTime(aValue, DateTime.MinValue);
                }
            }

            return result;
        }

        /// <summary>
        /// The cell is cast directly, so a non-DateTime value throws InvalidCastException. Only the
        /// upper bound of the index is checked.
        /// </summary>
        public static DateTime GetDateTime(this DataRow row, int columnIndex)
        {
            DateTime result = DateTime.MinValue;
            if (columnIndex < row.Table.Columns.Count && !row.IsNull(columnIndex))
            {
                result = (DateTime)row[columnIndex];
            }

            return result;
        }

        /// <summary>
        /// Truncating keeps the no-value marker intact, because DateTime.MinValue.Date is
        /// DateTime.MinValue.
        /// </summary>
        public static DateTime GetDate(this DataRow row, int columnIndex)
        {
            DateTime result = GetDateTime(row, columnIndex);
            result = result.Date;
            return result;
        }

        public static DateTime GetDate(this DataRow row, string columnKey)
        {
            DateTime result = GetDateTime(row, columnKey);
            result = result.Date;
            return result;
        }

        /// <summary>
        /// The sentinel is compared before truncating. A stored value of exactly DateTime.MinValue
        /// is therefore indistinguishable from a missing one and also yields defaultValue.
        /// </summary>
        public static DateTime GetDate(this DataRow row, string columnKey, DateTime defaultValue)
        {
            DateTime dt = GetDateTime(row, columnKey);
            if (dt == DateTime.MinValue)
            {
                return defaultValue;
            }

            return dt.Date;
        }


        /// <summary>
        /// A value is parsed only when StringExtensions.IsIntegerString accepts its text;
        /// otherwise, or for a missing column or DBNull, defaultValue is returned, which is
        /// Int32.MinValue unless given.
        /// </summary>
        public static int GetInteger(this DataRow row, string columnKey, int defaultValue = Int32.MinValue)
        {
            int result = defaultValue;
            var index = row.Table.Columns.IndexOf(columnKey);
            if (index > -1 && !row.IsNull(columnKey))
            {
                string aValue = row[index].ToString();
                if (!string.IsNullOrEmpty(aValue) && StringExtensions.IsIntegerString(aValue))
                {
                    result = int.Parse(aValue);
                }
            }

            return result;
        }


        /// <summary>
        /// No format check runs before int.Parse, so non-integer text such as "12.5" throws
        /// FormatException instead of returning the Int32.MinValue marker.
        /// </summary>
        public static int GetIntegerValueFromDataRow(DataRow row, int columnIndex)
        {
            int result = int.MinValue;
            if (columnIndex < row.Table.Columns.Count)
            {
                if (!row.IsNull(columnIndex))
                {
                    string aValue = row[columnIndex].ToString();
                    if (!string.IsNullOrEmpty(aValue))
                    {
                        result = int.Parse(aValue);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The column's declared type, not the cell value, selects the path. A System.Decimal
        /// column is unboxed directly; any other type is parsed from text with decimal.TryParse
        /// under the current culture. For example, a string cell "3.75" gives 3.75m, and "abc" logs
        /// a warning and gives defaultValue.
        /// </summary>
        public static decimal GetDecimal(this DataRow row, string columnKey, decimal defaultValue)
        {
            decimal result = defaultValue;
            int index = row.Table.Columns.IndexOf(columnKey);
            if (index > -1 && !row.IsNull(columnKey))
            {
                string aValueType = row.Table.Columns[index].DataType.ToString();
                if (string.Compare(aValueType, "System.Decimal", true) != 0)
                {
                    string aValue = row[index].ToString();
                    if (string.IsNullOrEmpty(aValue))
                    {
                        return result;
                    }

                    decimal amount;
                    if (decimal.TryParse(aValue, out amount))
                    {
                        result = amount;
                    }
                    else
                    {
                        // The interpolated string doubles its braces, so the template keeps
                        // literal {columnKey}, {columnType} and {rowValue} placeholders, and
                        // Serilog fills them from the trailing arguments as named properties.
                        Log.Warning($"columnKey[{{columnKey}}] of type[{{columnType}}] cannot be converted to a decimal. Its string value is [{{rowValue}}]. Using the default value.", columnKey, aValueType, aValue);
                        result = defaultValue;
                    }
                }
                else
                {
                    result = (decimal)row[index];
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null for a missing column, DBNull, empty text, "null" in any casing, or text
        /// that does not parse. Decimal columns are unboxed, and Double columns go through
        /// double.TryParse and Convert.ToDecimal. All other types are parsed as decimal text.
        /// </summary>
        public static decimal? GetNullableDecimal(this DataRow row, string columnKey)
        {
            int index = row.Table.Columns.IndexOf(columnKey);
            if (index > -1 && !row.IsNull(columnKey))
            {
                string aValueType = row.Table.Columns[index].DataType.ToString();
                if (string.Compare(aValueType, "System.Decimal", true) == 0)
                {
                    return (decimal)row[index];
                }

                if (string.Compare(aValueType, "System.Double", true) == 0)
                {
                    string aDoubleValue = row[index].ToString();
                    if (string.IsNullOrEmpty(aDoubleValue))
                    {
                        return null;
                    }

                    if (aDoubleValue.ToLower() == "null")
                    {
                        return null;
                    }

                    double doubleAmount;
                    if (double.TryParse(aDoubleValue, out doubleAmount))
                    {
                        // Convert.ToDecimal throws OverflowException for a double outside the
                        // decimal range, so such a value surfaces as an exception rather than
                        // null.
                        return Convert.ToDecimal(doubleAmount);
                    }
                    else
                    {
                        Log.Warning($"columnKey[{{columnKey}}] of type[{{columnType}}] cannot be converted to a decimal.  Its string value is [{{rowValue}}].  Using the default value.", columnKey, aValueType, aDoubleValue);

                        return null;
                    }
                }
                string aValue = row[index].ToString();
                if (string.IsNullOrEmpty(aValue))
                {
                    return null;
                }

                if (aValue.ToLower() == "null")
                {
                    return null;
                }

                decimal amount;
                if (decimal.TryParse(aValue, out amount))
                {
                    return amount;
                }
                else
                {
                    Log.Warning($"columnKey[{{columnKey}}] of type[{{columnType}}] cannot be converted to a decimal.  Its string value is [{{rowValue}}].  Using the default value.", columnKey, aValueType, aValue);
                    return null;
                }
            }
            return null;
        }


        /// <summary>
        /// Only the upper bound of the index is checked. Here the text "null" returns defaultValue
        /// without logging, whereas the column-name overload sends it to TryParse and logs a
        /// warning.
        /// </summary>
        public static decimal GetDecimal(this DataRow row, int columnIndex, decimal defaultValue)
        {
            decimal result = defaultValue;
            if (columnIndex < row.Table.Columns.Count && !row.IsNull(columnIndex))
            {
                string aValueType = row.Table.Columns[columnIndex].DataType.ToString();
                if (string.Compare(aValueType, "System.Decimal", true) != 0)
                {
                    string aValue = row[columnIndex].ToString();
                    if (string.IsNullOrEmpty(aValue))
                    {
                        return defaultValue;
                    }

                    if (aValue.ToLower() == "null")
                    {
                        return defaultValue;
                    }

                    decimal amount;
                    if (decimal.TryParse(aValue, out amount))
                    {
                        result = amount;
                    }
                    else
                    {
                        Log.Warning($"columnIndex[{{columnIndex}}] of type[{{columnType}}] cannot be converted to a decimal.  Its string value is [{{rowValue}}].  Using the default value.", columnIndex, aValueType, aValue);
                        result = defaultValue;
                    }
                }
                else
                {
                    result = (decimal)row[columnIndex];
                }
            }
            return result;
        }

        /// <summary>
        /// Decimal.MinValue is the no-value marker for this overload and for the index overload
        /// below.
        /// </summary>
        public static decimal GetDecimal(this DataRow row, string columnKey)
        {
            return GetDecimal(row, columnKey, Decimal.MinValue);
        }

        public static decimal GetDecimal(DataRow row, int columnIndex)
        {
            return GetDecimal(row, columnIndex, Decimal.MinValue);
        }

        /// <summary>
        /// A non-Double column is parsed from its text with no empty-text check, so an empty string
        /// fails TryParse, logs a warning and returns defaultValue. A Double column is unboxed
        /// directly.
        /// </summary>
        public static double GetDouble(this DataRow row, string columnKey, double defaultValue)
        {
            double result = defaultValue;
            int index = row.Table.Columns.IndexOf(columnKey);
            if (index > -1 && !row.IsNull(columnKey))
            {
                string aValueType = row.Table.Columns[index].DataType.ToString();
                if (string.Compare(aValueType, "System.Double", true) != 0)
                {
                    string aValue = row[index].ToString();
                    double amount;
                    if (double.TryParse(aValue, out amount))
                    {
                        result = amount;
                    }
                    else
                    {
                        Log.Warning($"columnKey[{{columnKey}}] of type[{{columnType}}] cannot be converted to a double.  Its string value is [{{rowValue}}].  Using the default value.", columnKey, aValueType, aValue);
                        result = defaultValue;
                    }
                }
                else
                {
                    result = (double)row[index];
                }
            }
            return result;
        }


        public static double GetDouble(this DataRow row, string columnKey)
        {
            return GetDouble(row, columnKey, double.MinValue);
        }

        /// <summary>
        /// Falls back to DbType.String when the column is missing or its CLR type has no mapping in
        /// SystemTypeToDbType.
        /// </summary>
        public static DbType GetDbType(this DataRow row, string columnKey)
        {
            DbType result = DbType.String;
            int index = row.Table.Columns.IndexOf(columnKey);
            if (index > -1)
            {
                result = SystemTypeToDbType(row.Table.Columns[index].DataType);
            }
            return result;
        }

        public static short GetInt16(this DataRow row, string columnKey)
        {
            return GetInt16(row, columnKey, Int16.MinValue);
        }

        /// <summary>
        /// The cell is unboxed as short, so a value stored as any other numeric type, such as int,
        /// throws InvalidCastException.
        /// </summary>
        public static short GetInt16(this DataRow row, string columnKey, short defaultValue)
        {
            short result = defaultValue;
            int index = row.Table.Columns.IndexOf(columnKey);
            if (index > -1 && !row.IsNull(columnKey))
            {
                result = (Int16)row[index];
            }
            return result;
        }

        /// <summary>
        /// A double cell is converted with Convert.ToInt32, which rounds half to even: 2.5 gives 2
        /// and 3.5 gives 4. Any other type is unboxed as int, so a long or decimal cell throws
        /// InvalidCastException.
        /// </summary>
        public static int GetInt32(this DataRow row, string columnKey)
        {
            int result = Int32.MinValue;
            int index = row.Table.Columns.IndexOf(columnKey);
            if (index > -1 && !row.IsNull(columnKey))
            {
                if (row[index] is double)
                {
                    result = Convert.ToInt32(row[index]);
                }
                else
                {
                    result = (Int32)row[index];
                }
            }
            return result;
        }

        /// <summary>
        /// An index-based form of GetInteger with Int32.MinValue as the fixed default. It checks
        /// only the upper bound of the index.
        /// </summary>
        public static int GetIntegerValue(DataRow row, int columnIndex)
        {
            int result = Int32.MinValue;
            if (columnIndex >= row.Table.Columns.Count)
            { return result; }
            if (row.IsNull(columnIndex)) return result;
            string aValue = row[columnIndex].ToString();
            if (!string.IsNullOrEmpty(aValue) && StringExtensions.IsIntegerString(aValue))
            {
                result = int.Parse(aValue);
            }
            return result;
        }

        /// <summary>
        /// Int64.MinValue marks "no value". A long.TryParse check runs before long.Parse.
        /// </summary>
        public static long GetLong(DataRow row, string columnKey)
        {
            long result = Int64.MinValue;
            int index = row.Table.Columns.IndexOf(columnKey);
            if (index > -1 && !row.IsNull(columnKey))
            {
                string aValue = row[index].ToString();
                if (!string.IsNullOrEmpty(aValue) && long.TryParse(aValue, out _))
                {
                    result = long.Parse(aValue);
                }
            }
            return result;
        }

        /// <summary>
        /// Any cell whose text long.TryParse accepts is returned. Otherwise null is returned, so a
        /// decimal cell of 12.5 gives null.
        /// </summary>
        public static long? GetNullableLong(this DataRow row, string columnKey)
        {
            int index = row.Table.Columns.IndexOf(columnKey);
            if (index > -1 && !row.IsNull(columnKey))
            {
                if (long.TryParse(row[index].ToString(), out long result))
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// An unknown column name yields index -1, and GetStringSafe then returns empty text, so
        /// the result is the enum value 0.
        /// </summary>
        public static TEnum GetEnum<TEnum>(this DataRow row, string columnKey)
        {
            int columnIndex = row.Table.Columns.IndexOf(columnKey);
            return GetEnum<TEnum>(row, columnIndex);
        }

        /// <summary>
        /// One-character text is matched against the first letters of the enum names, and longer
        /// text is parsed by name. For example, "A" with members Active and Archived returns
        /// whichever comes first in Enum.GetNames, while a single digit such as "1" matches no name
        /// and throws ArgumentException.
        /// </summary>
        public static TEnum GetEnum<TEnum>(DataRow row, int index)
        {
            string aValue = GetStringSafe(row, index);
            TEnum result;
            if (!string.IsNullOrEmpty(aValue))
            {
                // Enum.Parse also accepts numeric text, so "10" becomes the value 10 even when no
                // member defines it.
                result = aValue.Length == 1 ? GetEnumFromChar<TEnum>(aValue) : GetEnumFromString<TEnum>(aValue);
            }
            else
            {
                // Enum.ToObject does not check that 0 is a defined member, so an enum without a
                // zero member still gets the value 0.
                result = GetEnumFromInt<TEnum>(0);
            }
            return result;
        }

        private static TEnum GetEnumFromString<TEnum>(string stringValue)
        {
            try
            {
                // Any parse failure is rethrown as ArgumentException with the text in the message,
                // and the original exception is discarded.
                return (TEnum)Enum.Parse(typeof(TEnum), stringValue, true);
            }
            catch (Exception)
            {
                throw new ArgumentException($"Enum string {stringValue} doesn't correspond to enum");
            }
        }

        private static TEnum GetEnumFromChar<TEnum>(string value)
        {
            var names = Enum.GetNames(typeof(TEnum));
            foreach (var aName in names)
            {
                // The comparison is ordinal and case-sensitive, unlike the ignore-case parse used
                // for longer text.
                if (aName[0].ToString() == value)
                {
                    return (TEnum)Enum.Parse(typeof(TEnum), aName, true);
                }
            }
            throw new ArgumentException($"Can't convert {value} to {typeof(TEnum)}");
        }


        /// <summary>
        /// The argument is converted to text and then to int, and anything unparsable becomes 0.
        /// Enum.ToObject fails only when TEnum is not an enum type, and that failure is rethrown as
        /// ArgumentException.
        /// </summary>
        private static TEnum GetEnumFromInt<TEnum>(object enumValue)
        {
            if (!Int32.TryParse(enumValue?.ToString(), out int enumIntValue))
            {
                enumIntValue = 0;
            }
            TEnum result;
            try
            {
                result = (TEnum)Enum.ToObject(typeof(TEnum), enumIntValue);
            }
            catch (Exception)
            {
                throw new ArgumentException($"Value or default value {enumValue} doesn't correspond to enum value");
            }
            return result;
        }

        /// <summary>
        /// Case-insensitive "1", "y", "yes" and "true" give true, and everything else gives false,
        /// including a missing column or DBNull. A bool column holding true has the text "True" and
        /// so reads as true.
        /// </summary>
        public static bool GetBoolean(this DataRow row, string columnKey)
        {
            bool result = false;
            int index = row.Table.Columns.IndexOf(columnKey);
            if (index > -1 && !row.IsNull(columnKey))
            {
                string aValue = row[index].ToString();
                if (!string.IsNullOrEmpty(aValue))
                {
                    if (aValue.ToLower() == "1" ||
                        aValue.ToLower() == "y" ||
                        aValue.ToLower() == "yes" ||
                        aValue.ToLower() == "true")
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// An unknown column name is ignored and nothing is written; a known column takes the value
        /// through the DataRow indexer.
        /// </summary>
        public static void SetRowValue(DataRow row, string columnKey, object rowValue)
        {
            int columnIndex = row.Table.Columns.IndexOf(columnKey);
            if (columnIndex > -1)
            {
                row[columnIndex] = rowValue;
            }
        }

        /// <summary>
        /// DbType values that only break return null. Int64, UInt32 and UInt64 are read through
        /// GetLong as a boxed long, Single through GetDouble as a boxed double, and the other
        /// integer-like types through GetInteger as a boxed int.
        /// </summary>
        public static object GetRowValue(this DataRow row, string columnName, DbType dbType)
        {
            object result = null;
            switch (dbType)
            {
                case DbType.AnsiString:
                    result = row.GetString(columnName);
                    break;
                case DbType.Binary:
                    break;
                case DbType.Byte:
                    break;
                case DbType.Boolean:
                    break;
                case DbType.Currency:
                    break;
                case DbType.Date:
                    // Date and DateTime both read through GetDateTime(string) without truncation,
                    // so a Date value keeps any time part stored in the cell.
                    result = row.GetDateTime(columnName);
                    break;
                case DbType.DateTime:
                    result = row.GetDateTime(columnName);
                    break;
                case DbType.Decimal:
                    result = row.GetDecimal(columnName);
                    break;
                case DbType.Double:
                    result = row.GetDouble(columnName);
                    break;
                case DbType.Guid:
                    break;
                case DbType.Int16:
                    result = row.GetInteger(columnName);
                    break;
                case DbType.Int32:
                    result = row.GetInteger(columnName);
                    break;
                case DbType.Int64:
                    result = GetLong(row, columnName);
                    break;
                case DbType.Object:
                    break;
                case DbType.SByte:
                    result = row.GetInteger(columnName);
                    break;
                case DbType.Single:
                    result = row.GetDouble(columnName);
                    break;
                case DbType.String:
                    result = row.GetString(columnName);
                    break;
                case DbType.Time:
                    break;
                case DbType.UInt16:
                    result = row.GetInteger(columnName);
                    break;
                case DbType.UInt32:
                    result = GetLong(row, columnName);
                    break;
                case DbType.UInt64:
                    result = GetLong(row, columnName);
                    break;
                case DbType.VarNumeric:
                    break;
                case DbType.AnsiStringFixedLength:
                    break;
                case DbType.StringFixedLength:
                    break;
                case DbType.Xml:
                    break;
                case DbType.DateTime2:
                    break;
                case DbType.DateTimeOffset:
                    break;
                default:
                    // Only values outside the listed DbType members, such as an arbitrary integer
                    // cast to DbType, reach this default.
                    throw new ArgumentOutOfRangeException("dbType");
            }
            return result;
        }

        /// <summary>
        /// Matches on Type.FullName. Types not listed, such as System.Char, System.SByte or
        /// System.Object, keep the DbType.String default.
        /// </summary>
        private static System.Data.DbType SystemTypeToDbType(Type type)
        {
            var result = System.Data.DbType.String;
            switch (type.FullName)
            {
                case "System.String":
                    result = System.Data.DbType.String;
                    break;
                case "System.Boolean":
                    result = System.Data.DbType.Boolean;
                    break;
                case "System.Byte":
                    result = System.Data.DbType.Byte;
                    break;
                case "System.Byte[]":
                    result = System.Data.DbType.Binary;
                    break;
                case "System.Decimal":
                    result = System.Data.DbType.Decimal;
                    break;
                case "System.DateTime":
                    result = System.Data.DbType.DateTime;
                    break;
                case "System.Double":
                    result = System.Data.DbType.Double;
                    break;
                case "System.Guid":
                    result = System.Data.DbType.Guid;
                    break;
                case "System.Int16":
                    result = System.Data.DbType.Int16;
                    break;
                case "System.Int32":
                    result = System.Data.DbType.Int32;
                    break;
                case "System.Int64":
                    result = System.Data.DbType.Int64;
                    break;
                case "System.Single":
                    result = System.Data.DbType.Single;
                    break;
                case "System.TimeSpan":
                    result = System.Data.DbType.Time;
                    break;
                case "System.UInt16":
                    result = System.Data.DbType.UInt16;
                    break;
                case "System.UInt32":
                    result = System.Data.DbType.UInt32;
                    break;
                case "System.UInt64":
                    result = System.Data.DbType.UInt64;
                    break;
            }
            return result;
        }


    }
}
