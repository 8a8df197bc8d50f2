/*
 * Sets the integer order of the column named by a FieldInfo, with an overload that also takes a
 * Condition<TDvsr>.
 */
using Quest.Schema.Common.Interfaces;
using Quest.Schema.Common.Interfaces.Declarations;
using Quest.Schema.Common.Interfaces.Snapshot.Infos;

namespace Quest.Schema.Common.Snapshot.Custom.Common
{
	public interface IColumnOrderSetter<TDvsr>
	{
		void SetValue(FieldInfo info, int order);

		void SetValue(Condition<TDvsr> condition, FieldInfo info, int order);
	}
}
