/*
 * Describes two custom snapshot tables for a server-version divisor: one whose rows come from
 * in-memory TableObject instances and one whose rows come from ColumnObject instances.
 * ExampleController places both tables in one shared dictionary. It also declares each table's
 * fields, their column positions, how each value is read from an object, and the events that run
 * before and after a row is added. ExampleCustomManager gives a new controller to
 * InitializeController from its static constructor, and passes its base a factory that makes a new
 * ExampleTableContext. That context counts checked and added rows. The columns table is declared
 * only under Since2016, meaning major version 13 and up.
 */
using System;
using System.Data;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Snapshot.Custom;
using Quest.Schema.Common.Snapshot.Custom.Common;
using Quest.Schema.Common.Snapshot.Custom.Infos;
using Quest.Shared;

namespace Example
{
    /// <summary>
    /// An in-memory table that a custom snapshot describes.
    /// </summary>
    public sealed class TableObject
    {
        public string Schema;
        public string Name;
        /// <summary>
        /// Becomes the row_count value, except under Before2016, where the value strategy yields
        /// null whatever this holds.
        /// </summary>
        public long? Rows;
    }

    /// <summary>
    /// An in-memory column that a custom snapshot describes.
    /// </summary>
    public sealed class ColumnObject
    {
        public string Table;
        public string Name;
        /// <summary>
        /// Must not be null, because the value strategy calls ToUpperInvariant on it.
        /// </summary>
        public string TypeName;
    }

    /// <summary>
    /// The fields of the example's custom tables.
    /// </summary>
    public sealed class ExampleFields : IFieldIndexes
    {
    }

    /// <summary>
    /// What a generation of a custom snapshot counts.
    /// </summary>
    public sealed class ExampleTableContext : CustomTableContext<ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext>
    {
        /// <summary>
        /// Rows that the first before-row event let through.
        /// </summary>
        public int CheckedRows;

        /// <summary>
        /// Rows added.
        /// </summary>
        public int AddedRows;
    }

    /// <summary>
    /// Declares the example's custom tables, their columns and how their values are computed.
    /// </summary>
    public sealed class ExampleController : CustomSnapshotManagerController<ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext>
    {
        /// <summary>
        /// Both table infos below are built over this dictionary, and TableDictionary hands it to
        /// the base controller.
        /// </summary>
        public static readonly CustomTableInfoDictionary<ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext> Dictionary =
            new CustomTableInfoDictionary<ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext>("custom");

        /// <summary>
        /// Its index is what GenerateDataTable compares against to pick the tables layout.
        /// </summary>
        public static readonly CustomTableInfo<TableObject, ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext> Tables =
            new CustomTableInfo<TableObject, ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext>(new ScriptInfo(200, "custom_tables"), Dictionary, "custom_tables");

        public static readonly CustomTableInfo<ColumnObject, ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext> Columns =
            new CustomTableInfo<ColumnObject, ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext>(new ScriptInfo(201, "custom_columns"), Dictionary, "custom_columns");

        public static readonly FieldInfo<string> Schema = new FieldInfo<string>("schema_name");
        /// <summary>
        /// Both tables use this field, so both DataTables get a "name" column.
        /// </summary>
        public static readonly FieldInfo<string> Name = new FieldInfo<string>("name");
        public static readonly FieldInfo<long?> Rows = new FieldInfo<long?>("row_count");
        public static readonly FieldInfo<string> Table = new FieldInfo<string>("table_name");
        public static readonly FieldInfo<string> TypeName = new FieldInfo<string>("type_name");

        protected override CustomTableInfoDictionary<ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext> TableDictionary
        {
            get { return Dictionary; }
        }

        /// <summary>
        /// Makes a table's columns in the order that <see cref="FillFieldsOrder"/> declares.
        /// </summary>
        public override DataTable GenerateDataTable(ScriptInfo index, ServerVersion divisor)
        {
            var table = new DataTable(index.Name);
            // Any index other than Tables.Index gets the columns layout, so a third table would
            // need its own branch here.
            if (index == Tables.Index)
            {
                // Columns are added as name, schema_name, row_count, matching positions 0, 1 and 2
                // in FillFieldsOrder; change both together.
                table.Columns.Add(Name.Name, typeof(string));
                table.Columns.Add(Schema.Name, typeof(string));
                table.Columns.Add(Rows.Name, typeof(long));
            }
            else
            {
                table.Columns.Add(Table.Name, typeof(string));
                table.Columns.Add(Name.Name, typeof(string));
                table.Columns.Add(TypeName.Name, typeof(string));
            }
            return table;
        }

        protected override void FillScripts(CustomTableGenerator<ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext> generator)
        {
            ICommonObjectContainer<ServerVersion, ScriptInfo> container = generator;
            // The tables table is declared with no condition, while the columns table holds only
            // when Since2016 does.
            container.AddCommonObject(null, Tables.Index);
            container.AddCommonObject(Conditions.Since2016, Columns.Index);
        }

