using Quest.Schema.Common.Interfaces.Declarations;

namespace Quest.Schema.Common.Base
{
    /// <summary>
    /// A declaration known by its index that makes a concrete object for the divisors asked.
    /// </summary>
    public interface ICommonObjectBase<TDvsr, TIndex, out TConcrete, TContext>
    {
        TIndex Index { get; }

        void Initialize(Condition<TDvsr> condition, TIndex index);

        TConcrete GetConcreteObject(TContext context, params TDvsr[] divisors);
    }
}
