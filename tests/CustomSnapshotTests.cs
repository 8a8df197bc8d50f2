/*
 * Exercises custom snapshot managers, whose rows come from objects added through AddRow rather
 * than from scripts; GenerateSnapshot turns them into named data tables and metadata. The nested
 * managers and controller build the failing and hook cases: a manager type needs its controller
 * initialized before construction, every declared column needs a value strategy, and the
 * after-generation hook gets the context being replaced.
 */
using System;
using System.Data;
using System.Linq;
using Example;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Snapshot.Custom;
using Quest.Schema.Common.Snapshot.Custom.Common;
using Quest.Schema.Common.Snapshot.Custom.Infos;
using Quest.Shared;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Custom snapshots built from in-memory objects.
    /// </summary>
    public class CustomSnapshotTests
    {
        /// <summary>
        /// Under Old the columns table takes no rows and the tables table leaves its row count
        /// empty; New has both.
        /// </summary>
        private static readonly ServerVersion Old = new ServerVersion(12);
        private static readonly ServerVersion New = new ServerVersion(13);

        /// <summary>
        /// xUnit makes a new instance for each test, so this registration runs before every test of
        /// the class.
        /// </summary>
        public CustomSnapshotTests()
        {
            ExamplePlatform.Register(0);
        }

        /// <summary>
        /// Joins each row's values with commas so a whole table compares as a string array; a
        /// DBNull value joins as nothing, which gives the trailing comma of "Orders,dbo,".
        /// </summary>
        private static string[] Rows(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)).ToArray();
        }

        [Fact]
        public void SnapshotHoldsTheRowsOfTheObjectsAdded()
        {
            var manager = new ExampleCustomManager(New);
            manager.AddRow(ExampleController.Tables, new TableObject { Schema = "dbo", Name = "Orders", Rows = 120 });
            manager.AddRow(ExampleController.Tables, new TableObject { Schema = "dbo", Name = "#work", Rows = 3 });
            manager.AddRow(ExampleController.Columns, new ColumnObject { Table = "Orders", Name = "id", TypeName = "int" });
            // Held from before generation, because the counters asserted below are read from the
            // context that took these rows.
            ExampleTableContext context = manager.Context;
            var metadata = new OptionsStorage(ExamplePlatform.Platform, OptionGroups.Snapshot.Header);
            metadata.Set(CommonOptions.Snapshot.Header.CreatedBy, "tests");

            SchemaSnapshot snapshot = manager.GenerateSnapshot(metadata);

            // Output names differ from the controller keys, columns come out as name, schema, row
            // count, the #work object leaves no row, and the type name "int" comes out as "INT".
            Assert.Equal(new[] { "Orders,dbo,120" }, Rows(snapshot.Data.Tables["custom_tables"]));
            Assert.Equal(new[] { "Orders,id,INT" }, Rows(snapshot.Data.Tables["custom_columns"]));
            Assert.Equal(new[] { 1, 2 }, new[] { context.CheckedRows, context.AddedRows });
            // The load type comes out Partly although the metadata given set only CreatedBy.
            Assert.Equal(SnapshotLoadTypes.Partly, snapshot.Metadata.Get(CommonOptions.Snapshot.Header.LoadType));
            Assert.Equal("tests", snapshot.Metadata.Get(CommonOptions.Snapshot.Header.CreatedBy));

            // Generating again after one more row gives a single table with only that row: earlier
            // rows are not carried over, and the columns table, now without rows, is left out.
            manager.AddRow(ExampleController.Tables, new TableObject { Schema = "sales", Name = "Later", Rows = 1 });
            Assert.Equal(new[] { "Later,sales,1" }, Rows(manager.GenerateSnapshot(metadata).Data.Tables.Cast<DataTable>().Single()));
        }

        [Fact]
        public void ValueStrategyAndTablesFollowTheVersion()
        {
            var manager = new ExampleCustomManager(Old);
            manager.AddRow(ExampleController.Tables, new TableObject { Schema = "dbo", Name = "Orders", Rows = 120 });

            Assert.Throws<ArgumentException>(() => manager.AddRow(ExampleController.Columns, new ColumnObject { Table = "Orders", Name = "id", TypeName = "int" }));
            // Under Old the tables row keeps its name and schema but its row count comes out
            // empty.
            Assert.Equal(new[] { "Orders,dbo," }, Rows(manager.GenerateSnapshot(new OptionsStorage(ExamplePlatform.Platform)).Data.Tables["custom_tables"]));
        }

        [Fact]
        public void ManagerNeedsAControllerWithAValueStrategyForEachColumn()
        {
            // No controller is set for BareManager yet, so construction throws; this holds only
            // because no code calls Initialize before this line.
            Assert.Throws<ApplicationException>(() => new BareManager());
            BareManager.Initialize();
            // With the controller set, construction still fails, and the message names
            // bare_column, the column left without a value strategy.
            var error = Assert.Throws<ApplicationException>(() => new BareManager());
            Assert.Contains("bare_column", error.Message);
        }

        [Fact]
        public void HookGetsThePreviousContextBeforeItIsDisposed()
        {
            var manager = new HookManager();
            HookContext previous = manager.Context;

            manager.GenerateSnapshot(new OptionsStorage(ExamplePlatform.Platform));

            // The hook saw its context not yet disposed, while the context taken before generation
            // is disposed once GenerateSnapshot returns.
            Assert.False(manager.DisposedInHook);
            Assert.True(previous.Disposed);
        }

        /// <summary>
        /// A manager whose controller declares a column without a value strategy.
        /// </summary>
        private sealed class BareManager : CustomSnapshotManager<ServerVersion, BareManager, ExampleFields, BareContext>
        {
            public BareManager()
                : base(new ServerVersion(13), () => new BareContext())
            {
            }

            protected override ProviderPlatforms Platform
            {
                get { return ExamplePlatform.Platform; }
            }

            /// <summary>
            /// Sets the controller with its table; before this BareManager has no controller at
            /// all.
            /// </summary>
            public static void Initialize()
            {
                InitializeController(new BareController<BareManager, BareContext>(true));
            }
        }

        private sealed class BareContext : CustomTableContext<ServerVersion, BareManager, ExampleFields, BareContext>
        {
        }

        /// <summary>
        /// Declares, where it is asked to, a table whose column has no value strategy.
        /// </summary>
        private sealed class BareController<TManager, TContext> : CustomSnapshotManagerController<ServerVersion, TManager, ExampleFields, TContext>
            where TManager : CustomSnapshotManager<ServerVersion, TManager, ExampleFields, TContext>
            where TContext : CustomTableContext<ServerVersion, TManager, ExampleFields, TContext>
        {
            /// <summary>
            /// Static fields of a generic class exist once per closed type, so BareManager and
            /// HookManager each get their own dictionary and table index.
            /// </summary>
            private static readonly CustomTableInfoDictionary<ServerVersion, TManager, ExampleFields, TContext> ms_dictionary =
                new CustomTableInfoDictionary<ServerVersion, TManager, ExampleFields, TContext>("bare");

            /// <summary>
            /// Only the Index is kept, as the key the fill methods pass to the generator.
            /// </summary>
            private static readonly ScriptInfo ms_table = new CustomTableInfo<object, ServerVersion, TManager, ExampleFields, TContext>(
                new ScriptInfo(300, "bare"), ms_dictionary, "bare").Index;

            /// <summary>
            /// True gives BareManager one table with one column; false leaves HookManager with no
            /// tables.
            /// </summary>
            private readonly bool m_withTable;

            public BareController(bool withTable)
            {
                m_withTable = withTable;
            }

            protected override CustomTableInfoDictionary<ServerVersion, TManager, ExampleFields, TContext> TableDictionary
            {
                get { return ms_dictionary; }
            }

            public override DataTable GenerateDataTable(ScriptInfo index, ServerVersion divisor)
            {
                return new DataTable();
            }

            protected override void FillScripts(CustomTableGenerator<ServerVersion, TManager, ExampleFields, TContext> generator)
            {
                if (m_withTable)
                {
                    ((ICommonObjectContainer<ServerVersion, ScriptInfo>)generator).AddCommonObject(null, ms_table);
                }
            }

            protected override void FillFields(CustomTableGenerator<ServerVersion, TManager, ExampleFields, TContext> generator)
            {
                if (m_withTable)
                {
                    ((ISetGeneratorFiller<ScriptInfo, IColumnSetter<ServerVersion>>)generator).GetSetter(ms_table).SetValue(new FieldInfo<int>("bare_column"));
                }
            }

            protected override void FillFieldsOrder(CustomTableGenerator<ServerVersion, TManager, ExampleFields, TContext> generator)
            {
            }

            /// <summary>
            /// Adds no value strategy, so bare_column has none and the BareManager constructor
            /// fails.
            /// </summary>
            protected override void FillGetValueStrategies(IGetColumnValueSetGenerator<ServerVersion, TManager, ExampleFields, TContext> generator)
            {
            }

            protected override void FillBeforeAddRowEventStrategies(IBeforeAddRowEventSetGenerator<ServerVersion, TManager, ExampleFields, TContext> generator)
            {
            }

            protected override void FillAfterAddRowEventStrategies(IAfterAddRowEventSetGenerator<ServerVersion, TManager, ExampleFields, TContext> generator)
            {
            }
        }

        /// <summary>
        /// A manager of no tables whose context is disposable and whose hook looks at the context it gets.
        /// </summary>
        private sealed class HookManager : CustomSnapshotManager<ServerVersion, HookManager, ExampleFields, HookContext>
        {
            public bool DisposedInHook;

            /// <summary>
            /// A static constructor runs before the first instance is made, so the controller is
            /// set before the base constructor runs, with no call needed from the tests.
            /// </summary>
            static HookManager()
            {
                InitializeController(new BareController<HookManager, HookContext>(false));
            }

            public HookManager()
                : base(new ServerVersion(13), () => new HookContext())
            {
            }

            protected override ProviderPlatforms Platform
            {
                get { return ExamplePlatform.Platform; }
            }

            /// <summary>
            /// Records whether the context it receives is already disposed when the hook runs.
            /// </summary>
            protected override void AfterSnapshotGenerated(SchemaSnapshot snapshot, HookContext convertContext)
            {
                DisposedInHook = convertContext.Disposed;
            }
        }

        private sealed class HookContext : CustomTableContext<ServerVersion, HookManager, ExampleFields, HookContext>, IDisposable
        {
            /// <summary>
            /// Set by Dispose so the test can see that generation disposed this context.
            /// </summary>
            public bool Disposed;

            public void Dispose()
            {
                Disposed = true;
            }
        }
    }
}
