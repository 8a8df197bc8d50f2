// Namespaces that the first commit's usings name but that hold no type of this library.

namespace Quest.Schema.Common.Base.Attributes
{
}

namespace Quest.Schema.Common.Base.Comparison
{
}

namespace Quest.Schema.Common.Interfaces.Infos
{
}

namespace Quest.Schema.Common.Interfaces.Types
{
}

namespace Quest.Schema.Common.Interfaces.Snapshot.Containers
{
}

namespace Quest.Schema.Common.Interfaces.Snapshot.Tables
{
}

namespace Quest.Schema.Common.Interfaces.Snapshot.Scripts
{
}

namespace Quest.Schema.Common.Snapshot.AGFieldsStorage.Structure
{
}

namespace Quest.Schema.Common.Snapshot.Attributes
{
}

namespace Quest.Schema.Common.Snapshot.Columns.Concrete
{
}

namespace Quest.Schema.Common.Snapshot.Custom.Blocks
{
}

namespace Quest.Schema.Common.Snapshot.Custom.PreSaveBlocks
{
}

namespace Quest.Shared.Base
{
}

namespace Quest.Shared.Configuration
{
}

namespace Quest.Shared.Reflection
{
}

namespace Quest.Shared.SqlParser
{
}
