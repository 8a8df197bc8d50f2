/*
 * Describes a load script and decides both whether it must run and how its SQL text is assembled.
 * Until SetExpressions supplies a non-empty list of granular expressions, the script counts as
 * always loaded. After that, NeedLoad tests load types, and GenerateExpressions turns searched
 * objects into OR-combined filter expressions split by text length. Optional SELECT and FROM
 * extensions are merged into the base script through a ScriptPartsFormatter, and
 * FillFormatterWherePart appends a filter to its WHERE part.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Scripts.ScriptFormatter;
using Quest.Schema.Common.Scripts.ScriptFormatter.Parts;
using Quest.Schema.Common.Snapshot.Scripts.Declarations;
using Quest.Schema.Common.Snapshot.ScriptProcessing;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Shared.Collections;

namespace Quest.Schema.Common.Snapshot.Descriptions
{
    #region LoadScript class

    /// <summary>
    /// Class <see cref="LoadScript"/> describe load script 
    /// within custom snapshot manager.
    /// </summary>
    /// <seealso cref="Script"/>
    public sealed class LoadScript : Script
    {
        #region Private Members

        /// <summary>
        /// Granular expressions that make loading conditional; holds NullList's shared instance
        /// until SetExpressions supplies a list.
        /// </summary>
        private IList<GranularExpression> m_expressions;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_selectExtension;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string m_fromExtension;

        /// <summary>
        /// True until SetExpressions receives a non-empty list; while true, NeedLoad answers true
        /// and GenerateExpressions returns null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool m_isAlwaysLoaded = true;

        #endregion

        #region Constructors and destructor

        public LoadScript()
        {
            m_expressions = NullList<GranularExpression>.Instance;
        }

        #endregion

        #region Public Properties

        public bool IsAlwaysLoaded
        {
            [DebuggerStepThrough] get { return m_isAlwaysLoaded; }
        }

        /// <summary>
        /// Static means neither extension has text, in which case GetScript returns the base script
        /// unchanged.
        /// </summary>
        public bool IsStaticScript
        {
            [DebuggerStepThrough] get { return (!HasSelectExtension && !HasFromExtension); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets or sets extension for <code>SELECT</code> statement.
        /// </summary>
        /// <value>String which contains additional fields list.</value>
        public string SelectExtension
        {
            [DebuggerStepThrough] get { return m_selectExtension; }
            // Null is stored as an empty string. Before the first set the field can still be null,
            // which the IsNullOrEmpty checks tolerate.
            [DebuggerStepThrough] set { m_selectExtension = (value ?? string.Empty); }
        }

        /// <summary>
        /// Gets or sets extension for <code>FROM</code> statement.
        /// </summary>
        /// <value>String which contains views referers.</value>
        public string FromExtension
        {
            [DebuggerStepThrough] get { return m_fromExtension; }
            [DebuggerStepThrough] set { m_fromExtension = (value ?? string.Empty); }
        }

        public bool HasSelectExtension
        {
            [DebuggerStepThrough] get { return (!string.IsNullOrEmpty(SelectExtension)); }
        }

        public bool HasFromExtension
        {
            [DebuggerStepThrough] get { return (!string.IsNullOrEmpty(FromExtension)); }
        }

        /// <summary>
        /// Returns true on the first expression that needs any of the given types. Example: with
        /// one expression needing type 5 and types {2, 5}, the second inner pass returns true. For
        /// a conditional script, an empty types list yields false.
        /// </summary>
        public bool NeedLoad(List<int> types)
        {
            if (m_isAlwaysLoaded)
            {
                return true;
            }
            foreach (GranularExpression expression in m_expressions)
            {
                foreach (int type in types)
                {
                    if(expression.NeedLoad(type))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void SetExpressions(IList<GranularExpression> expressions)
        {
            // A null argument keeps the current list, yet the flag is still recomputed from it; an
            // empty list makes the script unconditional again.
            m_expressions = expressions ?? m_expressions;
            m_isAlwaysLoaded = (m_expressions.Count == 0);
        }

        public override string GetScript()
        {
            if (IsStaticScript)
            {
                return base.GetScript();
            }
            else
            {
                // The base text is parsed into parts so the extensions go into its SELECT and FROM
                // clauses rather than onto the end of the text.
                var formatter = new ScriptPartsFormatter<IWhereScriptPart>();
                FillFormatter(formatter);
                return formatter.GetScript();
            }
        }

        /// <summary>
        /// Returns the stored text even when extensions are set, for callers that format the parts
        /// themselves.
        /// </summary>
        public string GetScriptWithoutExtensions()
        {
            return base.GetScript();
        }

        public void FillFormatter(ScriptPartsFormatter<IWhereScriptPart> formatter)
        {
            // The formatter is loaded from the base text first, so each extension becomes a
            // sub-part of a clause parsed from it.
            formatter.ReadFromString(base.GetScript());

            if (!string.IsNullOrEmpty(SelectExtension))
            {
                formatter.SelectPart.AddSubPart(SelectExtension);
            }

            if (!string.IsNullOrEmpty(FromExtension))
            {
                formatter.FromPart.AddSubPart(FromExtension);
            }
        }

        public void FillFormatterWherePart(ScriptPartsFormatter<IWhereScriptPart> formatter,
            Expression<SearchLevels> expression)
        {
            // Sets the joiner to AND so the added filter narrows whatever WHERE parts the
            // formatter already holds.
            formatter.Where.AdditionSubPartsType = " AND ";
            formatter.Where.AddSubPart(new WhereScriptPart<string>() { MainPart = expression.AsString() });
        }

        public Expression<SearchLevels>[] GenerateExpressions(IEnumerable<GranularLoadSearchObj> objs)
        {
            return GenerateExpressions(objs, 0);
        }

        /// <summary>
        /// Generate expressions which describe load script.
        /// </summary>
        /// <param name="objs">Items which should be searched.</param>
        /// <param name="maxTextLen">Max length of text returned by any expression.
        /// When the accumulated text exceeds <paramref name="maxTextLen"/> symbols, a new expression is started.</param>
        /// <remarks>For no limitations set <paramref name="maxTextLen"/> to 0.</remarks>
        /// <returns>Expressions.</returns>
        public Expression<SearchLevels>[] GenerateExpressions(IEnumerable<GranularLoadSearchObj> objs, int maxTextLen)
        {
            // Zero or negative means no limit, expressed as Int32.MaxValue.
            if (maxTextLen <= 0)
            {
                maxTextLen = Int32.MaxValue;
            }

            var result = new List<Expression<SearchLevels>>();
            // An unconditional script needs no filter and gets null, not an empty array.
            if (m_isAlwaysLoaded)
            {
                return null;
            }
            var exp = new MultiExpression<SearchLevels>(MultiExpressionType.Or);
            int curLen = 0;
            // Expressions form the outer loop, so objs is enumerated once per expression.
            foreach (GranularExpression expression in m_expressions)
            {
                foreach (GranularLoadSearchObj obj in objs)
                {
                    Expression<SearchLevels> add = expression.GenerateExpression(obj);
                    if (add != null)
                    {
                        int addLen = add.OutputStringLength();
                        curLen += addLen;
                        // Example with maxTextLen 10 and parts of length 4, 4, 4: running totals 4
                        // and 8 fit, the third makes 12, so the first two are flushed as one OR
                        // group and the count restarts at 4, giving two expressions. A part longer
                        // than the limit is still added when the current group is empty, so one
                        // expression can exceed maxTextLen.
                        if (curLen > maxTextLen)
                        {
                            if (exp.Items.Count != 0)
                            {
                                exp.Optimize();
                                result.Add(exp);
                                exp = new MultiExpression<SearchLevels>(MultiExpressionType.Or);
                                curLen = addLen;
                            }
                        }                        
                        exp.Add(add);
                    }
                }
            }
            // Flushes the last non-empty group; if no object produced a part, the result is an
            // empty array.
            if (exp.Items.Count != 0)
            {
                exp.Optimize();
                result.Add(exp);
            }
            return result.ToArray();
        }

        #endregion
    }

    #endregion
}
