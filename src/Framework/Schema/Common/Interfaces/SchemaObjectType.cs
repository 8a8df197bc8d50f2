using System;

namespace Quest.Schema.Common.Interfaces
{
    /// <summary>
    /// A schema object type: a child that is loaded with its parent (a column with its table),
    /// a group that stands for its member types, or a plain type.
    /// </summary>
    public sealed class SchemaObjectType
    {
        #region Fields

        private readonly int[] m_parentTypeIndexes;

        private readonly SchemaTypeGroup m_group;

        #endregion

        #region Constructors

        /// <param name="parentTypeIndexes">The types this one is a child of.</param>
        public SchemaObjectType(params int[] parentTypeIndexes)
        {
            m_parentTypeIndexes = parentTypeIndexes;
        }

        public SchemaObjectType(SchemaTypeGroup group)
            : this()
        {
            m_group = group;
        }

        #endregion

        #region Properties

        public bool IsGroup
        {
            get { return !ReferenceEquals(m_group, null); }
        }

        public SchemaTypeGroup Group
        {
            get { return m_group; }
        }

        #endregion

        #region Methods

        public bool IsChild(int parentTypeIndex)
        {
            return Array.IndexOf(m_parentTypeIndexes, parentTypeIndex) >= 0;
        }

        #endregion
    }
}
