using System;
using System.Collections;
using System.Collections.Generic;

namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// Enumerator stub.
	/// </summary>
	/// <typeparam name="T">Questionable type.</typeparam>
	public class NullEnumerator<T> : IEnumerator<T>
    {
        private const string EXCEPTION_MSG = "Not supported in null enumerator";
        /// <summary>
        /// The constructor is private. Because the enumerator holds no state, one instance per T
        /// can be shared by every caller.
        /// </summary>
        private NullEnumerator() { }

		/// <summary>
		/// Singleton instance.
		/// </summary>
        public static NullEnumerator<T> Instance
        {
            get
            {
                return s_Instance;
            }
        }

        private static readonly NullEnumerator<T> s_Instance = new NullEnumerator<T>();

        #region IEnumerator<T> Members

		/// <summary>
		/// Gets the current element in the collection.
		/// </summary>
        T IEnumerator<T>.Current
        {
			/// <returns>The Value.</returns>
			/// <exception cref="NotSupportedException">Exception.</exception>
            get
            {
                // Current throws in every state, since MoveNext never reaches an element.
                throw new NotSupportedException(EXCEPTION_MSG);
            }
        }

        #endregion

        #region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
        void IDisposable.Dispose()
        { }

        #endregion

        #region IEnumerator Members

		/// <summary>
		/// Gets the current element in the collection.
		/// </summary>
        object IEnumerator.Current
        {
			/// <returns>The Value.</returns>
			/// <exception cref="NotSupportedException">Exception.</exception>
            get
            {
                throw new NotSupportedException(EXCEPTION_MSG);
            }
        }

		/// <summary>
		/// Advances the enumerator to the next element of the collection.
		/// </summary>
		/// <returns>
		/// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
		/// </returns>
        bool IEnumerator.MoveNext()
        {
			// This always returns false, so a foreach over it ends at once.
			return false;
        }

		/// <summary>
		/// Sets the enumerator to its initial position, which is before the first element in the collection.
		/// </summary>
        void IEnumerator.Reset()
        { }

        #endregion
    }
}
