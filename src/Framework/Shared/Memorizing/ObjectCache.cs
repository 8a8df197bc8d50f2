/*
 * Memoizes a factory per key. GetValue runs the factory on a key's first request and returns the
 * stored value afterwards, while a list keeps values in creation order for enumeration. Clear
 * empties both, so a later request builds a fresh value.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quest.Shared.Memorizing
{
    /// <summary>
    /// Makes the value of each key once and keeps it until <see cref="Clear"/>.
    /// </summary>
    public sealed class ObjectCache<TKey, TValue> : IEnumerable<TValue>
    {
        #region Fields

        private readonly Func<TKey, TValue> m_factory;

        private readonly List<TValue> m_values = new List<TValue>();

        private readonly Dictionary<TKey, TValue> m_byKey = new Dictionary<TKey, TValue>();

        #endregion

        #region Constructors

        public ObjectCache(Func<TKey, TValue> factory)
        {
            m_factory = factory;
        }

        #endregion

        #region Methods

        public TValue GetValue(TKey key)
        {
            TValue value;
            // A stored key skips the factory, even when its stored value is null.
            if (!m_byKey.TryGetValue(key, out value))
            {
                value = m_factory(key);
                // Both collections get the value together, so enumeration yields each key's value
                // once, in first-request order; a throwing factory stores nothing.
                m_byKey.Add(key, value);
                m_values.Add(value);
            }
            return value;
        }

        public void Clear()
        {
            m_byKey.Clear();
            m_values.Clear();
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            return m_values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
