using System.Collections.Generic;

namespace Quest.Shared.Filtering
{
    /// <summary>
    /// A list of items that a filter lets through or holds back.
    /// </summary>
    public sealed class FilterList<TKey, TItem>
    {
        #region Fields

        private readonly bool m_includeAll;

        private readonly HashSet<TItem> m_items = new HashSet<TItem>();

        #endregion

        #region Constructors

        /// <param name="includeAll">True: every item but the listed ones is allowed; false: only the listed ones.</param>
        public FilterList(bool includeAll)
        {
            m_includeAll = includeAll;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a new filter that allows every item.
        /// </summary>
        public static FilterList<TKey, TItem> IncludeAll
        {
            get { return new FilterList<TKey, TItem>(true); }
        }

        #endregion

        #region Methods

        public void Add(TItem item)
        {
            m_items.Add(item);
        }

        public bool Allow(TItem item)
        {
            return m_items.Contains(item) != m_includeAll;
        }

        #endregion
    }
}
