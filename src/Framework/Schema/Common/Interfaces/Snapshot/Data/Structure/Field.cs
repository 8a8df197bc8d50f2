namespace Quest.Schema.Common.Interfaces.Snapshot.Data.Structure
{
    /// <summary>
    /// A field of type <typeparamref name="T"/> of the table that <typeparamref name="TFieldIndexes"/> describes.
    /// </summary>
    public class Field<T, TFieldIndexes> where TFieldIndexes : IFieldIndexes
    {
    }
}
