// Stand-in for the SQL Server connection (an IScriptRunner) that the library's callers hand in:
// SQL Server can't be had here, so the scripts run on SQLite through Microsoft.Data.Sqlite.
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;
using Quest.Shared.Data;

namespace Stubs
{
    /// <summary>
    /// Runs scripts on the SQLite database that its connection string names.
    /// </summary>
    public sealed class SqliteScriptRunner : IScriptRunner
    {
        private readonly SqliteConnection m_connection;

        public SqliteScriptRunner(string connectionString)
        {
            m_connection = new SqliteConnection(connectionString);
        }

        public string FriendlyName
        {
            get { return m_connection.DataSource; }
        }

        public bool IsConnectionOpen
        {
            get { return m_connection.State == ConnectionState.Open; }
        }

        public void OpenConnection()
        {
            m_connection.Open();
        }

        public void CloseConnection()
        {
            m_connection.Close();
        }

        public DbDataReader ExecuteReader(string sql)
        {
            SqliteCommand command = m_connection.CreateCommand();
            command.CommandText = sql;
            return command.ExecuteReader();
        }

        /// <summary>
        /// Runs a batch and returns a table for each of its results that has columns.
        /// </summary>
        public DataSet ExecuteDataAdapter(string sql)
        {
            var result = new DataSet();
            using (DbDataReader reader = ExecuteReader(sql))
            {
                while (!reader.IsClosed)
                {
                    var table = new DataTable();
                    table.Load(reader);
                    if (table.Columns.Count > 0)
                    {
                        result.Tables.Add(table);
                    }
                }
            }
            return result;
        }
    }
}
