namespace Quest.Schema.Common.Base
{
    /// <summary>
    /// Base of the concrete objects made from declarations.
    /// </summary>
    public abstract class ConcreteObjectBase<TIndex> : IConcreteObjectBase<TIndex>
    {
        #region Fields

        private TIndex m_index;

        #endregion

        #region Properties

        public TIndex Index
        {
            get { return m_index; }
        }

        #endregion

        #region Methods

        internal void SetIndex(TIndex index)
        {
            m_index = index;
        }

        internal void EndInitialize()
        {
            AfterInitialize();
        }

        /// <summary>
        /// Called when the declaration has initialized the object.
        /// </summary>
        protected virtual void AfterInitialize()
        {
        }

        #endregion
    }
}
