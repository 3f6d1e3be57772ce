/*
 * Moves tabular data between Excel workbooks and in-memory forms through ClosedXML. Two readers
 * turn a named worksheet into a DataTable whose columns come from a chosen header row. Transform
 * passes each data row of the first worksheet to a caller-supplied mapper and collects errors per
 * row. The writers build workbooks from typed objects or from DataTables. The methods share no
 * state, and each one opens or creates its own workbook and disposes it before returning.
 */
using ClosedXML.Excel;
using System.Data;
using System.Reflection;

namespace Prireto.Common.Core.Utils;

public static class ExcelHelper
{
    /// <summary>
    /// Returns null when the sheet is missing. Otherwise the first non-empty row at or after
    /// headerRowNumber supplies the column names, and every later non-empty row becomes a DataRow
    /// of strings.
    /// </summary>
    public static DataTable? ReadWorksheetFromFile(string filePath, string sheetName, int headerRowNumber)
    {
        using var workBook = new XLWorkbook(filePath);

        if (!workBook.TryGetWorksheet(sheetName, out var sheet))
        {
            return null;
        }
        var dt = new DataTable(sheetName);
        bool firstRow = true;
        foreach (var row in sheet.Rows())
        {
            // Empty rows are rejected before the header check, so a blank row at headerRowNumber
            // moves the header down to the next non-empty row.
            if (!row.IsEmpty() && row.RowNumber() >= headerRowNumber)
            {
                if (firstRow)
                {
                    foreach (var cell in row.Cells())
                    {
                        string columnName = cell.GetString();
                        if (dt.Columns.Contains(columnName))
                        {
                            // Repeated header names get a suffix that counts the existing columns
                            // starting with that name. With Name already present, a second Name
                            // becomes Name-1 and a third becomes Name-2.
                            int duplicateColumnNameCount = dt.Columns.Cast<DataColumn>().Count(x => x.ColumnName.StartsWith(columnName));
                            dt.Columns.Add($"{columnName}-{duplicateColumnNameCount}");
                        }
                        else
                        {
                            dt.Columns.Add(columnName);

                        }
                    }
                    firstRow = false;
                }
                else
                {
                    var dr = dt.NewRow();
                    // ClosedXML cells are 1-based while DataRow indexes are 0-based, hence Cell(i
                    // + 1) goes into dr[i]. Empty cell text leaves the field at DBNull.
                    for (int i = 0; i < row.CellCount(); i++)
                    {
                        var cellValue = row.Cell(i + 1).GetString();
                        if (!string.IsNullOrEmpty(cellValue))
                        {
                            dr[i] = cellValue;
                        }
                    }
                    dt.Rows.Add(dr);
                }
            }
        }

        return dt;
    }
    /// <summary>
    /// Reads only the worksheet's used range and used cells, and also returns null when the sheet
    /// has no used range. With addExcelRowNumber, an int column __ExcelRowNumber is appended after
    /// the header columns and holds each row's sheet row number.
    /// </summary>
    public static DataTable? ReadWorksheetFromFile(string filePath, string sheetName, int headerRowNumber, bool addExcelRowNumber)
    {
        using var workBook = new XLWorkbook(filePath);

        if (!workBook.TryGetWorksheet(sheetName, out var sheet))
        {
            return null;
        }
        var rangeUsed = sheet.RangeUsed();
        if (rangeUsed == null)
        {
            return null;
        }
        var rowsUsed = rangeUsed.RowsUsed();
        var dt = new DataTable(sheetName);
        bool firstRow = true;
        foreach (var row in rowsUsed)
        {
            if (row.RowNumber() >= headerRowNumber)
            {
                if (firstRow)
                {
                    foreach (var cell in row.CellsUsed())
                    {
                        string columnName = cell.GetString();
                        if (dt.Columns.Contains(columnName))
                        {
                            int duplicateColumnNameCount = dt.Columns.Cast<DataColumn>().Count(c => c.ColumnName.StartsWith(columnName));
                            dt.Columns.Add($"{columnName}-{duplicateColumnNameCount}");
                        }
                        else
                        {
                            dt.Columns.Add(columnName);

                        }
                    }
                    if (addExcelRowNumber)
                    {
                        dt.Columns.Add("__ExcelRowNumber", typeof(int));
                    }
                    firstRow = false;
                }
                else
                {
                    var dr = dt.NewRow();
                    if (addExcelRowNumber)
                    {
                        dr["__ExcelRowNumber"] = row.RowNumber();
                    }
                    var rowCell = 0;
                    // Values fill columns in their order among the used cells, not by sheet
                    // column. A blank cell between two values therefore moves the later value one
                    // column left.
                    foreach (var cell in row.CellsUsed())
                    {
                        
                        dr[rowCell++] = cell.GetString();
                    }
                    dt.Rows.Add(dr);
                }
            }
        }
        return dt;
    }

