/*
 * Named dictionary that maps a ScriptInfo to the CustomTableInfo of a custom table. It shares the
 * generic parameters of the custom snapshot types, so lookups return fully typed infos.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Snapshot.Custom.Infos;
using Quest.Shared.Dictionary;

namespace Quest.Schema.Common.Snapshot.Custom.Infos
{
    #region CustomTableInfoDictionary class

    public sealed class CustomTableInfoDictionary<TDvsr, TManager, TFieldIndexes, TCommonContext> :
        InfoDictionaryBase<ScriptInfo, CustomTableInfo<TDvsr, TManager, TFieldIndexes, TCommonContext>>
        where TDvsr : Divisor
        where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TFieldIndexes : IFieldIndexes
        where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
    {
        /// <summary>
        /// The name is only forwarded to the base dictionary.
        /// </summary>
        public CustomTableInfoDictionary(string name)
            : base(name)
        {}
    }

    #endregion
}
