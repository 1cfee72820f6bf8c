using System;
using System.Collections;
using System.Collections.Generic;

namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// List stub.
	/// </summary>
	/// <typeparam name="T">Questionable type.</typeparam>
	public class NullList<T> : IList<T>
    {
        /// <summary>
        /// This message is shared by every member that refuses to act.
        /// </summary>
        private const string EXCEPTION_MSG = "Not supported in null list";

        /// <summary>
        /// The constructor is private, so each T has exactly one shared instance.
        /// </summary>
        private NullList() { }

			/// <summary>
			/// Singleton instance.
			/// </summary>
        public static NullList<T> Instance
        {
            get
            {
                return s_Instance;
            }
        }

        private static readonly NullList<T> s_Instance = new NullList<T>();

        #region IList<T> Members

		/// <summary>
		/// Indexes the of.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>Index of.</returns>
        int IList<T>.IndexOf(T item)
        {
			// Every member is an explicit interface implementation, so the list can only be used
			// through IList<T> or ICollection<T>.
			return -1;
        }

		/// <summary>
		/// Inserts the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		/// <exception cref="NotSupportedException">.</exception>
        void IList<T>.Insert(int index, T item)
        {
            throw new NotSupportedException(EXCEPTION_MSG);
        }

		/// <summary>
		/// Removes at.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <exception cref="NotSupportedException">.</exception>
        void IList<T>.RemoveAt(int index)
        {
            throw new NotSupportedException(EXCEPTION_MSG);
        }

		/// <summary>
		/// Gets or sets the <see cref="T"/> at the specified index.
		/// </summary>
        T IList<T>.this[int index]
        {
			/// <param name="index">index.</param>
			/// <returns>Nothing.</returns>
			/// <exception cref="NotSupportedException">Exception.</exception>
            get
            {               
                // The indexer throws for any index, including ones that would be out of range in
                // an empty list.
                throw new NotSupportedException(EXCEPTION_MSG);
            }
			/// <param name="index">index.</param>
			/// <param name="value">value.</param>
			/// <exception cref="NotSupportedException">Exception.</exception>
            set
            {
                throw new NotSupportedException(EXCEPTION_MSG);
            }
        }

        #endregion

        #region ICollection<T> Members

		/// <summary>
		/// Adds the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <exception cref="NotSupportedException">.</exception>
        void ICollection<T>.Add(T item)
        {
            throw new NotSupportedException(EXCEPTION_MSG);
        }

		/// <summary>
		/// Clears this instance.
		/// </summary>
        void ICollection<T>.Clear()
        { }

		/// <summary>
		/// Determines whether the specified item contains item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>
		/// 	<c>true</c> if the specified item contains item; otherwise, <c>false</c>.
		/// </returns>
		/// <value>Empty dictionary always return false.</value>
        bool ICollection<T>.Contains(T item)
        {
			return false;
        }

		/// <summary>
		/// Copies to.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="arrayIndex">Index of the array.</param>
		/// <remarks>This method is not supported.</remarks>
        void ICollection<T>.CopyTo(T[] array, int arrayIndex)
        { }

		/// <summary>
		/// Gets the count.
		/// </summary>
        int ICollection<T>.Count
        {
			/// <value>The count.</value>
			/// <returns>0 every time.</returns>
            get
            {
				return 0;
            }
        }

		/// <summary>
		/// Gets a value indicating whether this instance is read only.
		/// </summary>
        bool ICollection<T>.IsReadOnly
        {
			/// <value>
			/// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
			/// </value>
			/// <returns>Always return true.</returns>
            get
            {
				return true;
            }
        }

		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>
		/// 	<c>true</c> if this item is sucessfully removed; otherwise, <c>false</c>.
		/// </returns>
        bool ICollection<T>.Remove(T item)
        {
			return false;
        }

        #endregion

        #region IEnumerable<T> Members

		/// <summary>
		/// Gets the enumerator.
		/// </summary>
		/// <returns>Enumerator instance.</returns>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            // This returns the shared enumerator, which never yields an element. Nothing is
            // allocated per call.
            return NullEnumerator<T>.Instance;
        }

        #endregion

        #region IEnumerable Members

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
		/// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return NullEnumerator<T>.Instance;
        }

        #endregion
    }
}
