using System.Collections.Generic;
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Snapshot.Custom.Common;
using Quest.Schema.Common.Snapshot.Custom.Concrete;
using Quest.Shared.Dictionary;

namespace Quest.Schema.Common.Snapshot.Custom.Infos
{
    /// <summary>
    /// Внутренняя информация о таблице для класса генератора (определяет общую информацию о таблице)
    /// </summary>
    /// <typeparam name="TDvsr"> Делитель/базовый фильтр для отсечения ненужных объектов </typeparam>
    /// <typeparam name="TManager"> Тип менеджера, шаблоном которого является класс генератора </typeparam>
    /// <typeparam name="TFieldIndexes"> Тип общего описания таблицы (<see cref="IFieldIndexes"/>), шаблоном которого является класс генератора   </typeparam>
    /// <typeparam name="TCommonContext"> Тип контекста шаблона класса генератора   </typeparam>
    public abstract class CustomTableInfo<TDvsr, TManager, TFieldIndexes, TCommonContext> : InfoBase<ScriptInfo, CustomTableInfo<TDvsr, TManager, TFieldIndexes, TCommonContext>>
        where TDvsr : Divisor
        where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TFieldIndexes : IFieldIndexes
        where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
    {
        protected CustomTableInfo(ScriptInfo index, CustomTableInfoDictionary<TDvsr, TManager, TFieldIndexes, TCommonContext> dictionary, params string[] names)
            :
            base(index, dictionary, names)
        {
        }

        /// <summary>
        /// Builds the column wrapper for a field of type T; only a subclass that knows the row
        /// context type can create it.
        /// </summary>
        internal abstract ICommonCustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext> GenerateCommonColumn<T>(FieldInfo<T> info);

        /// <summary>
        /// Takes untyped delegate lists because this base class has no row context type; the
        /// subclass casts each delegate to its own typed form.
        /// </summary>
        internal abstract CustomTableEventDecorator<TCommonContext> GenerateEventDecorator(List<System.Delegate> beforeEvent, List<System.Delegate> afterEvent);
    }
}
