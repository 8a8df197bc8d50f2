/*
 * Holds a named table and its list of Field entries; the list is created empty in the constructor,
 * so Fields is not null until a caller assigns a list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quest.Schema.Common.Snapshot.AGFieldsStorage
{
    [Serializable]
    public sealed class Table
    {
        private List<Field> m_fields;

        public Table()
        {
            m_fields = new List<Field>();
        }

        public string Name { get; set; }

        public List<Field> Fields
        {
            [DebuggerStepThrough] get { return m_fields; }
            [DebuggerStepThrough] set { m_fields = value; }
        }
    }
}
