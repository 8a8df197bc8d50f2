/*
 * Registers typed column definitions given as FieldInfo<T>, either plainly or together with a
 * Condition<TDvsr>; T is inferred from the argument.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;

namespace Quest.Schema.Common.Snapshot.Custom.Common
{
	public interface IColumnSetter<TDvsr>
	{
		void SetValue<T>(FieldInfo<T> value);
		void SetValue<T>(Condition<TDvsr> condition, FieldInfo<T> value);
	}
}
