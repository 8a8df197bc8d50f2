/*
 * Keeps a search path as a list of levels, outermost first, and carries out the type-index edits
 * of SearchLevels by replacing or removing the last entry.
 */
using System.Collections.Generic;

namespace Quest.Schema.Common.Interfaces.Tree.Search
{
    /// <summary>
    /// A search path whose levels are known by <typeparamref name="T"/> (names or ids).
    /// </summary>
    public sealed class SearchLevels<T> : SearchLevels
    {
        #region Fields

        private readonly List<SearchLevel<T>> m_levels;

        #endregion

        #region Constructors

        public SearchLevels(params SearchLevel<T>[] levels)
        {
            // Copies the array, so later edits to the path leave the caller's array untouched.
            m_levels = new List<SearchLevel<T>>(levels);
        }

        #endregion

        #region Properties

        public override int Count
        {
            get { return m_levels.Count; }
        }

        public SearchLevel<T> this[int level]
        {
            get { return m_levels[level]; }
        }

        public SearchLevel<T> LastLevel
        {
            // Throws on an empty path, as do RemoveLastLevel and ChangeLastLevelTypeIndex.
            get { return m_levels[m_levels.Count - 1]; }
        }

        #endregion

        #region Methods

        public override int GetLevelTypeIndex(int level)
        {
            return m_levels[level].TypeIndex;
        }

        public override void RemoveLastLevel()
        {
            m_levels.RemoveAt(m_levels.Count - 1);
        }

        public override void ChangeLastLevelTypeIndex(int typeIndex)
        {
            // SearchLevel is immutable, so a new level keeps the old index with the new type
            // index.
            m_levels[m_levels.Count - 1] = new SearchLevel<T>(LastLevel.Index, typeIndex);
        }

        public override object Clone()
        {
            // The clone gets its own list sharing the immutable levels, so edits to one path leave
            // the other alone.
            return new SearchLevels<T>(m_levels.ToArray());
        }

        #endregion
    }
}
