/*
 * Runs the dynamic filter, sort and paging extensions against an EF Core in-memory database seeded
 * with six people. Filters apply first, then sorts, and ToPagedResultAsync counts the matches and
 * fetches one page, so TotalCount reflects the filtered set. The tests also pin how string matches
 * treat case and how unknown fields, unknown operators and empty inputs are handled.
 */
using Microsoft.EntityFrameworkCore;
using Prireto.Common.Core.Extensions;
using Prireto.Common.Core.Model.Pagination;

namespace Prireto.Common.Core.Tests;

public class QueryTests
{
    public class Person
    {
        public int Id { get; set; }
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public int Age { get; set; }
        public string? Email { get; set; }
        public DayOfWeek? Day { get; set; }
    }

    private sealed class PeopleContext(DbContextOptions<PeopleContext> options) : DbContext(options)
    {
        public DbSet<Person> People => Set<Person>();
    }

    private static PeopleContext CreateContext()
    {
        // A fresh GUID database name gives each call its own in-memory store, so seeded rows do
        // not pile up across tests.
        var options = new DbContextOptionsBuilder<PeopleContext>().UseInMemoryDatabase(Guid.NewGuid().ToString()).Options;
        var context = new PeopleContext(options);
        context.People.AddRange(
            new Person { Id = 1, FirstName = "Anna", LastName = "Smit", Age = 34, Email = "anna@example.org", Day = DayOfWeek.Monday },
            new Person { Id = 2, FirstName = "Hans", LastName = "Bakker", Age = 51 },
            new Person { Id = 3, FirstName = "Jan", LastName = "Smit", Age = 29, Email = "jan@example.org", Day = DayOfWeek.Friday },
            new Person { Id = 4, FirstName = "Daan", LastName = "Bakker", Age = 40, Email = "daan@example.com" },
            new Person { Id = 5, FirstName = "Johan", LastName = "Visser", Age = 62 },
            new Person { Id = 6, FirstName = "Stan", LastName = "Smit", Age = 45, Email = "stan@example.org" });
        context.SaveChanges();
        return context;
    }

    [Fact]
    public async Task QueryIsFilteredSortedAndPaged()
    {
        using var context = CreateContext();
        // Contains ignores case, and every seeded first name contains an. Age over 30 drops Id 3,
        // and the Id list drops Id 5, leaving Ids 1, 2, 4 and 6. Sorting by LastName, then
        // FirstName descending, orders them 2, 4, 6, 1, two per page. The Id list holds longs
        // while Id is an int, and the values still match.
        var parameters = new DynamicFilterParams
        {
            Pagination = new PaginationParams { PageNumber = 1, PageSize = 2 },
            Filters =
            [
                new FilterCriteria { Field = "FirstName", Operator = FilterOperator.Contains, Value = "AN" },
                new FilterCriteria { Field = "Age", Operator = FilterOperator.GreaterThan, Value = 30 },
                new FilterCriteria { Field = "Id", Operator = FilterOperator.In, Value = new long[] { 1, 2, 4, 6 } },
            ],
            Sorts = [new SortParam { Field = "LastName" }, new SortParam { Field = "FirstName", Descending = true }],
        };

        var page = await context.People
            .ApplyFilters(parameters.Filters)
            .ApplySorting(parameters.Sorts)
            .ToPagedResultAsync(parameters.Pagination);

        Assert.Equal(["Hans", "Daan"], page.Items.Select(p => p.FirstName));
        Assert.Equal(4, page.TotalCount);
        // Four rows at two per page give two pages.
        Assert.Equal(2, page.TotalPages);
        Assert.True(page.HasNextPage);
        Assert.False(page.HasPreviousPage);

        var last = await context.People.ApplyFilters(parameters.Filters).ApplySorting(parameters.Sorts)
            .ToPagedResultAsync(new PaginationParams { PageNumber = 2, PageSize = 2 });
        Assert.Equal(["Stan", "Anna"], last.Items.Select(p => p.FirstName));
        Assert.False(last.HasNextPage);
        Assert.True(last.HasPreviousPage);
    }

