/*
 * Checks how the example script declarations resolve for a version: which scripts a set holds and
 * in what order, conditions that drop a script or change whether its failure may be ignored, a
 * narrower file name overriding a general one, the .sql suffix, and the AG fields storage table's
 * column order and XML form. The assembly attribute turns off parallel runs for the whole test
 * assembly, so classes that re-register the shared example platform never run at the same time.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Example;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Snapshot.AGFieldsStorage;
using Quest.Schema.Common.Snapshot.Descriptions;
using Quest.Schema.Common.Snapshot.Scripts.Declarations;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Script declarations and the AG fields storage table.
    /// </summary>
    public class DeclarationTests
    {
        private static readonly ServerVersion Old = new ServerVersion(12);
        private static readonly ServerVersion New = new ServerVersion(13);

        [Fact]
        public void LoadSetHoldsTheDeclaredScriptsWithTheirText()
        {
            ScriptSet<LoadScript> set = ExampleScripts.CreateLoadGenerator().GetSet(New);

            // Set order follows declaration order; Broken and Synonyms are both present under New.
            Assert.Equal(new[] { "Schemas", "Tables", "Columns", "Views", "ObjectCounts", "Broken", "Synonyms" }, set.Select(s => s.Index.Name));
            Assert.StartsWith("SELECT schema_id, name FROM sys_schemas", set.GetObject(ExampleScripts.Schemas).GetScript());
            // The header set reads its script text from a resource; Trim drops the whitespace
            // around the file's text.
            Assert.Equal("SELECT version FROM server_info", ExampleScripts.CreateHeaderGenerator().GetSet(Old).GetObject(ExampleScripts.Version).GetScript().Trim());
        }

        [Fact]
        public void DeclarationsHoldOnlyWhereTheirConditionHolds()
        {
            var generator = ExampleScripts.CreateLoadGenerator();
            ScriptSet<LoadScript> old = generator.GetSet(Old);
            ScriptSet<LoadScript> current = generator.GetSet(New);

            LoadScript synonyms;
            // Synonyms is declared only for New, and Broken's failure may be ignored only under
            // New.
            Assert.False(old.TryGetObject(ExampleScripts.Synonyms, out synonyms));
            Assert.True(current.TryGetObject(ExampleScripts.Synonyms, out synonyms));
            Assert.False(old.GetObject(ExampleScripts.Broken).CanIgnoreIfFail);
            Assert.True(current.GetObject(ExampleScripts.Broken).CanIgnoreIfFail);
        }

        [Fact]
        public void NarrowerFileNameWinsWhereItHolds()
        {
            var generator = ExampleScripts.CreateLoadGenerator();

            // Views has a general file name and a narrower one whose condition holds only at New.
            Assert.Equal("Views.sql", generator.GetSet(Old).GetObject(ExampleScripts.Views).ScriptFileName);
            Assert.Equal("Views2016.sql", generator.GetSet(New).GetObject(ExampleScripts.Views).ScriptFileName);
        }

        [Fact]
        public void FileNameGetsSqlSuffixOnce()
        {
            var generator = ExampleScripts.CreateLoadGenerator();
            ICommonScript<ServerVersion> script = generator.GetCommonScript(ExampleScripts.Tables);

            // SetFileName on the common script changes what later sets report; a name already
            // ending in .sql is kept as given, while "Missing" becomes "Missing.sql".
            script.SetFileName("Views.sql");
            Assert.Equal("Views.sql", generator.GetSet(New).GetObject(ExampleScripts.Tables).ScriptFileName);
            script.SetFileName("Missing");
            Script missing = generator.GetSet(New).GetObject(ExampleScripts.Tables);

            Assert.Equal("Missing.sql", missing.ScriptFileName);
            // No resource carries that name, so reading the script text throws.
            Assert.Throws<FileNotFoundException>(() => missing.GetScript());
        }

        [Fact]
        public void AGStorageTableColumnsFollowTheirOrderPerVersion()
        {
            var generator = ExampleAGStorage.CreateGenerator();

            Assert.Equal(new[] { "name", "type" }, generator.GetSet(Old).GetObject(ExampleAGStorage.Fields).Columns.Select(c => c.Index.Name));
            var columns = generator.GetSet(New).GetObject(ExampleAGStorage.Fields).Columns;
            // Under New a third column, is_value_type, sits between name and type.
            Assert.Equal(new[] { "name", "is_value_type", "type" }, columns.Select(c => c.Index.Name));

            var table = new Table { Name = "hadr_fields" };
            // Each column's Order becomes the field's OrderIndex: 0, 1, 2 for name, is_value_type,
            // type.
            table.Fields.AddRange(columns.Select(c => new Field { Name = c.Index.Name, OrderIndex = c.Order }));
            var serializer = new XmlSerializer(typeof(Table));
            var xml = new StringWriter();
            serializer.Serialize(xml, table);
            var read = (Table)serializer.Deserialize(new StringReader(xml.ToString()));

            // The order is written as an XML attribute beside the name, and reading the XML back
            // gives the same indexes.
            Assert.Contains("<Field name=\"type\" order=\"2\"", xml.ToString());
            Assert.Equal(new[] { 0, 1, 2 }, read.Fields.Select(f => f.OrderIndex));
        }
    }
}
