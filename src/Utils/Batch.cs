using Prireto.Common.Core.Extensions;

namespace Prireto.Common.Core.Utils
{
    /// <summary>
    /// Provides methods to execute actions on collections in batches.
    /// </summary>
    public static class Batch
    {
        /// <summary>
        /// Executes the specified action on a collection of elements in batches.
        /// </summary>
        /// <typeparam name="T">The type of elements in the collection.</typeparam>
        /// <param name="source">The source collection to split into batches.</param>
        /// <param name="size">The maximum size of each batch.</param>
        /// <param name="action">The action to perform on each batch of elements.</param>
        public static void Execute<T>(ICollection<T> source, int size, Action<ICollection<T>> action)
        {
            // ToList materialises every batch before any action runs. The batches are then
            // processed one after another, in order, on the calling thread, and an exception from
            // the action stops the remaining batches.
            source.Split(size).ToList().ForEach(action);
        }

        /// <summary>
        /// Executes an action on each batch of a collection.
        /// </summary>
        /// <typeparam name="T">The type of elements in the collection.</typeparam>
        /// <param name="source">The collection to split into batches.</param>
        /// <param name="size">The maximum size of each batch.</param>
        /// <param name="action">The action to perform on each batch.</param>
        public static void Execute<T>(IList<T> source, int size, Action<ICollection<T>> action)
        {
            // This IList overload exists so list arguments bind here rather than to the
            // ICollection overload. Its behaviour is the same: batches run sequentially and in
            // order.
            source.Split(size).ToList().ForEach(action);
        }

        /// <summary>
        /// Executes an asynchronous action on each batch of items from a collection.
        /// </summary>
        /// <typeparam name="T">The type of items in the collection.</typeparam>
        /// <param name="source">The collection of items.</param>
        /// <param name="size">The maximum number of items in each batch.</param>
        /// <param name="action">The action to be executed on each batch of items.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public static async Task ExecuteAsync<T>(ICollection<T> source, int size, Func<ICollection<T>, Task> action)
        {
            // Batches run concurrently with Parallel.ForEachAsync's default degree of parallelism,
            // so the action must tolerate being called on several batches at once. Completion
            // order is not guaranteed. The cancellation token supplied by ForEachAsync is not
            // passed on to the action. When an action fails, no new batches are started and the
            // exception surfaces from this await.
            await Parallel.ForEachAsync(source.Split(size), async (items, ct) => { await action(items); });
        }

        /// <summary>
        /// Executes an action on a collection of items, splitting the collection into batches of 99 items.
        /// </summary>
        /// <typeparam name="T">The type of items in the collection.</typeparam>
        /// <param name="source">The collection of items.</param>
        /// <param name="action">The action to be executed on each batch of items.</param>
        public static void ExecuteBy100<T>(ICollection<T> source, Action<ICollection<T>> action)
        {
            // Delegates to the sequential ICollection overload with a size of 99.
            Execute(source, 99, action);
        }

        /// <summary>
        /// Executes an action on a collection of elements by 100 records in each batch asynchronously.
        /// </summary>
        /// <typeparam name="T">The type of elements in the collection.</typeparam>
        /// <param name="source">The collection of elements.</param>
        /// <param name="action">The action to be executed on each batch of elements.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public static async Task ExecuteAsyncBy100<T>(ICollection<T> source, Func<ICollection<T>, Task> action)
        {
            // Batches run in parallel, as in ExecuteAsync, with a size of 99.
            await ExecuteAsync(source, 99, action);
        }

        /// <summary>
        /// Executes an action on a collection of elements in batches of 100.
        /// </summary>
        /// <typeparam name="T">The type of elements in the collection.</typeparam>
        /// <param name="source">The collection of elements.</param>
        /// <param name="action">The action to be executed on each batch of elements.</param>
        public static void ExecuteBy100<T>(IList<T> source, Action<ICollection<T>> action)
        {
            Execute(source, 99, action);
        }

