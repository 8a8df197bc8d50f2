/*
 * Holds the divisor-dependent parts of a load script definition: granular expressions, extra
 * select-column text and extra from-clause text. Each part is stored together with the Condition
 * under which it applies. The overloads that take no condition use the object's own Condition
 * property. When a concrete LoadScript is built for a set of divisors, CustomInitialize copies the
 * first matching column and from extensions into it, plus every matching granular expression.
 */
using Quest.Schema.Common.Interfaces.Declarations.Base;
using Quest.Schema.Common.Scripts;
using Quest.Schema.Common.Snapshot.Scripts.Declarations;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;

namespace Quest.Schema.Common.Snapshot.Descriptions
{
    public sealed class CommonLoadScript<TDvsr> : CommonScript<TDvsr, LoadScript, ScriptContext<TDvsr>>
        where TDvsr : Divisor
    {
        private readonly CommonContentCollection<TDvsr, GranularExpression> m_granularTypeExpressions;
        private readonly CommonContentCollection<TDvsr, string> m_columnExtensions, m_fromExtensions;

        public CommonLoadScript()
        {
            // The granular collection is created with false, unlike the two extension collections,
            // and is read with GetConcreteForDivisor, so all matching expressions are kept rather
            // than only the first.
            m_granularTypeExpressions = new CommonContentCollection<TDvsr, GranularExpression>(this, false);
            m_columnExtensions = new CommonContentCollection<TDvsr, string>(this, true);
            m_fromExtensions = new CommonContentCollection<TDvsr, string>(this, true);
        }

        public void SetColumnExtension(string extension)
        {
            SetColumnExtension(Condition, extension);
        }

        public void SetFromExtension(string extension)
        {
            SetFromExtension(Condition, extension);
        }

        public void AddGranularExpression(GranularExpression expression)
        {
            AddGranularExpression(Condition, expression);
        }

        public void AddGranularExpression(Condition<TDvsr> condition, GranularExpression expression)
        {
            m_granularTypeExpressions.Add(condition, expression);
        }

        public void AddGranularExpression(Condition<TDvsr> condition, GenerateExpressionDelegate method, int type)
        {
            m_granularTypeExpressions.Add(condition, new GranularTypedExpression(method, type));
        }

        public void SetColumnExtension(Condition<TDvsr> condition, string extension)
        {
            m_columnExtensions.Add(condition, extension);
        }

        public void SetFromExtension(Condition<TDvsr> condition, string extension)
        {
            m_fromExtensions.Add(condition, extension);
        }

        protected override void CustomInitialize(LoadScript concreteObj, ScriptContext<TDvsr> context, params TDvsr[] divisors)
        {
            // The base initialization runs before the divisor-specific extensions and expressions
            // are applied.
            base.CustomInitialize(concreteObj, context, divisors);
            concreteObj.SelectExtension = m_columnExtensions.GetFirstConcreteForDivisor(divisors);
            concreteObj.FromExtension = m_fromExtensions.GetFirstConcreteForDivisor(divisors);
            concreteObj.SetExpressions(m_granularTypeExpressions.GetConcreteForDivisor(divisors));
        }
    }
}
