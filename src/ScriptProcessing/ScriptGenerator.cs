namespace Quest.Schema.Common.Snapshot.ScriptProcessing
{
	using System.Collections.Generic;
	using System.Diagnostics;
	using Quest.Schema.Common.Interfaces.Scripts;
	using Quest.Shared.Filtering;

	/// <summary>
	/// Provides methods and properties for generation scripts.
	/// </summary>
	public abstract class ScriptGenerator
	{
		#region Fields

#if DEBUG
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
#endif
		private FilterList<object, ScriptInfo> m_ignoredScripts;

		#endregion

		#region Properties

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ScriptGenerator"/> class.
		/// </summary>
		protected ScriptGenerator()
		{
			m_ignoredScripts = FilterList<object, ScriptInfo>.IncludeAll;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Determines whether script can be ignored if failure occured on execution.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public abstract bool CanIgnoreIfFail(ScriptInfo key);

		/// <summary>
		/// Gets the list of scripts which can be executed.
		/// </summary>
		/// <returns></returns>
		public abstract IEnumerable<KeyValuePair<ScriptInfo, List<string>>> GetScripts();

		/// <summary>
		/// Get count of on scripts to be executed.
		/// </summary>
		/// <returns></returns>
		public abstract int GetScriptsCount();

		/// <summary>
		/// Determines that script with a specified information is allowed to execute.
		/// </summary>
		/// <param name="scriptInfo"></param>
		/// <returns></returns>
		protected bool AllowScript(ScriptInfo scriptInfo)
		{
			return m_ignoredScripts.Allow(scriptInfo);
		}

		/// <summary>
		/// Specifies the list of ignored scripts.
		/// </summary>
		/// <param name="ignoredScripts"></param>
		public void SetIgnoreScripts(FilterList<object, ScriptInfo> ignoredScripts)
		{
			m_ignoredScripts = ignoredScripts ?? FilterList<object, ScriptInfo>.IncludeAll;
		}

		#endregion
	}
}
