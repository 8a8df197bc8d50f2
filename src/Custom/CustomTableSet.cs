using System.Diagnostics.CodeAnalysis;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Snapshot.Custom.Concrete;
using Quest.Schema.Common.Snapshot.Custom.Infos;

namespace Quest.Schema.Common.Snapshot.Custom
{
    /// <summary>
    /// Custom Table Set
    /// </summary>
    /// <typeparam name="TDvsr">
    /// The type of divisor
    /// </typeparam>
    /// <typeparam name="TManager">
    /// The type of manager
    /// </typeparam>
    /// <typeparam name="TFieldIndexes">
    /// The type of field Indexes
    /// </typeparam>
    /// <typeparam name="TCommonContext">
    /// The type of common context
    /// </typeparam>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class CustomTableSet<TDvsr, TManager, TFieldIndexes, TCommonContext>
        : Set<CustomTableInfo<TDvsr, TManager, TFieldIndexes, TCommonContext>, CustomTable<TDvsr, TManager, TFieldIndexes, TCommonContext>>
        where TDvsr : Divisor
        where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TFieldIndexes : IFieldIndexes
        where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
    {
    }
}
