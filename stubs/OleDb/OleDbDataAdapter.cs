/*
 * Stand-in for the OLE DB data adapter: DbDataAdapter fills and updates through the four
 * OleDbCommands, opening and closing a closed connection itself, and raises RowUpdated after each
 * row it sends.
 */
using System.Data.Common;

namespace System.Data.OleDb
{
	/// <summary>
	/// This stub declares only the RowUpdated event and its handler type, while the library's
	/// OleDbDataAdapter also offers a RowUpdating event that handlers can subscribe to.
	/// </summary>
	public delegate void OleDbRowUpdatedEventHandler(object sender, OleDbRowUpdatedEventArgs e);

	public sealed class OleDbRowUpdatedEventArgs : RowUpdatedEventArgs
	{
		public OleDbRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
			: base(row, command, statementType, tableMapping)
		{
		}
	}

	public sealed class OleDbRowUpdatingEventArgs : RowUpdatingEventArgs
	{
		public OleDbRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
			: base(row, command, statementType, tableMapping)
		{
		}
	}

	public sealed class OleDbDataAdapter : DbDataAdapter
	{
		public event OleDbRowUpdatedEventHandler RowUpdated;

		public OleDbDataAdapter()
		{
		}

		public new OleDbCommand SelectCommand
		{
			get { return (OleDbCommand)base.SelectCommand; }
			set { base.SelectCommand = value; }
		}

		public new OleDbCommand InsertCommand
		{
			get { return (OleDbCommand)base.InsertCommand; }
			set { base.InsertCommand = value; }
		}

		public new OleDbCommand UpdateCommand
		{
			get { return (OleDbCommand)base.UpdateCommand; }
			set { base.UpdateCommand = value; }
		}

		public new OleDbCommand DeleteCommand
		{
			get { return (OleDbCommand)base.DeleteCommand; }
			set { base.DeleteCommand = value; }
		}

		protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
		{
			return new OleDbRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
		}

		protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
		{
			return new OleDbRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
		}

		protected override void OnRowUpdated(RowUpdatedEventArgs value)
		{
			if (RowUpdated != null)
				RowUpdated(this, (OleDbRowUpdatedEventArgs)value);
		}
	}
}
