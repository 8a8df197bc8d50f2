/*
 * Builds load-script text limited to the schema objects a caller asks for. Initialize first
 * normalizes the requested search objects and collects the distinct target type indexes. Each
 * always-loaded LoadScript keeps its full text as one script. A script that needs any of the
 * target types is split into expressions sized to the platform's maximum script length, with one
 * script produced per expression. GetScripts and GetScriptsCount read the dictionary that
 * Initialize fills, so they work only after Initialize has run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Scripts.ScriptFormatter;
using Quest.Schema.Common.Scripts.ScriptFormatter.Parts;
using Quest.Schema.Common.Snapshot.Descriptions;
using Quest.Schema.Common.Snapshot.Scripts.Declarations;
using Quest.Shared;

namespace Quest.Schema.Common.Snapshot.ScriptProcessing
{
    /// <summary>
    /// Generator for group of partly load scripts
    /// </summary>
    public sealed class PartlyLoadScriptGenerator : ScriptGenerator<LoadScript>, IPartlyLoadScriptGenerator
    {
        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ProviderPlatforms m_platform;

        /// <summary>
        /// Null until Initialize runs, and replaced on every call to it, together with
        /// m_scriptExpressions.
        /// </summary>
        private Dictionary<ScriptInfo, List<string>> m_completedScripts;

        /// <summary>
        /// For each partly loaded script, holds the OR of all the expressions its script parts were
        /// built from.
        /// </summary>
        private Dictionary<ScriptInfo, Expression<SearchLevels>> m_scriptExpressions;

        #endregion

        /// <summary>
        /// Constructs new instance of <see cref="PartlyLoadScriptGenerator"/>
        /// </summary>
        /// <param name="platform">User platform</param>
        /// <param name="scriptSet">Generator set of <see cref="LoadScript"/>es</param>
        public PartlyLoadScriptGenerator(ProviderPlatforms platform, ScriptSet<LoadScript> scriptSet)
            : base(scriptSet)
        {
            m_platform = platform;
        }

        /// <summary>
        /// Get platform of user
        /// </summary>
        public ProviderPlatforms Platform
        {
            [DebuggerStepThrough] get { return m_platform; }
        }

        /// <summary>
        /// Get enumerator of scripts
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<KeyValuePair<ScriptInfo, List<string>>> GetScripts()
        {
            return m_completedScripts;
        }

        /// <summary>
        /// Get count of scripts
        /// </summary>
        /// <returns>Count</returns>
        public override int GetScriptsCount()
        {
            return m_completedScripts.Count;
        }

        /// <summary>
        /// Initializes scripts group for schema objects interface
        /// </summary>
        public void Initialize(IEnumerable<GranularLoadSearchObj> granularObjects)
        {
            var schemaService = GlobalServices.Get<SchemaService>(Platform);
            var snapshotService = GlobalServices.Get<SnapshotService>(Platform);
            var granularSet = new List<GranularLoadSearchObj>();
            var filterTypeIndexes = new List<int>();
            foreach (GranularLoadSearchObj searchObj in granularObjects)
            {
                var type = schemaService.Types[searchObj.Levels.LastLevelTypeIndex];
                // Trailing levels are dropped while the last level's type is a child of the type
                // at the level before it, or of type index 0 when only one level remains. For
                // example, levels A/B whose B type is a child of A's type shrink to A.
                while (type.IsChild((searchObj.Levels.Count > 1) ? searchObj.Levels.GetLevelTypeIndex(searchObj.Levels.Count - 2) : 0))
                {
                    searchObj.Levels.RemoveLastLevel();
                    type = schemaService.Types[searchObj.Levels.LastLevelTypeIndex];
                }
                // A group type is replaced by one search object per member type index, and the
                // original object is not added.
                if (type.IsGroup)
                {
                    foreach (int typeIndex in type.Group.Indexes)
                    {
                        // Each member gets its own clone, so changing the last level's type does
                        // not affect the original levels or the other members.
                        SearchLevels newLevels = (SearchLevels)searchObj.Levels.Clone();
                        newLevels.ChangeLastLevelTypeIndex(typeIndex);
                        granularSet.Add(new GranularLoadSearchObj(newLevels, searchObj.Types));
                    }
                }
                else
                {
                    granularSet.Add(searchObj);
                }
            }
            // Collects distinct last-level type indexes, which NeedLoad uses below to decide
            // whether a script is needed.
            foreach (GranularLoadSearchObj searchObj in granularSet)
            {
                if (!filterTypeIndexes.Contains(searchObj.Levels.LastLevelTypeIndex))
                {
                    filterTypeIndexes.Add(searchObj.Levels.LastLevelTypeIndex);
                }
            }
            // ScriptCount is only the capacity. Scripts that are neither always loaded nor needed
            // by the filter get no entry, so the count can be lower.
            m_completedScripts = new Dictionary<ScriptInfo, List<string>>(ScriptCount);
            m_scriptExpressions = new Dictionary<ScriptInfo, Expression<SearchLevels>>(ScriptCount);
            foreach (LoadScript loadScript in GetLoadedScripts())
            {
                // Always-loaded scripts ignore the requested objects and get no stored expression.
                if (loadScript.IsAlwaysLoaded)
                {
                    m_completedScripts.Add(loadScript.Index, new List<string> { loadScript.GetScript() });
                }
                else if (loadScript.NeedLoad(filterTypeIndexes))
                {
                    var formatter = new ScriptPartsFormatter<IWhereScriptPart>();
                    loadScript.FillFormatter(formatter);
                    // This is the length left for the where part. For example, a 1500-character
                    // script without a where part and a maximum of 8000 leave 6500 characters per
                    // generated expression.
                    int maxLength = snapshotService.MaxLoadScriptLength - formatter.GetScript().Length;
                    var expressions = loadScript.GenerateExpressions(granularSet, maxLength);
                    m_scriptExpressions.Add(loadScript.Index, new MultiExpression<SearchLevels>(MultiExpressionType.Or, expressions));
                    var scriptStrings = new List<string>(expressions.Length);
                    foreach (Expression<SearchLevels> expression in expressions)
                    {
                        // A fresh formatter per expression means each resulting script carries
                        // only its own where part.
                        formatter = new ScriptPartsFormatter<IWhereScriptPart>();
                        loadScript.FillFormatter(formatter);
                        loadScript.FillFormatterWherePart(formatter, expression);
                        scriptStrings.Add(formatter.GetScript());
                    }
                    m_completedScripts.Add(loadScript.Index, scriptStrings);
                }
            }
        }
    }
}
