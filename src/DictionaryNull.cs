using System;
using System.Collections;
using System.Collections.Generic;

namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// Dictionary stub.
	/// </summary>
	/// <typeparam name="T">Key type.</typeparam>
	/// <typeparam name="Y">Value type.</typeparam>
	[Serializable]
    public class DictionaryNull<T, Y> : IDictionary<T, Y>
    {
		/// <summary>
		/// Stub empty dictionary.
		/// </summary>
        private readonly Dictionary<T, Y> m_dictEmpty = new Dictionary<T,Y>(0);

        /// <summary>
        /// The constructor is private, so Instance is the only object of each closed generic type,
        /// shared by every caller.
        /// </summary>
        private DictionaryNull()
        { }

		/// <summary>
		/// Singleton instance.
		/// </summary>
        public static DictionaryNull<T, Y> Instance
        {
            get
            { 
                return s_Instance;
            }
        }

        private static DictionaryNull<T,Y> s_Instance = new DictionaryNull<T,Y>();

        #region IDictionary<T,Y> Members

		/// <summary>
		/// Adds an element with the provided key and value, do nothing.
		/// </summary>
		/// <param name="key">the key element to add.</param>
		/// <param name="value">the value element to add.</param>
		/// <exception cref="NotImplementedException">.</exception>
		/// <remarks>this method is not supported.</remarks>
		public void Add(T key, Y value)
        {
            // This throws NotImplementedException, whereas NullDictionary throws
            // NotSupportedException. Callers that catch one of these will not catch the other.
            throw new NotImplementedException();
        }

		/// <summary>
		/// Determines whether the specified key contains key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>
		/// true if the specified key contains key; otherwise, false.
		/// </returns>
        public bool ContainsKey(T key)
        {
            return false;
        }

		/// <summary>
		/// Gets the keys.
		/// </summary>
		/// <value>The keys.</value>
        public ICollection<T> Keys
        {
            get 
            {
                return m_dictEmpty.Keys;
            }
        }

		/// <summary>
		/// Removes the specified value from the Collection.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>
		///     <c>true</c> if the specified value was removed from the collection, otherwise <c>false</c>.
		/// </returns>
        public bool Remove(T key)
        {
            return false;
        }

		/// <summary>
		/// Determines whether the specified values contains value.
		/// </summary>
		/// <param name="value">Value.</param>
		/// <returns>
		/// <c>true</c> if the specified value contains value; otherwise, <c>false</c>.
		/// </returns>
		public bool ContainsValue(Y value)
		{
			return false;
		}

		/// <summary>
		/// Tries the get value.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		/// <returns>
		/// <c>true</c> if value was found, otherwise <c>false</c>.
		/// </returns>
		/// <value>Empty dictionary always return false.</value>
        public bool TryGetValue(T key, out Y value)
        {
			// The backing dictionary is always empty, so this returns false with default(Y). It
			// throws ArgumentNullException for a null key.
			return m_dictEmpty.TryGetValue(key, out value);
        }

		/// <summary>
		/// Gets the values.
		/// </summary>
		/// <value>The values.</value>
        public ICollection<Y> Values
        {
            get
            {
                return m_dictEmpty.Values;
            }
        }

		/// <summary>
		/// Gets or sets the value with the specified key.
		/// </summary>
        public Y this[ T key ]
        {
			/// <summary>
			/// Gets the value associated with the key. Throws exceptiom.
			/// </summary>
			/// <param name="key">key.</param>
			/// <returns>Nothing.</returns>
			/// <exception cref="KeyNotFoundException">Exception.</exception>
            get
            {
                // Every read throws, even for keys that ContainsKey would report.
                throw new KeyNotFoundException();
            }
			/// <summary>
			/// Sets the value associated with the key to specified value.
			/// </summary>
			/// <param name="key">key.</param>
			/// <param name="value">value.</param>
            set
            {            
            }
        }

        #endregion

		/// <summary>
		/// Gets the enumerator.
		/// </summary>
		/// <returns>Enumerator.</returns>
        IEnumerator<KeyValuePair<T, Y>> IEnumerable<KeyValuePair<T, Y>>.GetEnumerator()
        {
            // Casting Dictionary's struct enumerator boxes it, and each call gives an independent
            // enumerator that yields nothing.
            return m_dictEmpty.GetEnumerator() as IEnumerator<KeyValuePair<T,Y>>;
        }

		/// <summary>
		/// Gets the enumerator.
		/// </summary>
		/// <returns>Enumerator.</returns>
        public IEnumerator GetEnumerator()
        {
            return m_dictEmpty.GetEnumerator() as IEnumerator;
        }

        #region ICollection<KeyValuePair<T,Y>> Members

		/// <summary>
		/// Adds the specified item do nothing.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <exception cref="NotImplementedException">.</exception>
		/// <remarks>This method is not supported.</remarks>
        public void Add(KeyValuePair<T, Y> item)
        {
            throw new NotImplementedException();            
        }

		/// <summary>
		/// Removes all items from the Collection.
		/// </summary>
		/// <remarks>This method is not supported.</remarks>
        public void Clear()
        {
        }

		/// <summary>
		/// Determines whether the specified item contains item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>
		/// <c>true</c> if the specified item contains item; otherwise, <c>false</c>.
		/// </returns>
		/// <value>Empty dictionary always return false.</value>
        public bool Contains(KeyValuePair<T, Y> item)
        {
			return false;
        }

		/// <summary>
		/// Copies to.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="arrayIndex">Index of the array.</param>
		/// <remarks>This method is not supported.</remarks>
        public void CopyTo(KeyValuePair<T, Y>[] array, int arrayIndex)
        {
		}

		/// <summary>
		/// Gets the number of elements in the read-only <paramref name="T:System.Collections.Generic.IReadOnlyCollection`1"/>.
		/// </summary>
        public int Count
        {
            get 
            {
				return 0;
            }
        }

		/// <summary>
		/// Gets a value indicating whether this instance is read only.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
		/// </value>
        public bool IsReadOnly
        {
            get 
            {
				return true;
            }
        }

		/// <summary>
		/// Removes the specified value from the Collection.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>
		///     <c>true</c> if successful; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>This method is not supported.</remarks>
        public bool Remove(KeyValuePair<T, Y> item)
        {
			return false;
        }

        #endregion
    }
}
