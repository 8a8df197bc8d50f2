namespace Quest.Schema.Common.Base
{
    /// <summary>
    /// A concrete object made from a declaration.
    /// </summary>
    public interface IConcreteObjectBase<TIndex>
    {
        TIndex Index { get; }
    }
}
