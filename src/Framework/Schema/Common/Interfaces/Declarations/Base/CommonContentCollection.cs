using System.Collections.Generic;

namespace Quest.Schema.Common.Interfaces.Declarations.Base
{
    /// <summary>
    /// Values of a declaration, each under a condition.
    /// </summary>
    /// <typeparam name="TDvsr">The type of the divisor.</typeparam>
    /// <typeparam name="T">The type of the value.</typeparam>
    public sealed class CommonContentCollection<TDvsr, T>
    {
        #region Fields

        private readonly ICommonObject<TDvsr> m_owner;

        private readonly bool m_single;

        private readonly List<KeyValuePair<Condition<TDvsr>, T>> m_items = new List<KeyValuePair<Condition<TDvsr>, T>>();

        #endregion

        #region Constructors

        /// <param name="owner">The declaration whose condition the values without one take.</param>
        /// <param name="single">True for a single-valued setting: a value declared later comes first,
        /// so a narrower one wins over the general one where it holds.</param>
        public CommonContentCollection(ICommonObject<TDvsr> owner, bool single)
        {
            m_owner = owner;
            m_single = single;
        }

        #endregion

        #region Methods

        public void Add(T value)
        {
            Add(m_owner.Condition, value);
        }

        public void Add(Condition<TDvsr> condition, T value)
        {
            m_items.Insert(m_single ? 0 : m_items.Count, new KeyValuePair<Condition<TDvsr>, T>(condition, value));
        }

        /// <summary>
        /// Gets the first value whose condition holds, else the default.
        /// </summary>
        public T GetFirstConcreteForDivisor(TDvsr[] divisors)
        {
            List<T> values = GetConcreteForDivisor(divisors);
            return values.Count == 0 ? default(T) : values[0];
        }

        /// <summary>
        /// Gets all the values whose condition holds.
        /// </summary>
        public List<T> GetConcreteForDivisor(TDvsr[] divisors)
        {
            var result = new List<T>();
            foreach (KeyValuePair<Condition<TDvsr>, T> item in m_items)
            {
                if (Condition<TDvsr>.Holds(item.Key, divisors))
                {
                    result.Add(item.Value);
                }
            }
            return result;
        }

        #endregion
    }
}
