/*
 * Holds a table's concrete, ordered columns and its add-row event decorator, and writes one
 * DataTable row per AddRow call. SetColumns and SetEvents must both run before AddRow, because
 * AddRow uses both fields.
 */
namespace Quest.Schema.Common.Snapshot.Custom.Concrete
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using Quest.Schema.Common.Base;
	using Quest.Schema.Common.Interfaces;
	using Quest.Schema.Common.Interfaces.Snapshot;
	using Quest.Schema.Common.Interfaces.Snapshot.Data.Structure;
	using Quest.Schema.Common.Snapshot.Custom.Infos;

	public sealed class CustomTable<TDvsr, TManager, TFieldIndexes, TCommonContext> : ConcreteObjectBase<CustomTableInfo<TDvsr, TManager, TFieldIndexes, TCommonContext>>
		where TDvsr : Divisor
		where TManager : CustomSnapshotManager<TDvsr, TManager, TFieldIndexes, TCommonContext>
		where TFieldIndexes : IFieldIndexes
		where TCommonContext : CustomTableContext<TDvsr, TManager, TFieldIndexes, TCommonContext>
	{
		/// <summary>
		/// If BeforeAddRow returns true, the row is skipped and AfterAddRow is not called. Values
		/// are produced in sorted column order and matched to the table's columns by position.
		/// </summary>
		internal void AddRow(DataTable table, object context, TCommonContext convertContext)
		{
			if (m_eventDecorator.BeforeAddRow(context, convertContext))
			{
				return;
			}
			List<object> row = new List<object>(table.Columns.Count);
			for (int i = 0; i < m_columns.Count; i++)
			{
				row.Add(m_columns[i].GetColumnValue(context, convertContext));
			}
			table.Rows.Add(row.ToArray());
			m_eventDecorator.AfterAddRow(context, convertContext);
		}

		internal void SetColumns(IList<ICustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>> columns)
		{
			// Copies the list so that sorting leaves the caller's list untouched. Orders 2, 0, 1
			// come out as 0, 1, 2. List.Sort is not stable, so columns with equal Order may end up
			// in either relative order.
			m_columns = new List<ICustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>>(columns);
			m_columns.Sort((one, other) => one.Order.CompareTo(other.Order));
		}

		internal void SetEvents(List<Delegate> beforeEvent, List<Delegate> afterEvent)
		{
			m_eventDecorator = Index.GenerateEventDecorator(beforeEvent, afterEvent);
		}

		private List<ICustomColumn<TDvsr, TManager, TFieldIndexes, TCommonContext>> m_columns;
		private CustomTableEventDecorator<TCommonContext> m_eventDecorator;
	}
}