        protected override void FillFields(CustomTableGenerator<ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext> generator)
        {
            // This only says which fields each table has; the order of these calls does not set
            // column positions, FillFieldsOrder does.
            ISetGeneratorFiller<ScriptInfo, IColumnSetter<ServerVersion>> filler = generator;
            IColumnSetter<ServerVersion> tables = filler.GetSetter(Tables.Index);
            tables.SetValue(Schema);
            tables.SetValue(Name);
            tables.SetValue(Rows);
            IColumnSetter<ServerVersion> columns = filler.GetSetter(Columns.Index);
            columns.SetValue(Table);
            columns.SetValue(Name);
            columns.SetValue(TypeName);
        }

        protected override void FillFieldsOrder(CustomTableGenerator<ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext> generator)
        {
            ISetGeneratorFiller<ScriptInfo, IColumnOrderSetter<ServerVersion>> filler = generator;
            IColumnOrderSetter<ServerVersion> tables = filler.GetSetter(Tables.Index);
            // For example, Name at 0 matches the first column that GenerateDataTable adds for this
            // table.
            tables.SetValue(Name, 0);
            tables.SetValue(Schema, 1);
            tables.SetValue(Rows, 2);
            IColumnOrderSetter<ServerVersion> columns = filler.GetSetter(Columns.Index);
            columns.SetValue(Table, 0);
            columns.SetValue(Name, 1);
            columns.SetValue(TypeName, 2);
        }

        protected override void FillGetValueStrategies(IGetColumnValueSetGenerator<ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext> generator)
        {
            var tables = generator.GetSetter(Tables);
            tables.SetValue(Schema, (t, c) => t.Schema);
            tables.SetValue(Name, (t, c) => t.Name);
            tables.SetValue(Rows, (t, c) => t.Rows);
            // A Rows strategy that holds only under Before2016 (major below 13) and yields null in
            // place of the object's count.
            tables.SetValue(Conditions.Before2016, Rows, (t, c) => null);
            var columns = generator.GetSetter(Columns);
            columns.SetValue(Table, (o, c) => o.Table);
            columns.SetValue(Name, (o, c) => o.Name);
            // Uppercases with invariant culture, so "nvarchar" becomes "NVARCHAR" whatever the
            // current culture is.
            columns.SetValue(TypeName, (o, c) => o.TypeName.ToUpperInvariant());
        }

        protected override void FillBeforeAddRowEventStrategies(IBeforeAddRowEventSetGenerator<ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext> generator)
        {
            // Two before-row events are attached to the tables table, in this order: first the
            // temporary-table skip, then the counter.
            generator.AddBeforeEvent(Tables, SkipTemporaryTable);
            generator.AddBeforeEvent(Tables, CountCheckedRow);
        }

        protected override void FillAfterAddRowEventStrategies(IAfterAddRowEventSetGenerator<ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext> generator)
        {
            // Rows of both tables increment the same counter, so AddedRows is the total across
            // tables.
            generator.AddAfterEvent(Tables, (t, c) => c.AddedRows++);
            generator.AddAfterEvent(Columns, (o, c) => c.AddedRows++);
        }

        /// <summary>
        /// Temporary tables (named with '#') are left out.
        /// </summary>
        private static void SkipTemporaryTable(TableObject table, ExampleTableContext context, ref bool cancel)
        {
            // Overwrites cancel on every call, so "#tmp" gives true and "Orders" gives false; the
            // comparison is ordinal, and a null name throws.
            cancel = table.Name.StartsWith("#", StringComparison.Ordinal);
        }

        private static void CountCheckedRow(TableObject table, ExampleTableContext context, ref bool cancel)
        {
            // Leaves cancel untouched and only counts the rows that reach it.
            context.CheckedRows++;
        }
    }

    /// <summary>
    /// Makes custom snapshots of in-memory tables and columns for a server version.
    /// </summary>
    public sealed class ExampleCustomManager : CustomSnapshotManager<ServerVersion, ExampleCustomManager, ExampleFields, ExampleTableContext>
    {
        /// <summary>
        /// Runs once, before the type is first used, so the controller is installed before any
        /// manager instance exists.
        /// </summary>
        static ExampleCustomManager()
        {
            InitializeController(new ExampleController());
        }

        /// <summary>
        /// Passes the version on, plus a factory that makes a fresh ExampleTableContext.
        /// </summary>
        public ExampleCustomManager(ServerVersion divisor)
            : base(divisor, () => new ExampleTableContext())
        {
        }

        protected override ProviderPlatforms Platform
        {
            get { return ExamplePlatform.Platform; }
        }
    }
}
