namespace Quest.Schema.Common.Base
{
    /// <summary>
    /// Gives the setter that fills the declaration of an index.
    /// </summary>
    public interface ISetGeneratorFiller<TIndex, TSetter>
    {
        /// <summary>
        /// One class may implement this for several setter types. Callers choose one by casting to
        /// the interface.
        /// </summary>
        TSetter GetSetter(TIndex index);
    }
}
