/*
 * Converts strings and boxed objects to typed values and back: enums by name, number, description
 * or first letter, plus dates, numbers and booleans. Most parsers fall back to a caller default or
 * to null instead of throwing. The Int16 and Int32 parsers, the strict StringToEnum, the throwing
 * CharToEnum overloads and some GetObjectFromString branches can throw. Minimum values act as
 * empty markers: FMinValues lists them, IsEmptyOrMinValue tests for them, the private Get*Value
 * helpers return them for missing input, and GetObjectFromString turns them into null. Date text
 * goes through the ISO extension methods first and the culture-dependent DateTime.TryParse second.
 */
using Prireto.Common.Core.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Prireto.Common.Core.Utils
{
    public static class TypeConverter
    {
        /// <summary>
        /// Maps the MinValue that GetIsoStringToDateTime returns for empty or unparsable text to
        /// null. Text that really encodes midnight of year 1, month 1, day 1 also comes back as
        /// null.
        /// </summary>
        public static DateTime? ISOStringToNullableDate(string isoDateStr)
        {
            DateTime dt = GetIsoStringToDateTime(isoDateStr);
            return dt == DateTime.MinValue ? null : dt;
        }

        /// <summary>
        /// Both lists must stay upper case, because StringToBool trims and upper-cases the input
        /// before calling Contains; " yes " becomes "YES" and matches.
        /// </summary>
        private static readonly IList<string> TrueStrings = new List<string>() { "Y", "T", "O", "1", "YES", "TRUE", "ON" };
        private static readonly IList<string> FalseStrings = new List<string>() { "N", "F", "0", "NO", "FALSE", "OFF" };
        /// <summary>
        /// Holds the values IsEmptyOrMinValue treats as empty, looked up by the value's exact
        /// runtime type. Unlisted types never count as empty unless null, so double.MinValue is a
        /// real value while float.MinValue counts as empty.
        /// </summary>
        private static readonly Dictionary<Type, object> FMinValues = new Dictionary<Type, object>()
            { {typeof(string), ""},
              {typeof(Int16), Int16.MinValue},
              {typeof(Int32), Int32.MinValue},
              {typeof(Int64), Int64.MinValue},
              {typeof(Single), Single.MinValue},
              {typeof(Decimal), Decimal.MinValue},
              {typeof(DateTime), DateTime.MinValue},
            };

        /// <summary>
        /// Names are matched case-insensitively first. Only when no name matches is the text
        /// compared with each member's integer value, so "2" finds the member whose value is 2, but
        /// "02" or " 2" does not. A null defaultValue is replaced by GetDefaultEnumValue before
        /// matching.
        /// </summary>
        public static object StringToEnum(Type enumType, string value, object defaultValue = null)
        {
            if (defaultValue == null)
            {
                defaultValue = GetDefaultEnumValue(enumType);
            }

            var name = Enum.GetNames(enumType).FirstOrDefault(n => string.Compare(n, value, StringComparison.OrdinalIgnoreCase) == 0);

            if (name == null)
            {
                // Cast<int> only works for int-backed enums. When nothing matches, the result is
                // defaultValue.
                var intValue = Enum.GetValues(enumType).Cast<int>().Select(n => (int?)n).FirstOrDefault(n => n.ToString() == value);
                return intValue == null ? defaultValue : Enum.ToObject(enumType, intValue);
            }

            return Enum.Parse(enumType, name);
        }

        /// <summary>
        /// Enum.TryParse with ignoreCase accepts names, comma-separated name lists and any integer
        /// text, so "42" returns (TEnum)42 even when no member has that value. Only text it rejects
        /// reaches the DescriptionAttribute scan over defaultValue's fields, and the default is
        /// returned when that also fails.
        /// </summary>
        public static TEnum StringToEnum<TEnum>(string value, TEnum defaultValue) where TEnum : struct
        {
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            if (Enum.TryParse(value, true, out TEnum newValue))
            {
                return newValue;
            }

            var fieldInfos = defaultValue.GetType().GetFields();
            foreach (var field in fieldInfos)
            {
                if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return (TEnum)field.GetValue(null);
                    }
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Only null or empty text gives null; unmatched non-empty text still gives defaultValue.
        /// </summary>
        public static TEnum? NullableStringToEnum<TEnum>(string value, TEnum defaultValue) where TEnum : struct
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            return StringToEnum(value, defaultValue);
        }

        /// <summary>
        /// Null, empty or unmatched text throws ArgumentException here instead of yielding a
        /// default.
        /// </summary>
        public static TEnum StringToEnum<TEnum>(string value) where TEnum : struct
        {
            if (Enum.TryParse(value, true, out TEnum parsedValue))
            {
                return parsedValue;
            }

            throw new ArgumentException("Cannot parse string [" + value + "] to enum type " + typeof(TEnum).FullName);
        }

        /// <summary>
        /// Each field is tested on its description and then on its name before the next field is
        /// checked. The earliest field in GetFields order that matches either way wins: if field A
        /// has the description "b" and comes first, "b" returns A even though a field named B
        /// exists.
        /// </summary>
        public static TEnum DescriptionStringToEnum<TEnum>(string value, TEnum defaultValue)
        {
            var fieldInfos = typeof(TEnum).GetFields();
            foreach (var field in fieldInfos)
            {
                if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
                {
                    if (attribute.Description.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return (TEnum)field.GetValue(null);
                    }
                }

                if (field.Name.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return (TEnum)field.GetValue(null);
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// For an enum with no members the inner call returns null, and unboxing that null to TEnum
        /// throws NullReferenceException.
        /// </summary>
        public static TEnum GetDefaultEnumValue<TEnum>() where TEnum : struct
        {
            return (TEnum)GetDefaultEnumValue(typeof(TEnum));
        }

        /// <summary>
        /// Enum.GetNames sorts names by the unsigned magnitude of their values. This returns the
        /// member with the smallest unsigned value, so a member of -1 sorts last. An enum with no
        /// members gives null.
        /// </summary>
        public static object GetDefaultEnumValue(Type enumType)
        {
            var result = Enum.GetNames(enumType)
                .Select(name => Enum.Parse(enumType, name))
                .FirstOrDefault();

            return result;
        }

        /// <summary>
        /// Returns the first field in GetFields order whose name begins with the character,
        /// compared case-sensitively, so 'a' does not find Active. No match throws
        /// ArgumentException.
        /// </summary>
        public static object CharToEnum(Type enumType, char value)
        {
            // Only the static fields are the members; the instance value__ field is left out.
            var fieldInfos = enumType.GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (var fi in fieldInfos)
            {
                if (fi.Name[0] == value)
                {
                    return fi.GetValue(null);
                }
            }

            throw new ArgumentException(string.Format("Can't convert {0} to {1}", value, enumType));
        }

        /// <summary>
        /// Uses the same first-letter match as the non-generic overload, but parses the found name
        /// through Enum.Parse to return a typed value. No match throws ArgumentException.
        /// </summary>
        public static TEnum CharToEnum<TEnum>(char value) where TEnum : struct, Enum
        {
            _ = EnumUtils.GetDefaultValue<TEnum>();
            // Members only, as above.
            var fieldInfos = typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (var field in fieldInfos)
            {
                var firstChar = field.Name[0];
                var name = field.Name;

                if (firstChar == value)
                {
                    return (TEnum)Enum.Parse(typeof(TEnum), name);
                }
            }

            throw new ArgumentException(string.Format("Can't convert {0} to {1}", value, typeof(TEnum).Name));
        }

        /// <summary>
        /// Only the first character is used, so "Active" and "Axe" both look up 'A'. Null or empty
        /// text gives defaultValue.
        /// </summary>
        public static object CharToEnum(Type enumType, string value, object defaultValue)
        {
            if (string.IsNullOrEmpty (value))
            {
                return defaultValue;
            }

            if (value.Length >= 1)
            {
                return CharToEnum(enumType, value[0], defaultValue);
            }

            return defaultValue;
        }

        /// <summary>
        /// Names come from Enum.GetNames, so when several members share a first letter, the one
        /// with the smallest unsigned value wins. defaultValue is returned when no name matches,
        /// instead of throwing.
        /// </summary>
        public static object CharToEnum(Type enumType, char value, object defaultValue)
        {
            object result = defaultValue;

            foreach (var item in Enum.GetNames(enumType))
            {
                if (item[0] == value)
                {
                    result = Enum.Parse(enumType, item);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Each member value is unboxed to int, so T must be an int-backed enum. defaultValue is
        /// returned when no member has the index, for example index 3 on an enum valued 0, 1 and 2.
        /// </summary>
        public static T GetEnumFromInteger<T>(int index, T defaultValue)
        {
            var type = typeof(T);
            foreach (int i in Enum.GetValues(type))
            {
                if (i == index)
                {
                    var name = Enum.GetName(type, i);
                    if (!string.IsNullOrEmpty(name))
                    {
                        return (T)Enum.Parse(type, name);
                    }
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Parses with the current culture only, skipping the ISO step that the other overloads
        /// use. Null, empty or unparsable text gives null.
        /// </summary>
        public static DateTime? StringToDateTime(string dateTimeStr)
        {
            DateTime? result = null;

            if (DateTime.TryParse(dateTimeStr, out var dt))
            {
                result = dt;
            }

            return result;
        }

        /// <summary>
        /// Text accepted by IsIsoDateOrDateTimeFormat goes through ConvertIsoToDateTime. Other text
        /// falls back to culture-dependent DateTime.TryParse, and defaultValue is kept when that
        /// also fails.
        /// </summary>
        public static DateTime StringToDateTime(string dateTimeStr, DateTime defaultValue)
        {
            DateTime result = defaultValue;

            if (dateTimeStr.IsIsoDateOrDateTimeFormat())
            {
                result = dateTimeStr.ConvertIsoToDateTime();
            }
            else
            if (DateTime.TryParse(dateTimeStr, out var tempResult))
            {
                result = tempResult;
            }

            return result;
        }

        public static DateTime? StringToNullableDateTime(string dateTimeStr)
        {
            DateTime? result = null;

            if (dateTimeStr.IsIsoDateOrDateTimeFormat())
            {
                result = dateTimeStr.ConvertIsoToDateTime();
            }
            else
            if (DateTime.TryParse(dateTimeStr, out var tempResult))
            {
                result = tempResult;
            }

            return result;
        }

        /// <summary>
        /// The time part is dropped from both the parsed result and the fallback, so a default that
        /// carries a time of day comes back at midnight.
        /// </summary>
        public static DateTime StringToDate(string dateTimeStr, DateTime defaultValue)
        {
            DateTime result = StringToDateTime(dateTimeStr, defaultValue);

            return result.Date;
        }

        /// <summary>
        /// Null, decimal text such as "12.5" and values beyond the int range all return
        /// defaultValue.
        /// </summary>
        public static int StringToInt(string value, int defaultValue)
        {
            if (!int.TryParse(value, out int result))
            {
                return defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Unlike StringToInt, only null or empty text gets the default. Anything else goes to
        /// Int16.Parse, so "40000" throws OverflowException and "abc" or "  " throws
        /// FormatException.
        /// </summary>
        public static Int16 StringToInt16(string value, Int16 defaultValue)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return Int16.Parse(value);
            }

            return defaultValue;
        }

        /// <summary>
        /// Follows the same rule as StringToInt16, but for int: only null or empty text falls back,
        /// and other invalid text throws from int.Parse.
        /// </summary>
        public static int StringToInt32(string value, int defaultValue)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return int.Parse(value);
            }

            return defaultValue;
        }

        public static int? StringToNullableInt(string value)
        {
            if (!int.TryParse(value, out int result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Parsing uses the current culture and allows group separators. Where comma is the group
        /// separator, "1,5" parses as 15; where comma is the decimal separator, it gives 1.5.
        /// </summary>
        public static Decimal StringToDecimal(string value, Decimal defaultValue)
        {
            if (!Decimal.TryParse(value, out Decimal result))
            {
                return defaultValue;
            }

            return result;
        }


        public static Decimal? StringToNullableDecimal(string value)
        {
            if (!Decimal.TryParse(value, out Decimal result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// The same culture rules apply as in StringToDecimal, and a failed parse returns
        /// defaultValue.
        /// </summary>
        public static Double StringToDouble(string value, Double defaultValue)
        {
            if (!Double.TryParse(value, out Double result))
            {
                return defaultValue;
            }

            return result;
        }

        public static Double? StringToNullableDouble(string value)
        {
            if (!Double.TryParse(value, out Double result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Blank text returns defaultValue. Otherwise the trimmed, upper-cased text is checked in
        /// TrueStrings and then FalseStrings, so "On" gives true, "off" gives false and "maybe"
        /// gives defaultValue.
        /// </summary>
        public static bool StringToBool(string value, bool defaultValue)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }

            var tempValue = value.Trim().ToUpper();

            if (TrueStrings.Contains(tempValue))
            {
                return true;
            }
            else
            if (FalseStrings.Contains(tempValue))
            {
                return false;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Only null or empty text gives null. Whitespace-only or unrecognised text reaches
        /// StringToBool with a false default and so returns false, not null.
        /// </summary>
        public static bool? StringToNullableBool(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return StringToBool(value, false);
            }

            return null;
        }

        private static string GetStringValue(object stringValue)
        {
            if (stringValue != null)
            {
                return stringValue.ToString().OrEmpty();
            }

            return "";
        }

        /// <summary>
        /// Boolean.TryParse accepts only "true" or "false" in any case, not the TrueStrings and
        /// FalseStrings lists, so "Y", "1" and null all give false.
        /// </summary>
        private static bool GetBooleanValue(object stringValue)
        {
            if (stringValue == null)
            {
                return false;
            }

            if (!Boolean.TryParse(stringValue.ToString(), out var result))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Null or unparsable input gives int.MinValue, the Int32 entry in FMinValues, so
        /// IsEmptyOrMinValue reports the result as empty; the Decimal helper below works the same
        /// way.
        /// </summary>
        private static int GetIntegerValue(object stringValue)
        {
            if (stringValue == null)
            {
                return Int32.MinValue;
            }

            if (!int.TryParse(stringValue.ToString(), out var result))
            {
                result = int.MinValue;
            }

            return result;
        }

        private static Decimal GetDecimalValue(object stringValue)
        {
            if (stringValue == null)
            {
                return Decimal.MinValue;
            }

            if (!Decimal.TryParse(stringValue.ToString(), out var result))
            {
                result = Decimal.MinValue;
            }

            return result;
        }

        /// <summary>
        /// DateTime.MinValue marks missing or unparsable input, which goes through the same
        /// ISO-then-culture path as StringToDateTime.
        /// </summary>
        private static DateTime GetDateTimeValue(object stringValue)
        {
            if (stringValue == null)
            {
                return DateTime.MinValue;
            }

            return StringToDateTime(stringValue.ToString().OrEmpty(), DateTime.MinValue);
        }

        private static DateTime GetDateValue(object stringValue)
        {
            if (stringValue == null)
            {
                return DateTime.MinValue;
            }

            return StringToDateTime(stringValue.ToString().OrEmpty(), DateTime.MinValue).Date;
        }

        /// <summary>
        /// Dispatches on the short type name. A Nullable type, whose Name is "Nullable`1", and any
        /// type not listed fall to the default branch and yield null. For numeric and date types, a
        /// result equal to that type's MinValue becomes null. Null or empty text yields null for
        /// every type except String, which returns the text unchanged.
        /// </summary>
        public static object GetObjectFromString(string value, Type type)
        {
            object outputObject = null;

            switch (type.Name)
            {
                case "String":
                    outputObject = value;
                    break;
                // Invalid or out-of-range text throws from Convert here and in the integer
                // branches; only the Double branch catches.
                case "Decimal":
                    if (!string.IsNullOrEmpty(value))
                    {
                        var decimalValue = Convert.ToDecimal(value);
                        if (!decimalValue.Equals(Decimal.MinValue))
                        {
                            outputObject = decimalValue;
                        }
                    }
                    break;
                case "Int16":
                    if (!string.IsNullOrEmpty(value))
                    {
                        int intValue = Convert.ToInt16(value);
                        if (!intValue.Equals(Int16.MinValue))
                        {
                            outputObject = intValue;
                        }
                    }
                    break;
                case "Int32":
                    if (!string.IsNullOrEmpty(value))
                    {
                        var intValue = Convert.ToInt32(value);
                        if (!intValue.Equals(Int32.MinValue))
                        {
                            outputObject = intValue;
                        }
                    }
                    break;
                case "Double":
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            var doubleValue = Convert.ToDouble(value);
                            // Double.Equals, unlike ==, treats NaN as equal to NaN, so text that
                            // parses to NaN yields null.
                            if (!doubleValue.Equals(Double.NaN))
                            {
                                outputObject = doubleValue;
                            }
                        }
                        catch (Exception ex)
                        {
                            Serilog.Log.Logger.Error(ex, "GetObjectFromString");
                        }
                    }
                    break;
                case "DateTime":
                    if (!string.IsNullOrEmpty(value))
                    {
                        var dateTimeValue = DateTime.MinValue;
                        if (value.IsIsoDateOrDateTimeFormat())
                        {
                            dateTimeValue = value.ConvertIsoToDateTime();
                        }
                        else
                            if (DateTime.TryParse(value, out var tempDate))
                        {
                            dateTimeValue = tempDate;
                        }

                        if (!dateTimeValue.Equals(DateTime.MinValue))
                        {
                            outputObject = dateTimeValue;
                        }
                    }
                    break;
                case "Boolean":
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Unrecognised text becomes false rather than null, because StringToBool
                        // gets false as its default.
                        outputObject = StringToBool(value, false);
                    }
                    break;
                default:
                    break;
            }

            return outputObject;
        }

        /// <summary>
        /// Null and the FMinValues markers become "". DateTime goes through ToISODateTimeString
        /// instead of the culture format, and Byte, byte arrays, Guid and TimeSpan are blanked.
        /// Everything else uses ToString, which is culture-dependent, so 1.5m can come out as
        /// "1,5".
        /// </summary>
        public static string GetStringFromObject(object value)
        {
            if (IsEmptyOrMinValue(value)) { return ""; }

            var type = Nullable.GetUnderlyingType(value.GetType()) ?? value.GetType();

            switch (type.FullName)
            {
                case "System.DateTime":
                    return ((DateTime)value).ToISODateTimeString();
                case "System.Byte":      //Skip these because they cause exceptions in parsing a value
                case "System.Byte[]":    //Skip these because they cause exceptions in parsing a value
                case "System.Guid":      //Skip these because they cause exceptions in parsing a value
                case "System.TimeSpan":  //Skip these because they cause exceptions in parsing a value
                    return "";
                default:
                    var strValue = value.ToString();
                    return string.IsNullOrEmpty(strValue) ? string.Empty : strValue;
            }
        }

        /// <summary>
        /// Only a byte[] is encoded, and any other non-empty value gives "". The bytes 1, 2, 3 give
        /// "AQID".
        /// </summary>
        public static string ByteArrayToBase64String(object value)
        {

            if (IsEmptyOrMinValue(value)) { return ""; }

            var result = "";
            if (value is byte[] bytes)
            {
                result = System.Convert.ToBase64String(bytes);
            }

            return result;

        }

        /// <summary>
        /// For unlisted types the looked-up marker is null, and Equals(null) is false. So
        /// int.MinValue, "" and DateTime.MinValue count as empty, while 0, double.MinValue and an
        /// empty byte array do not.
        /// </summary>
        public static bool IsEmptyOrMinValue(object value)
        {
            if (value == null)
            {
                return true;
            }
            var type = value.GetType();

            object minValue = (FMinValues.ContainsKey(value.GetType())) ? FMinValues[type] : null;

            return value.Equals(minValue);
        }

        /// <summary>
        /// Reads fixed positions after every hyphen is removed. The expected shape is yyyyMMdd, one
        /// separator character, hh, one character, mm, one character, ss, and then an optional
        /// fraction. Each part is read only when the text is long enough: 8 characters for the
        /// date, 14 for hour and minute, 17 for seconds and 19 for the fraction.
        /// </summary>
        private static DateTime GetIsoStringToDateTime(string isoDateTime)
        {
            DateTime result = DateTime.MinValue;

            if (string.IsNullOrEmpty(isoDateTime))
            {
                return result;
            }

            int anno = 1;
            int mese = 1;
            int giorno = 1;
            int ore = 0;
            int minuto = 0;
            int secondi = 0;
            int millisecondi = 0;

            isoDateTime = isoDateTime.Replace("-", "");

            try
            {
                if (isoDateTime.Length >= 8)
                {
                    anno = int.Parse(isoDateTime.Substring(0, 4));
                    mese = int.Parse(isoDateTime.Substring(4, 2));
                    giorno = int.Parse(isoDateTime.Substring(6, 2));
                }

                if (isoDateTime.Length >= 14)
                {
                    ore = int.Parse(isoDateTime.Substring(9, 2));
                    minuto = int.Parse(isoDateTime.Substring(12, 2));
                }

                if (isoDateTime.Length >= 17)
                {
                    secondi = int.Parse(isoDateTime.Substring(15, 2));
                }

                // With ".123" after the seconds, the parsed text is "0.123", giving 123
                // milliseconds; ".1234567" is truncated to 123.
                if (isoDateTime.Length >= 19)
                {
                    // The fraction after the seconds is read as decimal seconds, whatever its number
                    // of digits; any zone suffix breaks this and the result stays MinValue.
                    millisecondi = (int)(decimal.Parse("0" + isoDateTime.Substring(17), CultureInfo.InvariantCulture) * 1000);
                }

                // result is assigned only after every part has parsed and the constructor accepts
                // them. A non-digit field, month 13 or text shorter than 8 characters, whose year
                // 1, month 1, day 1 equals MinValue, all leave MinValue.
                result = new DateTime(anno, mese, giorno, ore, minuto, secondi, millisecondi);
            }
            catch (Exception)
            {
            }

            return result;
        }
    }
}
