/*
 * Declares the settings-side column for AG field storage. It is an ICommonObjectBase over
 * FieldInfo whose concrete form is IAGStorageColumn, with a NullContext. Its order can be set
 * plainly or together with a Condition<TDvsr>.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Snapshot.AGFieldsStorage.Concrete;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Declarations.Base;
using Quest.Schema.Common.Snapshot.Custom.Concrete;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Snapshot.Custom;

namespace Quest.Schema.Common.Snapshot.AGFieldsStorage.Common
{
	public interface IAGStorageCommonColumn<TDvsr> : ICommonObjectBase<TDvsr, FieldInfo, IAGStorageColumn, NullContext>, ICommonObject<TDvsr> where TDvsr : Divisor
	{
		void SetOrder(int order);
		void SetOrder(Condition<TDvsr> condition, int order);
	}
}
