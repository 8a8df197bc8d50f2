/*
 * Accumulates rows into DataTables for a single divisor and turns them into a SchemaSnapshot.
 * InitializeController must install a static controller before any manager is constructed. The
 * controller supplies the table set for the divisor and builds each DataTable through the
 * ObjectCache factory. AddRow finds the CustomTable for the given info and writes the row using
 * the current conversion context. GenerateSnapshot adds every cached table to a snapshot filler
 * and runs the AfterSnapshotGenerated hook. It then clears the cache and replaces the context, so
 * the next snapshot starts from empty tables.
 */
using System;
using System.Diagnostics;

using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Snapshot.Custom.Concrete;
using Quest.Schema.Common.Snapshot.Custom.Infos;
using Quest.Shared;
using Quest.Shared.Memorizing;

namespace Quest.Schema.Common.Snapshot.Custom
{
    /// <summary>
    /// Custom snapshot managers operates tables and columns definitions and generate snapshots with defined state
    /// </summary>
    /// <typeparam name="TDvsr">Type of divisors of Snapshot Manager</typeparam>
    /// <typeparam name="TManager">Type of using manager</typeparam>
    /// <typeparam name="TFieldIndexes">Type of using field indexes</typeparam>
    public abstract class CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TDvsr : Divisor
        where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TFieldIndexes : IFieldIndexes
        where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
    {
        /// <summary>
        /// Being static in a generic class, there is one controller per combination of type
        /// arguments, shared by all managers of that combination. The table set is taken from it
        /// once per construction, while CreateTable reads it again on every call.
        /// </summary>
        private static CustomSnapshotManagerController<TDvsr, TManager, TFieldIndexes, TCommonContext> ms_controller;

        private readonly TDvsr m_divisor;
        private readonly Func<TCommonContext> m_contextGenerateMethod;
        private readonly CustomTableSet<TDvsr, TManager, TFieldIndexes, TCommonContext> m_set;
        private readonly ObjectCache<CustomTableInfo<TDvsr, TManager, TFieldIndexes, TCommonContext>, System.Data.DataTable> m_tables;
        /// <summary>
        /// Replaced by PrepareNextGeneration after each snapshot; the previous context is disposed
        /// first if it implements IDisposable.
        /// </summary>
        private TCommonContext m_convertContext;

        protected static void InitializeController(CustomSnapshotManagerController<TDvsr, TManager, TFieldIndexes, TCommonContext> controller)
        {
            ms_controller = controller;
        }

        /// <summary>
        /// Construct snapshot manager for defined divisor
        /// </summary>
        /// <param name="divisor">Defined divisor</param>
        protected CustomSnapshotManager(TDvsr divisor, Func<TCommonContext> contextGenerateMethod)
        {
            if (ReferenceEquals(divisor, null))
            {
                throw new ArgumentNullException("divisor");
            }
            if (ReferenceEquals(contextGenerateMethod, null))
            {
                throw new ArgumentNullException("contextGenerateMethod");
            }
            m_divisor = divisor;
            m_contextGenerateMethod = contextGenerateMethod;
            // CreateTable is the cache's factory, so DataTables are built from the controller and
            // this manager's divisor.
            m_tables = new ObjectCache<CustomTableInfo<TDvsr, TManager, TFieldIndexes, TCommonContext>, System.Data.DataTable>(CreateTable);
            // Without a prior InitializeController call every construction throws here, after the
            // fields above are already set but before the set lookup that needs the controller.
            if (ReferenceEquals(ms_controller, null))
            {
                throw new ApplicationException("Snapshot manager controller is empty. Use method InitializeController for resolve it");
            }
            m_set = ms_controller.Generator.GetSet(m_divisor);
            // Creates the first conversion context. Because PrepareNextGeneration casts this to
            // TManager, a subclass that is not its own TManager fails construction with
            // InvalidCastException.
            PrepareNextGeneration();
        }

        /// <summary>
        /// Get respond provider platform
        /// </summary>
        protected abstract ProviderPlatforms Platform { get; }

        public TCommonContext Context
        {
            [DebuggerStepThrough] get { return m_convertContext; }
        }

        /// <summary>
        /// Add new row to table with defined info and context
        /// </summary>
        /// <typeparam name="TContext">Type of adding context</typeparam>
        /// <param name="info">info of table</param>
        /// <param name="context">adding context</param>
        public void AddRow<TContext>(CustomTableInfo<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> info, TContext context)
        {
            if (ReferenceEquals(info, null))
            {
                throw new ArgumentNullException("info");
            }
            if (ReferenceEquals(context, null))
            {
                throw new ArgumentNullException("context");
            }
            CustomTable<TDvsr, TManager, TFieldIndexes, TCommonContext> table;
            // Only infos that belong to the set generated for this manager's divisor are accepted.
            if (!m_set.TryGetObject(info, out table))
            {
                throw new ArgumentException("Unknown custom table info on current context", "info");
            }
            // The DataTable for this info comes from the cache, and the row is written with the
            // current conversion context, which GenerateSnapshot replaces.
            table.AddRow(m_tables.GetValue(info), context, m_convertContext);
        }

        /// <summary>
        /// Generate new snapshot with accumulated data in tables
        /// </summary>
        /// <returns>Generated snapshop</returns>
        public SchemaSnapshot GenerateSnapshot(Interfaces.Options.OptionsStorage metadata)
        {
            if (ReferenceEquals(metadata, null))
            {
                throw new ArgumentNullException("metadata");
            }
            // The options start from the platform's snapshot header and load groups, then take the
            // caller's metadata with dependency checks. The load type is written after the
            // metadata, so the divisor's load type always wins over any value in the metadata.
            var clientSet = new Interfaces.Options.OptionsStorage(Platform, true,
                OptionGroups.Snapshot.Header, OptionGroups.Snapshot.Load, OptionGroups.Snapshot.LoadExtra);
            clientSet.Apply(metadata, Interfaces.Options.ApplyConfig.ApplyToSet
                | Interfaces.Options.ApplyConfig.CheckDependencies);
            clientSet.Set(CommonOptions.Snapshot.Header.LoadType, GlobalServices.Get<DivisorService>(Platform).GetLoadType(m_divisor));
            var filler = SchemaSnapshot.CreateFiller(Platform, clientSet);
            foreach (System.Data.DataTable table in m_tables)
            {
                filler.Add(null, table);
            }
            // The hook runs before the reset, so it still sees the context used while filling this
            // snapshot.
            AfterSnapshotGenerated(filler.Snapshot, m_convertContext);
            // The cache is cleared only after the filler has taken the tables, and the snapshot is
            // returned from the filler.
            PrepareNextGeneration();
            return filler.Snapshot;
        }

        private System.Data.DataTable CreateTable(CustomTableInfo<TDvsr, TManager, TFieldIndexes, TCommonContext> info)
        {
            return ms_controller.GenerateDataTable(info.Index, m_divisor);
        }

        private void PrepareNextGeneration()
        {
            m_tables.Clear();
            // On the first call from the constructor the context is still null, and the is-check
            // is false for null, so nothing is disposed.
            if (m_convertContext is IDisposable)
            {
                ((IDisposable)m_convertContext).Dispose();
            }
            m_convertContext = m_contextGenerateMethod();
            // Each new context is bound back to this manager, cast to the concrete TManager type.
            m_convertContext.Manager = (TManager)this;
        }

        protected virtual void CheckMetadata(Interfaces.Options.OptionsStorage metadata)
        {

        }

        protected virtual void AfterSnapshotGenerated(SchemaSnapshot snapshot, TCommonContext convertContext)
        {

        }
    }
}
