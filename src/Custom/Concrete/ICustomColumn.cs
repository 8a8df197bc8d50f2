/*
 * Declares the delegate shapes used to customise a custom snapshot table, and the concrete column
 * contract. Every hook and value getter receives the row's TContext together with the table-wide
 * TCommonContext. ICustomColumn returns values as object, so columns of different types can be
 * handled through one type.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Snapshot.Custom.Concrete;
using Quest.Schema.Common.Base;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;

namespace Quest.Schema.Common.Snapshot.Custom.Concrete
{
	/// <summary>
	/// Returns one column's value for a row. IGetColumnValueMethodSetter makes T match the column's
	/// FieldInfo&lt;T&gt;.
	/// </summary>
	public delegate T GetColumnValueDelegate<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>(TContext context, TCommonContext convertContext) where TDvsr : Divisor where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext> where TFieldIndexes : IFieldIndexes where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>;
	/// <summary>
	/// A handler sets cancel to true to veto the row. CustomTableEventDecorator stops calling
	/// further handlers once the flag is true and returns it.
	/// </summary>
	public delegate void BeforeAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>(TContext context, TCommonContext convertContext, ref bool cancel) where TDvsr : Divisor where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext> where TFieldIndexes : IFieldIndexes where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>;
	public delegate void AfterAddRowDelegate<TContext, TDvsr, TManager, TFieldIndexes, TCommonContext>(TContext context, TCommonContext convertContext) where TDvsr : Divisor where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext> where TFieldIndexes : IFieldIndexes where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>;

	public interface ICustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext> : IConcreteObjectBase<FieldInfo> where TDvsr : Divisor where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext> where TFieldIndexes : IFieldIndexes where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
	{
		/// <summary>
		/// Takes the row context as object, which lets a caller that only knows TCommonContext read
		/// columns.
		/// </summary>
		object GetColumnValue(object context, TCommonContext convertContext);
		int Order { get; }
	}
}
