using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.Declarations;

namespace Quest.Schema.Common.Base
{
    /// <summary>
    /// Holds declarations and makes the set of concrete objects that hold for a divisor.
    /// </summary>
    public class SetGeneratorBase<TDvsr, TSet, TIndex, TCommon, TConcrete, TContext>
        where TSet : Set<TIndex, TConcrete>, new()
        where TCommon : CommonObjectBase<TDvsr, TIndex, TConcrete, TContext>, new()
        where TConcrete : ConcreteObjectBase<TIndex>, new()
    {
        #region Fields

        private readonly TContext m_context;

        private readonly List<TCommon> m_items;

        private readonly Dictionary<TIndex, TCommon> m_byIndex;

        #endregion

        #region Constructors

        public SetGeneratorBase(TContext context)
            : this(0, context)
        {
        }

        public SetGeneratorBase(int capacity, TContext context)
        {
            m_context = context;
            m_items = new List<TCommon>(capacity);
            m_byIndex = new Dictionary<TIndex, TCommon>(capacity);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Declares an object of the index under the condition.
        /// </summary>
        public void AddCommonObject(Condition<TDvsr> condition, TIndex index)
        {
            var common = new TCommon();
            common.Initialize(condition, index);
            m_byIndex.Add(index, common);
            m_items.Add(common);
        }

        public TCommon GetCommonObject(TIndex index)
        {
            return m_byIndex[index];
        }

        /// <summary>
        /// Makes a set of the concrete object of each declaration that holds for the divisor.
        /// </summary>
        public TSet GetSet(TDvsr divisor)
        {
            var set = new TSet();
            TDvsr[] divisors = { divisor };
            foreach (TCommon common in m_items)
            {
                if (Condition<TDvsr>.Holds(common.Condition, divisors))
                {
                    set.Add(common.Index, common.GetConcreteObject(m_context, divisors));
                }
            }
            return set;
        }

        #endregion
    }
}
