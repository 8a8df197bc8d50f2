/*
 * Splits a SELECT script into what precedes SELECT, the SELECT list, the FROM part, the WHERE
 * condition and the tail, so that callers can append columns, FROM text and conditions; GetScript
 * then joins the parts back. ReadFromString sets every field, so it must run before GetScript or
 * the part properties are used. The keyword search skips text inside brackets and quotes, so the
 * keywords of nested subqueries are not taken for the script's own.
 */
using System;
using Quest.Schema.Common.Scripts.ScriptFormatter.Parts;

namespace Quest.Schema.Common.Scripts.ScriptFormatter
{
    /// <summary>
    /// Splits a SELECT script into its SELECT, FROM and WHERE parts, and joins them back.
    /// </summary>
    public sealed class ScriptPartsFormatter<TWhere> where TWhere : IWhereScriptPart
    {
        #region Fields

        private string m_head;

        private ScriptPart m_selectPart;

        private ScriptPart m_fromPart;

        private WherePart<TWhere> m_where;

        private string m_tail;

        #endregion

        #region Properties

        public ScriptPart SelectPart
        {
            get { return m_selectPart; }
        }

        public ScriptPart FromPart
        {
            get { return m_fromPart; }
        }

        public WherePart<TWhere> Where
        {
            get { return m_where; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the parts of a script: what stands before SELECT, the SELECT list, the FROM part,
        /// the WHERE condition and what follows it (GROUP BY, HAVING, ORDER BY, UNION).
        /// </summary>
        public void ReadFromString(string script)
        {
            // Trailing semicolons are dropped so that the WHERE and tail text that GetScript
            // appends does not follow the end of the statement.
            script = script.TrimEnd().TrimEnd(';');
            int select = FindKeyword(script, 0, "SELECT");
            int from = select < 0 ? -1 : FindKeyword(script, select, "FROM");
            if (from < 0)
            {
                throw new ArgumentException("Not a SELECT ... FROM script.", "script");
            }
            // The tail is searched from FROM on, and WHERE only before the tail, so a WHERE after
            // UNION is left in the tail.
            int tail = FindKeyword(script, from, "GROUP", "HAVING", "ORDER", "UNION");
            int where = FindKeyword(tail < 0 ? script : script.Substring(0, tail), from, "WHERE");
            int fromEnd = where >= 0 ? where : (tail >= 0 ? tail : script.Length);
            int whereEnd = tail >= 0 ? tail : script.Length;
            m_head = script.Substring(0, select);
            // The offsets 6, 4 and 5 are the lengths of SELECT, FROM and WHERE. For "SELECT a FROM
            // t WHERE x=1", select is 0, from is 9 and where is 16, which gives the parts "a", "t"
            // and "x=1".
            m_selectPart = new ScriptPart(script.Substring(select + 6, from - select - 6).Trim(), ", ");
            m_fromPart = new ScriptPart(script.Substring(from + 4, fromEnd - from - 4).Trim(), "\n");
            m_where = new WherePart<TWhere>(where < 0 ? null : script.Substring(where + 5, whereEnd - where - 5).Trim());
            // A newline is put before the tail so that it starts on a line after the WHERE part.
            m_tail = tail < 0 ? string.Empty : "\n" + script.Substring(tail);
        }

        public string GetScript()
        {
            string where = m_where.GetScript();
            return m_head + "SELECT " + m_selectPart.GetScript() + "\nFROM " + m_fromPart.GetScript()
                + (ReferenceEquals(where, null) ? string.Empty : "\nWHERE " + where) + m_tail;
        }

        /// <summary>
        /// Finds the first of the keywords from <paramref name="start"/> on that stands outside brackets and quotes.
        /// </summary>
        private static int FindKeyword(string script, int start, params string[] keywords)
        {
            int depth = 0;
            char quote = '\0';
            for (int i = start; i < script.Length; i++)
            {
                char c = script[i];
                if (quote != '\0')
                {
                    // Inside quotes every character is skipped up to the closing one. A doubled
                    // quote closes and reopens the quote, so the quote still ends in the right
                    // place.
                    quote = c == quote ? '\0' : quote;
                    continue;
                }
                switch (c)
                {
                    case '\'':
                    case '"':
                        quote = c;
                        continue;
                    case '[':
                        quote = ']';
                        continue;
                    case '(':
                        depth++;
                        continue;
                    case ')':
                        depth--;
                        continue;
                }
                // A match must start a word at depth 0, and the test below makes it end one, so
                // FROMDATE is not taken for FROM.
                if (depth != 0 || (i > 0 && IsWordChar(script[i - 1])))
                {
                    continue;
                }
                foreach (string keyword in keywords)
                {
                    if (string.Compare(script, i, keyword, 0, keyword.Length, StringComparison.OrdinalIgnoreCase) == 0
                        && (i + keyword.Length == script.Length || !IsWordChar(script[i + keyword.Length])))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        private static bool IsWordChar(char c)
        {
            // The characters @, # and $ count as word characters, so names such as @from do not
            // match a keyword.
            return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';
        }

        #endregion
    }
}
