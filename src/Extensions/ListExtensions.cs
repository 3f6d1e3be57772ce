/*
 * Builds DataTables from lists and sorts lists so numeric keys come first. ToDataTable picks a
 * shape from T. Strings and the listed numeric types give one column with a row per item. An enum
 * type gives a row per enum name. Any other type gives one typed column per property, read through
 * TypeDescriptor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace Prireto.Common.Core.Extensions
{
  /// <summary>
  /// ListExtensions
  /// </summary>
  public static class ListExtensions
  {
    /// <summary>
    /// ToDataTable
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    public static DataTable ToDataTable<T>(this IList<T> list, string columnName = "")
    {
      var type = typeof(T);
      if (type == typeof(string))
      {
        // The type name is used only when null is passed explicitly; the default empty string is
        // kept as the table and column name.
        var table = new DataTable(columnName ?? type.Name);

        table.Columns.Add(columnName ?? type.Name);

        foreach (var item in list)
        {
          var row = table.NewRow();
          row[0] = item;

          table.Rows.Add(row);
        }

        return table;
      }
      else if (type.BaseType == typeof(Enum))
      {
        var table = new DataTable(columnName ?? type.Name);

        table.Columns.Add(columnName ?? type.Name);

        // The list items are not read here; there is one row for each name the enum declares.
        foreach (var name in Enum.GetNames(type))
        {
          var row = table.NewRow();
          row[0] = name;

          table.Rows.Add(row);
        }

        return table;
      }

      // Unwrapping Nullable<T> sends a List<int?> to the numeric branch as Int32; a nullable enum
      // misses the enum branch above and falls through to the property branch.
      var underlyingType = Nullable.GetUnderlyingType(type) ?? type;
      var primitives = new List<Type> {
        typeof(byte), typeof(char), typeof(decimal), typeof(double), typeof(Int16),
        typeof(Int32), typeof(Int64), typeof(SByte), typeof(Single), typeof(UInt16),
        typeof(UInt32), typeof(UInt64)
      };

      if (primitives.Contains(underlyingType))
      {
        // This branch ignores columnName, and the table and column take the underlying type's
        // name.
        var table = new DataTable(underlyingType.Name);

        table.Columns.Add(underlyingType.Name);

        foreach (var item in list)
        {
          var row = table.NewRow();
          row[0] = item;

          table.Rows.Add(row);
        }

        return table;
      }
      else
      {
        var table = new DataTable(type.Name);

        var props = TypeDescriptor.GetProperties(type);

        foreach (PropertyDescriptor prop in props)
        {
          // DataColumn cannot hold Nullable<T>, so an int? property becomes an int column and its
          // null values are written as DBNull below.
          var t = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

          table.Columns.Add(prop.Name, t);
        }

        foreach (var item in list)
        {
          var row = table.NewRow();
          foreach (PropertyDescriptor prop in props)
          {
            var value = prop.GetValue(item);

            // Values are matched to columns by property name; e.g. an item with Name "Ann" and a
            // null Age gives the row "Ann", DBNull.
            row[prop.Name] = value ?? DBNull.Value;
          }

          table.Rows.Add(row);
        }

        return table;
      }
    }

    /// <summary>
    /// OrderByNumberFirst
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="thisList"></param>
    /// <param name="selector"></param>
    /// <returns></returns>
    public static IList<T> OrderByNumberFirst<T>(this IList<T> thisList, Func<T, string> selector)
      where T : class
    {

      // https://stackoverflow.com/questions/9976616/sorting-a-generic-list-by-strings-with-numbers

      var orderedList = thisList
      .OrderBy(s => !int.TryParse(selector(s), out var value)) // (2) Boolean
      .ThenBy(s => int.TryParse(selector(s), out var value) == true ? value : int.MaxValue) // (2) Boolean / (3) Numbers
      .ThenBy(s => int.TryParse(selector(s), out var value) == false ? selector(s) : "", System.StringComparer.OrdinalIgnoreCase) // (2) Boolean / (4) Text
      .ToList();

      // Order is: numbers first, ascending (a parsed number sorts before text), then non-numeric
      // text compared case-insensitively. E.g. "b","10","A","2" gives "2","10","A","b".
      return orderedList;
    }

  }
}
