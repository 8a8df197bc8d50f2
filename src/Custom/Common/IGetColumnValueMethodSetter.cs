/*
 * Attaches a delegate that produces a value for a typed column of a custom table, either plainly
 * or together with a Condition<TDvsr>.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;
using Quest.Schema.Common.Snapshot.Custom.Concrete;
using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;

namespace Quest.Schema.Common.Snapshot.Custom.Common
{
	public interface IGetColumnValueMethodSetter<TDvsr, TContext, TManager, TFieldIndexes, TCommonContext> where TDvsr : Divisor where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext> where TFieldIndexes : IFieldIndexes where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
	{
		/// <summary>
		/// T ties the FieldInfo&lt;T&gt; to the delegate's return type, so a method whose result
		/// type differs from the column's type fails to compile. ICustomColumn.GetColumnValue hands
		/// such values out as object.
		/// </summary>
		void SetValue<T>(FieldInfo<T> info, GetColumnValueDelegate<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> method);

		void SetValue<T>(Condition<TDvsr> condition, FieldInfo<T> info, GetColumnValueDelegate<T, TContext, TDvsr, TManager, TFieldIndexes, TCommonContext> method);
	}
}
