/*
 * Runs the scripts produced by a ScriptGenerator through an IScriptRunner and returns the results
 * as aggregate readers, DataTables or DataSets. GetDataReaders yields one DbDataReaderAggregate
 * per script. Each aggregate executes its SQL texts one after another, only as Read or
 * GetSchemaTable needs them, so several texts read as one row stream. GetDataTables copies each
 * aggregate's rows into a new table named after the script, and GetDataSets merges the tables from
 * a script's batches. All three are iterators that open the runner's connection if it was closed
 * and close it only when enumeration ends or is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Scripts.ScriptFormatter;
using Quest.Schema.Common.Snapshot.Scripts.Declarations;
using Quest.Shared.Data;

namespace Quest.Schema.Common.Snapshot.ScriptProcessing
{
    /// <summary>
    /// Script Processor
    /// </summary>
    public sealed class ScriptProcessor
    {

        /// <summary>
        /// Shared by every aggregate reader created here, so they all run on this runner's
        /// connection.
        /// </summary>
        private readonly IScriptRunner m_engine;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptProcessor"/> class.
        /// </summary>
        /// <param name="engine">The engine.</param>
        public ScriptProcessor(IScriptRunner engine)
        {
            if (Object.ReferenceEquals(engine, null))
            {
                throw new ArgumentNullException("engine");
            }
            m_engine = engine;
        }


        /// <summary>
        /// Gets the engine.
        /// </summary>
        /// <value> The engine.</value>
        public IScriptRunner Engine
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return m_engine; }
        }

        /// <summary>
        /// Gets a data table for each script of the generator
        /// </summary>
        /// <param name="generator">
        /// The script generator.
        /// </param>
        /// <returns>
        /// The <see cref="DataTable"/> data tables.
        /// </returns>
        public IEnumerable<KeyValuePair<ScriptInfo, DataTable>> GetDataTables(ScriptGenerator generator)
        {
            // As this is an iterator, the null check and the connection handling run on the first
            // MoveNext, not when the method is called.
            if (Object.ReferenceEquals(generator, null))
            {
                throw new ArgumentNullException("generator");
            }
            // Remembers whether the connection was already open, so only a connection opened here
            // is closed in the finally block.
            Boolean _opened = m_engine.IsConnectionOpen;
            if (!_opened)
            {
                m_engine.OpenConnection();
            }
            try
            {
                // The nested GetDataReaders sees the connection already open and leaves closing to
                // this method.
                foreach (DbDataReaderAggregate _reader in GetDataReaders(generator))
                {
                    DataTable _table;
                    try
                    {
                        // The aggregate's schema call runs its first text. Null means no reader
                        // was produced, for example no texts, no table, or an ignored failure, and
                        // nothing is yielded for that script.
                        _table = _reader.GetSchemaTable();
                        if (_table == null)
                        {
                            continue;
                        }
                        DataTable _schema = _table;
                        _table = new DataTable();
                        foreach (DataRow _column in _schema.Rows)
                        {
                            // One column per schema row, using its ColumnName and DataType; a
                            // duplicate name makes Add throw, which is handled by the catch below.
                            _table.Columns.Add((String)_column["ColumnName"], (Type)_column["DataType"]);
                        }
                        _table.TableName = _reader.ScriptInfo.Name;
                        // One buffer is reused for every row; Rows.Add copies the values into a
                        // new DataRow.
                        Object[] values = new Object[_table.Columns.Count];
                        // Read moves across all of the script's texts, but values are read by
                        // position only up to the first text's column count.
                        while (_reader.Read())
                        {
                            for (Int32 i = 0; i < _table.Columns.Count; i++)
                            {
                                values[i] = _reader.GetValue(i);
                            }
                            _table.Rows.Add(values);
                        }
                        // Accepting changes leaves the rows in the Unchanged state instead of
                        // Added.
                        _table.AcceptChanges();
                    }
                    catch (Exception ex)
                    {
                        // An ignorable script is skipped and produces no entry; any other failure
                        // is wrapped with the script name and the original message.
                        if (generator.CanIgnoreIfFail(_reader.ScriptInfo))
                        {
                            continue;
                        }
                        throw new SnapshotScriptException(String.Format("Script {0} failed. Error: {1}", _reader.ScriptInfo.Name, ex.Message), ex);
                    }
                    finally
                    {
                        // Runs on success, on skip and on failure, closing the aggregate and any
                        // inner reader it still holds.
                        _reader.Close();
                    }
                    // The yield sits after the try block because C# does not allow yield return
                    // inside a try that has a catch.
                    yield return new KeyValuePair<ScriptInfo, DataTable>(_reader.ScriptInfo, _table);
                }
            }
            finally
            {
                if (!_opened)
                {
                    m_engine.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Aggregate Reader
        /// </summary>
        public sealed class DbDataReaderAggregate : DbDataReader
        {
            /// <summary>
            /// Gets the scriptInfo.
            /// </summary>
            /// <value> The scriptInfo.</value>
            public ScriptInfo ScriptInfo
            {
                [System.Diagnostics.DebuggerStepThrough()]
                get { return m_scriptInfo; }
            }

            /// <summary>
            /// Identifies the script, used for the table name and in error messages.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly ScriptInfo m_scriptInfo;

            private readonly IScriptRunner m_engine;

            /// <summary>
            /// When true, a failing text ends the stream quietly instead of throwing.
            /// </summary>
            private readonly Boolean m_canIgnoreFail;

            /// <summary>
            /// SQL texts run in array order, one per NextReader call.
            /// </summary>
            private readonly String[] m_scripts;

            /// <summary>
            /// Reader over the current text's results. It is null before the first text, after a
            /// text that produced no table, and after closing.
            /// </summary>
            private DbDataReader m_currentReader;

            /// <summary>
            /// Index of the next text to run; it starts at 0, and -1 marks the aggregate as
            /// exhausted or closed, which IsClosed reports.
            /// </summary>
            private Int32 m_nextScriptIndex;

            /// <summary>
            /// Nothing runs here; the first text executes on the first GetSchemaTable or Read.
            /// </summary>
            public DbDataReaderAggregate(ScriptInfo scriptInfo, IScriptRunner engine, Boolean canIgnoreFail, String[] scripts)
            {
                m_scripts = scripts;
                m_scriptInfo = scriptInfo;
                m_engine = engine;
                m_canIgnoreFail = canIgnoreFail;
            }



            /// <summary>
            /// These forwarders need a current reader, so GetSchemaTable or Read must have moved
            /// onto a text first.
            /// </summary>
            public override String GetDataTypeName(Int32 ordinal)
            {
                return m_currentReader.GetDataTypeName(ordinal);
            }

            public override Type GetFieldType(Int32 ordinal)
            {
                return m_currentReader.GetFieldType(ordinal);
            }

            public override String GetName(Int32 ordinal)
            {
                return m_currentReader.GetName(ordinal);
            }

            public override int GetOrdinal(string name)
            {
                return m_currentReader.GetOrdinal(name);
            }

            /// <summary>
            /// Runs the first text lazily; the schema comes from whichever text is current, not
            /// from later ones.
            /// </summary>
            public override DataTable GetSchemaTable()
            {
                if (m_currentReader == null)
                {
                    NextReader();
                }
                if (m_currentReader != null)
                {
                    return m_currentReader.GetSchemaTable();
                }
                return null;
            }

            public override bool GetBoolean(Int32 ordinal)
            {
                return m_currentReader.GetBoolean(ordinal);
            }

            public override byte GetByte(Int32 ordinal)
            {
                return m_currentReader.GetByte(ordinal);
            }

            public override long GetBytes(Int32 ordinal, Int64 dataOffset, Byte[] buffer, Int32 bufferOffset, Int32 length)
            {
                return m_currentReader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
            }

            public override char GetChar(Int32 ordinal)
            {
                return m_currentReader.GetChar(ordinal);
            }

            public override long GetChars(Int32 ordinal, Int64 dataOffset, Char[] buffer, Int32 bufferOffset, Int32 length)
            {
                return m_currentReader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
            }

            public override DateTime GetDateTime(Int32 ordinal)
            {
                return m_currentReader.GetDateTime(ordinal);
            }

            public override decimal GetDecimal(Int32 ordinal)
            {
                return m_currentReader.GetDecimal(ordinal);
            }

            public override double GetDouble(Int32 ordinal)
            {
                return m_currentReader.GetDouble(ordinal);
            }

            public override float GetFloat(Int32 ordinal)
            {
                return m_currentReader.GetFloat(ordinal);
            }

            public override Guid GetGuid(Int32 ordinal)
            {
                return m_currentReader.GetGuid(ordinal);
            }

            public override Int16 GetInt16(Int32 ordinal)
            {
                return m_currentReader.GetInt16(ordinal);
            }

            public override Int32 GetInt32(Int32 ordinal)
            {
                return m_currentReader.GetInt32(ordinal);
            }

            public override Int64 GetInt64(Int32 ordinal)
            {
                return m_currentReader.GetInt64(ordinal);
            }

            public override String GetString(Int32 ordinal)
            {
                return m_currentReader.GetString(ordinal);
            }

            public override object GetValue(int ordinal)
            {
                return m_currentReader.GetValue(ordinal);
            }

            public override Type GetProviderSpecificFieldType(Int32 ordinal)
            {
                return m_currentReader.GetProviderSpecificFieldType(ordinal);
            }

            public override object GetProviderSpecificValue(Int32 ordinal)
            {
                return m_currentReader.GetProviderSpecificValue(ordinal);
            }

            public override Int32 GetProviderSpecificValues(object[] values)
            {
                return m_currentReader.GetProviderSpecificValues(values);
            }

            public override Int32 GetValues(object[] values)
            {
                return m_currentReader.GetValues(values);
            }

            public override bool IsDBNull(int ordinal)
            {
                return m_currentReader.IsDBNull(ordinal);
            }

            /// <summary>
            /// Sets the index to -1, so NextReader refuses any remaining texts; a closed aggregate
            /// cannot be resumed.
            /// </summary>
            public override void Close()
            {
                if (m_currentReader != null && !m_currentReader.IsClosed)
                {
                    m_currentReader.Close();
                }
                m_currentReader = null;
                m_nextScriptIndex = -1;
            }

            public override System.Collections.IEnumerator GetEnumerator()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Only one result stream is exposed; further result sets of an inner reader are not
            /// reachable through it.
            /// </summary>
            public override bool NextResult()
            {
                return false;
            }

            /// <summary>
            /// Moves to the next text whenever the current one is exhausted or produced no reader.
            /// For texts A (2 rows), B (0 rows) and C (1 row), three calls return true and the
            /// fourth returns false once NextReader runs out.
            /// </summary>
            public override bool Read()
            {
                while (true)
                {
                    if (m_currentReader != null && m_currentReader.Read())
                    {
                        return true;
                    }
                    if (!NextReader())
                    {
                        break;
                    }
                }
                return false;
            }

            public override int Depth
            {
                get { return m_currentReader.Depth; }
            }

            public override int FieldCount
            {
                get { return m_currentReader.FieldCount; }
            }

            public override bool HasRows
            {
                get { throw new NotSupportedException(); }
            }

            /// <summary>
            /// Reports closed only after exhaustion or Close; a fresh aggregate reports open.
            /// </summary>
            public override bool IsClosed
            {
                get { return m_nextScriptIndex < 0; }
            }

            public override int RecordsAffected
            {
                get { return 0; }
            }

            public override object this[int ordinal]
            {
                get { return m_currentReader[ordinal]; }
            }

            public override object this[string name]
            {
                get { return m_currentReader[name]; }
            }



            /// <summary>
            /// Closes the previous inner reader, then runs the next text. It returns true even when
            /// no reader resulted, and Read then keeps looping.
            /// </summary>
            private bool NextReader()
            {
                if (IsClosed)
                {
                    return false;
                }
                if (m_currentReader != null && !m_currentReader.IsClosed)
                {
                    m_currentReader.Close();
                }
                m_currentReader = null;
                // For two texts, the index goes 0, 1, then 2, which equals the length, so the
                // aggregate is marked exhausted.
                if (m_scripts.Length == m_nextScriptIndex)
                {
                    m_nextScriptIndex = -1;
                    return false;
                }
                String _script = m_scripts[m_nextScriptIndex++];
                try
                {
                    // A text that splits into a single batch is executed as a live reader with its
                    // original text; otherwise each batch runs through the data adapter.
                    String[] _batches = ScriptParseHelper.SplitByDelemiter(_script);
                    if (_batches.Length == 1)
                    {
                        m_currentReader = m_engine.ExecuteReader(_script);
                    }
                    else
                    {
                        DataTable _table = null;
                        foreach (String _batch in _batches)
                        {
                            DataSet _ds = m_engine.ExecuteDataAdapter(_batch);
                            // Only the first table of the first batch that returns any table is
                            // kept, and it is detached from its DataSet; the results of later
                            // batches are discarded.
                            if (_ds != null && _table == null && _ds.Tables.Count > 0)
                            {
                                _table = _ds.Tables[0];
                                _ds.Tables.Remove(_table);
                            }
                        }
                        if (_table != null)
                        {
                            // Reads from the in-memory table rather than from the connection.
                            m_currentReader = _table.CreateDataReader();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An ignorable failure closes the aggregate, so the remaining texts are
                    // skipped and Read returns false.
                    if (m_canIgnoreFail)
                    {
                        Close();
                        return false;
                    }
                    throw new SnapshotScriptException(String.Format("Script {0} failed. Error: {1}", m_scriptInfo.Name, ex.Message), ex);
                }
                return true;
            }
        }

        /// <summary>
        /// Gets an aggregate reader for each script of the generator
        /// </summary>
        /// <param name="generator">The script generator.</param>
        /// <returns>The aggregate readers.</returns>
        public IEnumerable<DbDataReaderAggregate> GetDataReaders(ScriptGenerator generator)
        {
            if (Object.ReferenceEquals(generator, null))
            {
                throw new ArgumentNullException("generator");
            }
            // The connection stays open while the caller holds each yielded aggregate, because the
            // texts run later during Read. Each aggregate must be read before this enumeration
            // completes or is disposed.
            Boolean _opened = m_engine.IsConnectionOpen;
            if (!_opened)
            {
                m_engine.OpenConnection();
            }
            try
            {
                foreach (KeyValuePair<ScriptInfo, List<String>> _script in generator.GetScripts())
                {
                    // CanIgnoreIfFail is asked once per script, and the text list is copied into
                    // an array.
                    yield return new DbDataReaderAggregate(_script.Key, m_engine, generator.CanIgnoreIfFail(_script.Key), _script.Value.ToArray());
                }
            }
            finally
            {
                if (!_opened)
                {
                    m_engine.CloseConnection();
                }
            }
        }


        /// <summary>
        /// Each script must provide exactly one text, which is then split into batches. Batch
        /// failures are not caught here and propagate to the caller.
        /// </summary>
        public IEnumerable<KeyValuePair<ScriptInfo, DataSet>> GetDataSets(ScriptGenerator generator)
        {
            if (Object.ReferenceEquals(generator, null))
            {
                throw new ArgumentNullException("generator");
            }
            Boolean _opened = m_engine.IsConnectionOpen;
            if (!_opened)
            {
                m_engine.OpenConnection();
            }
            try
            {
                foreach (KeyValuePair<ScriptInfo, List<String>> _script in generator.GetScripts())
                {
                    if (_script.Value.Count != 1)
                    {
                        // Throwing here ends the enumeration, and the finally block still closes a
                        // connection that was opened here.
                        throw new ApplicationException("This method accept only one query per script");
                    }
                    String[] _scriptBatches = ScriptParseHelper.SplitByDelemiter(_script.Value[0]);
                    DataSet result = null;
                    foreach (String x in _scriptBatches)
                    {
                        DataSet ds = m_engine.ExecuteDataAdapter(x);
                        if (ds == null)
                        {
                            continue;
                        }
                        // The first non-null DataSet becomes the result, and the tables of later
                        // ones are moved into it; if every batch returns null, the yielded value
                        // is null.
                        if (result == null)
                        {
                            result = ds;
                            continue;
                        }
                        // Always takes index 0 because each removal shifts the rest. The table is
                        // removed first because a DataTable can belong to only one DataSet at a
                        // time.
                        while (ds.Tables.Count > 0)
                        {
                            DataTable table = ds.Tables[0];
                            ds.Tables.Remove(table);
                            result.Tables.Add(table);
                        }
                    }
                    yield return new KeyValuePair<ScriptInfo, DataSet>(_script.Key, result);
                }
            }
            finally
            {
                if (!_opened)
                {
                    m_engine.CloseConnection();
                }
            }
        }
    }
}
