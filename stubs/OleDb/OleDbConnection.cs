/*
 * Stand-in for the Jet OLE DB provider, which runs only on Windows: a connection to the database
 * file named by the connection string's Data Source, handed to SQLite through Mono.Data.Sqlite.
 * Only the members the program calls are here. A file that does not exist is never created; Open
 * throws OleDbException, as Jet does.
 */
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public delegate void OleDbInfoMessageEventHandler(object sender, OleDbInfoMessageEventArgs e);

	public sealed class OleDbInfoMessageEventArgs : EventArgs
	{
	}

	public sealed class OleDbConnection : DbConnection
	{
		private string connectionString = "";
		private SqliteConnection sqlite;

		public event OleDbInfoMessageEventHandler InfoMessage;

		public OleDbConnection()
		{
		}

		public OleDbConnection(string connectionString)
		{
			this.connectionString = connectionString;
		}

		public override string ConnectionString
		{
			get { return connectionString; }
			set { connectionString = value; }
		}

		/// <summary>
		/// The Data Source value of the Jet connection string, without its quotes.
		/// </summary>
		public override string DataSource
		{
			get
			{
				foreach (string part in connectionString.Split(';'))
				{
					int equals = part.IndexOf('=');
					if (equals > 0 && part.Substring(0, equals).Trim().ToLower() == "data source")
						return part.Substring(equals + 1).Trim().Trim('"');
				}
				return "";
			}
		}

		public override string Database
		{
			get { return DataSource; }
		}

		public override string ServerVersion
		{
			get { return SqliteConnection.SQLiteVersion; }
		}

		public override ConnectionState State
		{
			get { return sqlite == null ? ConnectionState.Closed : sqlite.State; }
		}

		internal SqliteConnection Sqlite
		{
			get { return sqlite; }
		}

		public override void Open()
		{
			if (State == ConnectionState.Open)
				throw new InvalidOperationException("The connection is already open.");
			string file = DataSource;
			if (!File.Exists(file))
				throw new OleDbException("Could not find file '" + file + "'.", null);
			try
			{
				sqlite = new SqliteConnection("Data Source=" + file + ";FailIfMissing=True");
				sqlite.Open();
			}
			catch (SqliteException ex)
			{
				sqlite = null;
				throw new OleDbException(ex.Message, ex);
			}
		}

		public override void Close()
		{
			if (sqlite != null)
				sqlite.Close();
			sqlite = null;
		}

		public new OleDbCommand CreateCommand()
		{
			return new OleDbCommand("", this);
		}

		protected override DbCommand CreateDbCommand()
		{
			return CreateCommand();
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			throw new NotSupportedException();
		}

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException();
		}
	}
}
