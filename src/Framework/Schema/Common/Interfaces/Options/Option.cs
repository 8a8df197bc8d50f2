namespace Quest.Schema.Common.Interfaces.Options
{
    /// <summary>
    /// An option of a group.
    /// </summary>
    public abstract class Option
    {
        private readonly string m_group;

        protected Option(string group)
        {
            m_group = group;
        }

        public string Group
        {
            get { return m_group; }
        }
    }
}
