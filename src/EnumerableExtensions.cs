using System.Collections.Generic;
using System.Linq;

public static class EnumerableExtensions
{
    /// <summary>
    /// Count distinct elements in random order, or all of them when there are fewer.
    /// </summary>
    public static IEnumerable<T> RandomElements<T>(this IEnumerable<T> source, int count, System.Random random)
    {
        var items = source.ToList();
        for (var i = 0; i < count && i < items.Count; ++i)
        {
            var j = random.Next(i, items.Count);
            var item = items[j];
            items[j] = items[i];
            items[i] = item;
            yield return item;
        }
    }
}
