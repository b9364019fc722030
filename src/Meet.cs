/*
 * Gives access to the PTT_MEET_EVENT table, which pairs meets with events. MeetEventSet overrides
 * the inherited TeamTimerSet members to load distinct meet and event pairs, filter the cached rows
 * by key, fetch a meet's events from PTT_EVENT, and insert or delete pairs. Most deletes mark
 * cached rows and push them through the adapter, so SelectAll must have filled the table first;
 * DeleteEvent instead runs directly against the database. Database errors are shown in a message
 * box and reported as a false or null result.
 */
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Collections;

namespace Team_Timer_Office
{
	/************************************************
	 ************************************************
	 * Meet -> MeetEvent -> MeetEntry
	 ************************************************
	 ************************************************/
	public class Meet
	{
		public Meet()
		{
		}
	}

	// Set capturing  unique meet & event from database PTT_MEET_EVENT
	public class MeetEventSet : TeamTimerSet
	{
		public MeetEventSet(OleDbConnection database) : base(database){}
		/// <summary>
		/// Builds a DataTable filter from the keys, such as 'Meet = 3 and Event = 7', and sorts by
		/// Event; the keys are inserted as text, so they must be numeric.
		/// </summary>
		public override DataRow[] Select(params string[] key)
		{
			string filter;
			filter = "Meet = " + key[0];
			if (key.Length > 1)
				filter +=" and Event = " + key[1];
			return Table.Select(filter, "Event");
		}
		/// <summary>
		/// Cached rows are cleared first because Fill adds to the rows already in the table, so
		/// repeated calls would otherwise pile up pairs.
		/// </summary>
		public override DataTable SelectAll()
		{
			if (dataset.Tables[TableName] != null)
				dataset.Tables[TableName].Rows.Clear();
			string SQLStatement;
			SQLStatement = "select distinct Meet,Event from " + TableName + " ORDER BY Meet ASC";
			adapter.SelectCommand = new OleDbCommand(SQLStatement,database);
			adapter.Fill(dataset,TableName);
			return dataset.Tables[TableName];
		}

		/// <summary>
		/// Returns the ID, Name and Length of every event linked to the meet, or null for a
		/// non-numeric key or a database error. Each meet gets its own cached table, which is
		/// emptied before each refill; for example, key '5' fills 'Meet5Events'.
		/// </summary>
		public DataTable Children(string key)
		{
			try 
			{
				string SQLStatement;
				int meetId;
				if (!int.TryParse(key, out meetId))
					return null;
				SQLStatement = "select distinct ID,Name,Length from "+
					"PTT_EVENT where "+
					"PTT_EVENT.ID in ("+
					"select PTT_MEET_EVENT.Event from PTT_MEET_EVENT where PTT_MEET_EVENT.Meet = ? ORDER BY Event ASC)";
				Adapter.SelectCommand = new OleDbCommand(SQLStatement, Connection);
				// OleDb binds ? by position, and this single parameter supplies the meet id.
				Adapter.SelectCommand.Parameters.Add("Meet", OleDbType.Integer).Value = meetId;
				string DataSetName = "Meet"+key+"Events";
				if (DataSet.Tables[DataSetName] != null)
					DataSet.Tables[DataSetName].Rows.Clear();
				Adapter.Fill(DataSet,DataSetName);
				return (DataSet.Tables[DataSetName]);
			} 
			catch (OleDbException e) 
			{
				MessageBox.Show(e.Message,"Team Timer Office");
			}
			return null;
		}
		/// <summary>
		/// A row's key is just its meet id.
		/// </summary>
		public override string[] Key(DataRow row)
		{
			string[] key=new string[1];
			key[0]=row["Meet"].ToString();
			return key;
		}
		public override string Name
		{
			get
			{
				return "Meet Events";
			}
		}
		public override string RowLabel(DataRow row)
		{
			return null;
		}
		
