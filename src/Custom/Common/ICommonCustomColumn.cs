/*
 * Declares the settings-side column of a custom snapshot table. It is an ICommonObjectBase over
 * FieldInfo whose concrete counterpart is ICustomColumn, with a NullContext, and it mirrors
 * IAGStorageCommonColumn.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Snapshot.Custom.Concrete;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Declarations.Base;
using Quest.Schema.Common.Interfaces.Declarations;

namespace Quest.Schema.Common.Snapshot.Custom.Common
{
	/// <summary>
	/// The four type parameters must match those of the manager and table context, so that the
	/// concrete column's GetColumnValue receives that same TCommonContext.
	/// </summary>
	public interface ICommonCustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext> : ICommonObjectBase<TDvsr, FieldInfo, ICustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>, NullContext>, ICommonObject<TDvsr> where TDvsr : Divisor where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext> where TFieldIndexes : IFieldIndexes where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
	{
		void SetOrder(int order);
		void SetOrder(Condition<TDvsr> condition, int order);
	}
}
