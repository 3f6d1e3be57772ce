/*
 * Builds LINQ expression trees at run time so a query can be filtered, sorted and paged from field
 * names and operators held as data. ApplyFilters and ApplySorting turn each FilterCriteria or
 * SortParam into a lambda over a property path resolved by GetPropertyExpression. They then call
 * Where or the Queryable ordering methods, so a provider such as EF Core can translate the result.
 * The operator helpers build each predicate body, lowercasing both sides for string equality and
 * the text operators. ToPagedResultAsync is meant to run last, once filters and sorting have
 * shaped the query, because it counts and then reads one page.
 */
using Prireto.Common.Core.Model.Pagination;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using System.Reflection;

namespace Prireto.Common.Core.Extensions;

public static class FilterExtensions
{
    /// <summary>
    /// Each filter adds its own Where, so the filters combine with AND; a null or empty list
    /// returns the query unchanged.
    /// </summary>
    public static IQueryable<T> ApplyFilters<T>(this IQueryable<T> query, List<FilterCriteria>? filters)
    {
        if (filters == null || !filters.Any())
            return query;

        foreach (var filter in filters)
            query = ApplyFilter(query, filter);

        return query;
    }

    public static IQueryable<T> ApplySorting<T>(this IQueryable<T> query, List<SortParam>? sorts)
    {
        if (sorts == null || !sorts.Any())
            return query;

        // orderedQuery stays null until the first entry with a field is applied, which is how the
        // loop chooses OrderBy over ThenBy; entries with a blank field are skipped. For [Name asc,
        // blank, Age desc] the result is OrderBy(Name).ThenByDescending(Age), and if every field
        // is blank the query comes back unordered.
        IOrderedQueryable<T>? orderedQuery = null;

        for (int i = 0; i < sorts.Count; i++)
        {
            var sort = sorts[i];
            if (string.IsNullOrWhiteSpace(sort.Field))
                continue;

            var param = Expression.Parameter(typeof(T), "x");
            var expr = GetPropertyExpression(param, sort.Field);
            var lambda = Expression.Lambda(expr, param);

            // The first applied entry starts the ordering and later ones refine it, so list order
            // is sort priority.
            var methodName = orderedQuery == null
                ? (sort.Descending ? "OrderByDescending" : "OrderBy")
                : (sort.Descending ? "ThenByDescending" : "ThenBy");

            // Of the Queryable overloads with this name, the two-parameter one is the form without
            // a comparer; it is closed over the entity type and the key's type, so a DateTime
            // field yields OrderBy<T, DateTime>.
            var method = typeof(Queryable)
                .GetMethods()
                .First(m => m.Name == methodName && m.GetParameters().Length == 2)
                .MakeGenericMethod(typeof(T), expr.Type);

            // The lambda is untyped because its return type is known only at run time, which is
            // why the method is invoked through reflection.
            orderedQuery = method.Invoke(null, [orderedQuery ?? query, lambda]) as IOrderedQueryable<T>
                           ?? throw new InvalidOperationException($"Failed to apply sorting on field '{sort.Field}'");
        }

        return orderedQuery ?? query;
    }

    private static IQueryable<T> ApplyFilter<T>(this IQueryable<T> query, FilterCriteria filter)
    {
        var parameter = Expression.Parameter(typeof(T), "x");
        var property = GetPropertyExpression(parameter, filter.Field);

        // Equal is case-insensitive for string properties and types its constant as the property,
        // while NotEqual and the four comparisons wrap the raw value in a constant of its own
        // type, so the value's runtime type must match the property's for those expressions to
        // build. IsNull and IsNotNull ignore Value.
        Expression body = filter.Operator switch
        {
            FilterOperator.Equal => CreateEqualExpression(property, filter.Value, false),
            FilterOperator.NotEqual => Expression.NotEqual(property, Expression.Constant(filter.Value)),
            FilterOperator.Contains => CreateContainsExpression(property, filter.Value),
            FilterOperator.StartsWith => CreateStartsWithExpression(property, filter.Value),
            FilterOperator.EndsWith => CreateEndsWithExpression(property, filter.Value),
            FilterOperator.GreaterThan => Expression.GreaterThan(property, Expression.Constant(filter.Value)),
            FilterOperator.LessThan => Expression.LessThan(property, Expression.Constant(filter.Value)),
            FilterOperator.GreaterThanOrEqual => Expression.GreaterThanOrEqual(property, Expression.Constant(filter.Value)),
            FilterOperator.LessThanOrEqual => Expression.LessThanOrEqual(property, Expression.Constant(filter.Value)),
            FilterOperator.In => CreateInExpression(property, filter.Value),
            FilterOperator.NotIn => Expression.Not(CreateInExpression(property, filter.Value)),
            FilterOperator.IsNull => Expression.Equal(property, Expression.Constant(null)),
            FilterOperator.IsNotNull => Expression.NotEqual(property, Expression.Constant(null)),
            _ => throw new NotSupportedException($"Operator {filter.Operator} is not supported")
        };

        var lambda = Expression.Lambda<Func<T, bool>>(body, parameter);
        return query.Where(lambda);
    }

