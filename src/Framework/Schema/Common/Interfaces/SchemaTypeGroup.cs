namespace Quest.Schema.Common.Interfaces
{
    /// <summary>
    /// The member types of a group type.
    /// </summary>
    public sealed class SchemaTypeGroup
    {
        private readonly int[] m_indexes;

        public SchemaTypeGroup(params int[] indexes)
        {
            m_indexes = indexes;
        }

        public int[] Indexes
        {
            get { return m_indexes; }
        }
    }
}
