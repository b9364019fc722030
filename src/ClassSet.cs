/*
 * Maps the PTT_CLASS table, whose one column, Class, is both the shown text and the key, onto the
 * TeamTimerSet base. It replaces the base's integer ID handling: loads are ordered by Class,
 * lookups and deletes match on Class, and SetIndex does nothing. The command properties give the
 * adapter positional OLE DB parameters of up to 40 characters, bound to the Class column.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Collections;

namespace Team_Timer_Office
{
	/// <summary>
	/// Summary description for ClassSet.
	/// </summary>
	public class ClassSet : TeamTimerSet
	{
		public ClassSet(OleDbConnection database) : base(database)
		{
		}
		public override Form Form(ArrayList keys)
		{
			return new ClassGradeForm(this, keys);
		}
		public override Form Form(ArrayList keys, SeasonView parent)
		{
			return new ClassGradeForm(this, keys, parent);
		}

		public override string Name
		{
			get
			{
				return "Class";
			}
		}
		public override string TableName
		{
			get
			{
				return "PTT_CLASS";
			}
		}
		/// <summary>
		/// Writes to the loaded table's Class column, so SelectAll must have run first. New rows
		/// then default to MIXED, and the grid shows that single column.
		/// </summary>
		public override DataGridTableStyle Columns
		{
			get
			{
				Table.Columns["Class"].AllowDBNull = false;
				Table.Columns["Class"].DefaultValue = "MIXED";
				
				DataGridTableStyle gridStyle = new DataGridTableStyle();  
				gridStyle.MappingName = TableName;

				DataGridColumnStyle labelColumn	= new DataGridTextBoxColumn();
				labelColumn.MappingName = "Class";					// maps to corresponding table column name
				labelColumn.HeaderText  = "Class"; 
				(labelColumn as DataGridTextBoxColumn).TextBox.Text = Table.Columns["Class"].DefaultValue.ToString();
				
				gridStyle.GridColumnStyles.Add(labelColumn);
								
				return gridStyle;
			}
		}

		protected override OleDbCommand InsertCommand
		{
			get
			{
				OleDbCommand command = database.CreateCommand();
				command.CommandText = "insert into PTT_CLASS (Class) values(?)";
				
				command.Parameters.Add("Class", OleDbType.VarChar, 40, "Class");
				return command;
			}
		}

		protected override OleDbCommand UpdateCommand
		{
			get
			{
				OleDbCommand command = database.CreateCommand();
				// Parameters are positional: the first ? takes the row's current value and the
				// second its original value, so renaming a class finds the row by its old name.
				command.CommandText = "update PTT_CLASS set Class = ? where Class = ?";
				command.Parameters.Add("Class", OleDbType.VarChar, 40, "Class");
				command.Parameters.Add("Original_Class", OleDbType.VarChar, 40, "Class").SourceVersion = DataRowVersion.Original;
				return command;
			}
		}

		protected override OleDbCommand DeleteCommand
		{
			get
			{
				OleDbCommand command = database.CreateCommand();
				command.CommandText = "delete from " + TableName + " where Class = ?";

				command.Parameters.Add("Class", OleDbType.VarChar, 40, "Class");

				return command;
			}
		}

		public override string RowLabel(DataRow row)
		{
			return row["Class"].ToString();
		}

		public override string[] Key(DataRow row)
		{
			string[] keyFields = new string[1];

			keyFields[0] = row["Class"].ToString();

			return keyFields;
		}

		/// <summary>
		/// Clearing the existing rows before Fill keeps a reload from appending duplicates.
		/// </summary>
		public override DataTable SelectAll()
		{
			if (dataset.Tables[TableName]!= null)
			{
				dataset.Tables[TableName].Rows.Clear();
			}

			string sql = "select * from " + TableName + " ORDER BY Class ASC" ; 
	
			adapter.SelectCommand = new OleDbCommand(sql, database);
			adapter.Fill(dataset, TableName);
	
			return dataset.Tables[TableName];
		}
		public override bool Delete(DataRow row)
		{
			ArrayList key = new ArrayList();
			key.Add(row["Class"]);
			return Delete(key);

		}

		/// <summary>
		/// Marks every cached row with the first key's class as deleted, sends them in one adapter
		/// Update, then accepts the changes. A key with no cached match sends nothing and still
		/// returns true; key must hold at least one entry.
		/// </summary>
		public override bool Delete(ArrayList key)
		{
			try
			{
				adapter.DeleteCommand = new OleDbCommand( "delete from " + TableName + "  where Class = ?", database);
				
				adapter.DeleteCommand.Parameters.Add("Class", OleDbType.VarChar, 40, "Class");

				DataRow[] rows = Select(key[0].ToString());
				
				foreach(DataRow row in rows)
				{
					row.Delete();
				}

				adapter.Update(dataset, TableName);

				dataset.AcceptChanges();

				return true;
			}
			catch (OleDbException ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}
			return false;
		}

		/// <summary>
		/// Deletes and commits one row at a time, so an error midway leaves the rows already
		/// removed gone from both the database and the table, and the message box reports it.
		/// </summary>
		public override bool DeleteAll()
		{
			try
			{
				Adapter.DeleteCommand = new OleDbCommand("delete from " + TableName + " where Class = ?", database);
				Adapter.DeleteCommand.Parameters.Add("Class", OleDbType.VarChar, 40, "Class");

				while	(DataSet.Tables[TableName].Rows.Count > 0)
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

		public override string PrimaryKey
		{
			get
			{
				return "Class";
			}
		}
		public override DataRow[] Select(string key)
		{
			if (dataset.Tables[TableName] != null)
			{
				// Doubles single quotes for the DataTable filter syntax, so a key Under 12's
				// becomes the filter Class = 'Under 12''s'.
				string where = "Class = '" + key.Replace("'", "''") + "'" ;
				return dataset.Tables[TableName].Select(where );
			}
			// Null means the table has not been loaded yet.
			return null;
		}
		public override void SetIndex(DataRow row, int index)
		{
			//we don't need this for this table;
		}
	}
}
