using Quest.Schema.Common.Interfaces.Declarations;

namespace Quest.Schema.Common.Base
{
    /// <summary>
    /// Takes declarations of objects by their index.
    /// </summary>
    public interface ICommonObjectContainer<TDvsr, TIndex>
    {
        void AddCommonObject(Condition<TDvsr> condition, TIndex index);
    }
}
