/*
 * Wraps the platform that CheckPlatform reads from a saved snapshot's schema, so the caller learns
 * it even when it differs from the platform asked for.
 */
using Quest.Shared;

namespace Quest.Schema.Common.Interfaces.Snapshot
{
    /// <summary>
    /// The platform that a saved snapshot carries.
    /// </summary>
    public sealed class SchemaSnapshotPlatform
    {
        private readonly ProviderPlatforms m_platform;

        public SchemaSnapshotPlatform(ProviderPlatforms platform)
        {
            m_platform = platform;
        }

        public ProviderPlatforms Platform
        {
            get { return m_platform; }
        }
    }
}
