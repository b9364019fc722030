/*
 * Describes the meet table to the shared set framework: a meet is keyed by its ID, labelled by its
 * name and edited in a MeetForm.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Windows.Forms;

namespace Team_Timer_Office
{
	public class MeetSet : TeamTimerSet
	{
		public MeetSet(OleDbConnection database) : base(database) { }

		protected override OleDbCommand InsertCommand
		{
			get
			{
				OleDbCommand command = database.CreateCommand();
				command.CommandText = "insert into PTT_MEET (Name,Location,MeetDate) values(?,?,?)";
				command.Parameters.Add("Name", OleDbType.VarChar,40,"Name");
				command.Parameters.Add("Location", OleDbType.VarChar,40,"Location");
				command.Parameters.Add("MeetDate", OleDbType.VarChar,40,"MeetDate");
				return command;
			}
		}
		protected override OleDbCommand UpdateCommand
		{
			get
			{
				OleDbCommand command = database.CreateCommand();
				// ID is added last because its ? is the last marker, in the where clause; moving
				// it would set the wrong columns or match the wrong row.
				command.CommandText = "update PTT_MEET set Name = ?,Location = ?,MeetDate = ? where ID = ?";
				command.Parameters.Add("Name", OleDbType.VarChar,40,"Name");
				command.Parameters.Add("Location", OleDbType.VarChar,40,"Location");
				command.Parameters.Add("MeetDate", OleDbType.VarChar,40,"MeetDate");
				command.Parameters.Add("ID", OleDbType.Integer,0,"ID");
				return command;
			}
		}
		protected override OleDbCommand DeleteCommand
		{
			get
			{
				OleDbCommand command = database.CreateCommand();
				// The text is built from TableName, which is PTT_MEET, the same table the insert
				// and update commands name.
				command.CommandText = "delete from " + TableName + " where ID = ?";
				command.Parameters.Add("ID", OleDbType.Integer,0,"ID");
				return command;
			}
		}

		public override DataGridTableStyle Columns
		{
			get
			{
				// Reads the loaded Table, so the set must be filled first, as TableViewForm does
				// with SelectAll before taking Columns. The date default is today in the current
				// culture's short form, fixed at the moment Columns is read.
				Table.Columns["Name"].DefaultValue = "(Unknown)";
				Table.Columns["Location"].DefaultValue = "(Unknown)";
				Table.Columns["MeetDate"].DefaultValue = DateTime.Today.ToShortDateString();

				// MappingName must equal the table name the grid is bound to, as TableViewForm
				// binds with TableName, or the style is not applied.
				DataGridTableStyle style = new DataGridTableStyle();
				style.MappingName = TableName;

				DataGridColumnStyle NameStyle = new DataGridTextBoxColumn();
				NameStyle.MappingName = "Name";
				NameStyle.HeaderText = "Name";
				(NameStyle as DataGridTextBoxColumn).TextBox.Text = Table.Columns["Name"].DefaultValue.ToString();
				style.GridColumnStyles.Add(NameStyle);

				DataGridColumnStyle LocationStyle = new DataGridTextBoxColumn();
				LocationStyle.MappingName = "Location";
				LocationStyle.HeaderText = "Location";
				(LocationStyle as DataGridTextBoxColumn).TextBox.Text = Table.Columns["Location"].DefaultValue.ToString();
				style.GridColumnStyles.Add(LocationStyle);

				DataGridColumnStyle MeetDateStyle = new DataGridTextBoxColumn();
				MeetDateStyle.MappingName = "MeetDate";
				MeetDateStyle.HeaderText = "Date";
				(MeetDateStyle as DataGridTextBoxColumn).TextBox.Text = Table.Columns["MeetDate"].DefaultValue.ToString();
				style.GridColumnStyles.Add(MeetDateStyle);

				return style;
			}
		}

		public override Form Form(ArrayList keys)
		{
			return new MeetForm(this, keys);
		}

		public override Form Form(ArrayList keys, SeasonView parent)
		{
			return new MeetForm(this, keys, parent);
		}

		/// <summary>
		/// The label is the meet name, so two meets can share a label; Key tells them apart.
		/// </summary>
		public override string RowLabel(DataRow row)
		{
			return row["Name"].ToString();
		}
		/// <summary>
		/// A one-element key holding the ID as text, so ID 7 gives {"7"}.
		/// </summary>
		public override string[] Key(DataRow row)
		{
			string[] s = new string[1];
			s[0] = row["ID"].ToString();
			return s;
		}
		public override string TableName
		{
			get {return "PTT_MEET"; }
		}
		public override string Name
		{
			get {return "Meets"; }
		}
	}
}
