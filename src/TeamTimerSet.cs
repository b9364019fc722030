/*
 * Base class for one database table held in a DataSet. Each instance owns an OleDbDataAdapter and
 * a DataSet. SelectAll fills the table, Select finds cached rows, and Insert, Update and the
 * Delete methods push changes through the adapter and then accept them. Subclasses supply the
 * table name, display name, grid style, key extraction, edit form and the insert, update and
 * delete commands; the base defaults assume an integer ID column.
 */
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;


namespace Team_Timer_Office
{
	/// <summary>
	/// Summary description for TeamTimerSet.
	/// </summary>
	public abstract class TeamTimerSet
	{
		protected OleDbConnection database;
		protected OleDbDataAdapter adapter;
		protected DataSet dataset;

		public TeamTimerSet(OleDbConnection database)
		{
			// The field is still null while the constructor runs, so this block always runs.
			if (this.database == null)
			{
				this.database = database;
		
				adapter = new OleDbDataAdapter();
				dataset = new DataSet("PTT");
			}

		}

		public abstract Form Form(ArrayList keys);
		public abstract string RowLabel(DataRow row);
		public abstract string[] Key(DataRow row);
		public virtual Form Form(ArrayList keys, SeasonView parent)
		{
			return null;
		}
		public Form TableView()
		{
			TableViewForm form = new TableViewForm(this);
			return form;
		}
		public Form TableView(SeasonView parent)
		{
			TableViewForm form = new TableViewForm(this, parent);
			return form;
		}
		public OleDbConnection Connection
		{
			get
			{
				return database;
			}
		}
		public OleDbDataAdapter Adapter
		{
			get
			{
				return adapter;
			}
		}
		public DataSet DataSet
		{
			get
			{
				return dataset;
			}
		}

		/// <summary>
		/// Null until SelectAll has filled the table.
		/// </summary>
		public DataTable Table
		{
			get
			{
				return dataset.Tables[TableName];
			}
		}

		
		public abstract string TableName
		{
			get;

		}
		public abstract string Name
		{
			get;
		}
		public abstract DataGridTableStyle Columns
		{
			get;
		}

		protected abstract OleDbCommand InsertCommand
		{
			get;
		}

		protected abstract OleDbCommand UpdateCommand
		{
			get;
		}

		protected abstract OleDbCommand DeleteCommand
		{
			get;
		}

		public virtual DataTable SelectAll()
		{
			if (dataset.Tables[TableName]!= null)
			{
				dataset.Tables[TableName].Rows.Clear();
			}

			string sql = "select * from " + TableName + " ORDER BY ID ASC" ; 
	
			adapter.SelectCommand = new OleDbCommand(sql, database);
			adapter.Fill(dataset, TableName);
	
			return dataset.Tables[TableName];
		}


		public virtual DataRow[] Select(string key)
		{
			if (dataset.Tables[TableName] != null)
			{
				// Builds a numeric comparison, so key 5 gives the filter ID = 5.
				string where = "ID = " + key ;
				return dataset.Tables[TableName].Select(where );
			}
			return null;
		}
		public virtual DataRow[] Select(params string[] key)
		{
			return null;
		}
		public virtual bool Delete(DataRow row)
		{
			ArrayList key = new ArrayList();
			key.Add(row["ID"].ToString());
			return Delete(key);

		}

		public virtual string PrimaryKey
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Runs the delete straight against the database instead of through cached rows, so the
		/// loaded table keeps the row until SelectAll reloads it. The connection must already be
		/// open, since ExecuteNonQuery, unlike Fill, does not open it.
		/// </summary>
		public virtual bool Delete(ArrayList key)
		{
			try
			{
				string del = "delete from " + TableName + " where ID = ?";
				adapter.DeleteCommand = new OleDbCommand(del, database);
				adapter.DeleteCommand.Parameters.AddWithValue("ID", key[0].ToString());

				adapter.DeleteCommand.ExecuteNonQuery();

				return true;
			}
			catch (OleDbException ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}
			return false;
		}

		public virtual bool DeleteAll()
		{
			try
			{
				Adapter.DeleteCommand = new OleDbCommand("delete from " + TableName + " where ID = ?", database);
				Adapter.DeleteCommand.Parameters.Add("ID", OleDbType.Integer, 0, "ID");

				// Each row is deleted, sent and accepted on its own, so an error stops the loop
				// with earlier rows already removed.
				while(DataSet.Tables[TableName].Rows.Count > 0)
				{
					Table.Rows[0].Delete();
					Adapter.Update(DataSet, TableName);
					DataSet.AcceptChanges();
				}	
				return true;
			}
			catch (OleDbException ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}
			return false;
		}

		public virtual bool Insert(DataRow row)
		{
			try
			{
				adapter.InsertCommand = InsertCommand;
				
				Table.Rows.Add(row);

				// GetChanges covers every pending change in the DataSet, including the row just
				// added; if any change has errors, nothing is sent and false is returned.
				DataSet changes = dataset.GetChanges();
				if (!changes.HasErrors)
				{
					adapter.Update(dataset, TableName);

					dataset.AcceptChanges();
					return true;
				}
			}
			catch (OleDbException ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}
			return false;
		}

		/// <summary>
		/// Installs all three commands because pending changes may mix edits, inserts and deletes.
		/// Returns false when nothing is pending or a change has errors.
		/// </summary>
		public virtual bool Update()
		{
			adapter.UpdateCommand = UpdateCommand;
			adapter.DeleteCommand = DeleteCommand;
			adapter.InsertCommand = InsertCommand;

			if (dataset.HasChanges())
			{
				DataSet changes = dataset.GetChanges();
				if (!changes.HasErrors)
				{
					adapter.Update(dataset, TableName);

					dataset.AcceptChanges();
					return true;
				}
			}
			return false;
		}

		public virtual void AlterTable()
		{
		}

		/// <summary>
		/// Writes index into the ID column; ClassSet overrides this to do nothing.
		/// </summary>
		public virtual void SetIndex(DataRow row, int index)
		{
			row["ID"] = index;
		}
	}
}
