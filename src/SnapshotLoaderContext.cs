using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Snapshot.ScriptProcessing;
using Quest.Shared.Data;
using Quest.Shared.Filtering;

namespace Quest.Schema.Common.Snapshot
{
    #region SnapshotLoaderContext

    /// <summary>
    /// Base for load strategies that supply the divisor, metadata, script generators and
    /// ignored-script filter for a snapshot load.
    /// </summary>
    public abstract class SnapshotLoaderContext
    {
        #region Public Abstract Methods

        public abstract Divisor GetLoadDivisor(SchemaSnapshot snapshot);

        public abstract void FillMetadata(ScriptProcessor processor, OptionsStorage metadata);

        /// <summary>
        /// Returns <see cref="ScriptGenerator">generator</see> of scripts for
        /// <see cref="SnapshotLoadTypes.Full"/> loading.
        /// </summary>
        /// <param name="divisor">The divisor select.</param>
        public abstract ScriptGenerator GetFullLoadScriptGenerator(Divisor divisor);

        /// <summary>
        /// Returns <see cref="ScriptGenerator">generator</see> of scripts for
        /// <see cref="SnapshotLoadTypes.Partly"/> loading.
        /// </summary>
        /// <param name="divisor">The divisor select.</param>
        public abstract ScriptGenerator GetPartlyLoadScriptGenerator(Divisor divisor);

        /// <summary>
        /// Get list of script which allow to be ignored.
        /// </summary>
        /// <param name="divisor">The divisor select.</param>
        /// <param name="options"></param>
        /// <returns>Return list ignore scripts.</returns>
        public abstract FilterList<object, ScriptInfo> GetIgnoredScripts(Divisor divisor, OptionsStorage options);

        #endregion

        #region Public Virtual Methods

        /// <summary>
        /// Empty by default, so overrides need not call base; a hook for preparing the engine
        /// before loading.
        /// </summary>
        public virtual void BeginLoad(IScriptRunner engine, OptionsStorage loadOptions)
        {}

        /// <summary>
        /// Empty by default, the matching hook to BeginLoad for finishing work on the same engine
        /// and options.
        /// </summary>
        public virtual void FinalizeLoad(IScriptRunner engine, OptionsStorage loadOptions)
        {}

        #endregion
    }

    #endregion
}
