/*
 * Groups sub-expressions under one logical operator, AND or OR, and is itself an Expression<T>, so
 * nested trees can be built, evaluated, rendered and simplified. Execute walks the items in list
 * order and stops at the first deciding result. AsString wraps the joined item texts in
 * parentheses. Optimize rewrites the item list in place: it optimizes the children first, then
 * removes repeated nested groups of the same operator and factors a shared first item out of
 * nested groups of the opposite operator. Items is the live list, so callers and Optimize change
 * the same state.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Quest.Schema.Common.Snapshot.Columns.Concrete;
using Quest.Shared.Dictionary;
using Quest.Shared.SqlParser;
using Quest.Shared.Utils;

namespace Quest.Schema.Common.Snapshot.ScriptProcessing
{
    /// <summary>
    /// Aggregate expression
    /// </summary>
    /// <typeparam name="T">
    /// The value type
    /// </typeparam>
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
    public class MultiExpression<T> : Expression<T>, IEnumerable<Expression<T>>
    {

        #region Fields

        /// <summary>
        /// Live list of sub-expressions, returned directly by Items and by the enumerator.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly List<Expression<T>> m_items = new List<Expression<T>>();

        /// <summary>
        /// Decides how the items combine; only And and Or are handled by Execute.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly MultiExpressionType m_type;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiExpression{T}"/>
        /// class
        /// </summary>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <param name="expressions">
        /// The expressions.
        /// </param>
        public MultiExpression(MultiExpressionType type, params Expression<T>[] expressions)
        {
            m_type = type;
            // Each argument goes through Add. Null entries are stored as given, and no arguments
            // gives an empty group.
            foreach (Expression<T> expression in expressions)
            {
                Add(expression);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the expression type <see cref="MultiExpressionType"/>
        /// </summary>
        public MultiExpressionType Type
        {[System.Diagnostics.DebuggerStepThrough()] get { return m_type; } }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value> The items.</value>
        public List<Expression<T>> Items
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return m_items; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds new sub expression
        /// </summary>
        /// <param name="expression">
        /// The sub expression.
        /// </param>
        public void Add(Expression<T> expression)
        {
            m_items.Add(expression);
        }


        /// <summary>
        /// As <see cref="String"/>
        /// </summary>
        /// <returns></returns>
        public override String AsString()
        {
            // An empty group renders as null.
            if (Items.Count == 0)
            {
                return null;
            }
            // A single item renders bare, without parentheses.
            if (Items.Count == 1)
            {
                return Items[0].AsString();
            }
            // Two or more items are joined with the AND or OR delimiter chosen from Type and
            // wrapped in one pair of parentheses.
            return ("(" + StringHelper.CombineWithDelimiterExcludeNull((Type == MultiExpressionType.And) ? "  AND " : " OR ", Items.Select(expression => expression.AsString())) + ")");
        }

        /// <summary>
        /// Executes the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override Boolean Execute(T value)
        {
            switch (Type)
            {
                // AND stops at the first false item; an empty AND group returns true.
                case MultiExpressionType.And:
                    foreach (Expression<T> expression in Items)
                    {
                        if (!expression.Execute(value))
                        {
                            return false;
                        }
                    }
                    return true;
                // OR stops at the first true item; an empty OR group returns false.
                case MultiExpressionType.Or:
                    foreach (Expression<T> expression in Items)
                    {
                        if (expression.Execute(value))
                        {
                            return true;
                        }
                    }
                    return false;
                // Any enum value other than And or Or throws ApplicationException.
                default:
                    throw new ApplicationException("Wrong logical branch.");
            }
        }


        public IEnumerator<Expression<T>> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        public override string ToString()
        {
            return AsString();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        /// <summary>
        /// Sums the items' own output lengths; the parentheses and delimiters that AsString adds
        /// are not counted.
        /// </summary>
        public override int OutputStringLength()
        {
            Int32 result = 0;
            foreach (Expression<T> item in m_items)
            {
                result += item.OutputStringLength();
            }
            return result;
        }


        #region Optimization

        public override void Optimize()
        {
            // Groups of zero or one item are left untouched, and their children are not optimized
            // either.
            if (Items.Count == 0)
            {
                return;
            }

            if (Items.Count == 1)
            {
                return;
            }

            List<Expression<T>> single = new List<Expression<T>>();
            List<MultiExpression<T>> ands = new List<MultiExpression<T>>();
            List<MultiExpression<T>> ors = new List<MultiExpression<T>>();

            foreach (var item in m_items)
            {
                // Children are optimized first, so the factoring below works on already simplified
                // subtrees.
                item.Optimize();
                var multi = item as MultiExpression<T>;
                if (multi == null)
                {
                    single.Add(item);
                    continue;
                }
                if (multi.Type == MultiExpressionType.Or)
                {
                    ors.Add(multi);
                }
                else
                {
                    ands.Add(multi);
                }
            }
            // With no nested groups there is nothing to merge or factor.
            if (ands.Count == 0 && ors.Count == 0)
            {
                return;
            }

            bool changed = false;
            switch (Type)
            {
                // Under AND, repeated nested AND groups are dropped and nested OR groups sharing a
                // first item are factored. For example, (a OR b) AND (a OR c) becomes a OR (b AND
                // c).
                case MultiExpressionType.And:
                    changed |= UnionDistinct(ref ands);
                    changed |= GetCommon(MultiExpressionType.And, ref ors);
                    break;
                case MultiExpressionType.Or:
                    changed |= UnionDistinct(ref ors);
                    changed |= GetCommon(MultiExpressionType.Or, ref ands);
                    break;
            }
            // The list is rebuilt only when something changed, and then in the order singles, AND
            // groups, OR groups.
            if (changed)
            {
                Items.Clear();
                Items.AddRange(single);
                Items.AddRange(ands.Cast<Expression<T>>());
                Items.AddRange(ors.Cast<Expression<T>>());
            }
        }

        /// <summary>
        /// Groups the given nested expressions by their first item and builds one group per key
        /// that combines the key with the rest under the opposite operator. The rest is optimized
        /// recursively. Each nested group must hold at least one item. The caller's list is
        /// replaced, and the grouped expressions themselves are modified.
        /// </summary>
        private Boolean GetCommon(MultiExpressionType type, ref List<MultiExpression<T>> expressions)
        {
            MultiExpressionType reverse = type == MultiExpressionType.And ? MultiExpressionType.Or : MultiExpressionType.And;
            if (expressions.Count <= 1)
            {
                return false;
            }
            List<IGrouping<Expression<T>, MultiExpression<T>>> groups = expressions.GroupBy(expression => expression.Items[0]).ToList();
            // If every first item is distinct there is nothing shared, and the list is kept.
            if (groups.Count == expressions.Count)
            {
                return false;
            }
            List<MultiExpression<T>> newOnes = new List<MultiExpression<T>>();
            foreach (var group in groups)
            {
                MultiExpression<T> otherItems = new MultiExpression<T>(type);
                // The collection initializer works because this type is IEnumerable and has an Add
                // method; slot 0 is the shared key and slot 1 holds the remaining parts.
                MultiExpression<T> mixed = new MultiExpression<T>(reverse)
                {
                    group.Key,
                    otherItems
                };
                foreach (var expression in group)
                {
                    // The shared first item is removed from each member before the member joins
                    // otherItems.
                    expression.Items.RemoveAt(0);
                    if (expression.Items.Count == 0)
                    {
                        // A member that held only the shared key absorbs its whole group, so the
                        // combined part is dropped and only the key remains. For example, a OR (a
                        // AND b) reduces to a.
                        mixed.Items.RemoveAt(1);
                        break;
                    }
                    otherItems.Add(expression);
                }
                otherItems.Optimize();
                newOnes.Add(mixed);
            }
            expressions = newOnes;
            return true;
        }

        /// <summary>
        /// Removes every entry that IndexOf finds at an earlier position. For [x, y, x], the entry
        /// at i = 2 matches index 0 and is removed, and the method returns true.
        /// </summary>
        private Boolean UnionDistinct(ref List<MultiExpression<T>> expressions)
        {
            Boolean result = false;
            for (Int32 i = 0; i < expressions.Count; i++)
            {
                if (expressions.IndexOf(expressions[i]) != i)
                {
                    expressions.RemoveAt(i);
                    // Stepping back examines the element that shifted into the removed slot.
                    i--;
                    result = true;
                }
            }
            return result;
        }

        #endregion
    }

    #endregion
}
