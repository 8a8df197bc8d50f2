/*
 * Collects a custom table's definition: typed columns, their order, and before- and after-add-row
 * delegates, each optionally bound to a Condition. CustomInitialize later turns that definition
 * into a CustomTable for a set of divisors. The column setters build column objects and add them
 * to m_columns, which is keyed by FieldInfo. The order setters look columns up by that key, so a
 * field's column has to be added before its order is set. CustomInitialize reads the concrete
 * columns and the per-divisor delegate lists from the three collections and hands them to the
 * concrete table.
 */
namespace Quest.Schema.Common.Snapshot.Custom.Common
{
	using Quest.Schema.Common.Base;
	using Quest.Schema.Common.Base.Comparison;
	using Quest.Schema.Common.Interfaces;
	using Quest.Schema.Common.Interfaces.Declarations.Base;
	using Quest.Schema.Common.Interfaces.Snapshot.Infos;
	using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
	using Quest.Schema.Common.Snapshot.Custom.Concrete;
	using Quest.Schema.Common.Snapshot.Custom.Infos;

	public sealed class CommonCustomTable<TDvsr, TManager, TFieldIndexes, TCommonContext> : CommonObjectBase<TDvsr, CustomTableInfo<TDvsr, TManager, TFieldIndexes, TCommonContext>, CustomTable<TDvsr, TManager, TFieldIndexes, TCommonContext>, NullContext>, IColumnSetter<TDvsr>, IColumnOrderSetter<TDvsr>, IBeforeAddRowEventSetter<TDvsr, TManager, TFieldIndexes, TCommonContext>, IAfterAddRowEventSetter<TDvsr, TManager, TFieldIndexes, TCommonContext>
		where TDvsr : Divisor
		where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext>
		where TFieldIndexes : IFieldIndexes
		where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
	{
		public CommonCustomTable()
		{
			m_columns = new CommonObjectCollection<FieldInfo, ICommonCustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>, TDvsr, ICustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>, NullContext>();
			m_beforeEvents = new CommonContentCollection<TDvsr, System.Delegate>(this, false);
			m_afterEvents = new CommonContentCollection<TDvsr, System.Delegate>(this, false);
		}

		/// <summary>
		/// When no condition is given, the column is bound to this object's own Condition property.
		/// </summary>
		void IColumnSetter<TDvsr>.SetValue<T>(Quest.Schema.Common.Interfaces.Snapshot.Infos.FieldInfo<T> value)
		{
			m_columns.Add(GenerateCommonColumn(Condition, value));
		}

		void IColumnSetter<TDvsr>.SetValue<T>(Quest.Schema.Common.Interfaces.Declarations.Condition<TDvsr> condition, Quest.Schema.Common.Interfaces.Snapshot.Infos.FieldInfo<T> value)
		{
			m_columns.Add(GenerateCommonColumn(condition, value));
		}

		/// <summary>
		/// Looks up the column already registered for info through IColumnSetter. The order set
		/// here decides the column's position once CustomTable.SetColumns sorts the columns by
		/// Order.
		/// </summary>
		void IColumnOrderSetter<TDvsr>.SetValue(Quest.Schema.Common.Interfaces.Snapshot.Infos.FieldInfo info, int order)
		{
			m_columns[info].SetOrder(order);
		}

		/// <summary>
		/// Conditional variant: the condition is passed to the column's SetOrder together with the
		/// order.
		/// </summary>
		void IColumnOrderSetter<TDvsr>.SetValue(Quest.Schema.Common.Interfaces.Declarations.Condition<TDvsr> condition, Quest.Schema.Common.Interfaces.Snapshot.Infos.FieldInfo info, int order)
		{
			m_columns[info].SetOrder(condition, order);
		}

		/// <summary>
		/// Handlers are stored untyped as System.Delegate, so handlers with different TContext
		/// share one list, which later reaches the concrete table through SetEvents.
		/// </summary>
		void IBeforeAddRowEventSetter<TDvsr, TManager, TFieldIndexes, TCommonContext>.AddMethod<TContext>(BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value)
		{
			m_beforeEvents.Add(value);
		}

		void IBeforeAddRowEventSetter<TDvsr, TManager, TFieldIndexes, TCommonContext>.AddMethod<TContext>(Quest.Schema.Common.Interfaces.Declarations.Condition<TDvsr> condition, BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value)
		{
			m_beforeEvents.Add(condition, value);
		}

		/// <summary>
		/// After-row handlers go to a separate collection from before-row handlers.
		/// CustomTable.AddRow runs them only when the row was actually added.
		/// </summary>
		void IAfterAddRowEventSetter<TDvsr, TManager, TFieldIndexes, TCommonContext>.AddMethod<TContext>(AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value)
		{
			m_afterEvents.Add(value);
		}

		void IAfterAddRowEventSetter<TDvsr, TManager, TFieldIndexes, TCommonContext>.AddMethod<TContext>(Quest.Schema.Common.Interfaces.Declarations.Condition<TDvsr> condition, AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value)
		{
			m_afterEvents.Add(condition, value);
		}

		/// <summary>
		/// The decorator receives the same m_columns reference rather than a copy.
		/// </summary>
		internal IGetColumnValueMethodSetter<TDvsr, TContext, TManager, TFieldIndexes, TCommonContext> GetMethodSetter<TContext>()
		{
			return new CommonCustomTableDecorator<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>(m_columns);
		}

		/// <summary>
		/// Builds the concrete columns for context and divisors, then passes the before and after
		/// delegates selected for those same divisors. CustomTable needs both SetColumns and
		/// SetEvents before AddRow can run.
		/// </summary>
		protected override void CustomInitialize(CustomTable<TDvsr, TManager, TFieldIndexes, TCommonContext> concreteObj, NullContext context, TDvsr[] divisors)
		{
			System.Collections.Generic.IList<ICustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>> columns = m_columns.GetConcreteObjects(context, divisors);
			concreteObj.SetColumns(columns);
			concreteObj.SetEvents(m_beforeEvents.GetConcreteForDivisor(divisors), m_afterEvents.GetConcreteForDivisor(divisors));
		}

		/// <summary>
		/// Index.GenerateCommonColumn creates the column object for the field's type T. The column
		/// is then initialized with the condition and field info before the caller adds it.
		/// </summary>
		private ICommonCustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext> GenerateCommonColumn<T>(Quest.Schema.Common.Interfaces.Declarations.Condition<TDvsr> condition, Quest.Schema.Common.Interfaces.Snapshot.Infos.FieldInfo<T> value)
		{
			ICommonCustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext> customColumn = Index.GenerateCommonColumn(value);
			customColumn.Initialize(condition, value);
			return customColumn;
		}

		/// <summary>
		/// Keyed by FieldInfo; the indexer in both order setters depends on that key.
		/// </summary>
		private readonly CommonObjectCollection<FieldInfo, ICommonCustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>, TDvsr, ICustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>, NullContext> m_columns;
		private readonly CommonContentCollection<TDvsr, System.Delegate> m_beforeEvents;
		private readonly CommonContentCollection<TDvsr, System.Delegate> m_afterEvents;
	}
}
