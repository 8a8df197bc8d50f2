namespace Quest.Shared.Dictionary
{
    /// <summary>
    /// An info known by its index that registers itself in its dictionary.
    /// </summary>
    public abstract class InfoBase<TIndex, TInfo>
        where TInfo : InfoBase<TIndex, TInfo>
    {
        #region Fields

        private readonly TIndex m_index;

        private readonly string m_name;

        #endregion

        #region Constructors

        /// <param name="index">The index.</param>
        /// <param name="dictionary">The dictionary the info registers in.</param>
        /// <param name="names">The names of the info; the first one is its name.</param>
        protected InfoBase(TIndex index, InfoDictionaryBase<TIndex, TInfo> dictionary, params string[] names)
        {
            m_index = index;
            m_name = names.Length > 0 ? names[0] : null;
            dictionary.Add(index, (TInfo)this);
        }

        #endregion

        #region Properties

        public TIndex Index
        {
            get { return m_index; }
        }

        public string Name
        {
            get { return m_name; }
        }

        #endregion
    }
}
