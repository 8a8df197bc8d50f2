namespace Quest.Schema.Common.Interfaces.Options
{
    /// <summary>
    /// An option whose value is of type <typeparamref name="T"/>.
    /// </summary>
    public sealed class Option<T> : Option
    {
        private readonly T m_defaultValue;

        public Option(string name, string group, T defaultValue)
            : base(name, group)
        {
            m_defaultValue = defaultValue;
        }

        public T DefaultValue
        {
            get { return m_defaultValue; }
        }
    }
}
