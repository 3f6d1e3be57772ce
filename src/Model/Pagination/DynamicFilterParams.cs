/*
 * Bundles a page request, filter criteria and sort order into one query object; both lists start
 * empty and pagination starts at its defaults.
 */
namespace Prireto.Common.Core.Model.Pagination;

public class DynamicFilterParams
{
    public PaginationParams Pagination { get; set; } = new();
    public List<FilterCriteria> Filters { get; set; } = [];
    public List<SortParam> Sorts { get; set; } = [];
}

public class FilterCriteria
{
    public string Field { get; set; } = null!; // "FirstName", "BirthDate", "CompanyName"
    public FilterOperator Operator { get; set; }
    public object Value { get; set; } = null!;
}
