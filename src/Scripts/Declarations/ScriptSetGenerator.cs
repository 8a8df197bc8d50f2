/*
 * Specializes SetGeneratorBase for scripts keyed by ScriptInfo, whose CommonScript definitions
 * yield concrete Script objects collected in a ScriptSet. Both constructors pass the shared script
 * context to the base, and one of them also passes an initial capacity. GetCommonScript returns a
 * registered definition through the ICommonScript interface.
 */
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Scripts;

namespace Quest.Schema.Common.Snapshot.Scripts.Declarations
{
    public class ScriptSetGenerator<TDvsr, TSet, TCommonObject, TObject, TContext> : SetGeneratorBase<TDvsr, TSet, ScriptInfo, TCommonObject, TObject, TContext>, IScriptSetGenerator<TDvsr>, ICommonObjectContainer<TDvsr, ScriptInfo>
        where TDvsr : Divisor
        where TSet : ScriptSet<TObject>, new()
        where TCommonObject : CommonScript<TDvsr, TObject, TContext>, new()
        where TObject : Script, new()
        where TContext : ScriptContext<TDvsr>
    {
        public ScriptSetGenerator(int capacity, TContext context)
            : base(capacity, context)
        {
        }

        public ScriptSetGenerator(TContext context)
            : base(context)
        {
        }

        public ICommonScript<TDvsr> GetCommonScript(ScriptInfo info)
        {
            return GetCommonObject(info);
        }
    }
}
