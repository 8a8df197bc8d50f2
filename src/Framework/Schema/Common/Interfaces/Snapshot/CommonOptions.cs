/*
 * Declares the options that make up a snapshot's metadata, each a static Option with its stable
 * name, its group and a default that Get returns while nothing is set or saved.
 */
using System;
using System.Collections.Generic;
using Quest.Schema.Common.Interfaces.Options;

namespace Quest.Schema.Common.Interfaces.Snapshot
{
    /// <summary>
    /// The options of every platform.
    /// </summary>
    public static class CommonOptions
    {
        public static class Snapshot
        {
            public static class Header
            {
                /// <summary>
                /// Get returns DateTime.MinValue until a creation time is set or read back; Save
                /// writes a set time in the round-trip "o" format.
                /// </summary>
                public static readonly Option<DateTime> DataCreated = new Option<DateTime>("DataCreated", OptionGroups.Snapshot.Header, DateTime.MinValue);

                public static readonly Option<string> CreatedBy = new Option<string>("CreatedBy", OptionGroups.Snapshot.Header, null);

                public static readonly Option<SnapshotLoadTypes> LoadType = new Option<SnapshotLoadTypes>("LoadType", OptionGroups.Snapshot.Header, SnapshotLoadTypes.Full);
            }

            /// <summary>
            /// Not in the Header group, so SchemaSnapshot.Save never writes these values out.
            /// </summary>
            public static class Load
            {
                /// <summary>
                /// The objects that a <see cref="SnapshotLoadTypes.Partly"/> load reads.
                /// </summary>
                public static readonly Option<IEnumerable<GranularLoadSearchObj>> GranularLoadObjects = new Option<IEnumerable<GranularLoadSearchObj>>("GranularLoadObjects", OptionGroups.Snapshot.Load, new GranularLoadSearchObj[0]);
            }
        }
    }
}
