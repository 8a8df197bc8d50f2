namespace Quest.Schema.Common.Interfaces.Base
{
    /// <summary>
    /// Makes the set of objects that hold for a divisor.
    /// </summary>
    public interface ISetGenerator<TDvsr, TIndex, TObject>
    {
        ISet<TIndex, TObject> GetSet(TDvsr divisor);
    }
}
