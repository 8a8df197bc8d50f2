/*
 * Keeps a column's order value, either unconditional or tied to a Condition, in m_orderIndexes.
 * When a concrete AGStorageColumn is initialized for a set of divisors, the order that collection
 * picks for those divisors is copied onto it. SetOrder calls therefore have to happen before
 * GetConcreteObject for their values to reach the concrete column.
 */
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Declarations.Base;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Snapshot.AGFieldsStorage.Concrete;

namespace Quest.Schema.Common.Snapshot.AGFieldsStorage.Common
{
    /// <summary>
    /// Обобщенная колонка для заполнения таблицы hadr_fields
    /// </summary>
    public sealed class AGStorageCommonColumn<TDvsr> : CommonObjectBase<TDvsr, FieldInfo, AGStorageColumn, NullContext>, IAGStorageCommonColumn<TDvsr>
        where TDvsr : Interfaces.Divisor
    {
        /// <summary>
        /// Order values, each stored with or without a condition; the concrete column receives the
        /// first one matching its divisors.
        /// </summary>
        readonly CommonContentCollection<TDvsr, int> m_orderIndexes;

        public AGStorageCommonColumn()
        {
            m_orderIndexes = new CommonContentCollection<TDvsr, int>(this, true);
        }

        /// <summary>
        /// Explicit interface implementation: hands out the column built by the base class through
        /// the IAGStorageColumn interface type.
        /// </summary>
        IAGStorageColumn ICommonObjectBase<TDvsr, FieldInfo, IAGStorageColumn, NullContext>.GetConcreteObject(NullContext context, TDvsr[] divisors)
        {
            return base.GetConcreteObject(context, divisors);
        }

        protected override void CustomInitialize(AGStorageColumn concreteObj, NullContext context, TDvsr[] divisors)
        {
            // Base initialization runs first, so the order assignment below is applied after it.
            base.CustomInitialize(concreteObj, context, divisors);

            // Picks the order value from m_orderIndexes for exactly these divisors.
            concreteObj.SetOrder(m_orderIndexes.GetFirstConcreteForDivisor(divisors));
        }

        public void SetOrder(int order)
        {
            m_orderIndexes.Add(order);
        }

        public void SetOrder(Condition<TDvsr> condition, int order)
        {
            m_orderIndexes.Add(condition, order);
        }
    }
}
