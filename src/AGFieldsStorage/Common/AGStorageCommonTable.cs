/*
 * Builds a storage table's column definitions as conditional common objects and later turns them
 * into concrete columns. Columns are registered through IColumnSetter, where each call wraps a
 * FieldInfo and a condition in a new AGStorageCommonColumn. Orders are assigned through
 * IColumnOrderSetter, which looks up the column registered under the same FieldInfo. When the base
 * class initializes a concrete AGStorageTable, CustomInitialize asks the column collection for
 * concrete columns built from the context and divisors and hands them to the table.
 */
using System.Collections.Generic;

using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Snapshot.AGFieldsStorage.Concrete;
using Quest.Schema.Common.Snapshot.AGFieldsStorage.Structure;
using Quest.Schema.Common.Snapshot.Custom.Common;

namespace Quest.Schema.Common.Snapshot.AGFieldsStorage.Common
{
    public sealed class AGStorageCommonTable<TDvsr> : CommonObjectBase<TDvsr, ScriptInfo, AGStorageTable, NullContext>,
                                                      IColumnSetter<TDvsr>, IColumnOrderSetter<TDvsr>
        where TDvsr : Divisor
    {
        #region Private Members

        /// <summary>
        /// Common columns keyed by FieldInfo: filled by the IColumnSetter calls, read by the order
        /// setters and by CustomInitialize.
        /// </summary>
        private readonly CommonObjectCollection<FieldInfo, IAGStorageCommonColumn<TDvsr>, TDvsr,
                                AGStorageColumn, NullContext> m_columns;

        #endregion

        #region Constructors and destructors

        public AGStorageCommonTable()
        {
            m_columns = new CommonObjectCollection<FieldInfo, IAGStorageCommonColumn<TDvsr>,
                            TDvsr, AGStorageColumn, NullContext>();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates and initializes one common column; the generic T lets any typed
        /// FieldInfo&lt;T&gt; be wrapped without the caller naming the column type.
        /// </summary>
        IAGStorageCommonColumn<TDvsr> GenerateCommonColumn<T>(Condition<TDvsr> condition, FieldInfo<T> value)
        {
            var column = new AGStorageCommonColumn<TDvsr>();
            column.Initialize(condition, value);

            return column;
        }

        #endregion

        #region IColumnSetter Implementation

        void IColumnSetter<TDvsr>.SetValue<T>(FieldInfo<T> value)
        {
            // With no explicit condition, the table's own Condition is reused, so the column
            // applies under the same condition as the table.
            m_columns.Add(GenerateCommonColumn(Condition, value));
        }

        void IColumnSetter<TDvsr>.SetValue<T>(Condition<TDvsr> condition, FieldInfo<T> value)
        {
            m_columns.Add(GenerateCommonColumn(condition, value));
        }

        #endregion

        #region IColumnOrderSetter Implementation

        void IColumnOrderSetter<TDvsr>.SetValue(FieldInfo info, int order)
        {
            m_columns[info].SetOrder(order);
        }

        void IColumnOrderSetter<TDvsr>.SetValue(Condition<TDvsr> condition, FieldInfo info, int order)
        {
            // The conditional overload lets one column carry different orders under different
            // conditions.
            m_columns[info].SetOrder(condition, order);
        }

        #endregion

        #region ICommonObject Members

        protected override void CustomInitialize(AGStorageTable concreteObj, NullContext context,
                                                 TDvsr[] divisors)
        {
            // The concrete columns are produced from the same context and divisors the table is
            // being built for, then attached in one call.
            IList<AGStorageColumn> columns = m_columns.GetConcreteObjects(context, divisors);
            concreteObj.SetColumns(columns);
        }

        #endregion
    }
}
