namespace Quest.Schema.Common.Interfaces.Snapshot
{
    /// <summary>
    /// Creates the snapshots of a platform.
    /// </summary>
    public interface ISnapshotManager
    {
    }
}
