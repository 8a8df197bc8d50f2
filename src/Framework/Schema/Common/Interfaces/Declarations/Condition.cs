using System;

namespace Quest.Schema.Common.Interfaces.Declarations
{
    /// <summary>
    /// A predicate over divisors: a declaration holds only where its condition holds for the divisors asked.
    /// A <c>null</c> condition holds for all divisors.
    /// </summary>
    /// <typeparam name="TDvsr">The type of the divisor.</typeparam>
    public sealed class Condition<TDvsr>
    {
        #region Fields

        private readonly Predicate<TDvsr> m_predicate;

        #endregion

        #region Constructors

        public Condition(Predicate<TDvsr> predicate)
        {
            if (ReferenceEquals(predicate, null))
            {
                throw new ArgumentNullException("predicate");
            }
            m_predicate = predicate;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the condition holds for one of the divisors (a <c>null</c> condition always holds).
        /// </summary>
        public static bool Holds(Condition<TDvsr> condition, TDvsr[] divisors)
        {
            return ReferenceEquals(condition, null) || Array.Exists(divisors, condition.m_predicate);
        }

        #endregion
    }
}
