using System;

namespace Quest.Shared
{
    /// <summary>
    /// Carries an exception (and its call stack) raised on another thread or caught earlier.
    /// </summary>
    [Serializable]
    public sealed class CallStackSaverException : Exception
    {
        public CallStackSaverException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
