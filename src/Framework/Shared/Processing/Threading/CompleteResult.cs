namespace Quest.Shared.Processing.Threading
{
    /// <summary>
    /// How a run of processes ended.
    /// </summary>
    public enum CompleteResult
    {
        Success,
        Fail
    }
}
