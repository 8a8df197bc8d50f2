using System.Collections.Generic;

namespace Quest.Schema.Common.Interfaces
{
    /// <summary>
    /// The schema object types of a platform by their type index, registered through <see cref="Quest.Shared.GlobalServices"/>.
    /// </summary>
    public class SchemaService
    {
        private readonly Dictionary<int, SchemaObjectType> m_types = new Dictionary<int, SchemaObjectType>();

        public Dictionary<int, SchemaObjectType> Types
        {
            get { return m_types; }
        }
    }
}
