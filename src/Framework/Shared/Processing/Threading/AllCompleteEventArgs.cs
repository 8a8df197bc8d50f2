using System;

namespace Quest.Shared.Processing.Threading
{
    /// <summary>
    /// The end of a run of the processes of keys <typeparamref name="T"/>.
    /// </summary>
    public sealed class AllCompleteEventArgs<T> : EventArgs
    {
        public readonly CompleteResult retVal;

        private readonly Exception m_exception;

        internal AllCompleteEventArgs(Exception exception)
        {
            retVal = ReferenceEquals(exception, null) ? CompleteResult.Success : CompleteResult.Fail;
            m_exception = exception;
        }

        /// <summary>
        /// Gets the exception of the first process that failed.
        /// </summary>
        public Exception GetException()
        {
            return m_exception;
        }
    }
}
