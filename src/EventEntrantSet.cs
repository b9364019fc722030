/*
 * Manages the PTT_EVENT_ENTRIES_RANK links between events and entrants, each with a Rank, cached
 * in the shared DataSet. SelectAll loads all links by Rank, and the Select overloads and
 * SelectFromEntrant filter that cached copy, so they see only what was last loaded. Children loads
 * one event's entrants into a table of their own. DeleteEvent and DeleteEntrant delete in the
 * database directly, while Delete and DeleteAll mark cached rows and push them through the
 * adapter.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Windows.Forms;
using System.Collections;

namespace Team_Timer_Office
{
	public class EventEntrantSet : TeamTimerSet
	{
		public EventEntrantSet(OleDbConnection database) : base(database)
		{
		}		

		/** Select all rows with Key */
		public override DataRow[] Select(string key)
		{
			// Returns null until the table is loaded; results are unsorted, unlike the params
			// overload.
			if (dataset.Tables[TableName] != null)
			{
				string filter = "Event = " + key;
				return dataset.Tables[TableName].Select(filter);
			}
			return null;
		}

		/** Select all rows with primary key */
		public override DataRow[] Select(params string[] key)
		{
			// key[0] is the event and an optional key[1] the entrant, e.g. { "3", "7" } gives
			// Event = 3 and Entry = 7; a call with one plain string binds to the overload above
			// instead.
			string filter = "Event = " + key[0];
			if (key.Length > 1) 
				filter += " and Entry = " + key[1];
			return Table.Select(filter,"Rank");
		}

		public DataRow[] SelectFromEntrant(string Entrant)
		{
			string filter = "Entry = " + Entrant;
			return Table.Select(filter,"Rank");
		}

		public DataTable Children(string key)
		{
			try
			{
				// The event id is passed as a parameter; the query returns the ID and names of
				// each entrant linked to that event.
				string sql = "select distinct ID,FirstName,LastName from PTT_ENTRY where PTT_ENTRY.ID in " +
								"(select PTT_EVENT_ENTRIES_RANK.Entry from PTT_EVENT_ENTRIES_RANK where " +
								"PTT_EVENT_ENTRIES_RANK.Event = ? ORDER BY Rank ASC)";
				Adapter.SelectCommand = new OleDbCommand(sql, Connection);
				Adapter.SelectCommand.Parameters.AddWithValue("Event", (object)key ?? DBNull.Value);
				
				// Key 5 fills table Event5Entrants, which is emptied first so repeated calls don't
				// add copies; on a database error null is returned after the message.
				string name = "Event" + key + "Entrants";
				if (DataSet.Tables[name] != null)
				{
					DataSet.Tables[name].Rows.Clear();
				}
				Adapter.Fill(DataSet, name);
				return DataSet.Tables[name];
			}
			catch (OleDbException ex)
			{
				MessageBox.Show(ex.Message,"Team Timer Office");
			}
			return null;
		}

		public override DataTable SelectAll()
		{
			if (dataset.Tables[TableName] != null)
			{
				// Clearing first keeps one copy of each row across repeated calls.
				dataset.Tables[TableName].Rows.Clear();
			}
			string sql = "select * from " + TableName + " ORDER BY Rank ASC";
			adapter.SelectCommand = new OleDbCommand(sql, database);
			adapter.Fill(dataset, TableName);
			return dataset.Tables[TableName];
		}

		protected override OleDbCommand InsertCommand
		{
			get
			{
				OleDbCommand command = database.CreateCommand();
				command.CommandText = "insert into " + TableName + " (Event, Entry, Rank) values(?,?,?)";
				command.Parameters.Add("Event", OleDbType.Integer,0,"Event");
				command.Parameters.Add("Entry", OleDbType.Integer,0,"Entry");
				command.Parameters.Add("Rank", OleDbType.Integer,0,"Rank");
				return command;
			}
		}
		protected override OleDbCommand UpdateCommand
		{
			get
			{
				OleDbCommand command = database.CreateCommand();
				// The where clause takes the row's original pair, so only that row changes.
				command.CommandText = "update " + TableName + " set Event = ?,Entry = ?,Rank = ? where Event = ? and Entry = ?";
				command.Parameters.Add("Event", OleDbType.Integer,0,"Event");
				command.Parameters.Add("Entry", OleDbType.Integer,0,"Entry");
				command.Parameters.Add("Rank", OleDbType.Integer,0,"Rank");
				// E.g. moving entrant 7 from event 3 to 4 sets Event = 4 and finds the row by
				// Event 3 and Entry 7.
				command.Parameters.Add("Original_Event", OleDbType.Integer,0,"Event").SourceVersion = DataRowVersion.Original;
				command.Parameters.Add("Original_Entry", OleDbType.Integer,0,"Entry").SourceVersion = DataRowVersion.Original;
				return command;
			}
		}
		protected override OleDbCommand DeleteCommand
		{
			get
			{
				// Deletes go through DeleteEvent, DeleteEntrant, Delete and DeleteAll, which build
				// their own commands.
				return null;
			}
		}

		public override string TableName
		{
			get {return "PTT_EVENT_ENTRIES_RANK"; }
		}

		public override Form Form(ArrayList keys)
		{
			return null;
		}

		public override string[] Key(DataRow row)
		{
			string[] returnValue = new string[1];
			// Only the event is kept, so every link of one event gives the same key.
			returnValue[0] = row["Event"].ToString();
			return returnValue;
		}

		public override string Name
		{
			get {return "Event Entrants"; }
		}

		public override string RowLabel(DataRow row)
		{
			return "";
		}

		public override DataGridTableStyle Columns
		{
			get
			{ 
				return null; 
			}
		}

		public bool DeleteEvent(string Key)
		{
			try 
			{
				// Removes all links of the event at once; cached rows stay until the next load.
				string sql = "delete from " + TableName + " where Event = ?";
				
				adapter.DeleteCommand = new OleDbCommand(sql, database);
				adapter.DeleteCommand.Parameters.AddWithValue("Event", (object)Key ?? DBNull.Value);
				adapter.DeleteCommand.ExecuteNonQuery();
				return true;
			}
			catch (OleDbException e)
			{
				MessageBox.Show(e.Message,"Team Timer Office");
			}
			return false;
		}

		public bool DeleteEntrant(string Key)
		{
			try 
			{
				string sql = "delete from " + TableName + " where Entry = ?";
				adapter.DeleteCommand = new OleDbCommand(sql, database);
				adapter.DeleteCommand.Parameters.AddWithValue("Entry", (object)Key ?? DBNull.Value);
				adapter.DeleteCommand.ExecuteNonQuery();
				return true;
			}
			catch (OleDbException e)
			{
				MessageBox.Show(e.Message,"Team Timer Office");
			}
			return false;
		}

		public override bool Delete(ArrayList key)
		{
			try 
			{
				// key must hold the event and the entrant; the parameters read Event and Entry
				// from each deleted row.
				string sql = "delete from " + TableName + " where Event = ? and Entry = ?";
				adapter.DeleteCommand = new OleDbCommand(sql, database);
				adapter.DeleteCommand.Parameters.Add("Event",OleDbType.Integer,0,"Event");
				adapter.DeleteCommand.Parameters.Add("Entry",OleDbType.Integer,0,"Entry");
				DataRow[] rows = this.Select(new String[]{key[0].ToString(),key[1].ToString()});
				foreach (DataRow row in rows)
					row.Delete();
				Adapter.Update(DataSet, TableName);
				// AcceptChanges drops the deleted rows from the cache and applies to every table
				// in the DataSet.
				DataSet.AcceptChanges();
				return true;
			}
			catch (OleDbException e)
			{
				MessageBox.Show(e.Message,"Team Timer Office");
			}
			return false;
		}

		public override bool DeleteAll()
		{
			try 
			{
				Adapter.DeleteCommand = new OleDbCommand("delete from " + TableName + " where Event = ? and Entry = ?" ,database);
				Adapter.DeleteCommand.Parameters.Add("Event",OleDbType.Integer,0,"Event");
				Adapter.DeleteCommand.Parameters.Add("Entry",OleDbType.Integer,0,"Entry");
				// One row is deleted and saved per pass; AcceptChanges removes it, so the count
				// reaches zero. Only cached links are removed.
				while (DataSet.Tables[TableName].Rows.Count > 0)
				{
					Table.Rows[0].Delete();
					Adapter.Update(DataSet, TableName);
					DataSet.AcceptChanges();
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
