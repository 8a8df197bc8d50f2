using Quest.Schema.Common.Interfaces.Snapshot;

namespace Quest.Schema.Common.Interfaces
{
    /// <summary>
    /// What a platform's divisors mean for its snapshots, registered through <see cref="Quest.Shared.GlobalServices"/>.
    /// </summary>
    public abstract class DivisorService
    {
        /// <summary>
        /// Gets how a snapshot made for the divisor is loaded.
        /// </summary>
        public abstract SnapshotLoadTypes GetLoadType(Divisor divisor);
    }
}
