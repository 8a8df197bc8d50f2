/*
 * Drives an example of the library from one entry point, with each step printing what it got back.
 * Main first registers the platform's services, then builds a SQLite catalogue in the temporary
 * folder and hands its runner to each step that reads a database. The order of calls matters:
 * LoadPartly registers the platform again with other script lengths and then restores the first
 * registration, and OpenSaved works on the snapshot that LoadPartly returns. Print, Describe,
 * Reopened and Counts only format snapshots and tables for the console.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Snapshot.AGFieldsStorage;
using Quest.Schema.Common.Snapshot.AGFieldsStorage.Concrete;
using Quest.Schema.Common.Snapshot.Descriptions;
using Quest.Schema.Common.Snapshot.ScriptProcessing;
using Quest.Schema.Common.Snapshot.Scripts.Declarations;
using Quest.Shared.Data;
using Quest.Shared.Processing;

namespace Example
{
    /// <summary>
    /// Runs the jobs of the library on data it makes, and prints what came back.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Old has major 12 and New has major 13, so New meets Conditions.Since2016 (Major &gt;=
        /// 13) and Old meets Before2016 (Major &lt; 13).
        /// </summary>
        private static readonly ServerVersion Old = new ServerVersion(12);
        private static readonly ServerVersion New = new ServerVersion(13);

        public static void Main()
        {
            // The services must be registered before any generator, context or manager below is
            // made; 0 is the same length that LoadPartly restores when it finishes.
            ExamplePlatform.Register(0);
            DeclareScripts();
            DescribeAGStorage();
            // The catalogue's server_info row holds New.Major (13), so the database matches the
            // scripts generated for New.
            IScriptRunner runner = Catalogue.Create("example", New.Major);
            RunScripts(runner);
            LoadFull(runner);
            // LoadPartly returns the snapshot of its last pass, and OpenSaved saves and reopens
            // that one.
            OpenSaved(LoadPartly(runner));
            LoadSeveral(runner);
            BuildCustom();
        }

        private static void DeclareScripts()
        {
            Console.WriteLine("== scripts declared per server version");
            var headers = ExampleScripts.CreateHeaderGenerator();
            Console.WriteLine("header: " + headers.GetSet(New).GetObject(ExampleScripts.Version).GetScript().Trim());
            var generator = ExampleScripts.CreateLoadGenerator();
            foreach (ServerVersion version in new[] { Old, New })
            {
                Console.WriteLine(version + ":");
                // Only the scripts in the set made for this version are listed, so the two
                // versions can print different lists.
                foreach (LoadScript script in generator.GetSet(version))
                {
                    // Split('\n')[0] keeps the first line of the script, or the whole script if it
                    // has no line break.
                    Console.WriteLine("  {0,-12} {1,-17} ignore if fail: {2,-5} first line: {3}", script.Index.Name, script.ScriptFileName,
                        script.CanIgnoreIfFail, script.GetScript().Split('\n')[0]);
                }
            }
            Console.WriteLine("Columns for " + New + ":\n" + generator.GetSet(New).GetObject(ExampleScripts.Columns).GetScript());
        }

        private static void DescribeAGStorage()
        {
            Console.WriteLine("\n== AG fields storage table");
            var generator = ExampleAGStorage.CreateGenerator();
            var serializer = new XmlSerializer(typeof(Table));
            foreach (ServerVersion version in new[] { Old, New })
            {
                AGStorageTable table = generator.GetSet(version).GetObject(ExampleAGStorage.Fields);
                var description = new Table { Name = table.Index.Name };
                foreach (AGStorageColumn column in table.Columns)
                {
                    // The column's index is taken to be a generic type whose first type argument
                    // is the field's value type; a non-generic index would throw here.
                    Type type = column.Index.GetType().GetGenericArguments()[0];
                    description.Fields.Add(new Field { Name = column.Index.Name, OrderIndex = column.Order, Type = type.Name, IsValueType = type.IsValueType });
                }
                // The description goes through XmlSerializer and back, and the line below prints
                // the read copy, so the output shows what survives serialization.
                var xml = new StringWriter();
                serializer.Serialize(xml, description);
                var read = (Table)serializer.Deserialize(new StringReader(xml.ToString()));
                Console.WriteLine("{0}: {1}({2})", version, read.Name, string.Join(", ", read.Fields.Select(f => f.Name + " " + f.Type)));
            }
        }

        private static void RunScripts(IScriptRunner runner)
        {
            Console.WriteLine("\n== running the scripts of " + New);
            var context = new ExampleLoaderContext();
            var processor = new ScriptProcessor(runner);
            ScriptGenerator generator = context.GetFullLoadScriptGenerator(New);
            foreach (var reader in processor.GetDataReaders(generator))
            {
                // Rows are counted by reading the reader to its end.
                int rows = 0;
                while (reader.Read())
                {
                    rows++;
                }
                // "(closed)" is added only when the reader is closed and gave no rows.
                Console.WriteLine("reader  {0,-12} {1} rows{2}", reader.ScriptInfo.Name, rows, reader.IsClosed && rows == 0 ? " (closed)" : "");
            }
            foreach (var table in processor.GetDataTables(generator))
            {
                Console.WriteLine("table   {0,-12} {1}", table.Key.Name, Describe(table.Value));
            }
            // The ignore list is set only after the reader and table passes, so only the data set
            // pass below runs with it.
            var withoutBroken = new Quest.Shared.Filtering.FilterList<object, ScriptInfo>(true);
            withoutBroken.Add(ExampleScripts.Broken);
            generator.SetIgnoreScripts(withoutBroken);
            foreach (var set in processor.GetDataSets(generator))
            {
                // Tables[0] assumes each data set holds at least one table.
                Console.WriteLine("dataset {0,-12} {1} table(s), first: {2}", set.Key.Name, set.Value.Tables.Count, Describe(set.Value.Tables[0]));
            }
        }

        private static void LoadFull(IScriptRunner runner)
        {
            Console.WriteLine("\n== full snapshot load");
            var manager = new ExampleSnapshotManager();
            // The ignored script is added to the manager's context before Create so that the load
            // runs with it.
            manager.Context.IgnoredScripts.Add(ExampleScripts.ObjectCounts);
            var progress = new ProgressCallBack();
            // No metadata is passed, so the load takes whatever header the manager writes itself.
            SchemaSnapshot snapshot = manager.Create(progress, runner, null);
            Print(snapshot);
            Console.WriteLine("progress: " + string.Join(" ", progress.Percents) + "%");
        }

        private static SchemaSnapshot LoadPartly(IScriptRunner runner)
        {
            Console.WriteLine("\n== partial load");
            SchemaSnapshot snapshot = null;
            // Two passes: each registers the platform again so that the snapshot service carries
            // this pass's MaxLoadScriptLength, then prints the scripts and loads the snapshot.
            foreach (int maxLength in new[] { 0, 400 })
            {
                ExamplePlatform.Register(maxLength);
                var metadata = new OptionsStorage(ExamplePlatform.Platform, OptionGroups.Snapshot.Header, OptionGroups.Snapshot.Load);
                metadata.Set(CommonOptions.Snapshot.Header.LoadType, SnapshotLoadTypes.Partly);
                // PartialLoadObjects builds a new list on each call, so the metadata and the
                // generator below each get their own copy.
                metadata.Set(CommonOptions.Snapshot.Load.GranularLoadObjects, PartialLoadObjects());
                var context = new ExampleLoaderContext();
                var generator = (PartlyLoadScriptGenerator)context.GetPartlyLoadScriptGenerator(New);
                generator.Initialize(PartialLoadObjects());
                Console.WriteLine("MaxLoadScriptLength {0}:", maxLength);
                // Scripts whose object in the generator's set is marked as always loaded are left
                // out of the listing.
                foreach (var script in generator.GetScripts().Where(s => !generator.ScriptSet.GetObject(s.Key).IsAlwaysLoaded))
                {
                    Console.WriteLine("-- {0}: {1} script(s)\n{2}", script.Key.Name, script.Value.Count, string.Join("\n--\n", script.Value));
                }
                // Each pass overwrites the snapshot, so the one returned is the snapshot of the
                // 400 pass.
                snapshot = new ExampleSnapshotManager().Create(null, runner, metadata);
                Print(snapshot);
            }
            // Restores the registration that Main started with, for the steps that run after this
            // one.
            ExamplePlatform.Register(0);
            return snapshot;
        }

        /// <summary>
        /// Gets the objects that the partial load asks for: a table named exactly, tables by a pattern, a column
        /// (loaded with its table), a table or view (a group type) and a table by its id.
        /// </summary>
        public static List<GranularLoadSearchObj> PartialLoadObjects()
        {
            // Each NameTypes array has one entry per search level; new NameTypes[3] and new
            // NameTypes[1] hold only the enum's default value.
            return new List<GranularLoadSearchObj>
            {
                Named(NameTypes.Equal, "dbo", ObjectTypes.Table, "Orders"),
                Named(NameTypes.Like, "sales", ObjectTypes.Table, "Cust%"),
                new GranularLoadSearchObj(new SearchLevels<string>(new SearchLevel<string>("dbo", ObjectTypes.Schema),
                    new SearchLevel<string>("OrderLines", ObjectTypes.Table), new SearchLevel<string>("qty", ObjectTypes.Column)), new NameTypes[3]),
                Named(NameTypes.Equal, "dbo", ObjectTypes.TableOrView, "OrdersView"),
                new GranularLoadSearchObj(new SearchLevels<int>(new SearchLevel<int>(4, ObjectTypes.Table)), new NameTypes[1])
            };
        }

        public static GranularLoadSearchObj Named(NameTypes type, string schema, int typeIndex, string name)
        {
            // The schema level always matches with Equal and the name level with the given type;
            // for example Named(Like, "sales", Table, "Cust%") gives {Equal, Like} over the levels
            // "sales" and "Cust%".
            return new GranularLoadSearchObj(new SearchLevels<string>(new SearchLevel<string>(schema, ObjectTypes.Schema), new SearchLevel<string>(name, typeIndex)),
                new[] { NameTypes.Equal, type });
        }

        private static void OpenSaved(SchemaSnapshot snapshot)
        {
            Console.WriteLine("\n== saved snapshots");
            // The snapshot is saved to one file, which is then read back three ways: by path, by
            // stream and by bytes.
            string path = Path.Combine(Path.GetTempPath(), "example-snapshot.xml");
            using (Stream file = File.Create(path))
            {
                snapshot.Save(file);
            }
            var manager = new ExampleSnapshotManager();
            Console.WriteLine("from path:   " + Reopened(manager.Create(path)));
            using (Stream file = File.OpenRead(path))
            {
                Console.WriteLine("from stream: " + Reopened(manager.Create(file)));
            }
            Console.WriteLine("from bytes:  " + Reopened(manager.Create(null, File.ReadAllBytes(path))));
            string text = Path.Combine(Path.GetTempPath(), "example-text.txt");
            File.WriteAllText(text, "not a snapshot");
            SchemaSnapshotPlatform platform;
            // Arguments are evaluated left to right, so platform.Platform is read after the
            // snapshot file's check and before the text file's check writes platform again.
            Console.WriteLine("IsSnapshot(snapshot) = {0} ({1}), IsSnapshot(text) = {2}", manager.IsSnapshot(path, out platform), platform.Platform, manager.IsSnapshot(text, out platform));
            // The catch takes only ApplicationException; any other exception from Create on the
            // text file is not caught here.
            try
            {
                manager.Create(text);
            }
            catch (ApplicationException e)
            {
                Console.WriteLine("Create(text): " + e.Message);
            }
        }

        private static void LoadSeveral(IScriptRunner runner)
        {
            Console.WriteLine("\n== two databases at once");
            // The archive catalogue adds an eighth row, OrdersArchive, to sys_objects, so its
            // counts can differ from the main database's.
            var runners = new Dictionary<string, IScriptRunner>
            {
                { "main", runner },
                { "archive", Catalogue.Create("example-archive", New.Major, "INSERT INTO sys_objects VALUES (8, 1, 'OrdersArchive', 'U');") }
            };
            foreach (var pair in new ExampleSnapshotManager().CreateInstances(null, runners, null, 2, true))
            {
                Console.WriteLine(pair.Key + ": " + Counts(pair.Value));
            }
        }

        private static void BuildCustom()
        {
            Console.WriteLine("\n== custom snapshots from in-memory objects");
            foreach (ServerVersion version in new[] { Old, New })
            {
                var manager = new ExampleCustomManager(version);
                manager.AddRow(ExampleController.Tables, new TableObject { Schema = "dbo", Name = "Orders", Rows = 120 });
                manager.AddRow(ExampleController.Tables, new TableObject { Schema = "dbo", Name = "#work", Rows = 3 });
                manager.AddRow(ExampleController.Tables, new TableObject { Schema = "sales", Name = "Customers", Rows = 40 });
                // This compares references, which works because the loop goes over the same static
                // Old and New instances; only New gets a column row.
                if (version == New)
                {
                    manager.AddRow(ExampleController.Columns, new ColumnObject { Table = "Orders", Name = "id", TypeName = "int" });
                }
                ExampleTableContext context = manager.Context;
                var metadata = new OptionsStorage(ExamplePlatform.Platform, OptionGroups.Snapshot.Header);
                metadata.Set(CommonOptions.Snapshot.Header.CreatedBy, "example");
                Console.WriteLine(version + ":");
                Print(manager.GenerateSnapshot(metadata));
                // The context's counters are read after the first generation and before the row
                // added below.
                Console.WriteLine("checked rows {0}, added rows {1}", context.CheckedRows, context.AddedRows);
                // A row added after the first generation shows up in the second, which Counts
                // prints.
                manager.AddRow(ExampleController.Tables, new TableObject { Schema = "dbo", Name = "Later", Rows = 1 });
                Console.WriteLine("next generation: " + Counts(manager.GenerateSnapshot(metadata)));
            }
        }

        private static void Print(SchemaSnapshot snapshot)
        {
            OptionsStorage metadata = snapshot.Metadata;
            // DataCreated is printed only as whether it differs from DateTime.MinValue, not as its
            // value.
            Console.WriteLine("metadata: LoadType {0}, CreatedBy {1}, DataCreated set: {2}", metadata.Get(CommonOptions.Snapshot.Header.LoadType),
                metadata.Get(CommonOptions.Snapshot.Header.CreatedBy), metadata.Get(CommonOptions.Snapshot.Header.DataCreated) != DateTime.MinValue);
            foreach (DataTable table in snapshot.Data.Tables)
            {
                Console.WriteLine("  {0,-14} {1}", table.TableName, Describe(table));
            }
        }

        private static string Describe(DataTable table)
        {
            // Gives the column names and then each row; for example a table with columns id and
            // name and rows (1, a) and (2, b) reads "(id, name) [1,a] [2,b]".
            return "(" + string.Join(", ", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)) + ") "
                + string.Join(" ", table.Rows.Cast<DataRow>().Select(r => "[" + string.Join(",", r.ItemArray) + "]"));
        }

        private static string Reopened(SchemaSnapshot snapshot)
        {
            OptionsStorage metadata = snapshot.Metadata;
            return string.Format("{0}; LoadType {1}, CreatedBy {2}, server version {3}", Counts(snapshot), metadata.Get(CommonOptions.Snapshot.Header.LoadType),
                metadata.Get(CommonOptions.Snapshot.Header.CreatedBy), metadata.Get(ExampleLoaderContext.ServerVersionOption));
        }

        public static string Counts(SchemaSnapshot snapshot)
        {
            // One entry per table, for example "Tables 3, Columns 1".
            return string.Join(", ", snapshot.Data.Tables.Cast<DataTable>().Select(t => t.TableName + " " + t.Rows.Count));
        }
    }
}
