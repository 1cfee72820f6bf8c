using System.Collections.Generic;
using System.Linq;

namespace Quest.Compare.Schema.Common.Pl
{
  /// <summary>
  /// Provides set operations for sequences of elements.
  /// <remarks>
  /// Sequences without "duplicate elements" condition are working in this extention.
  /// </remarks>
  /// </summary>
  public static class PairCollector
  {
    /// <summary>
    /// Returns results for element pairs from two of sequence.
    /// </summary>
    /// <summary><code lang="vb">Shared Function CollectPairs(Of TOuter As {ICollectable(Of TOuter), Class}, TKey As IComparable, TResult)(ByVal outer As System.Collections.Generic.IEnumerable(Of TOuter), ByVal inner As System.Collections.Generic.IEnumerable(Of TOuter), ByVal keySelector As System.Func(Of TOuter, TKey), ByVal resultSelector As System.Func(Of TOuter, TOuter, TResult)) As System.Collections.Generic.IEnumerable(Of TResult)</code>
    /// <code lang="cs">public static System.Collections.Generic.IEnumerable&lt;TResult&gt; CollectPairs&lt;TOuter, TKey, TResult&gt;(this System.Collections.Generic.IEnumerable&lt;TOuter&gt; outer, System.Collections.Generic.IEnumerable&lt;TOuter&gt; inner, System.Func&lt;TOuter, TKey&gt; keySelector, System.Func&lt;TOuter, TOuter, TResult&gt; resultSelector);</code>
    /// </summary>
    /// <typeparam name="TOuter">Base element type</typeparam>
    /// <typeparam name="TKey">Key type</typeparam>
    /// <typeparam name="TResult">Result type</typeparam>
    /// <param name="outer">Outer sequence</param>
    /// <param name="inner">Inner sequence</param>
    /// <param name="keySelector">Function for getting the key for element</param>
    /// <param name="resultSelector">Function for getting the result for pair of elements</param>
    /// <returns>Sequence of results</returns>
    /// <remarks>
    /// Keys from the sequences are compared.
    /// <example lang="cs">
    /// <code source="..\..\Applications\Pl.Tests\Common\SchemaTest.cs" region="TestPairCollector (Collections)" />
    /// <code lang="cs" source="..\..\Applications\Pl.Tests\Common\SchemaTest.cs" region="TestPairCollector2 (Collections)" />
    /// <code source="..\..\Applications\Pl.Tests\Common\SchemaTest.cs" region="TestPairCollector (Table)" />
    /// </example>
    /// </remarks>
    public static IEnumerable<TResult> CollectPairs<TOuter, TKey, TResult>(this IEnumerable<TOuter> outer, IEnumerable<TOuter> inner,
      System.Func<TOuter, TKey> keySelector, System.Func<TOuter, TOuter, TResult> resultSelector)
      where TKey : System.IComparable
    {
      // Same element type on both sides, so one key selector serves as both the outer and the
      // inner key.
      return PairCollector.CollectPairs(outer, inner, keySelector, keySelector, resultSelector);
    }

    /// <summary>
    /// Returns results for element pairs from two of sequence.
    /// </summary>
    /// <typeparam name="TOuter">Outer element type</typeparam>
    /// <typeparam name="TInner">Inner element type</typeparam>
    /// <typeparam name="TKey">Key type</typeparam>
    /// <typeparam name="TResult">Result type</typeparam>
    /// <param name="outer">Outer sequence</param>
    /// <param name="inner">Inner sequence</param>
    /// <param name="outerKeySelector">Function for getting the key for outer sequence element</param>
    /// <param name="innerKeySelector">Function for getting the key for inner sequence element</param>
    /// <param name="resultSelector">Function for getting the result for pair of elements, if there are no one of them sequence then has default value</param>
    /// <returns>Sequence of results</returns>
    /// <remarks>
    /// Keys from the sequences are compared on base of the comparator equality.
    /// </remarks>
    public static IEnumerable<TResult> CollectPairs<TOuter, TInner, TKey, TResult>(this IEnumerable<TOuter> outer, IEnumerable<TInner> inner,
      System.Func<TOuter, TKey> outerKeySelector, System.Func<TInner, TKey> innerKeySelector, System.Func<TOuter, TInner, TResult> resultSelector)
      where TKey : System.IComparable
    {
      // A null sequence is treated as empty, so a list with no counterpart yields only one-sided
      // pairs.
      var eSchema1 = new List<TOuter>(outer ?? Enumerable.Empty<TOuter>());
      var eSchema2 = new List<TInner>(inner ?? Enumerable.Empty<TInner>());

      // Both copies are sorted by key so a single merge pass can line them up. The inputs
      // themselves are left unsorted.
      eSchema1.Sort((s1, s2) => { return outerKeySelector(s1).CompareTo(outerKeySelector(s2)); });
      eSchema2.Sort((s1, s2) => { return innerKeySelector(s1).CompareTo(innerKeySelector(s2)); });

      var eSchema1Enumerator = eSchema1.GetEnumerator();
      var eSchema2Enumerator = eSchema2.GetEnumerator();

      // bs1 and bs2 record whether each side still has a current element.
      bool bs1 = eSchema1Enumerator.MoveNext(), bs2 = eSchema2Enumerator.MoveNext();
      while (bs1 || bs2)
      {
        var outerItem = eSchema1Enumerator.Current;
        var innerItem = eSchema2Enumerator.Current;

        // A used-up side is ordered last, so the other side's rest comes out unpaired. Example:
        // outer keys 1,3 and inner keys 2,3 give (1,-), (-,2), (3,3). Duplicate keys match
        // one-to-one in order, and the surplus comes out unpaired.
        int n = (!bs1 ? 1 : (!bs2 ? -1 : System.Math.Sign(outerKeySelector(outerItem).CompareTo(innerKeySelector(innerItem)))));

        switch (n)
        {
          case -1:                                  // "a" less than "b"
            yield return resultSelector(outerItem, default(TInner));
            bs1 = eSchema1Enumerator.MoveNext();
            break;
          // Both keys are equal, so both sides advance together.
          case 0:                                  // "a" = "b"
            yield return resultSelector(outerItem, innerItem);
            bs1 = eSchema1Enumerator.MoveNext();
            bs2 = eSchema2Enumerator.MoveNext();
            break;
          case 1:                                  // "a" greater than "b"
            yield return resultSelector(default(TOuter), innerItem);
            bs2 = eSchema2Enumerator.MoveNext();
            break;
        }
      }
    }

  } // public static class PairCollector
} // namespace Quest.Compare.Schema.Common.Pl
