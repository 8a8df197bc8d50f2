/*
 * Delegate type that maps a SearchLevels value plus NameTypes modifiers to an
 * Expression<SearchLevels>.
 */
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Snapshot.ScriptProcessing;
using Quest.Schema.Common.Interfaces.Snapshot;
namespace Quest.Schema.Common.Snapshot.Descriptions
{
	public delegate Expression<SearchLevels> GenerateExpressionDelegate(SearchLevels obj, NameTypes[] modifiers);
}
