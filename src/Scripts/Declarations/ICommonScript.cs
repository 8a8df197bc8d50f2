/*
 * Declares the settings contract for one script and for the container that hands out one per
 * ScriptInfo. The file name and the can-ignore-if-fail flag can each be set plainly or together
 * with a Condition<TDvsr>.
 */
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Snapshot.Scripts;

namespace Quest.Schema.Common.Snapshot.Scripts.Declarations
{
	public interface ICommonScript<TDvsr>
	{
		void SetFileName(string fileName);
		void SetFileName(Condition<TDvsr> condition, string fileName);

		void CanIgnoreIfFail();
		void CanIgnoreIfFail(Condition<TDvsr> condition);
	}
	public interface IScriptSetGenerator<TDvsr> : ICommonObjectContainer<TDvsr, ScriptInfo>
	{
		ICommonScript<TDvsr> GetCommonScript(ScriptInfo info);
	}
}
