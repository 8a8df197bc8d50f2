namespace Quest.Schema.Common.Interfaces.Snapshot.Data.Structure
{
    /// <summary>
    /// Marks the caller's classes that describe the fields of a table.
    /// </summary>
    public interface IFieldIndexes
    {
    }
}
