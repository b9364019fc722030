/*
 * Asks for one of the season's grades from a list of the grades in PTT_GRADE, with OK and Cancel
 * buttons that close the dialog through their DialogResult.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace Team_Timer_Office
{
	/// <summary>
	/// Summary description for SelectGradeForm.
	/// </summary>
	public class SelectGradeForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox listBoxGrade;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOk;
		private System.ComponentModel.Container components = null;

		public SelectGradeForm(OleDbConnection database)
		{
			InitializeComponent();

			GradeSet grades = new GradeSet(database);
			foreach (DataRow row in grades.SelectAll().Rows)
			{
				listBoxGrade.Items.Add(grades.RowLabel(row));
			}
			if (listBoxGrade.Items.Count > 0)
			{
				listBoxGrade.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// The chosen grade; a grade that is not a whole number throws.
		/// </summary>
		public int SelectedGrade
		{
			get { return int.Parse(listBoxGrade.Text); }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.listBoxGrade = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listBoxGrade
			// 
			this.listBoxGrade.Location = new System.Drawing.Point(16, 32);
			this.listBoxGrade.Name = "listBoxGrade";
			this.listBoxGrade.Size = new System.Drawing.Size(176, 108);
			this.listBoxGrade.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(176, 23);
			this.label1.TabIndex = 2;
			this.label1.Text = "Delete the entrants of grade";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(208, 64);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(208, 32);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.TabIndex = 3;
			this.buttonOk.Text = "OK";
			// 
			// SelectGradeForm
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(292, 152);
			this.ControlBox = false;
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.listBoxGrade);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectGradeForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Delete Grade";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
