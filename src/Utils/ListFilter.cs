/*
 * Holds an optional item count, Take, for limiting a list.
 */
namespace Prireto.Common.Core.Utils
{
    public sealed class ListFilter
    {
        public int? Take { get; set; }
    }
}
