namespace Quest.Schema.Common.Interfaces.Snapshot
{
    /// <summary>
    /// The snapshot settings of a platform, registered through <see cref="Quest.Shared.GlobalServices"/>.
    /// </summary>
    public class SnapshotService
    {
        private int m_maxLoadScriptLength;

        /// <summary>
        /// Gets or sets the longest script that a partial load sends; 0 for no limit.
        /// </summary>
        public int MaxLoadScriptLength
        {
            get { return m_maxLoadScriptLength; }
            set { m_maxLoadScriptLength = value; }
        }
    }
}
