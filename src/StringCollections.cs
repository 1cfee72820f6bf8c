/*
 * Gives an ordinal comparer for string sequences and extensions that parse a string into an enum
 * value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using Quest.Compare.CommonPLHelper;
using Quest.Compare.General.SysInterfaces;


namespace Quest.Compare.Schema.Common.Pl
{
    public class ListStringComparer : IComparer<IEnumerable<string>>
    {
        /// <summary>
        /// Compares element by element with CompareOrdinal and returns the first non-zero result.
        /// Only positions present in both sequences are compared.
        /// </summary>
        int IComparer<IEnumerable<string>>.Compare(IEnumerable<string> x, IEnumerable<string> y)
        {
            IEnumerator<string> ex = x.GetEnumerator(), ey = y.GetEnumerator();
            int result = 0;
            while (ex.MoveNext() & ey.MoveNext())
            {
                result = string.CompareOrdinal(ex.Current, ey.Current);
                if (result != 0) return result;
            }
            return result;
        }
    }

    public static class StringExt
    {
        public static T ToEnum<T>(this string value)
        {
            return ToEnum<T>(value, false);
        }
        /// <summary>
        /// Uses Enum.Parse, so an unknown name or a null value throws. ignoreCase lets "create"
        /// match Create.
        /// </summary>
        public static T ToEnum<T>(this string value, bool ignoreCase)
        {
            return (T)Enum.Parse(typeof(T), value, ignoreCase);
        }
    }
}
