using System.Linq;
using System.Text.RegularExpressions;

namespace Quest.Schema.Common.Scripts.ScriptFormatter
{
    /// <summary>
    /// Splits scripts into batches.
    /// </summary>
    public static class ScriptParseHelper
    {
        /// <summary>
        /// Splits a script into its batches, on the lines holding only <c>GO</c>.
        /// </summary>
        public static string[] SplitByDelemiter(string script)
        {
            return Regex.Split(script, @"^[ \t]*GO[ \t]*\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase)
                .Where(batch => batch.Trim().Length > 0).ToArray();
        }
    }
}
