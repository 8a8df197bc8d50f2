/*
 * Generates the set of custom tables for a snapshot and exposes it to script declarations through
 * several narrow interfaces. Calls keyed by ScriptInfo are resolved into a CustomTableInfo through
 * the dictionary passed to the constructor; typed calls arrive with the CustomTableInfo directly.
 * In both cases the work lands on the common object the base set keeps for that info. That object
 * can be added under a condition, handed out as a column or column-order setter, asked for a
 * column-value method setter, or given before- and after-add-row delegates. The dictionary is the
 * only state this class adds, and it is fixed at construction.
 */
using System;

using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Snapshot.Custom.Common;
using Quest.Schema.Common.Snapshot.Custom.Concrete;
using Quest.Schema.Common.Snapshot.Custom.Infos;

namespace Quest.Schema.Common.Snapshot.Custom
{
    #region CustomTableGenerator class

    /// <summary>
    /// Class <see cref="CustomTableGenerator{TDvsr,TManager,TFieldIndexes,TCommonContext}"/>
    /// which encapsulate <see cref="CustomTableSet{TDvsr,TManager,TFieldIndexes,TCommonContext}"/> generation.
    /// </summary>
    /// <typeparam name="TDvsr">The type of the divisor.</typeparam>
    /// <typeparam name="TManager">Concrete type of snapshot manager.</typeparam>
    /// <typeparam name="TFieldIndexes">Concrete type of custom table field indexes.</typeparam>
    /// <typeparam name="TCommonContext">Concrete type of parent structure.</typeparam>
    /// <seealso cref="SetGeneratorBase{TDvsr,TSet,TInfo,TCommonObj,TConcreteObj,TContext}"/>
    /// <seealso cref="CustomTableSet{TDvsr,TManager,TFieldIndexes,TCommonContext}"/>
    public class CustomTableGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext> :
        SetGeneratorBase<TDvsr, CustomTableSet<TDvsr, TManager, TFieldIndexes, TCommonContext>,
                CustomTableInfo<TDvsr, TManager, TFieldIndexes, TCommonContext>, CommonCustomTable<TDvsr, TManager,
                TFieldIndexes, TCommonContext>, CustomTable<TDvsr, TManager, TFieldIndexes, TCommonContext>,
                NullContext>, ICommonObjectContainer<TDvsr, ScriptInfo>,
        ISetGeneratorFiller<ScriptInfo, IColumnSetter<TDvsr>>, ISetGeneratorFiller<ScriptInfo, IColumnOrderSetter<TDvsr>>,
        IGetColumnValueSetGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext>,
        IBeforeAddRowEventSetGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext>,
        IAfterAddRowEventSetGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TDvsr : Divisor
        where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TFieldIndexes : IFieldIndexes
        where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
    {
        #region Constructors and destructor

        /// <summary>
        /// Passes a capacity of 0 on to the base set.
        /// </summary>
        internal CustomTableGenerator(CustomTableInfoDictionary<TDvsr, TManager, TFieldIndexes, TCommonContext> dictionary)
            : this(dictionary, 0)
        {}

        internal CustomTableGenerator(CustomTableInfoDictionary<TDvsr, TManager, TFieldIndexes, TCommonContext> dictionary, int capacity)
            : base(capacity, NullContext.Value)
        {
            // A null dictionary is rejected here because every ScriptInfo-keyed member
            // dereferences it.
            if (ReferenceEquals(dictionary, null))
            {
                throw new ArgumentNullException("dictionary");    
            }
            m_dictionary = dictionary;
        }

        #endregion

        #region ICommonObjectContainer Members

        /// <summary>
        /// Add object to set for specified index.
        /// </summary>
        /// <param name="condition">The objects select condition.</param>
        /// <param name="index">The common index for specified object.</param>
        void ICommonObjectContainer<TDvsr, ScriptInfo>.AddCommonObject(Condition<TDvsr> condition, ScriptInfo index)
        {
            CustomTableInfo<TDvsr, TManager, TFieldIndexes, TCommonContext> info;
            // An unknown script fails with an ApplicationException that names the script rather
            // than being skipped, so each script added this way needs an entry in the dictionary.
            if (!m_dictionary.TryGetValue(index, out info))
            {
                throw new ApplicationException(string.Format("Can't find custom table info for {0}", index.Name));
            }

            // Hands the resolved info to the base overload, which receives the same condition.
            AddCommonObject(condition, info);
        }

        #endregion

        #region ISetGeneratorFiller Implementation

        /// <summary>
        /// Returns the column setter for the specified index.
        /// </summary>
        /// <param name="index">The index which should be filled.</param>
        /// <returns>Setter of the columns.</returns>
        IColumnSetter<TDvsr> ISetGeneratorFiller<ScriptInfo, IColumnSetter<TDvsr>>.GetSetter(ScriptInfo index)
        {
            // The common object for the info is returned directly as the column setter.
            return GetCommonObject(m_dictionary[index]);
        }

        #endregion

        #region ISetGeneratorFiller Implementation (column order)

        IColumnOrderSetter<TDvsr> ISetGeneratorFiller<ScriptInfo, IColumnOrderSetter<TDvsr>>.GetSetter(ScriptInfo index)
        {
            // Resolved exactly as the column setter above, so column definitions and their orders
            // reach the same table object.
            return GetCommonObject(m_dictionary[index]);
        }

        #endregion

        #region IGetColumnValueSetGenerator Implementation

        IGetColumnValueMethodSetter<TDvsr, TContext, TManager, TFieldIndexes, TCommonContext> IGetColumnValueSetGenerator<
            TDvsr, TManager, TFieldIndexes, TCommonContext>.GetSetter<TContext>(
            CustomTableInfo<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> index)
        {
            // The TContext type argument flows from the typed info into the method setter, so the
            // value getter stays bound to that context type.
            return GetCommonObject(index).GetMethodSetter<TContext>();
        }

        #endregion

        #region IBeforeAddRowEventSetGenerator Implementation

        /// <summary>
        /// Casts the info's common object to the before-add-row setter and appends the delegate;
        /// the next overload does the same under an explicit condition.
        /// </summary>
        void IBeforeAddRowEventSetGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext>.AddBeforeEvent<TContext>(
            CustomTableInfo<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> info,
            BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value)
        {
            ((IBeforeAddRowEventSetter<TDvsr, TManager, TFieldIndexes, TCommonContext>)GetCommonObject(info)).AddMethod(value);
        }

        void IBeforeAddRowEventSetGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext>.AddBeforeEvent<TContext>(
            Condition<TDvsr> condition, CustomTableInfo<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> info,
            BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value)
        {
            ((IBeforeAddRowEventSetter<TDvsr, TManager, TFieldIndexes, TCommonContext>)GetCommonObject(info)).AddMethod(condition, value);
        }
        #endregion

        #region IAfterAddRowEventSetGenerator Implementation

        /// <summary>
        /// Casts the info's common object to the after-add-row setter and appends the delegate; the
        /// next overload adds an explicit condition.
        /// </summary>
        void IAfterAddRowEventSetGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext>.AddAfterEvent<TContext>(
            CustomTableInfo<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> info,
            AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value)
        {
            ((IAfterAddRowEventSetter<TDvsr, TManager, TFieldIndexes, TCommonContext>)GetCommonObject(info)).AddMethod(value);
        }

        void IAfterAddRowEventSetGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext>.AddAfterEvent<TContext>(
            Condition<TDvsr> condition,
            CustomTableInfo<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> info,
            AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> value)
        {
            ((IAfterAddRowEventSetter<TDvsr, TManager, TFieldIndexes, TCommonContext>)GetCommonObject(info)).AddMethod(condition, value);
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Maps ScriptInfo to custom table infos; assigned once in the constructor, where null is
        /// rejected.
        /// </summary>
        readonly CustomTableInfoDictionary<TDvsr, TManager, TFieldIndexes,
            TCommonContext> m_dictionary;

        #endregion
    }

    #endregion
}
