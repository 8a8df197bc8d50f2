using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Snapshot.ScriptProcessing;

namespace Quest.Schema.Common.Snapshot.Descriptions
{
    public abstract class GranularExpression
    {
		/// <summary>
		/// Метод проверки необходимости загрузки данного типа данных
		/// </summary>
		/// <param name="type">Тип данных</param>
		/// <returns>Загружать - true, не загружать - false</returns>
		public abstract bool NeedLoad(int type);

		/// <summary>
		/// Метод формирования выражения для необходимого типа данных
		/// </summary>
		/// <param name="obj">Объект содержащий данные требуемые для формирования выражения</param>
		/// <returns>Необходимое выражение</returns>
		public abstract Expression<SearchLevels> GenerateExpression(GranularLoadSearchObj obj);
    }

    public sealed class GranularTypedExpression : GranularExpression
    {
        private readonly int m_type;
        private readonly GenerateExpressionDelegate m_method;

        public GranularTypedExpression(GenerateExpressionDelegate method, int type)
        {
            m_type = type;
            m_method = method;
        }

        /// <summary>
        /// Метод проверки необходимости загрузки данного типа данных
        /// </summary>
        /// <param name="type">Тип данных</param>
        /// <returns>Загружать - true, не загружать - false</returns>
        public override bool NeedLoad(int type)
        {
            // True when either bit set contains the other. With m_type 6: type 7 gives 6 and
            // passes; type 2 gives 2 and passes; type 1 gives 0 and fails. Type 0 always passes.
            return (type & m_type) == m_type || (type & m_type) == type;
        }

        /// <summary>
        /// Метод формирования выражения для необходимого типа данных
        /// </summary>
        /// <param name="obj">Объект содержащий данные требуемые для формирования выражения</param>
        /// <returns>Необходимое выражение</returns>
        public override Expression<SearchLevels> GenerateExpression(GranularLoadSearchObj obj)
        {
            // Returns null when the last level's type does not match, so callers must handle null.
            return NeedLoad(obj.Levels.LastLevelTypeIndex) ? m_method.Invoke(obj.Levels, obj.Types) : null;
        }
    }
}
