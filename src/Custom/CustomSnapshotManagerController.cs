using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Scripts;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Snapshot.Custom.Infos;
using Quest.Shared.Memorizing;
using System.Data;

namespace Quest.Schema.Common.Snapshot.Custom
{
	/// <summary>
	/// Контроллер для управления настройками генераторов по умолчанию
	/// </summary>
    /// <typeparam name="TDvsr">Делитель/базовый фильтр для отсечения ненужных объектов</typeparam>
    /// <typeparam name="TManager">Тип менеджера, шаблоном которого является класс генератора</typeparam>
    /// <typeparam name="TFieldIndexes">Тип общего описания таблицы (<see cref="IFieldIndexes"/>), шаблоном которого является класс генератора  </typeparam>
    /// <typeparam name="TCommonContext">Тип контекста шаблона класса генератора  </typeparam>
    public abstract class CustomSnapshotManagerController<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TDvsr : Divisor
        where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext>
        where TFieldIndexes : IFieldIndexes
        where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
	{
		/// <summary>
		/// The generator is made by GetGenerator through the holder, not in the constructor, so the
		/// abstract Fill methods do not run while a derived controller is still being constructed.
		/// </summary>
		readonly ThreadSafeObjectHolder<CustomTableGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext>> m_generator;

        protected CustomSnapshotManagerController()
		{
            m_generator = new ThreadSafeObjectHolder<CustomTableGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext>>(GetGenerator);
		}

		/// <summary>
		/// Генератор управляемый контроллером
		/// </summary>
        internal CustomTableGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext> Generator
		{
			// Every manager reads this in its constructor to get the table set for its divisor.
			get { return m_generator.Value; }
		}

        private CustomTableGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext> GetGenerator()
		{
            // The fill steps run in a fixed order: scripts, then fields, then field order and
            // value methods, then the before and after row events. Field order and value methods
            // are filled after the fields they refer to.
            var result = new CustomTableGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext>(TableDictionary);
			FillScripts(result);
			FillFields(result);
			FillFieldsOrder(result);
			FillGetValueStrategies(result);
            FillBeforeAddRowEventStrategies(result);
            FillAfterAddRowEventStrategies(result);
			return result;
		}

		/// <summary>
		/// Словарь коллекция с информацие о таблицах
		/// </summary>
        protected abstract CustomTableInfoDictionary<TDvsr, TManager, TFieldIndexes, TCommonContext> TableDictionary
        {
            get;
        }
        
        /// <summary>
        /// Сформировать таблицу с данными по индексу и делителю
        /// </summary>
        /// <param name="index">Индекс таблицу</param>
        /// <param name="divisor">Делитель/фильтр</param>
        /// <returns>Таблица с данными</returns>
        public abstract DataTable GenerateDataTable(ScriptInfo index, TDvsr divisor);

        /// <summary>
        /// Заполнить порядок формирования колонок таблицы
        /// </summary>
        /// <param name="generator">Обобщенный генератор таблицы</param>
        protected abstract void FillFieldsOrder(CustomTableGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext> generator);

        /// <summary>
        /// Заполнить колонки таблицы
        /// </summary>
        /// <param name="generator">Обобщенный генератор таблицы</param>
        protected abstract void FillFields(CustomTableGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext> generator);

        /// <summary>
        /// Заполнить скрипты для формирования таблицы
        /// </summary>
        /// <param name="generator">Обобщенный генератор таблицы</param>
        protected abstract void FillScripts(CustomTableGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext> generator);

        /// <summary>
        /// Заполнить генераторы данных колонок таблицы
        /// </summary>
        /// <param name="generator">Обобщенный генератор таблицы</param>
        protected abstract void FillGetValueStrategies(IGetColumnValueSetGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext> generator);

        /// <summary>
        /// Заполнить генератор обработчиков события, вызываемого перед добавлением и заполнением структуры производным значением колонки (WhenCreatedDependent)
        /// </summary>
        /// <param name="generator">Обобщенный генератор таблицы</param>
        protected abstract void FillBeforeAddRowEventStrategies(IBeforeAddRowEventSetGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext> generator);

        /// <summary>
        /// Заполнить генератор обработчиков события, вызываемого после заполнения структуры колонкой
        /// </summary>
        /// <param name="generator">Обобщенный генератор таблицы</param>
        protected abstract void FillAfterAddRowEventStrategies(IAfterAddRowEventSetGenerator<TDvsr, TManager, TFieldIndexes, TCommonContext> generator);
	}
}
