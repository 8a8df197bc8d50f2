/*
 * Two setters register row-insertion hooks for a custom snapshot table. One collects
 * BeforeAddRowDelegate handlers and the other collects AfterAddRowDelegate handlers. Each setter
 * has a plain AddMethod and an overload that also takes a Condition<TDvsr>.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Snapshot.Custom.Concrete;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Base;

namespace Quest.Schema.Common.Snapshot.Custom.Common
{
	public interface IBeforeAddRowEventSetter<TDvsr, TManager, TFieldIndexes, TCommonContext> where TDvsr : Divisor where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext> where TFieldIndexes : IFieldIndexes where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
	{
		/// <summary>
		/// TContext is picked per call from the delegate. CustomTableEventDecorator casts the
		/// untyped row context to TContext before it calls such handlers, so a mismatched type
		/// throws InvalidCastException at that point.
		/// </summary>
		void AddMethod<TContext>(BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value);

		void AddMethod<TContext>(Condition<TDvsr> condition, BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value);
	}
	public interface IAfterAddRowEventSetter<TDvsr, TManager, TFieldIndexes, TCommonContext> where TDvsr : Divisor where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext> where TFieldIndexes : IFieldIndexes where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
	{
		void AddMethod<TContext>(AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value);

		void AddMethod<TContext>(Condition<TDvsr> condition, AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value);
	}
}
