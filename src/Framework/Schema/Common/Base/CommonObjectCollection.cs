/*
 * Holds declarations in two forms: a list keeps insertion order, and a dictionary finds them by
 * index. Add fills the dictionary first, so a duplicate index throws ArgumentException before the
 * list changes, which keeps both in step. GetConcreteObjects walks the list in order and makes
 * objects only for declarations whose condition holds.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Declarations.Base;

namespace Quest.Schema.Common.Base
{
    /// <summary>
    /// Declarations by their index, in the order they were added.
    /// </summary>
    public sealed class CommonObjectCollection<TIndex, TCommon, TDvsr, TConcrete, TContext>
        where TCommon : ICommonObject<TDvsr>, ICommonObjectBase<TDvsr, TIndex, object, TContext>
    {
        #region Fields

        private readonly List<TCommon> m_items = new List<TCommon>();

        private readonly Dictionary<TIndex, TCommon> m_byIndex = new Dictionary<TIndex, TCommon>();

        #endregion

        #region Properties

        public TCommon this[TIndex index]
        {
            // Throws KeyNotFoundException for an index never added.
            get { return m_byIndex[index]; }
        }

        #endregion

        #region Methods

        public void Add(TCommon common)
        {
            m_byIndex.Add(common.Index, common);
            m_items.Add(common);
        }

        /// <summary>
        /// Gets the concrete objects of the declarations whose condition holds.
        /// </summary>
        public IList<TConcrete> GetConcreteObjects(TContext context, params TDvsr[] divisors)
        {
            var result = new List<TConcrete>();
            foreach (TCommon item in m_items)
            {
                if (Condition<TDvsr>.Holds(item.Condition, divisors))
                {
                    // Casts the object-typed result to TConcrete, which throws if the declaration
                    // made some other type.
                    result.Add((TConcrete)item.GetConcreteObject(context, divisors));
                }
            }
            return result;
        }

        #endregion
    }
}
