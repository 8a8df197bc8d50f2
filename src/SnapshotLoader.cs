/*
 * Loads a schema snapshot by running generated scripts against a database and feeding each result
 * reader to a SchemaSnapshotFiller. The constructor fixes the platform and a
 * SnapshotLoaderContext; Initialize supplies the script runner, filler and load options and must
 * precede Run. Run opens the connection and prepares the snapshot metadata. It then gets a
 * divisor, a full or partial script generator and an ignore filter from the context, and streams
 * readers while reporting progress and honouring abort requests. Errors while reading are logged
 * and kept in LastException, which drives Success; the connection is closed in a finally block.
 */
using System;
using System.Diagnostics;

using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Snapshot.ScriptProcessing;
using Quest.Schema.Common.Interfaces.Snapshot.Containers;
using Quest.Schema.Common.Interfaces.Snapshot.Tables;

using Quest.Shared;
using Quest.Shared.Configuration;
using Quest.Shared.Data;
using Quest.Shared.Filtering;
using Quest.Shared.Logger;
using Quest.Shared.Processing;

namespace Quest.Schema.Common.Snapshot
{
    #region SnapshotLoader class
    /// <summary>
    /// Class <see cref="SnapshotLoader"/> 
    /// which implement loading progress of specified metadata.
    /// </summary>
    internal sealed class SnapshotLoader
    {
        #region Private Members

        private IScriptRunner m_engine;

        public const string DataSetName = "SQLTables";

        private ScriptProcessor m_processor;
        private readonly ProviderPlatforms m_platform;

        private readonly SnapshotLoaderContext m_context;

        private SchemaSnapshotFiller m_filler;
        private OptionsStorage m_loadOptions;

        private Exception m_lastException;

        #endregion

        #region Public Constructors

        public SnapshotLoader(ProviderPlatforms platform, SnapshotLoaderContext context)
        {
            m_context = context;
            m_platform = platform;
        }
        #endregion

        #region Public methods

        public void Initialize(IScriptRunner engine, SchemaSnapshotFiller filler, OptionsStorage loadOptions)
        {
            if (ReferenceEquals(engine, null))
            {
                throw new ArgumentNullException("engine");
            }
            if (ReferenceEquals(filler, null))
            {
                throw new ArgumentNullException("filler");
            }
            m_engine = engine;
            // Without explicit options, a storage for the platform holding the snapshot load and
            // extra-load groups is created.
            m_loadOptions = loadOptions ?? new OptionsStorage(m_platform,
                                           OptionGroups.Snapshot.Load,
                                           OptionGroups.Snapshot.LoadExtra);
            // The processor wraps the same runner, so it reads through the connection that Run
            // opens.
            m_processor = new ScriptProcessor(m_engine);
            m_filler = filler;
        }

        #endregion

        #region Public methods

