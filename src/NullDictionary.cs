/*
 * Provides one shared, read-only, always-empty IDictionary for each pair of type arguments. Every
 * member is an explicit interface implementation, so it is reachable only through IDictionary<T,Y>
 * or its base interfaces. Adding and indexer access throw NotSupportedException. Queries report
 * nothing found, removal and clearing do nothing, and Keys, Values and enumeration hand out the
 * equally empty NullList and NullEnumerator singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quest.Compare.Schema.Common.Pl
{
    public class NullDictionary<T, Y> : IDictionary<T, Y>
    {
        private const string EXCEPTION_MSG = "Not supported in null dictionary";

        /// <summary>
        /// The private constructor leaves Instance as the only object of each closed type.
        /// </summary>
        private NullDictionary() { }

        public static NullDictionary<T, Y> Instance
        {
            get
            {
                return s_Instance;
            }
        }

        private static readonly NullDictionary<T, Y> s_Instance = new NullDictionary<T, Y>();

        #region IDictionary<T,Y> Members

        void IDictionary<T, Y>.Add(T key, Y value)
        {
            throw new NotSupportedException(EXCEPTION_MSG);
        }

        bool IDictionary<T, Y>.ContainsKey(T key)
        {
            return false;
        }

        ICollection<T> IDictionary<T, Y>.Keys
        {
            get { return NullList<T>.Instance; }
        }

        bool IDictionary<T, Y>.Remove(T key)
        {
            return false;
        }

        bool IDictionary<T, Y>.TryGetValue(T key, out Y value)
        {
            // The out value must be assigned, so callers receive default(Y), such as null or 0,
            // together with false.
            value = default(Y);
            return false;
        }

        ICollection<Y> IDictionary<T, Y>.Values
        {
            get { return NullList<Y>.Instance; }
        }

        /// <summary>
        /// Even reading throws, since no key exists to return a value for; TryGetValue reports the
        /// miss instead.
        /// </summary>
        Y IDictionary<T, Y>.this[T key]
        {
            get
            {
                throw new NotSupportedException(EXCEPTION_MSG);
            }
            set
            {
                throw new NotSupportedException(EXCEPTION_MSG);
            }
        }

        #endregion

        #region ICollection<KeyValuePair<T,Y>> Members

        void ICollection<KeyValuePair<T, Y>>.Add(KeyValuePair<T, Y> item)
        {
            throw new NotSupportedException(EXCEPTION_MSG);            
        }

        void ICollection<KeyValuePair<T, Y>>.Clear()
        { }

        bool ICollection<KeyValuePair<T, Y>>.Contains(KeyValuePair<T, Y> item)
        {
            return false;
        }

        /// <summary>
        /// Nothing is written because there are no entries, and the arguments are not checked.
        /// </summary>
        void ICollection<KeyValuePair<T, Y>>.CopyTo(KeyValuePair<T, Y>[] array, int arrayIndex)
        { }

        int ICollection<KeyValuePair<T, Y>>.Count
        {
            get { return 0; }
        }

        bool ICollection<KeyValuePair<T, Y>>.IsReadOnly
        {
            get { return true; }
        }

        bool ICollection<KeyValuePair<T, Y>>.Remove(KeyValuePair<T, Y> item)
        {
            return false;
        }

        #endregion

        #region IEnumerable<KeyValuePair<T,Y>> Members

        IEnumerator<KeyValuePair<T, Y>> IEnumerable<KeyValuePair<T, Y>>.GetEnumerator()
        {
            // The shared enumerator's MoveNext always returns false, so a foreach loop ends at
            // once.
            return NullEnumerator<KeyValuePair<T, Y>>.Instance;
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return NullEnumerator<KeyValuePair<T, Y>>.Instance;
        }

        #endregion

    }
}
