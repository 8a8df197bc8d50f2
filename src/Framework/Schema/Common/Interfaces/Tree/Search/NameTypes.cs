namespace Quest.Schema.Common.Interfaces.Tree.Search
{
    /// <summary>
    /// How the name of a search level is matched.
    /// </summary>
    public enum NameTypes
    {
        Equal,
        Like,
        None
    }
}