		public override string TableName
		{
			get
			{
				return "PTT_MEET_EVENT";
			}
		}
		public override DataGridTableStyle Columns 
		{
			get
			{
				return null;
			}
		}
		protected override OleDbCommand UpdateCommand
		{
			get
			{
				OleDbCommand Command = database.CreateCommand();
				// The where clause takes the row's original pair, so only that row changes.
				Command.CommandText = "update " + TableName + " set Meet = ?,Event = ? where Meet = ? and Event = ?";
				Command.Parameters.Add("Meet",OleDbType.Integer,0,"Meet");
				Command.Parameters.Add("Event",OleDbType.Integer,0,"Event");
				Command.Parameters.Add("Original_Meet",OleDbType.Integer,0,"Meet").SourceVersion = DataRowVersion.Original;
				Command.Parameters.Add("Original_Event",OleDbType.Integer,0,"Event").SourceVersion = DataRowVersion.Original;
				return Command;
			}
		}
		public override Form Form(ArrayList keys)
		{
			return null;
		}
		/// <summary>
		/// Each ? is bound to the source column of the same name, so the adapter takes Meet and
		/// Event from each added row.
		/// </summary>
		protected override OleDbCommand InsertCommand
		{
			get
			{
				OleDbCommand Command = database.CreateCommand();
				Command.CommandText = "insert into " + TableName +" (Meet, Event) values(?,?)";
				Command.Parameters.Add("Meet",OleDbType.Integer,0,"Meet");
				Command.Parameters.Add("Event",OleDbType.Integer,0,"Event");
				return Command;
			}
		}
		protected override OleDbCommand DeleteCommand
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Deletes every cached pair for the meet: the rows are marked deleted, and the adapter
		/// then sends one delete per row, filling Event and Meet from that row in the order of the
		/// placeholders. Only rows already loaded by SelectAll are removed.
		/// </summary>
		public bool DeleteMeet(string Key)
		{
			string SQLStatement;
			try
			{
				DataRow[] drArray;
				// Create and fill parameter for deleting record
				SQLStatement = "delete from " + TableName + " where Event = ? and Meet = ?";
				adapter.DeleteCommand = new OleDbCommand(SQLStatement,database);
				adapter.DeleteCommand.Parameters.Add("Event",OleDbType.Integer,0,"Event");
				adapter.DeleteCommand.Parameters.Add("Meet",OleDbType.Integer,0,"Meet");

				drArray = Table.Select("Meet = " + Key );
				foreach (DataRow row in drArray)
				{
					row.Delete();
				}

				Adapter.Update(DataSet, TableName);
				DataSet.AcceptChanges();
				return true;
			}
			catch (OleDbException le)
			{
				MessageBox.Show(le.Message, "Team Timer Office");
			}
			return false;
		}
		/// <summary>
		/// Removes the event from every meet in one statement, sent straight to the database. The
		/// connection must already be open, and cached rows are left as they were.
		/// </summary>
		public bool DeleteEvent(string Key)
		{
			string SQLStatement;
			try
			{
				int eventId;
				if (!int.TryParse(Key, out eventId))
					return false;
				SQLStatement = "delete from " + TableName + " where Event = ?";
				adapter.DeleteCommand = new OleDbCommand(SQLStatement,database);
				adapter.DeleteCommand.Parameters.Add("Event",OleDbType.Integer).Value = eventId;
				adapter.DeleteCommand.ExecuteNonQuery();
				return true;
			}
			catch (OleDbException le)
			{
				MessageBox.Show(le.Message, "Team Timer Office");
			}
			return false;
		}
		/// <summary>
		/// The list must hold the meet id and then the event id; matching cached rows are deleted
		/// through the adapter as in DeleteMeet.
		/// </summary>
		public override bool Delete(ArrayList key)
		{
			string SQLStatement;
			try
			{
				SQLStatement = "delete from " + TableName + " where Meet = ? and Event = ?";
				adapter.DeleteCommand = new OleDbCommand(SQLStatement,database);
				adapter.DeleteCommand.Parameters.Add("Meet",OleDbType.Integer,0,"Meet");
				adapter.DeleteCommand.Parameters.Add("Event",OleDbType.Integer,0,"Event");

				DataRow[] drArray;
				drArray = Select(new string[2]{key[0].ToString(),key[1].ToString()});
				foreach (DataRow row in drArray)
				{
					row.Delete();
				}

				Adapter.Update(DataSet, TableName);
				DataSet.AcceptChanges();
				return true;
			}
			catch (OleDbException le)
			{
				MessageBox.Show(le.Message, "Team Timer Office");
			}
			return false;
		}
		/// <summary>
		/// Deletes and saves one cached row at a time until the table is empty. OleDb matches
		/// parameters by position, so the source columns Meet and then Event fill the where clause.
		/// </summary>
		public override bool DeleteAll()
		{
			try 
			{
				this.Adapter.DeleteCommand = new OleDbCommand("delete from "+this.TableName+" where Meet = ? and Event = ?",this.database);
				this.Adapter.DeleteCommand.Parameters.Add("Meet", OleDbType.Integer,0,"Meet");
				this.Adapter.DeleteCommand.Parameters.Add("Event", OleDbType.Integer,0,"Event");
				while (this.DataSet.Tables[this.TableName].Rows.Count > 0)
				{
					this.Table.Rows[0].Delete();
					this.Adapter.Update(this.DataSet,this.TableName);
					this.DataSet.AcceptChanges();
				}
				return true;
			} 
			catch (OleDbException e) 
			{
				MessageBox.Show(e.Message,"Team Timer Office");
			}
			return false;
		}
	}
}