    [Fact]
    public void EachOperatorSelectsItsRows()
    {
        using var context = CreateContext();
        // Local helper that applies one criterion and returns the matching Ids sorted, so the
        // assertions do not depend on query order.
        int[] Ids(string field, FilterOperator op, object value) => context.People
            .ApplyFilters([new FilterCriteria { Field = field, Operator = op, Value = value }])
            .Select(p => p.Id).OrderBy(id => id).ToArray();

        // Equal on strings ignores case.
        Assert.Equal([2], Ids("FirstName", FilterOperator.Equal, "HANS"));
        // NotEqual keeps every row except Id 3.
        Assert.Equal([1, 2, 4, 5, 6], Ids("FirstName", FilterOperator.NotEqual, "Jan"));
        Assert.Equal([3, 5], Ids("FirstName", FilterOperator.StartsWith, "j"));
        // EndsWith ignores case too, and rows with a null Email are not matched.
        Assert.Equal([4], Ids("Email", FilterOperator.EndsWith, ".COM"));
        Assert.Equal([3], Ids("Age", FilterOperator.LessThan, 30));
        Assert.Equal([1, 3, 4], Ids("Age", FilterOperator.LessThanOrEqual, 40));
        Assert.Equal([2, 4, 5, 6], Ids("Age", FilterOperator.GreaterThanOrEqual, 40));
        // NotIn accepts a List of int as well as arrays.
        Assert.Equal([3, 5], Ids("Id", FilterOperator.NotIn, new List<int> { 1, 2, 4, 6 }));
        // IsNull and IsNotNull ignore the value. Ids 2 and 5 have no Email.
        Assert.Equal([2, 5], Ids("Email", FilterOperator.IsNull, ""));
        Assert.Equal(4, Ids("Email", FilterOperator.IsNotNull, "").Length);
        // A plain string given to In is not treated as a list and matches nothing.
        Assert.Empty(Ids("Id", FilterOperator.In, "1"));
        // In also works on a nullable enum property.
        Assert.Equal([3], Ids("Day", FilterOperator.In, new[] { DayOfWeek.Friday }));
    }

    [Fact]
    public void UnknownFieldOrOperatorThrowsAndEmptyInputsLeaveTheQuery()
    {
        using var context = CreateContext();
        var query = context.People.AsQueryable();

        // A field that is not a property of Person raises ArgumentException, for filtering and for
        // sorting alike.
        Assert.Throws<ArgumentException>(() => query.ApplyFilters([new FilterCriteria { Field = "Salary", Operator = FilterOperator.Equal, Value = 1 }]));
        Assert.Throws<ArgumentException>(() => query.ApplySorting([new SortParam { Field = "Salary" }]));
        // An operator value outside the enum raises NotSupportedException.
        Assert.Throws<NotSupportedException>(() => query.ApplyFilters([new FilterCriteria { Field = "Age", Operator = (FilterOperator)99, Value = 1 }]));
        // Null filters return the very same query object.
        Assert.Same(query, query.ApplyFilters(null));
        // A blank sort field is skipped, and with nothing else to sort the original query comes
        // back unchanged.
        Assert.Same(query, query.ApplySorting([new SortParam { Field = " " }]));
        // The blank field is skipped and Age descending becomes the first ordering, so Id 5, aged
        // 62, comes first.
        Assert.Equal(5, query.ApplySorting([new SortParam { Field = " " }, new SortParam { Field = "Age", Descending = true }]).First().Id);
    }

    [Fact]
    public void EmptyResultHasNoPages()
    {
        var result = new PagedResult<Person> { Items = [], TotalCount = 0, PageNumber = 1, PageSize = 50 };

        // Zero items give zero pages and no next page.
        Assert.Equal(0, result.TotalPages);
        Assert.False(result.HasNextPage);
        // Skip is (PageNumber - 1) * PageSize, so (3 - 1) * 50 = 100.
        Assert.Equal(100, new PaginationParams { PageNumber = 3, PageSize = 50 }.Skip);
    }
}
