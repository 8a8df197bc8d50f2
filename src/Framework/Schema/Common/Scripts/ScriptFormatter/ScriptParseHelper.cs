using System.Text.RegularExpressions;

namespace Quest.Schema.Common.Scripts.ScriptFormatter
{
    /// <summary>
    /// Splits scripts into batches.
    /// </summary>
    public static class ScriptParseHelper
    {
        /// <summary>
        /// Splits a script into its batches, on the lines holding only <c>GO</c>; empty batches are kept,
        /// so that a script whose last line is <c>GO</c> still gives more than one batch.
        /// </summary>
        public static string[] SplitByDelemiter(string script)
        {
            return Regex.Split(script, @"^[ \t]*GO[ \t]*\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        }
    }
}
