/*
 * Wraps one page of results together with a count that is stored as given, not taken from Items,
 * so it may be null or differ from Items.Length.
 */
using System.Linq;

namespace QuadaNia.Portal.Shared
{
    public class Page<T>
    {
        public Page(T[] items, long? count)
        {
            Items = items;
            Count = count;
        }

        /// <summary>
        /// ToArray runs the query once, here, so Items no longer depends on the source.
        /// </summary>
        public Page(IQueryable<T> res, long? count)
        {
            this.Items = res.ToArray();
            this.Count = count;
        }

        public T[] Items { get; set; }
        public long? Count { get; set; }
    }
}
