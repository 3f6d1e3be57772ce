/*
 * Checks that Batch splits a list into consecutive chunks of the requested size, runs a callback
 * per chunk either synchronously or asynchronously, and concatenates the per-chunk results.
 */
using System.Collections.Concurrent;
using Prireto.Common.Core.Extensions;
using Prireto.Common.Core.Utils;

namespace Prireto.Common.Core.Tests;

public class BatchTests
{
    [Fact]
    public async Task EveryItemIsHandledOnceInBatchesOfTheGivenSize()
    {
        var items = Enumerable.Range(1, 7).ToList();
        var sizes = new List<int>();
        var seen = new List<int>();

        Batch.Execute(items, 3, batch => { sizes.Add(batch.Count); seen.AddRange(batch); });

        // Seven items in chunks of three give 3, 3 and the remaining 1.
        Assert.Equal([3, 3, 1], sizes);
        Assert.Equal(items, seen);

        var parallel = new ConcurrentBag<int>();
        await Batch.ExecuteAsync(items, 2, async batch => { await Task.Yield(); foreach (var i in batch) parallel.Add(i); });
        // Async chunks may finish in any order, so results go into a thread-safe bag and are
        // sorted before comparing.
        Assert.Equal(items, parallel.OrderBy(i => i));
    }

    [Fact]
    public void LoadCombinesTheResultsOfEveryBatch()
    {
        var squares = Batch.Load(Enumerable.Range(1, 5).ToList(), 2, batch => batch.Select(i => i * i).ToList());

        Assert.Equal([1, 4, 9, 16, 25], squares);
        Assert.Equal([1, 2], new List<int> { 1, 2, 3 }.TruncateToLength(2));
        Assert.Throws<ArgumentException>(() => new List<int>().TruncateToLength(-1));
    }
}
