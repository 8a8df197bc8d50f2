namespace Quest.Schema.Common.Interfaces
{
    /// <summary>
    /// Base of the filters (server version, edition) that select which declarations apply.
    /// </summary>
    public abstract class Divisor
    {
    }
}
