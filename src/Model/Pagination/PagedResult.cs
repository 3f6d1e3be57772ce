/*
 * One page of items, with totals from which the paging flags are derived.
 */
namespace Prireto.Common.Core.Model.Pagination;

public class PagedResult<T>
{
    public IList<T> Items { get; set; } = null!;
    public int TotalCount { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    /// <summary>
    /// Rounds up: 101 items at 50 per page gives 3 pages.
    /// </summary>
    public int TotalPages => (int)Math.Ceiling(TotalCount / (double)PageSize);
    public bool HasNextPage => PageNumber < TotalPages;
    public bool HasPreviousPage => PageNumber > 1;
}
