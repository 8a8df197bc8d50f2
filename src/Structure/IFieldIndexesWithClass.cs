/*
 * Capability interfaces for field-index sets, each exposing one typed Field accessor. They nest,
 * so a set with obj_class also has minor_id and parent_id, while parent and id stand alone.
 * Generic code can constrain TFieldIndexes to one of them to reach that field.
 */
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;

namespace Quest.Schema.Common.Snapshot.Structure
{
	public interface IFieldIndexesWithParentId<TFieldIndexes> where TFieldIndexes : IFieldIndexes
	{
		Field<int, TFieldIndexes> parent_id { get; }
	}
	public interface IFieldIndexesWithMinorId<TFieldIndexes> : IFieldIndexesWithParentId<TFieldIndexes> where TFieldIndexes : IFieldIndexes
	{
		Field<int, TFieldIndexes> minor_id { get; }
	}
	public interface IFieldIndexesWithParent<TFieldIndexes> where TFieldIndexes : IFieldIndexes
	{
		Field<string, TFieldIndexes> parent { get; }
	}
	public interface IFieldIndexesWithId<TFieldIndexes> where TFieldIndexes : IFieldIndexes
	{
		Field<int, TFieldIndexes> id { get; }
	}
	public interface IFieldIndexesWithClass<TFieldIndexes> : IFieldIndexesWithMinorId<TFieldIndexes> where TFieldIndexes : IFieldIndexes
	{
		Field<int, TFieldIndexes> obj_class { get; }
	}
}
