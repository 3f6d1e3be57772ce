/*
 * Names one field to sort by, ascending unless Descending is set.
 */
namespace Prireto.Common.Core.Model.Pagination;

public class SortParam
{
    public string Field { get; set; } = null!; // "DateOfBirth", "FirstName", "LastName"
    public bool Descending { get; set; } = false;
}