    /// <summary>
    /// Splits the name on dots and walks one property per segment, so "User.Email" becomes
    /// x.User.Email; a segment that is not a property makes Expression.Property throw.
    /// </summary>
    private static Expression GetPropertyExpression(Expression parameter, string propertyName)
    {
        // Support nested properties like "User.Email"
        string[] properties = propertyName.Split('.');
        Expression currentExpression = parameter;

        foreach (var property in properties)
        {
            currentExpression = Expression.Property(currentExpression, property);
        }

        return currentExpression;
    }

    /// <summary>
    /// With caseSensitive false and a string property both sides are lowercased, so "Bob" matches a
    /// stored "BOB"; for any other property type the value becomes a constant of exactly that type
    /// and must be assignable to it.
    /// </summary>
    private static Expression CreateEqualExpression(Expression property, object? value, bool caseSensitive = true)
    {
        if (!caseSensitive && property.Type == typeof(string))
        {
            var toLower = typeof(string).GetMethod("ToLower", Type.EmptyTypes);
            var left = Expression.Call(property, toLower);
            var right = Expression.Constant(value?.ToString()?.ToLower(), typeof(string));
            return Expression.Equal(left, right);
        }

        var constant = Expression.Constant(value, property.Type);
        return Expression.Equal(property, constant);
    }

    /// <summary>
    /// Calls string.ToLower on the property, so the property must be a string; the value is lowered
    /// through ToString, so 42 is searched as "42".
    /// </summary>
    private static Expression CreateContainsExpression(Expression property, object? value)
    {
        // For string contains that's case-insensitive
        var toLower = typeof(string).GetMethod("ToLower", Type.EmptyTypes);
        var propertyToLower = Expression.Call(property, toLower);
        
        var contains = typeof(string).GetMethod("Contains", [typeof(string)]);
        var constant = Expression.Constant(value?.ToString()?.ToLower());
        
        return Expression.Call(propertyToLower, contains!, constant);
    }

    /// <summary>
    /// Same shape as the Contains helper, so "Ab" matches "abc…".
    /// </summary>
    private static Expression CreateStartsWithExpression(Expression property, object? value)
    {
        var toLower = typeof(string).GetMethod("ToLower", Type.EmptyTypes);
        var propertyToLower = Expression.Call(property, toLower);
        
        var startsWith = typeof(string).GetMethod("StartsWith", [typeof(string)]);
        var constant = Expression.Constant(value?.ToString()?.ToLower());
        
        return Expression.Call(propertyToLower, startsWith!, constant);
    }

    /// <summary>
    /// Same shape as the Contains helper, so "XYZ" matches "…xyz".
    /// </summary>
    private static Expression CreateEndsWithExpression(Expression property, object? value)
    {
        var toLower = typeof(string).GetMethod("ToLower", Type.EmptyTypes);
        var propertyToLower = Expression.Call(property, toLower);
        
        var endsWith = typeof(string).GetMethod("EndsWith", [typeof(string)]);
        var constant = Expression.Constant(value?.ToString()?.ToLower());
        
        return Expression.Call(propertyToLower, endsWith!, constant);
    }

    /// <summary>
    /// Items are converted to the property type (the underlying type of a nullable, an enum by
    /// its value), which throws if one cannot become it. A null, a string or a non-enumerable
    /// value leaves the list empty, so In matches no rows and NotIn matches every row.
    /// </summary>
    private static Expression CreateInExpression(Expression property, object? value)
    {
        // Convert the value to an enumerable and check if the property is contained within it
        var propertyType = property.Type;
        // Items are converted to the underlying type but the list holds the property type itself,
        // so for an int? property the values [1, "2"] become a List<int?> of 1 and 2 that
        // Enumerable.Contains<int?> can compare with the property.
        var itemType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
        var enumerable = Activator.CreateInstance(typeof(List<>).MakeGenericType(propertyType)) as IList;
        
        if (value is IEnumerable values && value is not string)
        {
            foreach (var val in values)
            {
                enumerable?.Add(itemType.IsEnum ? Enum.ToObject(itemType, val) : Convert.ChangeType(val, itemType));
            }
        }

        // The two-parameter Contains is the overload without an equality comparer.
        var containsMethod = typeof(Enumerable).GetMethods()
            .First(m => m.Name == "Contains" && m.GetParameters().Length == 2)
            .MakeGenericMethod(propertyType);
        
        var collection = Expression.Constant(enumerable, typeof(IEnumerable<>).MakeGenericType(propertyType));
        return Expression.Call(containsMethod, collection, property);
    }

    public static async Task<PagedResult<T>> ToPagedResultAsync<T>(this IQueryable<T> query, PaginationParams pagination)
    {
        // The count runs on the whole filtered query before Skip and Take, so TotalCount covers
        // every matching row while Items holds at most PageSize of them; the two awaits are
        // separate queries.
        var totalCount = await query.CountAsync();
        
        var items = await query
            .Skip(pagination.Skip)
            .Take(pagination.PageSize)
            .ToListAsync();

        return new PagedResult<T>
        {
            Items = items,
            TotalCount = totalCount,
            PageNumber = pagination.PageNumber,
            PageSize = pagination.PageSize
        };
    }
}
