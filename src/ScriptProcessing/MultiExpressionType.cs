/*
 * Two-valued enum with members And and Or, numbered 0 and 1 by declaration order.
 */
using Quest.Schema.Common.Interfaces.Tree.Search;
namespace Quest.Schema.Common.Snapshot.ScriptProcessing
{
	public enum MultiExpressionType
	{
		And,
		Or
	}
}