        /// <summary>
        /// Executes an action asynchronously on a list of items in batches of 500.
        /// </summary>
        /// <typeparam name="T">The type of items in the list.</typeparam>
        /// <param name="source">The list of items to be processed.</param>
        /// <param name="action">The action to be executed for each batch of items.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public static async Task ExecuteAsyncBy500<T>(IList<T> source, Func<ICollection<T>, Task> action)
        {
            // An IList argument binds to the ICollection-based ExecuteAsync, so batches of this
            // size run in parallel.
            await ExecuteAsync(source, 499, action);
        }

        /// <summary>
        /// Executes an action on each batch of 500 items from the specified collection.
        /// </summary>
        /// <typeparam name="T">The type of items in the collection.</typeparam>
        /// <param name="source">The collection of items.</param>
        /// <param name="action">The action to be executed on each batch of items.</param>
        public static void ExecuteBy500<T>(IList<T> source, Action<ICollection<T>> action)
        {
            // Delegates to the sequential IList overload with a size of 499.
            Execute(source, 499, action);
        }

        /// <summary>
        /// Executes an action asynchronously on a list of items in batches of 1000.
        /// </summary>
        /// <typeparam name="T">The type of items in the list.</typeparam>
        /// <param name="source">The list of items.</param>
        /// <param name="action">The action to be executed on each batch of items.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public static async Task ExecuteAsyncBy1000<T>(IList<T> source, Func<ICollection<T>, Task> action)
        {
            // Batches run in parallel through ExecuteAsync with a size of 999.
            await ExecuteAsync(source, 999, action);
        }

        /// <summary>
        /// Executes an action on each batch of 1000 items from the specified collection.
        /// </summary>
        /// <typeparam name="T">The type of items in the collection.</typeparam>
        /// <param name="source">The collection of items.</param>
        /// <param name="action">The action to be executed on each batch of items.</param>
        public static void ExecuteBy1000<T>(ICollection<T> source, Action<ICollection<T>> action)
        {
            // Delegates to the sequential ICollection overload with a size of 999.
            Execute(source, 999, action);
        }

        /// <summary>
        /// Loads a collection of elements in batches.
        /// </summary>
        /// <typeparam name="T">The type of elements in the source collection.</typeparam>
        /// <typeparam name="TResult">The type of elements in the result collection.</typeparam>
        /// <param name="source">The source collection.</param>
        /// <param name="size">The maximum size of each batch.</param>
        /// <param name="func">The function to apply to each batch.</param>
        /// <returns>The combined result collection.</returns>
        public static ICollection<TResult> Load<T, TResult>(ICollection<T> source, int size,
            Func<ICollection<T>, ICollection<TResult>> func) =>
            source.Split(size).SelectMany(func).ToList();

        /// <summary>
        /// Loads a collection of elements in batches of 100.
        /// </summary>
        /// <typeparam name="T">The type of elements in the source collection.</typeparam>
        /// <typeparam name="TResult">The type of elements in the result collection.</typeparam>
        /// <param name="source">The source collection.</param>
        /// <param name="func">The function to apply to each batch.</param>
        /// <returns>The combined result collection.</returns>
        public static ICollection<TResult> LoadBy100<T, TResult>(ICollection<T> source,
            Func<ICollection<T>, ICollection<TResult>> func) => Load(source, 99, func);

        /// <summary>
        /// Loads a collection of elements in batches of 1000.
        /// </summary>
        /// <typeparam name="T">The type of elements in the source collection.</typeparam>
        /// <typeparam name="TResult">The type of elements in the result collection.</typeparam>
        /// <param name="source">The source collection.</param>
        /// <param name="func">The function to apply to each batch.</param>
        /// <returns>The combined result collection.</returns>
        public static ICollection<TResult> LoadBy1000<T, TResult>(ICollection<T> source,
            Func<ICollection<T>, ICollection<TResult>> func) => Load(source, 999, func);
    }
}
