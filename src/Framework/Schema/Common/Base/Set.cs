/*
 * Keeps the objects in a list for enumeration in the order they were added, and in a dictionary
 * for lookup by index. Add updates the dictionary first, so a duplicate index throws before the
 * list grows.
 */
using System.Collections;
using System.Collections.Generic;

namespace Quest.Schema.Common.Base
{
    /// <summary>
    /// The concrete objects that hold for a divisor, by their index.
    /// </summary>
    public class Set<TIndex, TObject> : IEnumerable<TObject>
    {
        #region Fields

        private readonly List<TObject> m_items = new List<TObject>();

        private readonly Dictionary<TIndex, TObject> m_byIndex = new Dictionary<TIndex, TObject>();

        #endregion

        #region Properties

        public int Count
        {
            get { return m_items.Count; }
        }

        #endregion

        #region Methods

        internal void Add(TIndex index, TObject value)
        {
            m_byIndex.Add(index, value);
            m_items.Add(value);
        }

        public TObject GetObject(TIndex index)
        {
            // Throws KeyNotFoundException for a missing index, while TryGetObject returns false
            // with a default value instead.
            return m_byIndex[index];
        }

        public bool TryGetObject(TIndex index, out TObject value)
        {
            return m_byIndex.TryGetValue(index, out value);
        }

        public IEnumerator<TObject> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
