namespace Quest.Schema.Common.Interfaces
{
    /// <summary>
    /// An object known by an index and a name.
    /// </summary>
    public interface INamedIndex
    {
        object Index { get; }

        string Name { get; }
    }
}
