/*
 * Binds a generic table description to a concrete row context type TContext. Fields become typed
 * columns carrying both their value type and TContext. Untyped before- and after-add-row handler
 * lists are cast into typed delegate lists and wrapped in one event decorator.
 */
using System;
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Snapshot.Custom.Common;
using Quest.Schema.Common.Snapshot.Custom.Concrete;

namespace Quest.Schema.Common.Snapshot.Custom.Infos
{
	public sealed class CustomTableInfo<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> 
        : CustomTableInfo<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TDvsr : Divisor 
        where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext> 
        where TFieldIndexes : IFieldIndexes 
        where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
	{
		public CustomTableInfo(ScriptInfo index, CustomTableInfoDictionary<TDvsr, TManager, TFieldIndexes, TCommonContext> dictionary, params string[] names) 
			: 
            base(index, dictionary, names)
		{
		}

	    internal override ICommonCustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext> GenerateCommonColumn<T>(FieldInfo<T> info)
	    {
	        // The new column takes its value type from T and its row context from TContext.
	        return new CommonCustomColumn<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>();
	    }

        internal override CustomTableEventDecorator<TCommonContext> GenerateEventDecorator(List<Delegate> beforeEvent, List<Delegate> afterEvent)
        {
            // A null handler list stays null here rather than becoming empty, so the decorator
            // receives null for a missing handler set.
            List<BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>> beforeAddList = null;
            if (!ReferenceEquals(beforeEvent, null))
            {
                // Pre-sized to the input count because every element is copied over.
                beforeAddList = new List<BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>>(beforeEvent.Count);
                // Each element is cast to the typed delegate; a delegate of any other type throws
                // InvalidCastException, and a null element passes through as null.
                foreach (var beforeDelegate in beforeEvent)
                    beforeAddList.Add((BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>)beforeDelegate);
            }

            List<AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>> afterAddList = null;
            if (!ReferenceEquals(afterEvent, null))
            {
                // Same conversion as for the before-add handlers, for the handlers run after a row
                // is added.
                afterAddList = new List<AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>>(afterEvent.Count);
                foreach (var afterDelegate in afterEvent)
                    afterAddList.Add((AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>)afterDelegate);
            }
            // Both typed lists, either of which may be null, go into a single decorator.
            return new CustomTableEventDecorator<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>(beforeAddList, afterAddList);
        }
	}
}
