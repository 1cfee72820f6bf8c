/*
 * A SortedList that stores each value under the position of its key in one static registry shared
 * by every instance. Entries therefore sort by the order in which keys were first registered
 * anywhere, not by key value: if "b" was registered before "a", "b" comes first.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Quest.Compare.Schema.Common.Pl
{
    public class CNSIndexedList : SortedList
    {
        private static readonly ArrayList m_alDictionary = new ArrayList();

        /// <summary>
        /// Registers a key once and returns its position. Null and DBNull are rejected, and an
        /// equal key already present reuses its slot; slots are never removed.
        /// </summary>
        private static int AddToDictionary(object option)
        {
            if (option == null ||
                option == DBNull.Value)
            {
                throw new ArgumentNullException("option");
            }
            if (!m_alDictionary.Contains(option))
            {
                m_alDictionary.Add(option);
            }
            return m_alDictionary.IndexOf(option);
        }

        public override void Add(object key, object value)
        {
            base.Add(AddToDictionary(key), value);
        }

        public override object this[object key]
        {
            set    
            {
                // A key that was never added is registered, as in Add.
                base[AddToDictionary(key)] = value;
            }
            get
            {
                // IndexOf gives -1 for a key that was never registered, so the lookup misses.
                return base[m_alDictionary.IndexOf(key)];
            }
        }

        public override bool ContainsKey(object key)
        {
            return base.ContainsKey(m_alDictionary.IndexOf(key));
        }

        public override bool Contains(object key)
        {
            return base.Contains(m_alDictionary.IndexOf(key));
        }

        public override object GetKey(int index)
        {
            // Maps the stored position back to the registered key object.
            return m_alDictionary[(int)base.GetKey(index)];
        }

    }

}
