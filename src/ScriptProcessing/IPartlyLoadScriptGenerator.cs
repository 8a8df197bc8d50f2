/*
 * Contract for a generator whose only member is Initialize, which receives a sequence of
 * GranularLoadSearchObj items.
 */
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Snapshot.Scripts;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Snapshot.Scripts.Declarations;
namespace Quest.Schema.Common.Snapshot.ScriptProcessing
{
	public interface IPartlyLoadScriptGenerator
	{
		void Initialize(IEnumerable<GranularLoadSearchObj> granularObjects);
	}
}
