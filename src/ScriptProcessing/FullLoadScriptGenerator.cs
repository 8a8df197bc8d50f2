using System.Collections.Generic;
using System.Linq;

using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Snapshot.Scripts.Declarations;

namespace Quest.Schema.Common.Snapshot.ScriptProcessing
{
    /// <summary>
    /// Generator for group of full load scripts: every allowed script of the set, with its text
    /// </summary>
    /// <typeparam name="TScript">Type of Internal <see cref="Script"/></typeparam>
    public sealed class FullLoadScriptGenerator<TScript> : ScriptGenerator<TScript>
        where TScript : Script
    {
        /// <summary>
        /// Constructs new instance of <see cref="FullLoadScriptGenerator{TScript}"/>
        /// </summary>
        /// <param name="scriptSet">Generator set of scripts</param>
        public FullLoadScriptGenerator(ScriptSet<TScript> scriptSet)
            : base(scriptSet)
        {
        }

        /// <summary>
        /// Get enumerator of scripts
        /// </summary>
        public override IEnumerable<KeyValuePair<ScriptInfo, List<string>>> GetScripts()
        {
            foreach (TScript script in GetLoadedScripts())
            {
                // Each script becomes a one-element list, because a full load never splits a
                // script into several texts.
                yield return new KeyValuePair<ScriptInfo, List<string>>(script.Index, new List<string> { script.GetScript() });
            }
        }

        /// <summary>
        /// Get count of scripts
        /// </summary>
        public override int GetScriptsCount()
        {
            // Counts the loaded scripts directly, without calling GetScript on each, and gives the
            // same number GetScripts yields.
            return GetLoadedScripts().Count();
        }
    }
}
