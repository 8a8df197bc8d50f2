/*
 * Wraps a table's collection of common columns so that value getters can be registered by
 * FieldInfo through IGetColumnValueMethodSetter. Each SetValue call looks the column up by its
 * FieldInfo and casts it to the CommonCustomColumn for the field's value type T and this
 * decorator's TContext. It then adds the getter, with or without a Condition. The collection
 * reference is kept from the constructor, so registrations go into the columns the caller passed
 * in.
 */
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Snapshot.Custom.Concrete;

namespace Quest.Schema.Common.Snapshot.Custom.Common
{
    internal sealed class CommonCustomTableDecorator<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> : IGetColumnValueMethodSetter<TDvsr, TContext, TManager, TFieldIndexes, TCommonContext>
        where TDvsr : Divisor
        where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TFieldIndexes : IFieldIndexes
        where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
    {
        private readonly CommonObjectCollection<FieldInfo, ICommonCustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>, TDvsr, ICustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>, NullContext> m_columns;

        public CommonCustomTableDecorator(CommonObjectCollection<FieldInfo, ICommonCustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>, TDvsr, ICustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>, NullContext> columns)
        {
            m_columns = columns;
        }

        /// <summary>
        /// The cast succeeds only if the column stored under this FieldInfo was created with the
        /// same T and TContext; any other combination throws InvalidCastException.
        /// </summary>
        public void SetValue<T>(FieldInfo<T> info, GetColumnValueDelegate<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> method)
        {
            ((CommonCustomColumn<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>)m_columns[info]).AddGetValueMethod(method);
        }

        public void SetValue<T>(Interfaces.Declarations.Condition<TDvsr> condition, FieldInfo<T> info, GetColumnValueDelegate<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> method)
        {
            ((CommonCustomColumn<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>)m_columns[info]).AddGetValueMethod(condition, method);
        }
    }
}
