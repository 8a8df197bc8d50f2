/*
 * Describes the hadr_fields table as a list of columns that is copied and sorted by ascending
 * Order when assigned.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Scripts;

namespace Quest.Schema.Common.Snapshot.AGFieldsStorage.Concrete
{
    /// <summary>
    /// Информация о таблице "hadr_fields"
    /// </summary>
    public sealed class AGStorageTable : ConcreteObjectBase<ScriptInfo>
    {
        List<AGStorageColumn> m_columns;

        /// <summary>
        /// Stays null until SetColumns has been called.
        /// </summary>
        public List<AGStorageColumn> Columns
        {
            get { return m_columns; }
        }

        internal void SetColumns(IList<AGStorageColumn> columns)
        {
            // Copying means later changes to the caller's list do not reach this table.
            m_columns = new List<AGStorageColumn>(columns);
            // List.Sort is not stable, so columns with equal Order values may end up in any
            // relative order.
            m_columns.Sort((one, other) => one.Order.CompareTo(other.Order));
        }
    }
}
