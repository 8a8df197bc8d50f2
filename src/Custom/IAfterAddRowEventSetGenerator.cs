/*
 * Declares three contracts that share four type parameters. The constraints tie a divisor type, a
 * snapshot manager, field indexes and a common table context into one family that refers back to
 * itself. Two of the contracts register row-add handlers for a custom table info, one for before
 * the row is added and one for after. Each has one overload without a condition and one that also
 * takes a Condition over the divisor type. The third contract returns a column-value setter for a
 * table info.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Snapshot.Custom.Common;
using Quest.Schema.Common.Snapshot.Custom.Concrete;
using Quest.Schema.Common.Snapshot.Custom.Infos;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;

namespace Quest.Schema.Common.Snapshot.Custom
{
	/// <summary>
	/// TManager and TCommonContext must derive from bases that take these same four arguments, so
	/// an implementation fixes the whole family at once.
	/// </summary>
	public interface IBeforeAddRowEventSetGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext> where TDvsr : Divisor where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext> where TFieldIndexes : IFieldIndexes where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
	{
		/// <summary>
		/// TContext is chosen per call, so one generator can accept handlers for tables whose
		/// context types differ.
		/// </summary>
		void AddBeforeEvent<TContext>(CustomTableInfo<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> info, BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value);

		/// <summary>
		/// Same registration as the overload above, with a Condition over TDvsr passed alongside
		/// the handler.
		/// </summary>
		void AddBeforeEvent<TContext>(Condition<TDvsr> condition, CustomTableInfo<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> info, BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value);
	}

	public interface IAfterAddRowEventSetGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext> where TDvsr : Divisor where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext> where TFieldIndexes : IFieldIndexes where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
	{
		/// <summary>
		/// Mirrors the before-add pair: one overload has no condition and the next takes a
		/// Condition&lt;TDvsr&gt;.
		/// </summary>
		void AddAfterEvent<TContext>(CustomTableInfo<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> info, AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value);
		void AddAfterEvent<TContext>(Condition<TDvsr> condition, CustomTableInfo<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> info, AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value);
	}

	public interface IGetColumnValueSetGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext> where TDvsr : Divisor where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext> where TFieldIndexes : IFieldIndexes where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
	{
		/// <summary>
		/// The parameter named index is a table info, not a number, and its TContext carries into
		/// the returned setter's type.
		/// </summary>
		IGetColumnValueMethodSetter<TDvsr, TContext, TManager, TFieldIndexes, TCommonContext> GetSetter<TContext>(CustomTableInfo<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> index);
	}
}
