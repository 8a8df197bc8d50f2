/*
 * Runs the example load scripts against catalogues from Catalogue.Create, each test under its own
 * database name, first through ScriptProcessor and then through ExampleSnapshotManager.Create. It
 * covers one table per script, a failing script whose failure may or may not be ignored, data
 * sets, the metadata and progress of a full load, how a failed load is reported and that an
 * aborted load returns null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Example;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Snapshot.ScriptProcessing;
using Quest.Shared;
using Quest.Shared.Data;
using Quest.Shared.Processing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Running a generator's scripts and the full snapshot load.
    /// </summary>
    public class LoadingTests
    {
        private static readonly ServerVersion Old = new ServerVersion(12);
        private static readonly ServerVersion New = new ServerVersion(13);

        [Fact]
        public void ProcessorRunsEachScriptIntoATable()
        {
            var processor = new ScriptProcessor(Catalogue.Create("tests-run", New.Major));
            ScriptGenerator generator = new ExampleLoaderContext().GetFullLoadScriptGenerator(New);

            // Broken, whose failure may be ignored at New, leaves no table; the other six keep
            // their declared order.
            Dictionary<string, DataTable> tables = processor.GetDataTables(generator).ToDictionary(t => t.Key.Name, t => t.Value);

            Assert.Equal(new[] { "Schemas", "Tables", "Columns", "Views", "ObjectCounts", "Synonyms" }, tables.Keys);
            Assert.Equal(2, tables["Schemas"].Rows.Count);
            // Integer columns come back as long, hence 2L and 5L.
            Assert.Equal(new object[] { 2L, "dbo", "OrderLines" }, tables["Tables"].Rows[1].ItemArray);
            Assert.Equal(new object[] { "U", 5L }, tables["ObjectCounts"].Rows[0].ItemArray);
        }

        [Fact]
        public void ScriptThatMayNotFailThrows()
        {
            var processor = new ScriptProcessor(Catalogue.Create("tests-old", Old.Major));
            ScriptGenerator generator = new ExampleLoaderContext().GetFullLoadScriptGenerator(Old);

            // ToList forces the lazy enumeration; under Old Broken's failure may not be ignored,
            // so it surfaces as SnapshotScriptException naming the script.
            var error = Assert.Throws<SnapshotScriptException>(() => processor.GetDataTables(generator).ToList());
            Assert.Contains("Broken", error.Message);
        }

        [Fact]
        public void IgnorableScriptFailingOnARowIsLeftOutAndClosed()
        {
            var runner = Catalogue.Create("tests-ignored", New.Major, "CREATE VIEW sys_missing_catalog AS SELECT 1 AS name UNION ALL SELECT 'x';");
            // Opened here so the DROP below runs on the same connection the scripts used.
            runner.OpenConnection();

            var tables = new ScriptProcessor(runner).GetDataTables(new ExampleLoaderContext().GetFullLoadScriptGenerator(New)).ToList();

            Assert.DoesNotContain(tables, t => t.Key == ExampleScripts.Broken);
            // Dropping sys_objects succeeds only if the reader of the failed script was closed,
            // which is what this test checks.
            runner.ExecuteDataAdapter("DROP TABLE sys_objects"); // SQLite drops no table while a reader is open
            runner.CloseConnection();
        }

        [Fact]
        public void DataSetsTakeEveryResultOfAScript()
        {
            var processor = new ScriptProcessor(Catalogue.Create("tests-sets", New.Major));
            ScriptGenerator generator = new ExampleLoaderContext().GetFullLoadScriptGenerator(New);
            var ignored = new Quest.Shared.Filtering.FilterList<object, ScriptInfo>(true);
            ignored.Add(ExampleScripts.Broken);
            // Broken is on the ignore list, so it is left out and each of the six other scripts
            // gives one DataSet.
            generator.SetIgnoreScripts(ignored);

            var sets = processor.GetDataSets(generator).ToDictionary(s => s.Key.Name, s => s.Value);

            Assert.Equal(6, sets.Count);
            Assert.Equal(2, sets["ObjectCounts"].Tables[0].Rows.Count);
        }

        [Fact]
        public void FullLoadFillsTheSnapshotAndItsMetadata()
        {
            var manager = new ExampleSnapshotManager();
            // ObjectCounts is ignored through the context, leaving five tables.
            manager.Context.IgnoredScripts.Add(ExampleScripts.ObjectCounts);
            var progress = new ProgressCallBack();

            // Null metadata makes Create fill in the values checked below: Full load type, current
            // user, creation time.
            SchemaSnapshot snapshot = manager.Create(progress, Catalogue.Create("tests-full", New.Major), null);

            Assert.Equal(new[] { "Schemas 2", "Tables 5", "Columns 10", "Views 2", "Synonyms 1" },
                snapshot.Data.Tables.Cast<DataTable>().Select(t => t.TableName + " " + t.Rows.Count));
            Assert.Equal(SnapshotLoadTypes.Full, snapshot.Metadata.Get(CommonOptions.Snapshot.Header.LoadType));
            Assert.Equal(Environment.UserName, snapshot.Metadata.Get(CommonOptions.Snapshot.Header.CreatedBy));
            Assert.True(DateTime.Now - snapshot.Metadata.Get(CommonOptions.Snapshot.Header.DataCreated) < TimeSpan.FromMinutes(1));
            // Six reports, each 100·k/6 truncated: 100/6 gives 16, 400/6 gives 66, and the last
            // reaches 100.
            Assert.Equal(new[] { 16, 33, 50, 66, 83, 100 }, progress.Percents);
        }

        [Fact]
        public void FailedLoadThrowsCallStackSaverException()
        {
            IScriptRunner runner = Catalogue.Create("tests-fail", Old.Major);

            // With no callback and Broken not ignorable under Old, Create wraps the script error
            // in CallStackSaverException and leaves the connection closed.
            var error = Assert.Throws<CallStackSaverException>(() => new ExampleSnapshotManager().Create(null, runner, null));
            Assert.IsType<SnapshotScriptException>(error.InnerException);
            Assert.False(runner.IsConnectionOpen);
        }

        [Fact]
        public void AbortedLoadReturnsNull()
        {
            var callback = new CallBack();
            // Cancelling before Create makes it return null instead of a snapshot.
            callback.ProcessCancel.Cancel();

            Assert.Null(new ExampleSnapshotManager().Create(callback, Catalogue.Create("tests-abort", New.Major), null));
        }
    }
}
