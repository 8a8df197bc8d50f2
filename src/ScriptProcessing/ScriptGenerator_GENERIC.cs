using System;
using System.Collections.Generic;
using System.Linq;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Snapshot.Scripts.Declarations;
using Quest.Shared;

namespace Quest.Schema.Common.Snapshot.ScriptProcessing
{
    /// <summary>
    /// Objet with a list of <see cref="Script"/>
    /// </summary>
    /// <typeparam name="TScript">
    /// Type of Internal <see cref="Script"/>
    /// </typeparam>
    public abstract class ScriptGenerator<TScript>
        : ScriptGenerator
        where TScript : Script
    {
        /// <summary>
        /// <see cref="Scripts.Declarations.ScriptSet{TScript}"/> associated with current
        /// </summary>
        private readonly ScriptSet<TScript> m_scriptSet;

        /// <summary>
        /// Initializes a new instance of the ScriptGenerator{TScript} class.
        /// </summary>
        /// <param name="scriptSet">
        ///  Construct instance based on script set
        /// </param>
        protected ScriptGenerator(ScriptSet<TScript> scriptSet)
        {
            // Rejecting null here lets ScriptSet, ScriptCount and the methods below use
            // m_scriptSet without checks. The field is readonly, so it stays non-null.
            if (scriptSet == null)
            {
                throw new ArgumentNullException("scriptSet");
            }
            m_scriptSet = scriptSet;
        }

        #region Properties


        /// <summary>
        /// Gets the script set.
        /// </summary>
        /// <value> The script set.</value>
        public ScriptSet<TScript> ScriptSet
        {[System.Diagnostics.DebuggerStepThrough()] get { return m_scriptSet; } }

        /// <summary>
        /// Gets the script count.
        /// </summary>
        /// <value> The script count.</value>
        public int ScriptCount
        {[System.Diagnostics.DebuggerStepThrough()] get { return m_scriptSet.Count; } }


        #endregion

        #region Methods


        /// <summary>
        /// Indicates whether a failure of the script can be ignored
        /// </summary>
        /// <param name="key">
        /// The script info.
        /// </param>
        /// <returns>
        /// True if script fails are ignored
        /// </returns>
        public sealed override bool CanIgnoreIfFail(ScriptInfo key)
        {
            // The flag is read from the script stored under key in this set. Sealing the override
            // keeps derived generators from taking it from anywhere else.
            var script = m_scriptSet.GetObject(key);
            return script.CanIgnoreIfFail;
        }

        #endregion


        /// <summary>
        /// Gets the scripts of the set that are allowed
        /// </summary>
        /// <returns>The allowed scripts.</returns>
        protected IEnumerable<TScript> GetLoadedScripts()
        {
            // This iterator is lazy, so AllowScript runs for each script during enumeration, not
            // when GetLoadedScripts is called. Each new enumeration checks the filter again, and
            // the set's own order is kept. An empty set yields nothing.
            foreach (TScript script in m_scriptSet)
            {
                if (!AllowScript(script.Index))
                {
                    continue;
                }
                yield return script;
            }
        }
    }
}
