/*
 * Pairs an optional asynchronous sequence of items with per-row errors.
 */
namespace Prireto.Common.Core;

public class ExcelResult<T> where T : class
{
    public IAsyncEnumerable<T>? Data { get; set; }

    public IList<RowError> Errors { get; set; } = new List<RowError>();
}
