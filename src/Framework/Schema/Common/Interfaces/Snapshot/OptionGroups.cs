/*
 * Group names that OptionsStorage matches against Option.Group; SchemaSnapshot's metadata storage
 * is built with all three.
 */
namespace Quest.Schema.Common.Interfaces.Snapshot
{
    /// <summary>
    /// The groups of options.
    /// </summary>
    public static class OptionGroups
    {
        public static class Snapshot
        {
            /// <summary>
            /// Only this group is written when a snapshot is saved.
            /// </summary>
            public const string Header = "Snapshot.Header";

            public const string Load = "Snapshot.Load";

            public const string LoadExtra = "Snapshot.LoadExtra";
        }
    }
}
