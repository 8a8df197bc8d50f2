using System.Text;

namespace Quest.Schema.Common.Scripts.ScriptFormatter
{
    /// <summary>
    /// The SELECT or FROM part of a script, with the text added to it.
    /// </summary>
    public sealed class ScriptPart
    {
        private readonly StringBuilder m_text;

        private readonly string m_delimiter;

        internal ScriptPart(string mainPart, string delimiter)
        {
            m_text = new StringBuilder(mainPart);
            m_delimiter = delimiter;
        }

        public void AddSubPart(string subPart)
        {
            m_text.Append(m_delimiter).Append(subPart);
        }

        public string GetScript()
        {
            return m_text.ToString();
        }
    }
}
