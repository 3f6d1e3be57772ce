/*
 * Covers typed readers on DataRow and IDataRecord. Values are parsed from their column types or
 * from text. DBNull, unparsable text or a missing column each yield a default that differs per
 * method, such as int.MinValue, 0, null or an empty string. It also checks turning lists into
 * DataTables, numeric-first sorting and listing the tables of a DataSet.
 */
using System.Data;
using System.Globalization;
using Prireto.Common.Core.Extensions;

namespace Prireto.Common.Core.Tests;

public class DataTests
{
    public enum State { Active = 1, Closed = 2 }

    public class Item
    {
        public string Name { get; set; } = "";
        public int? Count { get; set; }
    }

    /// <summary>
    /// The second row nulls most columns and holds the text "NULL", a lower-case state and
    /// non-numeric text, so that the default paths are exercised; Big exceeds the Int32 range.
    /// </summary>
    private static DataTable CreateTable()
    {
        var table = new DataTable("items");
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Count", typeof(int));
        table.Columns.Add("Amount", typeof(decimal));
        table.Columns.Add("When", typeof(DateTime));
        table.Columns.Add("State", typeof(string));
        table.Columns.Add("Ratio", typeof(double));
        table.Columns.Add("Text", typeof(string));
        table.Columns.Add("Big", typeof(long));
        table.Rows.Add("Apple", 3, 1.25m, new DateTime(2024, 5, 1, 13, 45, 0), "C", 0.5, "12.5", 3000000000L);
        table.Rows.Add("NULL", DBNull.Value, DBNull.Value, DBNull.Value, "active", DBNull.Value, "abc", DBNull.Value);
        return table;
    }

    [Fact]
    public void RowsAndRecordsReadTypedValues()
    {
        // Invariant culture, so that the text "12.5" parses as a decimal.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var table = CreateTable();
        var rows = table.Rows.ToList();

        Assert.Equal("Apple", rows[0].GetString("Name"));
        Assert.Equal(3, rows[0].GetInteger("Count"));
        Assert.Equal(1.25m, rows[0].GetDecimal("Amount"));
        Assert.Equal(12.5m, rows[0].GetDecimal("Text", 0m));
        // GetDate drops the time of day, unlike the reader's GetDateTime further down.
        Assert.Equal(new DateTime(2024, 5, 1), rows[0].GetDate("When"));
        Assert.Equal(State.Closed, rows[0].GetEnum<State>("State"));
        Assert.Equal(State.Active, rows[1].GetEnum<State>("State"));
        Assert.Equal(0.5m, rows[0].GetNullableDecimal("Ratio"));
        Assert.Equal(DbType.Decimal, rows[0].GetDbType("Amount"));
        // The value exceeds Int32.MaxValue, so reading it as Int64 shows that nothing is narrowed.
        Assert.Equal(3000000000L, rows[0].GetRowValue("Big", DbType.Int64));
        Assert.Equal(0.5, rows[0].GetRowValue("Ratio", DbType.Single));

        using var dataReader = table.CreateDataReader();
        Assert.True(dataReader.Read());
        // Typed as IDataRecord so that the name-based extension overloads apply to the reader.
        IDataRecord reader = dataReader;
        Assert.Equal("Apple", reader.GetString("name"));
        Assert.Equal(3, reader.GetInteger("Count"));
        Assert.Equal(1.25m, reader.GetDecimalSafe("Amount"));
        Assert.Equal(new DateTime(2024, 5, 1, 13, 45, 0), reader.GetDateTime("When"));
        Assert.Equal(State.Closed, reader.GetEnum<State>("State"));
        Assert.Equal(0.5, reader.GetNullableDouble("Ratio"));
        Assert.Equal(3, reader.GetIntegerSafe("Count"));
    }

