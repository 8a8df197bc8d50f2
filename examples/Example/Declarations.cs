/*
 * Declares the script indexes of the example platform and builds the generators that turn them
 * into per-version script sets. The header generator declares only the Version script. The load
 * generator declares the load scripts with version conditions, file names, ignorable failures,
 * object-selecting expressions and extra SQL for newer servers. Each generator gets its own
 * ScriptContext, which reads resources from this assembly. ExampleAGStorage builds the fields
 * storage table, whose column positions change with the version.
 */
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Scripts;
using Quest.Schema.Common.Snapshot.AGFieldsStorage;
using Quest.Schema.Common.Snapshot.Custom.Common;
using Quest.Schema.Common.Snapshot.Descriptions;
using Quest.Schema.Common.Snapshot.Scripts.Declarations;
using Quest.Shared.Resources;

namespace Example
{
    /// <summary>
    /// The scripts of the example's platform and where each one holds.
    /// </summary>
    public static class ExampleScripts
    {
        public static readonly ScriptInfo Version = new ScriptInfo(0, "Version");
        public static readonly ScriptInfo Schemas = new ScriptInfo(1, "Schemas");
        public static readonly ScriptInfo Tables = new ScriptInfo(2, "Tables");
        public static readonly ScriptInfo Columns = new ScriptInfo(3, "Columns");
        public static readonly ScriptInfo Views = new ScriptInfo(4, "Views");
        public static readonly ScriptInfo Synonyms = new ScriptInfo(5, "Synonyms");
        public static readonly ScriptInfo ObjectCounts = new ScriptInfo(6, "ObjectCounts");
        /// <summary>
        /// Under Since2016, a failure of this script may be ignored.
        /// </summary>
        public static readonly ScriptInfo Broken = new ScriptInfo(7, "Broken");

        public static ScriptContext<ServerVersion> CreateContext()
        {
            return new ScriptContext<ServerVersion>(new ResourceFileExtractor(typeof(ExampleScripts).Assembly));
        }

        public static HeaderScriptSetGenerator<ServerVersion> CreateHeaderGenerator()
        {
            var generator = new HeaderScriptSetGenerator<ServerVersion>(CreateContext());
            generator.AddCommonObject(null, Version);
            generator.GetCommonScript(Version).SetFileName("Version");
            return generator;
        }

        public static LoadScriptSetGenerator<ServerVersion> CreateLoadGenerator()
        {
            var generator = new LoadScriptSetGenerator<ServerVersion>(8, CreateContext());
            IScriptSetGenerator<ServerVersion> declarations = generator;
            // Each of these scripts is declared with no condition and uses its own name as its
            // file name, for example "Tables".
            foreach (ScriptInfo info in new[] { Schemas, Tables, Columns, Views, ObjectCounts, Broken })
            {
                declarations.AddCommonObject(null, info);
                declarations.GetCommonScript(info).SetFileName(info.Name);
            }
            // Synonyms is left out of the loop because it holds only since 2016 and its file name
            // carries ".sql".
            declarations.AddCommonObject(Conditions.Since2016, Synonyms);
            declarations.GetCommonScript(Synonyms).SetFileName("Synonyms.sql");
            // For version 13 and up, Views takes its text from a second file.
            declarations.GetCommonScript(Views).SetFileName(Conditions.Since2016, "Views2016.sql");
            declarations.GetCommonScript(Broken).CanIgnoreIfFail(Conditions.Since2016);

            generator.GetCommonObject(Tables).AddGranularExpression(new GranularTypedExpression(ExampleGranularExpressions.SchemaObject, ObjectTypes.Table));
            generator.GetCommonObject(Views).AddGranularExpression(new GranularTypedExpression(ExampleGranularExpressions.SchemaObject, ObjectTypes.View));
            CommonLoadScript<ServerVersion> columns = generator.GetCommonObject(Columns);
            columns.AddGranularExpression(new GranularTypedExpression(ExampleGranularExpressions.SchemaObject, ObjectTypes.Table));
            // Columns can be selected by their owning table or by their owning view.
            columns.AddGranularExpression(null, ExampleGranularExpressions.SchemaObject, ObjectTypes.View);
            // The column extension reads alias t, which only the FROM extension below brings in,
            // so the two must keep the same condition.
            columns.SetColumnExtension(Conditions.Since2016, "t.is_user_defined");
            columns.SetFromExtension(Conditions.Since2016, "LEFT JOIN sys_types t ON t.name = c.type_name");
            return generator;
        }
    }

    /// <summary>
    /// The AG fields storage table of the example's platform.
    /// </summary>
    public static class ExampleAGStorage
    {
        public static readonly ScriptInfo Fields = new ScriptInfo(100, "hadr_fields");
        public static readonly FieldInfo<string> Name = new FieldInfo<string>("name");
        public static readonly FieldInfo<string> TypeName = new FieldInfo<string>("type");
        public static readonly FieldInfo<bool> IsValueType = new FieldInfo<bool>("is_value_type");

        public static AGStorageTableGenerator<ServerVersion> CreateGenerator()
        {
            var generator = new AGStorageTableGenerator<ServerVersion>();
            ((ICommonObjectContainer<ServerVersion, ScriptInfo>)generator).AddCommonObject(null, Fields);
            IColumnSetter<ServerVersion> columns = ((ISetGeneratorFiller<ScriptInfo, IColumnSetter<ServerVersion>>)generator).GetSetter(Fields);
            columns.SetValue(Name);
            columns.SetValue(TypeName);
            columns.SetValue(Conditions.Since2016, IsValueType);
            IColumnOrderSetter<ServerVersion> orders = ((ISetGeneratorFiller<ScriptInfo, IColumnOrderSetter<ServerVersion>>)generator).GetSetter(Fields);
            orders.SetValue(Name, 0);
            orders.SetValue(TypeName, 1);
            // Traced positions: below version 13 the columns are name then type; from 13 they are
            // name, is_value_type (position 1), then type (position 2).
            orders.SetValue(Conditions.Since2016, TypeName, 2);
            orders.SetValue(IsValueType, 1);
            return generator;
        }
    }
}
