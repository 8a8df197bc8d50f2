using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Declarations.Base;

namespace Quest.Schema.Common.Base
{
    /// <summary>
    /// Base of the declarations: holds a condition and an index, and makes concrete objects.
    /// </summary>
    public abstract class CommonObjectBase<TDvsr, TIndex, TConcrete, TContext> : ICommonObjectBase<TDvsr, TIndex, TConcrete, TContext>, ICommonObject<TDvsr>
        where TConcrete : ConcreteObjectBase<TIndex>, new()
    {
        #region Fields

        private Condition<TDvsr> m_condition;

        private TIndex m_index;

        #endregion

        #region Properties

        public Condition<TDvsr> Condition
        {
            get { return m_condition; }
        }

        public TIndex Index
        {
            get { return m_index; }
        }

        #endregion

        #region Methods

        public void Initialize(Condition<TDvsr> condition, TIndex index)
        {
            m_condition = condition;
            m_index = index;
        }

        public TConcrete GetConcreteObject(TContext context, params TDvsr[] divisors)
        {
            var concrete = new TConcrete();
            concrete.SetIndex(m_index);
            CustomInitialize(concrete, context, divisors);
            concrete.EndInitialize();
            return concrete;
        }

        /// <summary>
        /// Fills the concrete object with the values that hold for the divisors.
        /// </summary>
        protected virtual void CustomInitialize(TConcrete concreteObj, TContext context, TDvsr[] divisors)
        {
        }

        #endregion
    }
}
