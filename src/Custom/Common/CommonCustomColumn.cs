/*
 * Holds the divisor-dependent definition of one custom column: value-getter delegates and order
 * indexes, each kept in a CommonContentCollection owned by this object. Callers register getters
 * through AddGetValueMethod and orders through SetOrder, either with no condition or under a
 * Condition. When a concrete CustomColumn is created for a set of divisors, CustomInitialize picks
 * the first matching getter and order and hands both to it. A missing getter aborts creation; a
 * missing order does not throw here.
 */
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations.Base;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Snapshot.Custom.Concrete;

namespace Quest.Schema.Common.Snapshot.Custom.Common
{
    public sealed class
        CommonCustomColumn<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> : CommonObjectBase
            <TDvsr, FieldInfo, CustomColumn<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>, NullContext>, ICommonCustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>,
            ICommonObjectBase<TDvsr, FieldInfo, ICustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>, NullContext>
            where TDvsr : Divisor
            where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext>
            where TFieldIndexes : IFieldIndexes
            where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
    {
        /// <summary>
        /// Both collections are created with this column as owner and a true flag, and each is
        /// later read only through GetFirstConcreteForDivisor.
        /// </summary>
        private readonly CommonContentCollection<TDvsr, GetColumnValueDelegate<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>> m_getValueMethods;
        private readonly CommonContentCollection<TDvsr, int> m_orderIndexes;

        public CommonCustomColumn()
        {
            m_getValueMethods = new CommonContentCollection<TDvsr, GetColumnValueDelegate<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>>(this, true);
            m_orderIndexes = new CommonContentCollection<TDvsr, int>(this, true);
        }

        #region ICommonObjectBase Implementation

        ICustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext> ICommonObjectBase<TDvsr, FieldInfo, ICustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>, NullContext>.GetConcreteObject(
            NullContext context, params TDvsr[] divisors)
        {
            return GetConcreteObject(context, divisors);
        }

        #endregion

        internal void AddGetValueMethod(GetColumnValueDelegate<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> method)
        {
            m_getValueMethods.Add(method);
        }

        /// <summary>
        /// The conditional overload stores the getter together with its Condition, so it takes part
        /// only in lookups for divisors that the condition selects.
        /// </summary>
        internal void AddGetValueMethod(Interfaces.Declarations.Condition<TDvsr> condition, GetColumnValueDelegate<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> method)
        {
            m_getValueMethods.Add(condition, method);
        }

        protected override void CustomInitialize(CustomColumn<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> concreteObj, NullContext context, params TDvsr[] divisors)
        {
            // The base initialization runs before the column receives its getter and order.
            base.CustomInitialize(concreteObj, context, divisors);
            var getValueMethod = m_getValueMethods.GetFirstConcreteForDivisor(divisors);
            var orderIndex = m_orderIndexes.GetFirstConcreteForDivisor(divisors);
            // Only the getter is checked, so a column with no matching order entry still gets
            // whatever the order lookup returned.
            if (ReferenceEquals(getValueMethod, null))
            {
                // The message names the column through its FieldInfo index and lists every
                // divisor, joined with a comma and a space.
                throw new System.ApplicationException(string.Format("Get value method doesn't exists for column {0} divisor {1}", Index.Name, string.Join(", ", divisors)));
            }
            concreteObj.SetValueMethod(getValueMethod);
            concreteObj.SetOrder(orderIndex);
        }

        public void SetOrder(int order)
        {
            m_orderIndexes.Add(order);
        }

        /// <summary>
        /// Same rule as the conditional getter: this order index applies only when the condition
        /// matches the requested divisors.
        /// </summary>
        public void SetOrder(Interfaces.Declarations.Condition<TDvsr> condition, int order)
        {
            m_orderIndexes.Add(condition, order);
        }
    }
}
