namespace Quest.Schema.Common.Interfaces.Scripts
{
    /// <summary>
    /// Identifies a script (and the table that it fills) by an index and a name.
    /// </summary>
    public class ScriptInfo
    {
        #region Fields

        private readonly int m_index;

        private readonly string m_name;

        #endregion

        #region Constructors

        public ScriptInfo(int index, string name)
        {
            m_index = index;
            m_name = name;
        }

        #endregion

        #region Properties

        public int Index
        {
            get { return m_index; }
        }

        public string Name
        {
            get { return m_name; }
        }

        #endregion
    }
}
