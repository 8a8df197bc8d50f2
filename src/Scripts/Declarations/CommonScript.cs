/*
 * Declares a script whose file name and ignore-on-failure flag can vary by condition. When a
 * concrete TScript is initialized for a set of divisors, it receives the extractor from the
 * context plus the first file name and flag that match those divisors.
 */
using System;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Declarations.Base;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Scripts;
using Quest.Shared.Data;

namespace Quest.Schema.Common.Snapshot.Scripts.Declarations
{
    public class CommonScript<TDvsr, TScript, TContext> : CommonObjectBase<TDvsr, ScriptInfo, TScript, TContext>, ICommonScript<TDvsr>
        where TScript : Script, new()
        where TContext : ScriptContext<TDvsr>
    {
        readonly CommonContentCollection<TDvsr, string> m_scriptFileNames;
        /// <summary>
        /// Only true is ever stored here, either unconditionally or under a condition.
        /// </summary>
        readonly CommonContentCollection<TDvsr, bool> m_canIgnoreIfFail;

        public CommonScript()
        {
            m_scriptFileNames = new CommonContentCollection<TDvsr, string>(this, true);
            m_canIgnoreIfFail = new CommonContentCollection<TDvsr, bool>(this, true);
        }

        public void SetFileName(string fileName)
        {
            // Stores the name under the object's own Condition.
            SetFileName(Condition, fileName);
        }

        public void SetFileName(Condition<TDvsr> condition, string fileName)
        {
            // The suffix check is case-sensitive: "init" becomes "init.sql", "init.sql" stays
            // unchanged, and "INIT.SQL" becomes "INIT.SQL.sql". A null name throws here.
            if (!fileName.EndsWith(".sql"))
                fileName += ".sql";
            m_scriptFileNames.Add(condition, fileName);
        }

        public void CanIgnoreIfFail()
        {
            // Marks the script as ignorable for every divisor set, with no condition attached.
            m_canIgnoreIfFail.Add(true);
        }

        public void CanIgnoreIfFail(Condition<TDvsr> condition)
        {
            m_canIgnoreIfFail.Add(condition, true);
        }

        protected override void CustomInitialize(TScript concreteObj, TContext context, TDvsr[] divisors)
        {
            concreteObj.Extractor = context.Extractor;
            // The file name is the first one in the collection that matches the given divisors.
            concreteObj.ScriptFileName = m_scriptFileNames.GetFirstConcreteForDivisor(divisors);
            // The flag is resolved the same way, from the matching entries only.
            concreteObj.CanIgnoreIfFail = m_canIgnoreIfFail.GetFirstConcreteForDivisor(divisors);
        }
    }
}
