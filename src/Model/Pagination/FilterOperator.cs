/*
 * Enumerates thirteen comparisons, from equality and text matching to set membership and null
 * checks.
 */
namespace Prireto.Common.Core.Model.Pagination;

public enum FilterOperator
{
    Equal,
    NotEqual,
    Contains,
    StartsWith,
    EndsWith,
    GreaterThan,
    LessThan,
    GreaterThanOrEqual,
    LessThanOrEqual,
    In,
    NotIn,
    IsNull,
    IsNotNull
}
