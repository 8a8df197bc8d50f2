namespace Quest.Schema.Common.Interfaces.Tree.Search
{
    /// <summary>
    /// A level of a search path: the name or id of an object and the index of its type.
    /// </summary>
    public sealed class SearchLevel<T>
    {
        private readonly T m_index;

        private readonly int m_typeIndex;

        public SearchLevel(T index, int typeIndex)
        {
            m_index = index;
            m_typeIndex = typeIndex;
        }

        public T Index
        {
            get { return m_index; }
        }

        public int TypeIndex
        {
            get { return m_typeIndex; }
        }
    }
}
