using System;

namespace Quest.Shared.Memorizing
{
    /// <summary>
    /// Makes its value once, on first use, on whichever thread asks first.
    /// </summary>
    public sealed class ThreadSafeObjectHolder<T>
    {
        private readonly Lazy<T> m_value;

        public ThreadSafeObjectHolder(Func<T> factory)
        {
            m_value = new Lazy<T>(factory, true);
        }

        public T Value
        {
            get { return m_value.Value; }
        }
    }
}
