/*
 * Concrete AG storage column over a FieldInfo that exposes its integer Order.
 */
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
namespace Quest.Schema.Common.Snapshot.AGFieldsStorage.Concrete
{
	public interface IAGStorageColumn : IConcreteObjectBase<FieldInfo>
	{
		int Order { get; }
	}
}
