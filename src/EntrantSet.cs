/*
 * Maps the PTT_ENTRY entrant table to OleDb insert, update and delete commands and to a DataGrid
 * style, using the table, adapter and connection from TeamTimerSet. Key and RowLabel give each
 * row's ID and display name. DeleteGrade removes entrants one by one through Delete. Upgrade
 * raises every non-empty grade by one in the database, then adds the new top grade to GradeSet if
 * it is missing.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Collections;
using System.Windows.Forms;

namespace Team_Timer_Office
{
	public class EntrantSet : TeamTimerSet
	{
		public EntrantSet(OleDbConnection database) : base(database) { }

		protected override OleDbCommand InsertCommand
		{
			get
			{
				OleDbCommand command = database.CreateCommand();
				// OleDb binds ? placeholders by position, so the Add calls must follow the column
				// order in the statement; the last argument names the DataRow column each value
				// comes from.
				command.CommandText = "insert into PTT_ENTRY (FirstName,LastName,Grade,Class,EntryId,UseId) values(?,?,?,?,?,?)";
				command.Parameters.Add("FirstName", OleDbType.VarChar,40,"FirstName");
				command.Parameters.Add("LastName", OleDbType.VarChar,40,"LastName");
				command.Parameters.Add("Grade", OleDbType.VarChar,40,"Grade");
				command.Parameters.Add("Class", OleDbType.VarChar,40,"Class");
				command.Parameters.Add("EntryId", OleDbType.VarChar,40,"EntryId");
				command.Parameters.Add("UseId", OleDbType.Boolean,1,"UseId");

			
				return command;
			}
		}
		protected override OleDbCommand UpdateCommand
		{
			get
			{
				OleDbCommand command = database.CreateCommand();
				command.CommandText = "update PTT_ENTRY set FirstName = ?,LastName = ?,Grade = ?, Class = ?, EntryId = ?, UseId = ? where ID = ?";
				command.Parameters.Add("FirstName" , OleDbType.VarChar,40,"FirstName");
				command.Parameters.Add("LastName", OleDbType.VarChar,40, "LastName");
				command.Parameters.Add("Grade", OleDbType.VarChar,40, "Grade");
				command.Parameters.Add("Class", OleDbType.VarChar,40, "Class");
				command.Parameters.Add("EntryId", OleDbType.VarChar,40,"EntryId");
				command.Parameters.Add("UseId", OleDbType.Boolean,1,"UseId");
				// ID comes last to match the final ? of the where clause.
				command.Parameters.Add("ID", OleDbType.Integer,0, "ID");

				return command;
			}
		}
		protected override OleDbCommand DeleteCommand
		{
			get
			{
				OleDbCommand command = database.CreateCommand();
				command.CommandText = "delete from " + TableName + " where ID = ?";
				command.Parameters.Add("ID", OleDbType.Integer,0,"ID");
				return command;
			}
		}

		public override DataGridTableStyle Columns
		{
			get
			{
				// Reading this property also sets defaults on the shared table, so rows added
				// afterwards start as (Unknown) (Unknown), class MIXED, grade 10.
				Table.Columns["FirstName"].DefaultValue = "(Unknown)";
				Table.Columns["LastName"].DefaultValue = "(Unknown)";
				Table.Columns["Class"].DefaultValue = "MIXED";
				Table.Columns["Grade"].DefaultValue = "10";

				DataGridTableStyle style = new DataGridTableStyle();
				style.MappingName = TableName;

				// EntryId and UseId get no column style here.
				DataGridColumnStyle FirstNameStyle = new DataGridTextBoxColumn();
				FirstNameStyle.MappingName = "FirstName";
				FirstNameStyle.HeaderText = "First Name";
				(FirstNameStyle as DataGridTextBoxColumn).TextBox.Text = Table.Columns["FirstName"].DefaultValue.ToString();
				style.GridColumnStyles.Add(FirstNameStyle);

				DataGridColumnStyle LastNameStyle = new DataGridTextBoxColumn();
				LastNameStyle.MappingName = "LastName";
				LastNameStyle.HeaderText = "Last Name";
				(LastNameStyle as DataGridTextBoxColumn).TextBox.Text= Table.Columns["LastName"].DefaultValue.ToString();
				style.GridColumnStyles.Add(LastNameStyle);

				DataGridColumnStyle ClassStyle = new DataGridTextBoxColumn();
				ClassStyle.MappingName = "Class";
				ClassStyle.HeaderText = "Class";
				(ClassStyle as DataGridTextBoxColumn).TextBox.Text= Table.Columns["Class"].DefaultValue.ToString();
				style.GridColumnStyles.Add(ClassStyle);
			
				DataGridColumnStyle GradeStyle = new DataGridTextBoxColumn();
				GradeStyle.MappingName = "Grade";
				GradeStyle.HeaderText = "Grade";
				(GradeStyle as DataGridTextBoxColumn).TextBox.Text = Table.Columns["Grade"].DefaultValue.ToString();
				style.GridColumnStyles.Add(GradeStyle);
				
				return style;
			}
		}

		public override Form Form(ArrayList keys)
		{
			return new EntrantForm(this, keys);
		}

		public override Form Form(ArrayList keys, SeasonView parent)
		{
			return new EntrantForm(this,keys,parent);
		}

		public override string RowLabel(DataRow row)
		{
			return row["FirstName"].ToString() + " " + row["LastName"].ToString(); 
		}
		public override string[] Key(DataRow row)
		{
			string[] result = new string[1];
			// ID 12 gives the key { "12" }.
			result[0] = row["ID"].ToString();
			return result;
		}
		public override string TableName
		{
			get {return "PTT_ENTRY"; }
		}
		public override string Name
		{
			get {return "Entrants"; }
		}

		/** Deletes all entrants of a given grade */
		public void DeleteGrade(int grade)
		{
			// A filter such as Grade = 9 is built, and the matches are collected before any of
			// them is deleted.
			DataRow[] rows = Table.Select("Grade = " + grade);
			foreach(DataRow row in rows)
			{
				ArrayList key = new ArrayList();
				key.Add(row["ID"]);
				Delete(key);
			}
		}

		public void Upgrade()
		{
			// maxGrade ends as the highest new grade: grades 9 and 10 become 10 and 11, so
			// maxGrade is 11.
			int maxGrade = 0;
			DataTable table = SelectAll();
			foreach(DataRow row in table.Rows)
			{
				// Empty grades are skipped; other text must parse as an integer, or int.Parse
				// throws part-way with earlier rows already updated.
				if (row["Grade"].ToString() != "")
				{
					int grade = int.Parse(row["Grade"].ToString());
					maxGrade = Math.Max(grade + 1, maxGrade);

					// Each row is updated directly by ID, so the rows of the loaded table keep
					// their old Grade values.
					string sql = "update " + TableName + " set Grade  = ? where ID = ?";
					Adapter.UpdateCommand = new OleDbCommand(sql, this.database);
					// The pre-increment writes the new grade, e.g. 9 is stored as "10".
					Adapter.UpdateCommand.Parameters.AddWithValue("Grade", (++grade).ToString());
					Adapter.UpdateCommand.Parameters.AddWithValue("ID", row["ID"]);
					Adapter.UpdateCommand.ExecuteNonQuery();
				}
			}
			//If we upgrade to any grade that doesn't already exist, such as 10 when 9 is the highest,
			//We need to add it to the Grades section
			if (maxGrade > 0)
			{
				// No grade row is added when no entrant had a grade, since maxGrade stays 0.
				GradeSet grades = new GradeSet(database);
				grades.SelectAll();
				DataRow[] rows = grades.Table.Select("Grade = " + maxGrade,"Grade DESC");
				if (rows.Length == 0)
				{
					DataRow newGradeRow = grades.Table.NewRow();
					newGradeRow["Grade"] = maxGrade.ToString();
					grades.Insert(newGradeRow);
				}
			}
		}
	}
}
