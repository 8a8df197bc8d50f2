namespace Quest.Shared
{
    /// <summary>
    /// The database platforms.
    /// </summary>
    public enum ProviderPlatforms
    {
        MsSql,
        Oracle
    }
}
