using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using Quest.Schema.Common.Snapshot.ScriptProcessing;

namespace Quest.Schema.Common.Snapshot.ScriptProcessing
{
    /// <summary>
    /// That exception will occur, if error occurs during executing snapshot scripts on database
    /// </summary>
    [Serializable]
    public sealed class SnapshotScriptException : Exception
    {
        /// <summary>
        /// Construct new instance of <see cref="SnapshotScriptException"/> with defined data
        /// </summary>
        /// <param name="message">Message describes an error</param>
        /// <param name="innerException">Inner error</param>
        public SnapshotScriptException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor. The runtime uses it to rebuild the exception from
        /// SerializationInfo, so keep it while the class is marked Serializable.
        /// </summary>
        protected SnapshotScriptException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
