/*
 * Exposes a set of one Script subtype through the ISet<ScriptInfo, Script> view by delegating to
 * the typed lookups.
 */
namespace Quest.Schema.Common.Snapshot.Scripts.Declarations
{
	using Quest.Schema.Common.Base;
	using Quest.Schema.Common.Interfaces.Base;
	using Quest.Schema.Common.Interfaces.Scripts;

	/// <summary>
	/// Defines a script set.
	/// </summary>
	public class ScriptSet<TScript> : Set<ScriptInfo, TScript>, ISet<ScriptInfo, Script>
		where TScript : Script
	{
		#region Methods

		Script ISet<ScriptInfo, Script>.GetDefaultObject()
		{
			// This view has no default object and always returns null.
			return null;
		}

		Script ISet<ScriptInfo, Script>.GetObject(ScriptInfo index)
		{
			return GetObject(index);
		}

		bool ISet<ScriptInfo, Script>.TryGetObject(ScriptInfo index, out Script value)
		{
			// An out parameter needs an exact type, so the typed result passes through a
			// temporary.
			TScript tmpValue;
			bool result = TryGetObject(index, out tmpValue);
			value = tmpValue;
			return result;
		}

		#endregion
	}
}
