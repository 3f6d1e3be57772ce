/*
 * Page request that defaults to page 1 of 50; page 3 skips 100 items.
 */
namespace Prireto.Common.Core.Model.Pagination;

public class PaginationParams
{
    public int PageNumber { get; set; } = 1;
    public int PageSize { get; set; } = 50;

    public int Skip => (PageNumber - 1) * PageSize;
}
