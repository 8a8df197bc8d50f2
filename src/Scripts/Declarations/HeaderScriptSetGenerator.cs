/*
 * Script-set generator for header scripts. Unlike the load generator, it uses plain CommonScript
 * entries and has no ISetGenerator view.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Scripts;
using Quest.Schema.Common.Interfaces.Base;
using Quest.Schema.Common.Interfaces.Snapshot.Scripts;
using Script = Quest.Schema.Common.Snapshot.Scripts.Declarations.Script;
namespace Quest.Schema.Common.Snapshot.Scripts.Declarations
{
	public sealed class HeaderScriptSetGenerator<TDvsr> : ScriptSetGenerator<TDvsr, ScriptSet<Script>, CommonScript<TDvsr, Script, ScriptContext<TDvsr>>, Script, ScriptContext<TDvsr>> where TDvsr : Divisor
	{
		public HeaderScriptSetGenerator(ScriptContext<TDvsr> context) : base(context)
		{
		}
		public HeaderScriptSetGenerator(int capacity, ScriptContext<TDvsr> context) : base(capacity, context)
		{
		}
	}
}
