/*
 * Tests CSV import through a CsvHelper ClassMap, with the delimiter and decimal separator taken
 * from the current culture. It also tests an Excel round trip: objects are exported, then read
 * back row by row through a mapper that returns an item plus its errors. Finally it writes
 * DataTables as worksheets and reads them back.
 */
using System.Data;
using System.Globalization;
using ClosedXML.Excel;
using CsvHelper.Configuration;
using Prireto.Common.Core.Utils;

namespace Prireto.Common.Core.Tests;

public class CsvAndExcelTests
{
    public class Product
    {
        public string Code { get; set; } = "";
        public decimal Price { get; set; }
        public int? Stock { get; set; }
    }

    /// <summary>
    /// Maps the lower-case CSV headers onto the Product properties.
    /// </summary>
    public sealed class ProductMap : ClassMap<Product>
    {
        public ProductMap()
        {
            Map(p => p.Code).Name("code");
            Map(p => p.Price).Name("price");
            Map(p => p.Stock).Name("stock");
        }
    }

    [Fact]
    public void CsvIsReadThroughTheClassMapInTheCurrentCulture()
    {
        using var folder = new TempFolder();
        // ReadWithMap follows the current culture, so the culture is pinned to invariant for comma
        // separators and dot decimals.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The empty stock field of B2 becomes null in the int? property.
        File.WriteAllText(folder.File("products.csv"), "code,price,stock\nA1,1.50,3\nB2,20,\n");

        var products = MTCsvHelper.ReadWithMap<Product, ProductMap>(folder.File("products.csv"));

        Assert.Equal(["A1", "B2"], products.Select(p => p.Code));
        Assert.Equal([1.50m, 20m], products.Select(p => p.Price));
        Assert.Equal([3, null], products.Select(p => p.Stock));

        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("nl-NL");
        // Under nl-NL the fields are expected to split on semicolons, and "2,75" parses as 2.75.
        File.WriteAllText(folder.File("dutch.csv"), "code;price;stock\nC3;2,75;1\n");
        Assert.Equal(2.75m, Assert.Single(MTCsvHelper.ReadWithMap<Product, ProductMap>(folder.File("dutch.csv"))).Price);
    }

    /// <summary>
    /// Reads column 1 as the code and column 2 as an invariant-culture price; an unparsable price
    /// adds an error but still returns the product, with price 0.
    /// </summary>
    private static (Product?, IList<string>) MapRow(IXLRow row)
    {
        var errors = new List<string>();
        if (!decimal.TryParse(row.Cell(2).GetString(), CultureInfo.InvariantCulture, out var price))
        {
            errors.Add($"Price '{row.Cell(2).GetString()}' is not a number");
        }
        return (new Product { Code = row.Cell(1).GetString(), Price = price }, errors);
    }

    [Fact]
    public async Task ExportedSheetTransformsBackWithRowErrors()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var products = new List<Product> { new() { Code = "A1", Price = 1.5m, Stock = 3 }, new() { Code = "B2", Price = 20m } };

        using var stream = ExcelHelper.ExportStream(products);
        var result = ExcelHelper.Transform<Product>(stream, MapRow);

        Assert.Empty(result.Errors);
        var items = await result.Data!.ToListAsync();
        Assert.Equal(["A1", "B2"], items.Select(p => p.Code));
        Assert.Equal([1.5m, 20m], items.Select(p => p.Price));

        using var mapped = ExcelHelper.ExportStream(products, new Dictionary<string, string> { { "Code", "Article" }, { "Stock", "Price" } });
        using (var workbook = new XLWorkbook(mapped))
        {
            Assert.Equal("Article", workbook.Worksheet(1).Cell(1, 1).GetString());
            // The header map renames Code to Article and labels Stock as Price. The second product
            // has no stock, and its cell in column 2 is expected blank, which MapRow then cannot
            // parse.
            Assert.Equal("", workbook.Worksheet(1).Cell(3, 2).GetString());
        }
        // XLWorkbook has read the stream to its end, so the stream is rewound before each
        // Transform.
        mapped.Position = 0;

        var failed = ExcelHelper.Transform<Product>(mapped, MapRow);
        // By default one failing row discards all data, and only the error is returned.
        Assert.Null(failed.Data);
        Assert.Equal(2, Assert.Single(failed.Errors).RowNumber);

        mapped.Position = 0;
        var kept = ExcelHelper.Transform<Product>(mapped, MapRow, keepItemsIfError: true);
        // keepItemsIfError keeps both items, the failing one included.
        Assert.Equal(2, (await kept.Data!.ToListAsync()).Count);

        mapped.Position = 0;
        // A mapper that throws makes Transform raise InvalidDataException.
        Assert.Throws<InvalidDataException>(() => ExcelHelper.Transform<Product>(mapped, _ => throw new FormatException()));
    }

    [Fact]
    public void DataTablesAreWrittenAndReadBack()
    {
        using var folder = new TempFolder();
        var table = new DataTable("Stock");
        table.Columns.Add("Code");
        table.Columns.Add("Qty");
        table.Columns.Add("Note");
        table.Rows.Add("A1", "3", "x");
        table.Rows.Add("B2", "", "y");
        var file = folder.File("stock.xlsx");

        // The worksheet takes the table's name, which the read below looks up.
        ExcelHelper.WriteDataTablesToFile(file, table);

        var read = ExcelHelper.ReadWorksheetFromFile(file, "Stock", 1)!;
        Assert.Equal(["Code", "Qty", "Note"], read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        Assert.Equal(["A1", "3", "x"], read.Rows[0].ItemArray);
        // The empty Qty cell comes back as DBNull.
        Assert.Equal(DBNull.Value, read.Rows[1]["Qty"]);

        var numbered = ExcelHelper.ReadWorksheetFromFile(file, "Stock", 1, addExcelRowNumber: true)!;
        // Sheet row numbers start at 2 because row 1 holds the headers.
        Assert.Equal([2, 3], numbered.Rows.Cast<DataRow>().Select(r => (int)r["__ExcelRowNumber"]));
        Assert.Equal("y", numbered.Rows[1][1]);

        Assert.Null(ExcelHelper.ReadWorksheetFromFile(file, "Missing", 1));
        ExcelHelper.WriteDataTablesToFile(folder.File("none.xlsx"), new List<DataTable>());
        // With no tables to write, no file is created.
        Assert.False(File.Exists(folder.File("none.xlsx")));
    }
}
