/*
 * Puts the before-row and after-row hook lists of a custom table behind a base class generic only
 * in TCommonContext. Callers can then fire hooks on an untyped row context. The sealed subclass
 * casts that context to TContext and runs each list in order. A before-hook can cancel and stop
 * the chain, while every after-hook runs.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Snapshot.Custom;
namespace Quest.Schema.Common.Snapshot.Custom.Concrete
{
	internal abstract class CustomTableEventDecorator<TCommonContext>
	{
		public abstract bool BeforeAddRow(object context, TCommonContext convertContext);
		public abstract void AfterAddRow(object context, TCommonContext convertContext);
	}
	internal sealed class CustomTableEventDecorator<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> : CustomTableEventDecorator<TCommonContext> where TDvsr : Divisor where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext> where TFieldIndexes : IFieldIndexes where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
	{
		/// <summary>
		/// These shared empty lists stand in when a null list is passed, so the loops need no null
		/// checks. This class never adds anything to them.
		/// </summary>
		private static readonly List<BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>> ms_defaultBeforeMethod = new List<BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>>();
		private static readonly List<AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>> ms_defaultAfterMethod = new List<AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>>();

		private readonly List<BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>> m_beforeMethod;
		private readonly List<AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>> m_afterMethod;

		public CustomTableEventDecorator(List<BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>> beforeMethod, List<AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>> afterMethod)
		{
			m_beforeMethod = beforeMethod ?? ms_defaultBeforeMethod;
			m_afterMethod = afterMethod ?? ms_defaultAfterMethod;
		}

		public override bool BeforeAddRow(object context, TCommonContext convertContext)
		{
			bool cancel = false;
			// Every hook gets the same cancel flag by ref, and the first hook that sets it true
			// stops the rest. For example, with three hooks where the second cancels, the third
			// never runs and true is returned.
			foreach (var toCall in m_beforeMethod)
			{
				toCall((TContext)context, convertContext, ref cancel);
				if (cancel)
					break;
			}
			// With an empty list, the loop is skipped and false is returned.
			return cancel;
		}

		public override void AfterAddRow(object context, TCommonContext convertContext)
		{
			foreach (var toCall in m_afterMethod)
			{
				toCall((TContext)context, convertContext);
			}
		}
	}
}
