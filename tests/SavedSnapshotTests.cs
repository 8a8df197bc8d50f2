/*
 * Tests the snapshot manager's saving, reopening and detection of schema snapshots, and its
 * loading of several databases in one call. A private helper writes a snapshot to a temporary file
 * and returns the path. The round-trip test then reopens that file from the path, from an open
 * stream and from a byte array, and expects equal counts each time. Other tests cover rejected
 * input and a multi-database load in which one database fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Example;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Shared;
using Quest.Shared.Data;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Saved snapshots and loads of several databases at once.
    /// </summary>
    public class SavedSnapshotTests
    {
        public SavedSnapshotTests()
        {
            // xUnit creates a new instance of the class for each fact, so this registration runs
            // before every test.
            ExamplePlatform.Register(0);
        }

        private static string Save(SchemaSnapshot snapshot, string name)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            // File.Create overwrites any earlier file of the same name. The using block closes the
            // stream so that later opens of the path can succeed.
            using (Stream file = File.Create(path))
            {
                snapshot.Save(file);
            }
            return path;
        }

        [Fact]
        public void SavedSnapshotOpensFromPathStreamAndBytes()
        {
            var manager = new ExampleSnapshotManager();
            SchemaSnapshot loaded = manager.Create(null, Catalogue.Create("tests-saved", 13), PartialLoadTests.PartlyMetadata());
            string path = Save(loaded, "tests-saved.xml");
            SchemaSnapshotPlatform platform;

            Assert.Equal(Program.Counts(loaded), Program.Counts(manager.Create(path)));
            // Opening with FileShare.None throws if an earlier Create(path) still holds the file,
            // so this checks that loading from a path releases its handle.
            File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            OptionsStorage reopened = manager.Create(path).Metadata;
            Assert.Equal(SnapshotLoadTypes.Partly, reopened.Get(CommonOptions.Snapshot.Header.LoadType));
            Assert.Equal(13, reopened.Get(ExampleLoaderContext.ServerVersionOption));
            // The creation stamp must come back unchanged after the round trip, not be set again
            // on load.
            Assert.Equal(loaded.Metadata.Get(CommonOptions.Snapshot.Header.DataCreated), reopened.Get(CommonOptions.Snapshot.Header.DataCreated));
            using (Stream file = File.OpenRead(path))
            {
                Assert.Equal(Program.Counts(loaded), Program.Counts(manager.Create(file)));
            }
            Assert.Equal(Program.Counts(loaded), Program.Counts(manager.Create(null, File.ReadAllBytes(path))));
            // Row order survives saving, so the second row of the Tables table still names
            // OrderLines.
            Assert.Equal("OrderLines", manager.Create(path).Data.Tables["Tables"].Rows[1]["name"]);
            Assert.True(manager.IsSnapshot(path, out platform));
            Assert.Equal(ProviderPlatforms.MsSql, platform.Platform);
        }

        [Fact]
        public void AnythingElseIsNoSnapshot()
        {
            var manager = new ExampleSnapshotManager();
            string text = Path.Combine(Path.GetTempPath(), "tests-text.txt");
            File.WriteAllText(text, "not a snapshot");
            // This file holds a well-formed snapshot, but for Oracle rather than the platform this
            // manager handles.
            string oracle = Save(SchemaSnapshot.CreateFiller(ProviderPlatforms.Oracle, null).Snapshot, "tests-oracle.xml");
            SchemaSnapshotPlatform platform;

            Assert.False(manager.IsSnapshot(text, out platform));
            Assert.False(manager.IsSnapshot(oracle, out platform));
            // After a rejection the out parameter is left null rather than holding the platform
            // that was read.
            Assert.Null(platform);
            Assert.Equal("Corrupted snapshot data.", Assert.Throws<ApplicationException>(() => manager.Create(new MemoryStream(new byte[] { 1, 2, 3 }))).Message);
        }

        [Fact]
        public void SeveralDatabasesLoadAtOnce()
        {
            var runners = new Dictionary<string, IScriptRunner>
            {
                { "main", Catalogue.Create("tests-main", 13) },
                { "archive", Catalogue.Create("tests-archive", 13, "INSERT INTO sys_objects VALUES (8, 1, 'OrdersArchive', 'U');") }
            };

            // The archive script inserts one extra sys_objects row, so archive reports 6 table
            // rows against 5 for main.
            IDictionary<string, SchemaSnapshot> snapshots = new ExampleSnapshotManager().CreateInstances(null, runners, null, 2, true);

            Assert.Equal(5, snapshots["main"].Data.Tables["Tables"].Rows.Count);
            Assert.Equal(6, snapshots["archive"].Data.Tables["Tables"].Rows.Count);
        }

        [Fact]
        public void OneFailingDatabaseFailsTheLoad()
        {
            IScriptRunner broken = Catalogue.Create("tests-broken", 13, "DROP TABLE server_info;");
            var runners = new Dictionary<string, IScriptRunner> { { "main", Catalogue.Create("tests-main2", 13) }, { "broken", broken } };

            // A single broken runner makes the whole call throw instead of returning partial
            // results. Dropping server_info leaves no version to read, hence "Version" in the
            // message.
            var error = Assert.Throws<CallStackSaverException>(() => new ExampleSnapshotManager().CreateInstances(null, runners, null, 1, true));
            Assert.Contains("Version", error.Message);
        }
    }
}
