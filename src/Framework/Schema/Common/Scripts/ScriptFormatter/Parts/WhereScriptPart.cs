namespace Quest.Schema.Common.Scripts.ScriptFormatter.Parts
{
    /// <summary>
    /// A condition of the WHERE part whose text is its main part.
    /// </summary>
    public sealed class WhereScriptPart<T> : IWhereScriptPart
    {
        private T m_mainPart;

        public T MainPart
        {
            get { return m_mainPart; }
            set { m_mainPart = value; }
        }

        public string GetScript()
        {
            return ReferenceEquals(m_mainPart, null) ? null : m_mainPart.ToString();
        }
    }
}
