/*
 * Generates sets of AGStorageTable objects keyed by ScriptInfo, building on SetGeneratorBase with
 * a NullContext because table generation needs no context. The explicit interface members pass
 * registration and setter lookups on to the base class. AddCommonObject registers a common table
 * under a Condition. Both GetSetter members return the same AGStorageCommonTable, so it has to
 * serve as both an IColumnSetter and an IColumnOrderSetter.
 */
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Snapshot.AGFieldsStorage.Common;
using Quest.Schema.Common.Snapshot.AGFieldsStorage.Concrete;
using Quest.Schema.Common.Snapshot.Custom.Common;

namespace Quest.Schema.Common.Snapshot.AGFieldsStorage
{
    public class AGStorageTableGenerator<TDvsr> : SetGeneratorBase<TDvsr, Set<ScriptInfo, AGStorageTable>, ScriptInfo, AGStorageCommonTable<TDvsr>, AGStorageTable, NullContext>, ICommonObjectContainer<TDvsr, ScriptInfo>, ISetGeneratorFiller<ScriptInfo, IColumnSetter<TDvsr>>, ISetGeneratorFiller<ScriptInfo, IColumnOrderSetter<TDvsr>>
        where TDvsr : Divisor
    {
        /// <summary>
        /// The shared NullContext.Value is passed to the base, so every table built by this
        /// generator gets the same empty context.
        /// </summary>
        public AGStorageTableGenerator()
            : base(NullContext.Value)
        {
        }

        void ICommonObjectContainer<TDvsr, ScriptInfo>.AddCommonObject(Condition<TDvsr> condition, ScriptInfo index)
        {
            AddCommonObject(condition, index);
        }

        /// <summary>
        /// This member and the IColumnOrderSetter one below resolve to the same common table for an
        /// index, so column definitions and column order set for one ScriptInfo end up in one
        /// object.
        /// </summary>
        IColumnSetter<TDvsr> ISetGeneratorFiller<ScriptInfo, IColumnSetter<TDvsr>>.GetSetter(ScriptInfo index)
        {
            return GetCommonObject(index);
        }

        IColumnOrderSetter<TDvsr> ISetGeneratorFiller<ScriptInfo, IColumnOrderSetter<TDvsr>>.GetSetter(ScriptInfo index)
        {
            return GetCommonObject(index);
        }
    }
}
