/*
 * Describes one declared script. Its index and name come from the ScriptInfo held as Index, and
 * its text is read from resources through the assigned extractor and file name. The explicit
 * INamedIndex members forward to Index, so code that sees only that interface gets the info's
 * index and name. The script generator reads CanIgnoreIfFail to decide whether a failure of this
 * script is skipped.
 */
using System;
using System.Diagnostics;
using Quest.Schema.Common.Base;
using System.Diagnostics.CodeAnalysis;
using Quest.Schema.Common.Interfaces;
using Quest.Shared;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Base.Attributes;
using Quest.Shared.Base;
using Quest.Shared.Dictionary;
using Quest.Shared.Utils;
using Quest.Schema.Common.Interfaces.Infos;
using Quest.Schema.Common.Interfaces.Types;
using Quest.Shared.Reflection;
using Quest.Shared.Resources;



namespace Quest.Schema.Common.Snapshot.Scripts.Declarations
{
    public class Script :  ConcreteObjectBase<ScriptInfo>, INamedIndex
    {

        /// <summary>
        /// Returns the index stored inside the ScriptInfo, not the ScriptInfo itself.
        /// </summary>
        object INamedIndex.Index
        {
            get
            {
                return Index.Index;
            }
        }

        string INamedIndex.Name
        {
            get
            {
                return Index.Name;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Boolean m_canIgnoreIfFail;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String m_scriptFileName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ResourceFileExtractor m_extractor;

        public String ScriptFileName
        {
            [DebuggerStepThrough()]
            get { return m_scriptFileName; }
            [DebuggerStepThrough()]
            set { m_scriptFileName = value; }
        }

        public ResourceFileExtractor Extractor
        {
            [DebuggerStepThrough()]
            get { return m_extractor; }
            [DebuggerStepThrough()]
            set { m_extractor = value; }
        }

        /// <summary>
        /// False by default, so a failing script raises an error unless this is set.
        /// </summary>
        public Boolean CanIgnoreIfFail
        {
            [DebuggerStepThrough()]
            get { return m_canIgnoreIfFail; }
            [DebuggerStepThrough()]
            set { m_canIgnoreIfFail = value; }
        }

        /// <summary>
        /// Reads the text from resources on every call with no caching, so Extractor and
        /// ScriptFileName must be set first; it is virtual so subclasses can supply the text
        /// another way.
        /// </summary>
        public virtual String GetScript()
        {
            return m_extractor.ReadFileFromRes(m_scriptFileName);
        }
    }
}
