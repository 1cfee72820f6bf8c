using System.Collections.Generic;
using System.Linq;

namespace Quest.Compare.Schema.Common.Pl
{
  /// <summary>
  /// Provides methods to compare key of sequence elements.
  /// </summary>
  public static class EqualityComparer
  {
    /// <summary>
    /// Eliminates objects with non unique keys in the sequence.
    /// <remarks>
    /// Equality comparer is built on base of the returning value of keySelector method.
    /// </remarks>
    /// </summary>
    /// <typeparam name="TSource">Element type</typeparam>
    /// <typeparam name="TKey">Key type</typeparam>
    /// <param name="source">Sequence with elements</param>
    /// <param name="keySelector">The function getting the key of element</param>
    /// <returns>Element with unique keys</returns>
    /// <remarks>
    /// Extention method for IEnumerable[T].
    /// <example lang="cs">
    /// <code source="..\..\Applications\Pl.Tests\Common\SchemaTest.cs" region="TestPairCollector (Collections)" />
    /// <code lang="cs">
    /// var lSrc = new SortedList&lt;string, string&gt;();
    /// lSrc.Add("critical", "First value");
    /// lSrc.Add("critical", "Second value");
    /// lSrc.Add("all", "First value");
    /// lSrc.Add("all", "Second value");
    /// var rc = new SortedDictionary&lt;string, string&gt;(from item in lSrc
    ///         select new KeyValuePair&lt;string, string&gt;(item.Value, item.Key))
    ///         .Distinct(i =&gt; i.Key);
    ///         
    /// Debug.Assert(rc.Count == 2);
    /// </code>
    /// </example>
    /// </remarks>
    /// <seealso cref="System.Linq.Enumerable.Distinct" />
    public static IEnumerable<TSource> Distinct<TSource, TKey>(this IEnumerable<TSource> source, System.Func<TSource, TKey> keySelector)
    {
      // Keeps the first element seen for each key and drops later ones with the same key. Element
      // order is preserved.
      HashSet<TKey> seenKeys = new HashSet<TKey>();

      // Runs lazily, so keys are only checked as the result is enumerated.
      foreach (TSource e in source)
      {
        var key = keySelector(e);
        if (!seenKeys.Contains(key))
        {
          seenKeys.Add(key);
          yield return e;
        }
      }
    }
  } // public static class EqualityComparer
} // namespace Quest.Compare.Schema.Common.Pl
