namespace Quest.Schema.Common.Interfaces.Snapshot
{
    /// <summary>
    /// How a snapshot is loaded: every script, or only the objects asked for.
    /// </summary>
    public enum SnapshotLoadTypes
    {
        Full,
        Partly
    }
}
