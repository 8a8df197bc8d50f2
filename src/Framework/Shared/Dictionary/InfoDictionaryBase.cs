/*
 * Keeps infos in a named map from index to info. The map is filled by the infos themselves through
 * the internal Add while each InfoBase is constructed, and callers read them back by index.
 */
using System.Collections.Generic;

namespace Quest.Shared.Dictionary
{
    /// <summary>
    /// A named dictionary of infos by their index; each info registers itself.
    /// </summary>
    public class InfoDictionaryBase<TIndex, TInfo>
    {
        #region Fields

        private readonly string m_name;

        private readonly Dictionary<TIndex, TInfo> m_items = new Dictionary<TIndex, TInfo>();

        #endregion

        #region Constructors

        public InfoDictionaryBase(string name)
        {
            m_name = name;
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an index that was never registered; TryGetValue returns
        /// false instead.
        /// </summary>
        public TInfo this[TIndex index]
        {
            get { return m_items[index]; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A duplicate index throws ArgumentException, so the second info built with the same index
        /// and dictionary fails inside its constructor.
        /// </summary>
        internal void Add(TIndex index, TInfo info)
        {
            m_items.Add(index, info);
        }

        public bool TryGetValue(TIndex index, out TInfo info)
        {
            return m_items.TryGetValue(index, out info);
        }

        #endregion
    }
}
