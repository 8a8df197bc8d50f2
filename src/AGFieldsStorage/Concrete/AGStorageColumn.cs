/*
 * Concrete storage column produced from a FieldInfo, carrying an integer order that code in the
 * same assembly sets through SetOrder and that is read through Order.
 */
using System.Diagnostics;

using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Snapshot.AGFieldsStorage.Structure;

namespace Quest.Schema.Common.Snapshot.AGFieldsStorage.Concrete
{
    /// <summary>
    /// Представляет колонку.
    /// </summary>
    public sealed class AGStorageColumn : ConcreteObjectBase<FieldInfo>, IAGStorageColumn
    {
        #region Private Members

        /// <summary>
        /// Hidden from debugger views; it stays 0 until SetOrder is called.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int m_order;

        #endregion

        #region Private Methods

        internal void SetOrder(int order)
        {
            m_order = order;
        }

        #endregion

        #region IAGStorageColumn Implementation

        public int Order
        {
            [DebuggerStepThrough]
            get { return m_order; }
        }

        #endregion
    }
}