    /// <summary>
    /// Treats the first used row of the first worksheet as a header. Every later row with content
    /// goes to mapper, which returns an item or null plus a list of error messages.
    /// </summary>
    public static ExcelResult<T> Transform<T>(Stream stream, Func<IXLRow, (T?, IList<string>)> mapper, bool keepItemsIfError = false) where T : class
    {
        var result = new ExcelResult<T>();
        var items = new List<T>();
        try
        {
            using var workbook = new XLWorkbook(stream);
            var sheet = workbook.Worksheets.First();
            // i counts only the rows handed to mapper, starting at 1, so it can differ from the
            // sheet row number when empty rows are skipped.
            var i = 1;
            foreach (var row in sheet.RowsUsed(XLCellsUsedOptions.AllContents).Skip(1))
            {
                var (item, errors) = mapper(row);
                if (errors.Count > 0)
                {
                    result.Errors.Add(new RowError { RowNumber = i, Messages = errors });
                    if(keepItemsIfError && item  != null)
                    {
                        items.Add(item);
                    }
                }
                else if (item != null)
                {
                    items.Add(item);
                }

                i++;
            }

            // Without keepItemsIfError, a single failing row discards every item and Data becomes
            // null. With it, both valid items and items returned alongside errors are kept.
            if(!keepItemsIfError)
            {
                result.Data = result.Errors.Count > 0 ? null : items.ToAsyncEnumerable();
            }
            else
            {
                result.Data = items.ToAsyncEnumerable();
            }

            return result;
        }
        catch (Exception ex)
        {
            throw new InvalidDataException("Error during parsing the excel file", ex);
        }
    }

    /// <summary>
    /// Writes one header row from T's public properties, limited to the columnMap keys when a map
    /// is given. It then writes one row per object from row 2, using each value's ToString and an
    /// empty string for null.
    /// </summary>
    public static Stream ExportStream<T>(IEnumerable<T> data, Dictionary<string, string>? columnMap = null)
    {
        using var workbook = new XLWorkbook();
        var worksheet = workbook.Worksheets.Add("Sheet1");
        var propertyInfos = typeof(T).GetProperties();
        var i = 1;
        foreach (var propertyInfo in propertyInfos)
        {
            if (columnMap == null || columnMap.ContainsKey(propertyInfo.Name))
            {
                // A map entry whose value is null falls back to the property name as the header
                // text.
                var header = columnMap?.GetValueOrDefault(propertyInfo.Name) ?? propertyInfo.Name;
                worksheet.Cell(row: 1, column: i).Value = header;
                worksheet.Column(i).Style.Alignment.WrapText = true;
                i++;
            }
        }

        var r = 2;
        foreach (var dataObject in data)
        {
            // The column index advances only for included properties, which keeps the data cells
            // aligned with the header columns.
            i = 1;
            foreach (var propertyInfo in propertyInfos)
            {
                if (columnMap == null || columnMap.ContainsKey(propertyInfo.Name))
                {
                    worksheet.Cell(row: r, column: i).Value = propertyInfo.GetValue(dataObject)?.ToString() ?? "";
                    i++;
                }
            }

            r++;
        }
        var hRow = worksheet.Row(1);
        hRow.Style.Font.Bold = true;
        hRow.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
        hRow.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
        hRow.Height = 20;
        
        worksheet.Columns().AdjustToContents();
        worksheet.Rows().AdjustToContents();

        // The MemoryStream outlives the disposed workbook and is rewound to position 0 for
        // reading. The caller owns it and must dispose it.
        var ms = new MemoryStream();
        workbook.SaveAs(ms);
        ms.Position = 0;
        return ms;
    }

    /// <summary>
    /// Write DataTable to Excel file.
    /// </summary>
    public static void WriteDataTablesToFile(string outputFileName, DataTable dataTable)
    {
        List<DataTable> dataTables = new List<DataTable>();
        dataTables.Add(dataTable);
        WriteDataTablesToFile(outputFileName, dataTables);
    }
    
    /// <summary>
    /// Write list of Datatables to Excel file
    /// </summary>
    /// <param name="outputFileName"></param>
    /// <param name="dataTables"></param>
    public static void WriteDataTablesToFile(string outputFileName, IList<DataTable> dataTables)
    {
        // An empty list returns without touching the file. Otherwise each table becomes a
        // worksheet named after its TableName, with the table inserted at A1.
        if (dataTables.Count == 0) return;

        using (XLWorkbook wb = new XLWorkbook())
        {
            foreach (DataTable dt in dataTables)
            {
                wb.Worksheets.Add(dt.TableName)
                    .Cell(1,1)
                    .InsertTable(dt);
            }
            wb.SaveAs(outputFileName);
        }
    }
}
