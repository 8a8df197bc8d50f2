/*
 * Base type for the context object handed to custom column value delegates. It is self-typed
 * through TCommonContext, so derived contexts reach the delegates under their own type. It carries
 * the owning snapshot manager. The getter is public, but only code in this assembly can set it,
 * and it reads as null until that happens.
 */
using System.Diagnostics;
using Quest.Schema.Common.Snapshot.Attributes;
using System.Diagnostics.CodeAnalysis;
using Quest.Schema.Common.Interfaces;
using Quest.Shared;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Snapshot.Custom.Blocks;
using Quest.Schema.Common.Snapshot.Custom.Concrete;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Base.Attributes;
using Quest.Shared.Base;
using Quest.Shared.Dictionary;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Snapshot.Data;
using Quest.Shared.Utils;
using Quest.Schema.Common.Snapshot.Custom.Infos;
using Quest.Schema.Common.Snapshot.Custom.PreSaveBlocks;



namespace Quest.Schema.Common.Snapshot.Custom
{
    /// <typeparam name="TDvsr"></typeparam>
    /// <typeparam name="TManager"></typeparam>
    /// <typeparam name="TFieldIndexes"></typeparam>
    /// <typeparam name="TCommonContext"></typeparam>
    public abstract class CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>

        where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TDvsr : Divisor
        where TFieldIndexes : IFieldIndexes

        where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext>
    {

        /// <summary>
        /// Back reference to the owning manager; null until the internal setter assigns it.
        /// </summary>
        private TManager m_manager;

        public TManager Manager
        {
            [DebuggerStepThrough()]
            get { return m_manager; }
            // The internal setter lets outside code read the manager but never replace it; no null
            // check is made, so null can be stored.
            [DebuggerStepThrough()]
            internal set { m_manager = value; }
        }
    }
}
