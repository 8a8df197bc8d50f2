namespace Quest.Schema.Common.Interfaces.Options
{
    /// <summary>
    /// An option of a group.
    /// </summary>
    public abstract class Option
    {
        #region Fields

        private readonly string m_name;

        private readonly string m_group;

        #endregion

        #region Constructors

        protected Option(string name, string group)
        {
            m_name = name;
            m_group = group;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the option's stable key, under which a saved snapshot keeps its value.
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }

        public string Group
        {
            get { return m_group; }
        }

        #endregion
    }
}