        public void Run(ICallBack callback)
        {
            ICallBack process = callback;
            // Normalizes the callback through the ref call; the local copy is what the rest of Run
            // uses.
            CallBack.InitCallBack(ref process);

            // Opens the connection before the try block whose finally closes it.
            BeginLoad();
            try
            {
                // Load options are copied onto the snapshot metadata without raising change
                // events, before the context fills in its own values.
                m_filler.Snapshot.Metadata.Apply(m_loadOptions, ApplyConfig.OverrideWithoutEvents);

                m_context.FillMetadata(m_processor, m_filler.Snapshot.Metadata);

                // Fills out load time and user.

                m_filler.Snapshot.Metadata.Set(CommonOptions.Snapshot.Header.DataCreated, DateTime.Now);
                m_filler.Snapshot.Metadata.Set(CommonOptions.Snapshot.Header.CreatedBy, Environment.UserName);

                // The divisor and metadata taken here decide which generator and ignore filter
                // apply.
                var divisor = m_context.GetLoadDivisor(m_filler.Snapshot);
                OptionsStorage metadata = m_filler.Snapshot.Metadata;
                ScriptGenerator generator;
                switch(m_filler.Snapshot.Metadata.Get(CommonOptions.Snapshot.Header.LoadType))
                {
                    case SnapshotLoadTypes.Full:
                        generator = m_context.GetFullLoadScriptGenerator(divisor);
                        break;
                    // Partial loading also needs the granular load objects from the load options,
                    // passed in through the generator's IPartlyLoadScriptGenerator interface.
                    case SnapshotLoadTypes.Partly:
                        generator = m_context.GetPartlyLoadScriptGenerator(divisor);
                        ((IPartlyLoadScriptGenerator)generator).Initialize(
                            m_loadOptions.Get(CommonOptions.Snapshot.Load.GranularLoadObjects));
                        break;
                    default:
                        // Any other load type stops the run. This and other setup errors are
                        // outside the inner catch, so they propagate after the finally block runs.
                        throw new NotSupportedException("Not supported snapshot load type");
                }
                // When the context gives no filter, a new FilterList built with true is used, so
                // the generator always receives one.
                var ignores = m_context.GetIgnoredScripts(divisor, metadata) ??
                    new FilterList<object, ScriptInfo>(true);
                generator.SetIgnoreScripts(ignores);

                try
                {
                    int progressCounter = 0;
                    int scriptsCount = generator.GetScriptsCount();

                    // Readers are obtained from the processor one at a time, one for each script
                    // the generator yields.
                    foreach (ScriptProcessor.DbDataReaderAggregate readerAgr in m_processor.GetDataReaders(generator))
                    {
                        // Abort is checked before and after each fill, so a cancellation during
                        // Add stops further scripts. An open reader is closed and Run returns,
                        // still passing through the finally block.
                        if (process.IsAborted)
                        {
                            if (!readerAgr.IsClosed)
                            {
                                readerAgr.Close();
                            }
                            return;
                        }

                        // The filler gets a new callback carrying the caller's cancel handler, and
                        // the reader is stored under the script's name.
                        m_filler.Add(new CallBack { ProcessCancel = process.ProcessCancel },
                            readerAgr.ScriptInfo.Name, readerAgr);

                        if (process.IsAborted)
                        {
                            if (!readerAgr.IsClosed)
                            {
                                readerAgr.Close();
                            }
                            return;
                        }
                        // The percentage uses integer division after the increment: the 3rd of 8
                        // scripts reports 300/8 = 37.
                        process.SendPercentCallBack(++progressCounter*100/scriptsCount);
                    }
                }
                catch (Exception e)
                {
                    // A reading error ends the loop but not Run: it is logged, stored for Success
                    // and LastException, and cleanup still follows.
                    LogEngine.Instance.WriteEvent("Snapshot loader", EventLogEntryType.Error,
                        "Exception occurred:\n", e);

                    m_lastException = e;
                }
            }
            finally
            {
                // Context cleanup and closing the connection run on normal completion, abort and
                // caught errors alike; then the callback is ended.
                FinalizeLoad();
                process.EndProcess();
            }
        }

        #endregion

        #region Public Properties & Fields

        public bool Success
        {
            // True unless an exception was caught while reading; errors thrown elsewhere in Run
            // propagate instead of being stored.
            get { return ReferenceEquals(m_lastException, null); }
        }

        public SchemaSnapshot Snapshot
        {
            // Requires Initialize to have set the filler.
            [DebuggerStepThrough] get { return m_filler.Snapshot; }
        }

        public Exception LastException
        {
            get { return m_lastException; }
        }

        #endregion

        #region Private Methods
        private void BeginLoad()
        {
            LogEngine.Instance.WriteEvent("Snapshot loader", EventLogEntryType.Information,
                                          string.Format(" Gathering information from {0} started", m_engine.FriendlyName));

            // The context's hook runs before the connection opens; FinalizeLoad calls its
            // counterpart before closing.
            m_context.BeginLoad(m_engine, m_loadOptions);
            m_engine.OpenConnection();
        }

        private void FinalizeLoad()
        {
            m_context.FinalizeLoad(m_engine, m_loadOptions);
            m_engine.CloseConnection();
            LogEngine.Instance.WriteEvent("Snapshot loader", EventLogEntryType.Information,
                                          string.Format("Read data from database.\r\nGathering information from {0} completed", m_engine.FriendlyName));
        }
        #endregion
    }
    #endregion
}
