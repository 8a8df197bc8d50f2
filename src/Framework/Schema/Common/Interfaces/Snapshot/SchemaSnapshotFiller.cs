using System;
using System.Data;
using System.Data.Common;
using Quest.Shared.Processing;

namespace Quest.Schema.Common.Interfaces.Snapshot
{
    /// <summary>
    /// Adds tables to a snapshot.
    /// </summary>
    public sealed class SchemaSnapshotFiller
    {
        #region Fields

        private readonly SchemaSnapshot m_snapshot;

        #endregion

        #region Constructors

        internal SchemaSnapshotFiller(SchemaSnapshot snapshot)
        {
            m_snapshot = snapshot;
        }

        #endregion

        #region Properties

        public SchemaSnapshot Snapshot
        {
            get { return m_snapshot; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the rows of <paramref name="reader"/> into a table named <paramref name="name"/> until the callback aborts;
        /// a reader without a result (its script failed and may be ignored) adds no table.
        /// </summary>
        public void Add(ICallBack callback, string name, DbDataReader reader)
        {
            DataTable schema = reader.GetSchemaTable();
            if (ReferenceEquals(schema, null))
            {
                return;
            }
            var table = new DataTable(name);
            foreach (DataRow column in schema.Rows)
            {
                table.Columns.Add((string)column["ColumnName"], (Type)column["DataType"]);
            }
            var values = new object[table.Columns.Count];
            while (!callback.IsAborted && reader.Read())
            {
                reader.GetValues(values);
                table.Rows.Add(values);
            }
            Add(callback, table);
        }

        public void Add(ICallBack callback, DataTable table)
        {
            m_snapshot.Data.Tables.Add(table);
        }

        #endregion
    }
}
