/*
 * Stand-in for the Jet OLE DB command: runs its text on the connection's SQLite database, binding
 * the ? markers by position. The Jet SQL that the program sends and SQLite does not take is
 * translated when the command runs: select @@IDENTITY gives the last inserted row id, and
 * DELETE * FROM becomes DELETE FROM. As Jet's Yes/No columns are never null, a null Boolean
 * parameter is sent as false. Every database error is thrown as OleDbException.
 */
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public sealed class OleDbCommand : DbCommand
	{
		private string commandText = "";
		private OleDbConnection connection;
		private OleDbParameterCollection parameters = new OleDbParameterCollection();
		private UpdateRowSource updatedRowSource = UpdateRowSource.Both;

		public OleDbCommand()
		{
		}

		public OleDbCommand(string commandText, OleDbConnection connection)
		{
			this.commandText = commandText;
			this.connection = connection;
		}

		public override string CommandText
		{
			get { return commandText; }
			set { commandText = value; }
		}

		public new OleDbConnection Connection
		{
			get { return connection; }
			set { connection = value; }
		}

		protected override DbConnection DbConnection
		{
			get { return connection; }
			set { connection = (OleDbConnection)value; }
		}

		public new OleDbParameterCollection Parameters
		{
			get { return parameters; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return parameters; }
		}

		public override int CommandTimeout { get; set; }
		public override CommandType CommandType { get; set; }
		public override bool DesignTimeVisible { get; set; }
		protected override DbTransaction DbTransaction { get; set; }

		public override UpdateRowSource UpdatedRowSource
		{
			get { return updatedRowSource; }
			set { updatedRowSource = value; }
		}

		/// <summary>
		/// The SQLite command for this text and these parameter values; the connection must be open.
		/// </summary>
		private SqliteCommand Sqlite()
		{
			if (connection == null || connection.State != ConnectionState.Open)
				throw new InvalidOperationException("ExecuteNonQuery requires an open and available Connection.");
			string sql = Regex.Replace(commandText, @"@@IDENTITY", "last_insert_rowid()", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"^\s*DELETE\s+\*\s+FROM", "DELETE FROM", RegexOptions.IgnoreCase);
			SqliteCommand command = connection.Sqlite.CreateCommand();
			command.CommandText = sql;
			foreach (OleDbParameter parameter in parameters)
			{
				SqliteParameter bound = new SqliteParameter();
				bound.Value = parameter.OleDbType == OleDbType.Boolean && Convert.IsDBNull(parameter.Value) ? false : parameter.Value;
				command.Parameters.Add(bound);
			}
			return command;
		}

		public override int ExecuteNonQuery()
		{
			try
			{
				return Sqlite().ExecuteNonQuery();
			}
			catch (SqliteException ex)
			{
				throw new OleDbException(ex.Message, ex);
			}
		}

		public override object ExecuteScalar()
		{
			try
			{
				return Sqlite().ExecuteScalar();
			}
			catch (SqliteException ex)
			{
				throw new OleDbException(ex.Message, ex);
			}
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			try
			{
				return Sqlite().ExecuteReader(behavior & ~CommandBehavior.CloseConnection);
			}
			catch (SqliteException ex)
			{
				throw new OleDbException(ex.Message, ex);
			}
		}

		protected override DbParameter CreateDbParameter()
		{
			return new OleDbParameter();
		}

		public override void Cancel()
		{
		}

		public override void Prepare()
		{
		}
	}
}
