using Quest.Schema.Common.Interfaces.Tree.Search;

namespace Quest.Schema.Common.Interfaces.Snapshot
{
    /// <summary>
    /// An object that a partial load reads: its path of levels and how each level's name is matched.
    /// </summary>
    public sealed class GranularLoadSearchObj
    {
        private readonly SearchLevels m_levels;

        private readonly NameTypes[] m_types;

        public GranularLoadSearchObj(SearchLevels levels, NameTypes[] types)
        {
            m_levels = levels;
            m_types = types;
        }

        public SearchLevels Levels
        {
            get { return m_levels; }
        }

        public NameTypes[] Types
        {
            get { return m_types; }
        }
    }
}
