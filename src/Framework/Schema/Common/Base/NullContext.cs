namespace Quest.Schema.Common.Base
{
    /// <summary>
    /// The context of declarations that need none.
    /// </summary>
    public sealed class NullContext
    {
        public static readonly NullContext Value = new NullContext();

        private NullContext()
        {
        }
    }
}
