using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Snapshot.Descriptions;
using Quest.Schema.Common.Snapshot.ScriptProcessing;
using Quest.Shared;

namespace Example
{
    /// <summary>
    /// The divisor of the example's platform: the major version of the server.
    /// </summary>
    public sealed class ServerVersion : Divisor
    {
        private readonly int m_major;

        public ServerVersion(int major)
        {
            m_major = major;
        }

        public int Major
        {
            get { return m_major; }
        }

        public override string ToString()
        {
            return "version " + m_major;
        }
    }

    /// <summary>
    /// The conditions the declarations hold under.
    /// </summary>
    public static class Conditions
    {
        public static readonly Condition<ServerVersion> Since2016 = new Condition<ServerVersion>(v => v.Major >= 13);

        public static readonly Condition<ServerVersion> Before2016 = new Condition<ServerVersion>(v => v.Major < 13);
    }

    /// <summary>
    /// The schema object types (bit flags) of the example's platform.
    /// </summary>
    public static class ObjectTypes
    {
        public const int Schema = 1;
        public const int Table = 2;
        public const int View = 4;
        public const int Column = 8;
        public const int TableOrView = 16;
    }

    /// <summary>
    /// Registers the services of the example's platform.
    /// </summary>
    public static class ExamplePlatform
    {
        public const ProviderPlatforms Platform = ProviderPlatforms.MsSql;

        public static void Register(int maxLoadScriptLength)
        {
            var schema = new SchemaService();
            schema.Types[ObjectTypes.Schema] = new SchemaObjectType();
            schema.Types[ObjectTypes.Table] = new SchemaObjectType();
            schema.Types[ObjectTypes.View] = new SchemaObjectType();
            schema.Types[ObjectTypes.Column] = new SchemaObjectType(ObjectTypes.Table, ObjectTypes.View);
            schema.Types[ObjectTypes.TableOrView] = new SchemaObjectType(new SchemaTypeGroup(ObjectTypes.Table, ObjectTypes.View));
            GlobalServices.Register(Platform, schema);
            GlobalServices.Register(Platform, new SnapshotService { MaxLoadScriptLength = maxLoadScriptLength });
            GlobalServices.Register<DivisorService>(Platform, new ExampleDivisorService());
        }
    }

    /// <summary>
    /// Snapshots made from in-memory objects hold what was handed in, not a whole database.
    /// </summary>
    public sealed class ExampleDivisorService : DivisorService
    {
        public override SnapshotLoadTypes GetLoadType(Divisor divisor)
        {
            return SnapshotLoadTypes.Partly;
        }
    }

    /// <summary>
    /// The expressions that select objects in the example's load scripts.
    /// </summary>
    public sealed class ExampleGranularExpressions : CommonGranularExpressions
    {
        /// <summary>
        /// An object of <c>sys_objects o</c> by its schema (<c>s</c>), name or id.
        /// </summary>
        public static Expression<SearchLevels> SchemaObject(SearchLevels obj, NameTypes[] modifiers)
        {
            return ItemWithOwner("o.object_id", "o.name", "s.name", obj, modifiers);
        }
    }
}
