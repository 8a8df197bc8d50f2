/*
 * Defines columns whose value is computed by a delegate at conversion time instead of being
 * stored. The abstract base fixes the contract: an untyped GetColumnValue that also receives the
 * shared table context, and an Order that only this assembly can set. The sealed generic subclass
 * casts the context to TContext and invokes the delegate supplied through SetValueMethod. It then
 * passes the typed result through the DataHandling of the typed field info captured in
 * AfterInitialize. GetColumnValue therefore relies on initialization having run and a method
 * having been set.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Quest.Schema.Common.Interfaces;
using Quest.Shared;
using Quest.Schema.Common.Base;
using Quest.Shared.Base;
using Quest.Shared.Dictionary;
using Quest.Shared.Utils;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;



namespace Quest.Schema.Common.Snapshot.Custom.Concrete
{
    /// <typeparam name="TDvsr"></typeparam>
    /// <typeparam name="TManager"></typeparam>
    /// <typeparam name="TFieldIndexes"></typeparam>
    /// <typeparam name="TCommonContext"></typeparam>
    public abstract class CustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>
        : ConcreteObjectBase<FieldInfo>, ICustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TDvsr : Divisor
        where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TFieldIndexes : IFieldIndexes
        where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
    {

        /// <summary>
        /// Position of the column among its siblings; it stays zero until SetOrder is called, and
        /// nothing here checks for repeated or negative values.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int m_order;

        /// <summary>
        /// Gets the custom value.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="convertContext">The convert context.</param>
        /// <returns></returns>
        public abstract Object GetColumnValue(object context, TCommonContext convertContext);

        /// <summary>
        /// Gets the column order.
        /// </summary>
        /// <value> The column order.</value>
        public int Order
        {
            [DebuggerStepThrough()]
            get { return m_order; }
        }

        /// <summary>
        /// Internal, so only code inside this assembly assigns the order that Order exposes; the
        /// value is stored unchanged.
        /// </summary>
        internal void SetOrder(int order)
        {
            m_order = order;
        }
    }

    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Microsoft.Naming.IdentifiersShouldNotMatchKeywords")]
    public sealed class CustomColumn<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>
      : CustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>

            where TDvsr : Divisor
        where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TFieldIndexes : IFieldIndexes
        where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
    {

        /// <summary>
        /// Produces the raw typed value; it is null until SetValueMethod runs, so GetColumnValue
        /// requires that call first.
        /// </summary>
        private GetColumnValueDelegate<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> m_method;

        /// <summary>
        /// Typed view of Index, cached in AfterInitialize so that GetColumnValue does not cast on
        /// each call.
        /// </summary>
        private FieldInfo<T> m_typedInfo;

        /// <summary>
        /// Gets the custom value.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="convertContext">The convert context.</param>
        /// <returns></returns>
        public override Object GetColumnValue(object context, TCommonContext convertContext)
        {
            // The untyped context is cast to TContext, so an object of another type throws
            // InvalidCastException before the delegate runs.
            T val = m_method((TContext)context, convertContext);
            // The raw value is not returned directly; the caller receives whatever the field
            // info's DataHandling makes of it.
            return m_typedInfo.DataHandling(val);
        }

        internal void SetValueMethod(GetColumnValueDelegate<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> method)
        {
            // A null delegate is rejected here rather than surfacing later as a failure inside
            // GetColumnValue.
            if (Object.ReferenceEquals(method, null))
            {
                throw new ArgumentNullException("method");
            }
            m_method = method;
        }

        protected override void AfterInitialize()
        {
            // Base initialization must run first so that Index is assigned before it is cast
            // below.
            base.AfterInitialize();
            // The cast throws if the index is not a FieldInfo<T>, which ties T to the field's
            // declared value type.
            m_typedInfo = (FieldInfo<T>)Index;
        }
    }
}
