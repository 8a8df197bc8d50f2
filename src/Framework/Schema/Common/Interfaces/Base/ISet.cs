namespace Quest.Schema.Common.Interfaces.Base
{
    /// <summary>
    /// The objects of a set by their index.
    /// </summary>
    public interface ISet<TIndex, TObject>
    {
        TObject GetDefaultObject();

        TObject GetObject(TIndex index);

        bool TryGetObject(TIndex index, out TObject value);
    }
}
