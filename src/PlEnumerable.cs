/*
 * Provides LINQ-style extension helpers. They turn a data reader into a lazy record sequence, put
 * separators between elements or between inner sequences, count or compare matching prefixes, add
 * elements around or after a sequence, and join elements into a string or StringBuilder. All the
 * sequence methods except CountEquals and SequenceEqual are iterators, so nothing runs until the
 * result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Quest.Compare.CommonPLHelper;
using System.Text;

namespace Quest.Compare.Schema.Common.Pl
{
  public static class PlEnumerable
  {
    /// <summary>
    /// Yields the same reader object after each successful Read. Each record is only valid until
    /// the next item is requested, so callers must copy values out before moving on.
    /// </summary>
    public static IEnumerable<IDataRecord> Enumerate(this IDataReader source)
    {
      while( source.Read() )
        yield return source;
    }

    public static IEnumerable<TSource> JoinEnum<TSource>
      (this IEnumerable<TSource> source, TSource separator) // source=[0,1,2,...]
    {
      using( IEnumerator<TSource> en = source.GetEnumerator() )
      if( en.MoveNext() )
      { // use first element to preserve lazy iteration
        yield return en.Current; // first value
        while( en.MoveNext() )
        {
          yield return separator; // then separator
          yield return en.Current; // then following value
        } // result=[0,*,1,*,2,...]
      }
    }

    public static IEnumerable<T> JoinEnum<T>
      (this IEnumerable<IEnumerable<T>> outer, T separator) // outer=[[0,1],[2],[3,4]]
    {
      // Empty inner sequences are filtered out first, so no separator is doubled. For example,
      // [[0],[],[1]] gives [0,*,1]. Each inner sequence is enumerated twice, once by Any and once
      // by the foreach.
      using( IEnumerator<IEnumerable<T>> en = (from o in outer where o.Any() select o).GetEnumerator() )
      if( en.MoveNext() )
      { // use first element to preserve lazy iteration
        foreach( T element in en.Current ) // first value sequence
          yield return element;
        while( en.MoveNext() )
        {
          yield return separator; // then separator
          foreach( T element in en.Current ) // then following value sequence
            yield return element;
        } // result=[0,1,*,2,*,3,4]
      }
    }

    /// <summary>
    /// Counts equal leading elements until the first mismatch or the end of either sequence. For
    /// example, [1,2,3] against [1,2,4,5] gives 2. The non-short-circuit &amp; advances both
    /// enumerators on every pass.
    /// </summary>
    public static int CountEquals<T>(this IEnumerable<T> first, IEnumerable<T> second)
    {
      using( IEnumerator<T> f1 = first.GetEnumerator(), f2 = second.GetEnumerator() )
      {
        int n = 0;
        while(f1.MoveNext() & f2.MoveNext())
          if (object.Equals(f1.Current, f2.Current))
            ++n;
          else break;
        return n;
      }
    }

    public static IEnumerable<T> Wrap<T>(this IEnumerable<T> outer, T begin, T end)
    {
      // A begin or end equal to default(T) is treated as absent. For strings that means null, so
      // Wrap(null, ")") adds only the closing element.
      if (!object.Equals(begin, default(T))) 
        yield return begin;
      using( IEnumerator<T> en = outer.GetEnumerator() )
      while(en.MoveNext())
        yield return en.Current;
      if (!object.Equals(end, default(T)))
        yield return end;
    }

    public static bool SequenceEqual<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second, 
      Func<TSource, TSource, bool> equals)
    {
      using( IEnumerator<TSource> f1 = first.GetEnumerator(), f2 = second.GetEnumerator() )
      {
        bool m1, m2;
        // The non-short-circuit & makes both MoveNext calls run, so m1 and m2 record whether each
        // side still had an element. For [1,2] against [1,2,3], the third pass sets m1 false and
        // m2 true, so the method returns false. Only equal lengths with all pairs matching give
        // true.
        while( (m1 = f1.MoveNext()) & (m2 = f2.MoveNext()))
          if (!equals(f1.Current,f2.Current)) return false;
        return !(m1 | m2);
      }
    }

    public static IEnumerable<TSource> Concat<TSource>(this IEnumerable<TSource> source, TSource element)
    {
      using (var en = source.GetEnumerator())
      while (en.MoveNext()) yield return en.Current;
      yield return element;
    }

    public static string Join<TSource>(this IEnumerable<TSource> source, string separator)
    {
      return source.JoinToSB(separator).ToString();
    }

    public static string Join<TSource>(this IEnumerable<TSource> source, string separator, Func<TSource, string> converter)
    {
      return source.JoinToSB(separator, converter).ToString();
    }

    public static StringBuilder JoinToSB<TSource>(this IEnumerable<TSource> source, string separator)
    {
      return source.JoinToSB(separator, null);
    }

    public static StringBuilder JoinToSB<TSource>(this IEnumerable<TSource> source, string separator, Func<TSource, string> converter)
    {
      if (source == null) throw new ArgumentNullException("source");
      var sb = new StringBuilder();
      foreach (var o in source)
      {
        // The separator is added only once the builder holds text. Leading elements that convert
        // to empty strings therefore get no separator: ["", "a"] joined with "," gives "a".
        if (sb.Length > 0) sb.Append(separator);
        sb.Append(converter != null ? converter(o) : Convert.ToString(o));
      }
      return sb;
    }
  }

}