    [Fact]
    public void DbNullAndMissingColumnsGiveTheirDefaults()
    {
        var row = CreateTable().Rows[1];

        // The literal text "NULL" is read as no value, while GetValueAsString returns it
        // unchanged.
        Assert.Equal(string.Empty, row.GetString("Name"));
        Assert.Equal(string.Empty, row.GetString("Missing"));
        Assert.Equal(string.Empty, row.GetString(99));
        Assert.Equal("NULL", row.GetValueAsString(0));
        // A DBNull integer gives int.MinValue on a row, but 0 through the reader's GetInteger
        // further down.
        Assert.Equal(int.MinValue, row.GetInteger("Count"));
        Assert.Equal(-1, row.GetInteger("Missing", -1));
        Assert.Equal(decimal.MinValue, row.GetDecimal("Amount"));
        // "abc" cannot be parsed, so the passed default 7 is returned.
        Assert.Equal(7m, row.GetDecimal("Text", 7m));
        Assert.Null(row.GetNullableDecimal("Amount"));
        Assert.Null(row.GetNullableDateTime("When"));
        Assert.Equal(DateTime.MinValue, row.GetDateTime("Missing"));
        Assert.Equal(new DateTime(2000, 1, 1), row.GetDate("When", new DateTime(2000, 1, 1)));
        Assert.Null(row.GetNullableLong("Text"));
        Assert.False(row.GetBoolean("Missing"));
        Assert.Equal(DbType.String, row.GetDbType("Missing"));
        // A missing column gives (State)0, a value that no member defines.
        Assert.Equal((State)0, row.GetEnum<State>("Missing"));

        using var dataReader = CreateTable().CreateDataReader();
        dataReader.Read();
        // Two reads move the reader to the row of nulls.
        dataReader.Read();
        IDataRecord reader = dataReader;
        Assert.Null(reader.GetNullableInteger("Count"));
        Assert.Equal(0, reader.GetInteger("Count"));
        Assert.Equal(decimal.MinValue, reader.GetDecimalSafe("Amount"));
        Assert.Null(reader.GetNullableDateTime("When"));
        Assert.Equal(string.Empty, reader.GetStringSafe(0));
        Assert.Equal(int.MinValue, reader.GetIntegerSafe("Text"));
        Assert.Equal(string.Empty, reader.GetString("Missing"));
        // These two throw ArgumentException for a missing column, where GetString gives an empty
        // string.
        Assert.Throws<ArgumentException>(() => reader.GetLong("Missing"));
        Assert.Throws<ArgumentException>(() => reader.GetObject("Missing"));
    }

    [Fact]
    public void ListsBecomeTablesAndSortNumbersFirst()
    {
        // Columns follow property order; int? becomes an int column, and a null value becomes
        // DBNull.
        var table = new List<Item> { new() { Name = "a", Count = 2 }, new() { Name = "b" } }.ToDataTable();
        Assert.Equal(["Name", "Count"], table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.Equal(typeof(int), table.Columns["Count"]!.DataType);
        Assert.Equal(DBNull.Value, table.Rows[1]["Count"]);

        var numbers = new List<int?> { 1, 2 }.ToDataTable();
        // A list of a primitive type gives one column, and the table is named after the type with
        // Nullable unwrapped.
        Assert.Equal("Int32", numbers.TableName);
        Assert.Equal(2, numbers.Rows.Count);
        Assert.Equal("words", new List<string> { "x" }.ToDataTable("words").Columns[0].ColumnName);
        // For an enum type the table lists every member name, even when the list is empty.
        Assert.Equal(["Active", "Closed"], new List<State>().ToDataTable("states").Rows.Cast<DataRow>().Select(r => r[0]));

        var sorted = new List<Item> { new() { Name = "b" }, new() { Name = "10" }, new() { Name = "A" }, new() { Name = "2" } }
            .OrderByNumberFirst(i => i.Name);
        // Numeric keys come first in numeric order, so 2 comes before 10, followed by the text
        // keys.
        Assert.Equal(["2", "10", "A", "b"], sorted.Select(i => i.Name));

        var set = new DataSet();
        set.Tables.Add(table);
        set.Tables.Add(numbers);
        Assert.Equal([table, numbers], set.GetListOfTables());
    }
}
