using System.Data;
using System.Data.Common;

namespace Quest.Shared.Data
{
    /// <summary>
    /// A connection to a database server that runs scripts; its caller hands it in.
    /// </summary>
    public interface IScriptRunner
    {
        string FriendlyName { get; }

        /// <summary>
        /// Callers open the connection only when this is false, and close only a connection they
        /// opened themselves.
        /// </summary>
        bool IsConnectionOpen { get; }

        void OpenConnection();

        void CloseConnection();

        /// <summary>
        /// Runs a batch and returns a reader over its results.
        /// </summary>
        DbDataReader ExecuteReader(string sql);

        /// <summary>
        /// Runs a batch and returns every result of it as a table.
        /// </summary>
        DataSet ExecuteDataAdapter(string sql);
    }
}
