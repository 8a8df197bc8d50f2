namespace Quest.Schema.Common.Interfaces.Declarations.Base
{
    /// <summary>
    /// A declaration that holds under a condition.
    /// </summary>
    /// <typeparam name="TDvsr">The type of the divisor.</typeparam>
    public interface ICommonObject<TDvsr>
    {
        Condition<TDvsr> Condition { get; }
    }
}
