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
    /// J7 (custom snapshots built from in-memory objects).
    /// </summary>
    public class CustomSnapshotTests
    {
        private static readonly ServerVersion Old = new ServerVersion(12);
        private static readonly ServerVersion New = new ServerVersion(13);

        public CustomSnapshotTests()
        {
            ExamplePlatform.Register(0);
        }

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
            ExampleTableContext context = manager.Context;
            var metadata = new OptionsStorage(ExamplePlatform.Platform, OptionGroups.Snapshot.Header);
            metadata.Set(CommonOptions.Snapshot.Header.CreatedBy, "tests");

            SchemaSnapshot snapshot = manager.GenerateSnapshot(metadata);

            Assert.Equal(new[] { "Orders,dbo,120" }, Rows(snapshot.Data.Tables["custom_tables"]));
            Assert.Equal(new[] { "Orders,id,INT" }, Rows(snapshot.Data.Tables["custom_columns"]));
            Assert.Equal(new[] { 1, 2 }, new[] { context.CheckedRows, context.AddedRows });
            Assert.Equal(SnapshotLoadTypes.Partly, snapshot.Metadata.Get(CommonOptions.Snapshot.Header.LoadType));
            Assert.Equal("tests", snapshot.Metadata.Get(CommonOptions.Snapshot.Header.CreatedBy));

            manager.AddRow(ExampleController.Tables, new TableObject { Schema = "sales", Name = "Later", Rows = 1 });
            Assert.Equal(new[] { "Later,sales,1" }, Rows(manager.GenerateSnapshot(metadata).Data.Tables.Cast<DataTable>().Single()));
        }

        [Fact]
        public void ValueStrategyAndTablesFollowTheVersion()
        {
            var manager = new ExampleCustomManager(Old);
            manager.AddRow(ExampleController.Tables, new TableObject { Schema = "dbo", Name = "Orders", Rows = 120 });

            Assert.Throws<ArgumentException>(() => manager.AddRow(ExampleController.Columns, new ColumnObject { Table = "Orders", Name = "id", TypeName = "int" }));
            Assert.Equal(new[] { "Orders,dbo," }, Rows(manager.GenerateSnapshot(new OptionsStorage(ExamplePlatform.Platform)).Data.Tables["custom_tables"]));
        }

        [Fact]
        public void ManagerNeedsAControllerWithAValueStrategyForEachColumn()
        {
            Assert.Throws<ApplicationException>(() => new BareManager());
            BareManager.Initialize();
            var error = Assert.Throws<ApplicationException>(() => new BareManager());
            Assert.Contains("bare_column", error.Message);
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

            public static void Initialize()
            {
                InitializeController(new BareController());
            }
        }

        private sealed class BareContext : CustomTableContext<ServerVersion, BareManager, ExampleFields, BareContext>
        {
        }

        private sealed class BareController : CustomSnapshotManagerController<ServerVersion, BareManager, ExampleFields, BareContext>
        {
            private static readonly CustomTableInfoDictionary<ServerVersion, BareManager, ExampleFields, BareContext> ms_dictionary =
                new CustomTableInfoDictionary<ServerVersion, BareManager, ExampleFields, BareContext>("bare");

            private static readonly ScriptInfo ms_table = new CustomTableInfo<object, ServerVersion, BareManager, ExampleFields, BareContext>(
                new ScriptInfo(300, "bare"), ms_dictionary, "bare").Index;

            protected override CustomTableInfoDictionary<ServerVersion, BareManager, ExampleFields, BareContext> TableDictionary
            {
                get { return ms_dictionary; }
            }

            public override DataTable GenerateDataTable(ScriptInfo index, ServerVersion divisor)
            {
                return new DataTable();
            }

            protected override void FillScripts(CustomTableGenerator<ServerVersion, BareManager, ExampleFields, BareContext> generator)
            {
                ((ICommonObjectContainer<ServerVersion, ScriptInfo>)generator).AddCommonObject(null, ms_table);
            }

            protected override void FillFields(CustomTableGenerator<ServerVersion, BareManager, ExampleFields, BareContext> generator)
            {
                ((ISetGeneratorFiller<ScriptInfo, IColumnSetter<ServerVersion>>)generator).GetSetter(ms_table).SetValue(new FieldInfo<int>("bare_column"));
            }

            protected override void FillFieldsOrder(CustomTableGenerator<ServerVersion, BareManager, ExampleFields, BareContext> generator)
            {
            }

            protected override void FillGetValueStrategies(IGetColumnValueSetGenerator<ServerVersion, BareManager, ExampleFields, BareContext> generator)
            {
            }

            protected override void FillBeforeAddRowEventStrategies(IBeforeAddRowEventSetGenerator<ServerVersion, BareManager, ExampleFields, BareContext> generator)
            {
            }

            protected override void FillAfterAddRowEventStrategies(IAfterAddRowEventSetGenerator<ServerVersion, BareManager, ExampleFields, BareContext> generator)
            {
            }
        }
    }
}
