/*
 * Edits one row of a TeamTimerSet keyed by a single text column, through a combo box that lists
 * the existing keys. Construct takes the first key as the row to edit and reloads the set. With a
 * parent SeasonView, the title follows the parent's file name and the form closes with the parent.
 * Any text change enables Apply, and Apply or OK runs UpdateData, which updates the matching row
 * or inserts a new one.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;

namespace Team_Timer_Office
{
	/// <summary>
	/// Summary description for ClassGradeForm.
	/// </summary>
	public class ClassGradeForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox comboBoxType;
		private System.Windows.Forms.Button buttonUpdate;
		private TeamTimerSet Set;
		private string ID;
		private SeasonView parent;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button buttonOK;
		/// <summary>
		/// parent must already be set when this runs, since only then are the parent's events and
		/// file name used; an empty keys list leaves ID null, which means a new row.
		/// </summary>
		private void Construct(TeamTimerSet Set, ArrayList keys)
		{
			ID = null;
			this.Set = Set;
			this.Set.SelectAll();
			this.Text = Set.Name;
			if (keys.Count > 0)
			{
				ID = keys[0].ToString();
			}
			if (parent!=null)
			{
				parent.Closing += new System.ComponentModel.CancelEventHandler(parent_Closing);
				parent_FileNameChanged(parent.File);
				this.Text = Set.Name + " " + parent.File;
			}
		}

		private System.ComponentModel.Container components = null;

		public ClassGradeForm(TeamTimerSet Set, System.Collections.ArrayList keys, SeasonView parent)
		{
			this.parent = parent;
			InitializeComponent();
			Construct(Set, keys);
		}
		public ClassGradeForm(TeamTimerSet Set, System.Collections.ArrayList keys)
		{
			InitializeComponent();
			Construct(Set, keys);
		}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ClassGradeForm));
			this.comboBoxType = new System.Windows.Forms.ComboBox();
			this.buttonUpdate = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// comboBoxType
			// 
			this.comboBoxType.Location = new System.Drawing.Point(16, 16);
			this.comboBoxType.Name = "comboBoxType";
			this.comboBoxType.Size = new System.Drawing.Size(264, 21);
			this.comboBoxType.TabIndex = 0;
			this.comboBoxType.TextChanged += new System.EventHandler(this.comboBoxType_TextChanged);
			// 
			// buttonUpdate
			// 
			this.buttonUpdate.Enabled = false;
			this.buttonUpdate.Location = new System.Drawing.Point(120, 128);
			this.buttonUpdate.Name = "buttonUpdate";
			this.buttonUpdate.TabIndex = 1;
			this.buttonUpdate.Text = "Apply";
			this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Location = new System.Drawing.Point(208, 128);
			this.button1.Name = "button1";
			this.button1.TabIndex = 2;
			this.button1.Text = "Cancel";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(32, 128);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// ClassGradeForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 158);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.buttonUpdate);
			this.Controls.Add(this.comboBoxType);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ClassGradeForm";
			this.Text = "Class";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ClassGradeForm_Closing);
			this.Load += new System.EventHandler(this.ClassGradeForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Edits the row found by ID when exactly one row matches, otherwise builds a new row; it
		/// then writes the combo text into the primary key column, inserts or updates, and takes the
		/// text as the new ID. For example, opening MIXED and typing JUNIOR edits that row, the
		/// update command finds it by its original key, and a later Apply edits JUNIOR.
		/// </summary>
		private void UpdateData()
		{
			bool New = false;
			DataRow row = null;

			this.Text = comboBoxType.Text;
			try 
			{
				if (ID != null)
				{
					DataRow[] rows = Set.Select(ID);
					if (rows.Length == 1) 
					{
						row = rows[0];
					}
					else
					{
						row = Set.Table.NewRow();
						New = true;
					}
				}
				else
				{
					row = Set.Table.NewRow();
					New = true;
				}
				if (row != null)
				{
					row.BeginEdit();
					row[Set.PrimaryKey] = comboBoxType.Text;
					row.EndEdit();
					if (New)
					{
						Set.Insert(row);
					}
					else
					{
						Set.Update();
					}
					ID = comboBoxType.Text;
				}
			}
			catch (OleDbException ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}
		}
		private void buttonUpdate_Click(object sender, System.EventArgs e)
		{
			UpdateData();
			buttonUpdate.Enabled = false;
		}

		/// <summary>
		/// Setting the combo text fires TextChanged, so Apply starts enabled when an existing key
		/// is opened. The file name handler is attached only when an existing key is being edited.
		/// </summary>
		private void ClassGradeForm_Load(object sender, System.EventArgs e)
		{
			if (ID != null)	
			{
				comboBoxType.Text = ID;
				this.Text = ID;
			}
			foreach(DataRow row in Set.Table.Rows)
			{
				comboBoxType.Items.Add(row[0].ToString());
			}
			if (parent != null)
			{
				if (ID != null)
				{
					parent.FileNameChanged += new Team_Timer_Office.SeasonView.OnFileNameChanged(this.parent_FileNameChanged);
					this.Text = ID + " " + parent.File;
				}
			}
		}

		private void parent_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.Close();
		}
		private void parent_FileNameChanged(string file)
		{
			if (parent!=null)
			{
				if (ID != null)
				{
					this.Text = ID + " " + parent.File;
				}
			}
		}

		private void ClassGradeForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (parent!=null)
			{
				parent.FileNameChanged -= new Team_Timer_Office.SeasonView.OnFileNameChanged(this.parent_FileNameChanged);
				parent.Closing -= new System.ComponentModel.CancelEventHandler(parent_Closing);
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void comboBoxType_TextChanged(object sender, System.EventArgs e)
		{
			buttonUpdate.Enabled = true;
		}

		/// <summary>
		/// Saves only when there are unapplied edits; the button's DialogResult then closes a form
		/// shown as a dialog.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if (buttonUpdate.Enabled)
			{
				UpdateData();
			}
		}
	}
}
