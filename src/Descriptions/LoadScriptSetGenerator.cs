/*
 * Script-set generator for load scripts that builds ScriptSet<LoadScript> from
 * CommonLoadScript<TDvsr> entries over a ScriptContext. Both constructors pass their arguments
 * straight to the base.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Base;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Scripts;
using Quest.Schema.Common.Snapshot.Scripts.Declarations;
using Quest.Schema.Common.Scripts;

namespace Quest.Schema.Common.Snapshot.Descriptions
{
	public sealed class LoadScriptSetGenerator<TDvsr> : ScriptSetGenerator<TDvsr, ScriptSet<LoadScript>, CommonLoadScript<TDvsr>, LoadScript, ScriptContext<TDvsr>>, ISetGenerator<TDvsr, ScriptInfo, Script> where TDvsr : Divisor
	{
		public LoadScriptSetGenerator(ScriptContext<TDvsr> context) : base (context)
		{
		}

		public LoadScriptSetGenerator(int capacity, ScriptContext<TDvsr> context) : base(capacity, context)
		{
		}

		/// <summary>
		/// This explicit implementation lets the generator be used through ISetGenerator&lt;TDvsr,
		/// ScriptInfo, Script&gt;. It forwards to the base GetSet for the same divisor and returns
		/// the result as the interface's set type.
		/// </summary>
		ISet<ScriptInfo, Script> ISetGenerator<TDvsr, ScriptInfo, Script>.GetSet(TDvsr divisor)
		{
			return base.GetSet(divisor);
		}
	}
}
