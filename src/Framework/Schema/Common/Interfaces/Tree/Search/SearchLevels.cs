using System;

namespace Quest.Schema.Common.Interfaces.Tree.Search
{
    /// <summary>
    /// The path of an object searched for, from its outermost owner to itself.
    /// </summary>
    public abstract class SearchLevels : ICloneable
    {
        public abstract int Count { get; }

        public int LastLevelTypeIndex
        {
            get { return GetLevelTypeIndex(Count - 1); }
        }

        public abstract int GetLevelTypeIndex(int level);

        public abstract void RemoveLastLevel();

        public abstract void ChangeLastLevelTypeIndex(int typeIndex);

        public abstract object Clone();
    }
}
