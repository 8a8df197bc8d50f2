/*
 * Loads a snapshot in two stages. First the header script reads the server version into snapshot
 * metadata, then that stored version becomes the ServerVersion divisor that chooses the load
 * scripts. ExampleSnapshotManager owns one ExampleLoaderContext and exposes it both to its base
 * and, with its concrete type, to callers. ProgressCallBack records each percent it is sent.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Snapshot;
using Quest.Schema.Common.Snapshot.Descriptions;
using Quest.Schema.Common.Snapshot.ScriptProcessing;
using Quest.Schema.Common.Snapshot.Scripts.Declarations;
using Quest.Shared;
using Quest.Shared.Filtering;
using Quest.Shared.Processing;

namespace Example
{
    /// <summary>
    /// How the example's platform loads a snapshot: the server version from the header script, then its load scripts.
    /// </summary>
    public sealed class ExampleLoaderContext : SnapshotLoaderContext
    {
        /// <summary>
        /// Stored in the snapshot header metadata, with 0 as its default.
        /// </summary>
        public static readonly Option<int> ServerVersionOption = new Option<int>("ServerVersion", OptionGroups.Snapshot.Header, 0);

        private readonly HeaderScriptSetGenerator<ServerVersion> m_header = ExampleScripts.CreateHeaderGenerator();

        private readonly LoadScriptSetGenerator<ServerVersion> m_load = ExampleScripts.CreateLoadGenerator();

        /// <summary>
        /// IgnoredScripts and GetIgnoredScripts return this same instance, so entries added through
        /// the property apply to later loads.
        /// </summary>
        private readonly FilterList<object, ScriptInfo> m_ignoredScripts = new FilterList<object, ScriptInfo>(true);

        /// <summary>
        /// Gets the scripts that loads leave out.
        /// </summary>
        public FilterList<object, ScriptInfo> IgnoredScripts
        {
            get { return m_ignoredScripts; }
        }

        public override Divisor GetLoadDivisor(SchemaSnapshot snapshot)
        {
            return new ServerVersion(snapshot.Metadata.Get(ServerVersionOption));
        }

        public override void FillMetadata(ScriptProcessor processor, OptionsStorage metadata)
        {
            // Uses version 0 because the version is not known until this header script runs.
            var generator = new FullLoadScriptGenerator<Script>(m_header.GetSet(new ServerVersion(0)));
            foreach (var table in processor.GetDataTables(generator))
            {
                // Reads the first cell of the first row, so an empty result throws; with several
                // tables, the last one sets the value.
                metadata.Set(ServerVersionOption, System.Convert.ToInt32(table.Value.Rows[0][0]));
            }
        }

        public override ScriptGenerator GetFullLoadScriptGenerator(Divisor divisor)
        {
            // The cast throws InvalidCastException if the divisor is not a ServerVersion.
            return new FullLoadScriptGenerator<LoadScript>(m_load.GetSet((ServerVersion)divisor));
        }

        public override ScriptGenerator GetPartlyLoadScriptGenerator(Divisor divisor)
        {
            return new PartlyLoadScriptGenerator(ExamplePlatform.Platform, m_load.GetSet((ServerVersion)divisor));
        }

        public override FilterList<object, ScriptInfo> GetIgnoredScripts(Divisor divisor, OptionsStorage options)
        {
            // Ignores both the divisor and the options.
            return m_ignoredScripts;
        }
    }

    /// <summary>
    /// The snapshot manager of the example's platform.
    /// </summary>
    public sealed class ExampleSnapshotManager : SnapshotManager
    {
        private readonly ExampleLoaderContext m_context = new ExampleLoaderContext();

        public override SchemaSnapshot CreateDefault(OptionsStorage defaultSnapshotOptions)
        {
            return SchemaSnapshot.CreateFiller(Platform, defaultSnapshotOptions).Snapshot;
        }

        protected override ProviderPlatforms Platform
        {
            get { return ExamplePlatform.Platform; }
        }

        protected override SnapshotLoaderContext LoaderContext
        {
            get { return m_context; }
        }

        public ExampleLoaderContext Context
        {
            get { return m_context; }
        }
    }

    /// <summary>
    /// Keeps the progress percents that reach it.
    /// </summary>
    public sealed class ProgressCallBack : CallBack
    {
        public readonly List<int> Percents = new List<int>();

        public override void SendPercentCallBack(int percent)
        {
            // Keeps every percent in the order it arrives, duplicates included.
            Percents.Add(percent);
        }
    }
}
