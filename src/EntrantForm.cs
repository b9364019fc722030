/*
 * Shows a dialog for adding or editing one entrant, reading and writing rows through an EntrantSet
 * and keeping class and grade pick lists in a ClassSet and GradeSet on the same connection.
 * Construction loads all three sets and takes the entrant key from the first element of keys. On
 * Load the form fills the combos and, if a key is set, fills the fields from the matching row.
 * Apply writes the fields back, inserting a new row and reading back its generated ID when no
 * single row matches, otherwise updating, then adds any typed class or grade not yet listed. With
 * a SeasonView owner the form shows its file name in the title and closes with it; the static
 * Delete and DeleteAll remove entrant rows through a caller's adapter and DataSet.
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
	/// Summary description for EntrantForm.
	/// </summary>
	public class EntrantForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textBoxFirstName;
		private System.Windows.Forms.TextBox textBoxSecondName;
		private System.Windows.Forms.ComboBox comboBoxClass;
		private System.Windows.Forms.ComboBox comboBoxGrade;
		private System.Windows.Forms.CheckBox checkBoxNumber;
		private System.Windows.Forms.Label label6;
		/// <summary>
		/// FirstName and LastName hold the names last saved by Apply and feed the title text; both
		/// stay null until the first save.
		/// </summary>
		private string FirstName;
		private string LastName;
		/// <summary>
		/// Key of the entrant being edited, as text; null means the next Apply inserts a new row.
		/// </summary>
		private string ID;
		private System.Windows.Forms.TextBox textBoxNumber;
		private EntrantSet entrantset;
		private ClassSet classSet;
		private GradeSet gradeSet;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.ToolTip toolTip1;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Owner view; null when a constructor without it is used, in which case no owner events
        /// are hooked.
        /// </summary>
        private SeasonView parent;

		/// <summary>
		/// Needs parent assigned first, since the event hookups depend on it. The direct
		/// parent_FileNameChanged call sets the title at once; before any save both names are null,
		/// so the title is two spaces followed by the file name.
		/// </summary>
		private void Construct(EntrantSet Set, ArrayList keys)
		{
			entrantset = Set;
			entrantset.SelectAll();

			classSet = new ClassSet(Set.Connection);
			classSet.SelectAll();
			gradeSet = new GradeSet(Set.Connection);
			gradeSet.SelectAll();

			if(keys.Count != 0)
			{
				ID = (String)keys[0];
			}

			if(parent != null)
			{
				parent.Closing += new CancelEventHandler(parent_Closing);

		        parent.FileNameChanged += new SeasonView.OnFileNameChanged(parent_FileNameChanged);

				parent_FileNameChanged(parent.File);
			}
		}

		public EntrantForm(EntrantSet Set, ArrayList keys, SeasonView parent)
		{
			// parent is set before Construct runs so that Construct sees it and hooks the owner's
			// events.
			this.parent = parent;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Construct(Set, keys);
		}

		public EntrantForm(EntrantSet Set, ArrayList keys)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Construct(Set, keys);
		}

		public EntrantForm(ref DataSet dataSet, OleDbConnection connection, ArrayList keys)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Construct(new EntrantSet(connection), keys);

			if(keys.Count != 0)
			{
				ID = (String)keys[0];
			}
		}

		public TeamTimerSet Set
		{
			get{ return entrantset;}
		}

		public static void Delete(ArrayList keys, OleDbConnection database, DataSet dataSet, OleDbDataAdapter adapter)
		{
			try
			{
				// The key comes from the third element of keys, not the first as in Construct, and
				// becomes a DataTable filter such as "ID = 42".
				string filter = "ID = " + keys[2].ToString();
				adapter.DeleteCommand = new OleDbCommand("delete from PTT_ENTRY where ID = ?", database);
				// The parameter is bound to the ID source column, so each deleted row's original
				// ID fills the ? when Update sends the delete.
				adapter.DeleteCommand.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
				DataRow[] entrants = dataSet.Tables["Entrants"].Select(filter);
				foreach(DataRow entrant in entrants)
				{
					entrant.Delete();
				} 
				adapter.Update(dataSet, "Entrants");
				dataSet.AcceptChanges();
			}
			catch(OleDbException ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}
		}

		public static void DeleteAll(OleDbConnection database, DataSet dataSet, OleDbDataAdapter adapter)
		{
			try
			{
				adapter.DeleteCommand = new OleDbCommand("delete from PTT_ENTRY where ID = ?", database);
				adapter.DeleteCommand.Parameters.Add("ID", OleDbType.Integer, 0, "ID");
				// One row is deleted and committed per pass; committing takes it out of Rows, so
				// the count falls and Rows[0] moves on. A database error ends the loop and leaves
				// the remaining rows in place.
				while(dataSet.Tables["Entrants"].Rows.Count > 0)
				{
					dataSet.Tables["Entrants"].Rows[0].Delete();
					adapter.Update(dataSet, "Entrants");
					dataSet.AcceptChanges();
				}
			}
			catch(OleDbException ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}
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
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EntrantForm));
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxFirstName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxSecondName = new System.Windows.Forms.TextBox();
            this.comboBoxClass = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.comboBoxGrade = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.checkBoxNumber = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxNumber = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "First Name";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxFirstName
            // 
            this.textBoxFirstName.Location = new System.Drawing.Point(104, 8);
            this.textBoxFirstName.Name = "textBoxFirstName";
            this.textBoxFirstName.Size = new System.Drawing.Size(176, 20);
            this.textBoxFirstName.TabIndex = 1;
            this.textBoxFirstName.Text = "First Name";
            this.textBoxFirstName.TextChanged += new System.EventHandler(this.textBoxFirstName_TextChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 23);
            this.label2.TabIndex = 2;
            this.label2.Text = "Second Name";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxSecondName
            // 
            this.textBoxSecondName.Location = new System.Drawing.Point(104, 40);
            this.textBoxSecondName.Name = "textBoxSecondName";
            this.textBoxSecondName.Size = new System.Drawing.Size(176, 20);
            this.textBoxSecondName.TabIndex = 3;
            this.textBoxSecondName.Text = "Second Name";
            this.textBoxSecondName.TextChanged += new System.EventHandler(this.textBoxSecondName_TextChanged);
            // 
            // comboBoxClass
            // 
            this.comboBoxClass.Location = new System.Drawing.Point(104, 72);
            this.comboBoxClass.Name = "comboBoxClass";
            this.comboBoxClass.Size = new System.Drawing.Size(176, 21);
            this.comboBoxClass.TabIndex = 6;
            this.comboBoxClass.TextChanged += new System.EventHandler(this.comboBoxClass_TextChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 72);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(88, 23);
            this.label4.TabIndex = 7;
            this.label4.Text = "Class";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxGrade
            // 
            this.comboBoxGrade.Location = new System.Drawing.Point(104, 104);
            this.comboBoxGrade.Name = "comboBoxGrade";
            this.comboBoxGrade.Size = new System.Drawing.Size(176, 21);
            this.comboBoxGrade.TabIndex = 8;
            this.comboBoxGrade.SelectedIndexChanged += new System.EventHandler(this.comboBoxGrade_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 104);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(88, 24);
            this.label5.TabIndex = 9;
            this.label5.Text = "Grade";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // checkBoxNumber
            // 
            this.checkBoxNumber.Location = new System.Drawing.Point(104, 168);
            this.checkBoxNumber.Name = "checkBoxNumber";
            this.checkBoxNumber.TabIndex = 12;
            this.checkBoxNumber.Text = "Use Number";
            this.checkBoxNumber.CheckStateChanged += new System.EventHandler(this.checkBoxNumber_CheckStateChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(32, 136);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(64, 23);
            this.label6.TabIndex = 15;
            this.label6.Text = "Number";
            // 
            // textBoxNumber
            // 
            this.textBoxNumber.Location = new System.Drawing.Point(104, 136);
            this.textBoxNumber.Name = "textBoxNumber";
            this.textBoxNumber.Size = new System.Drawing.Size(176, 20);
            this.textBoxNumber.TabIndex = 16;
            this.textBoxNumber.Text = "";
            this.textBoxNumber.TextChanged += new System.EventHandler(this.textBoxNumber_TextChanged);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(32, 208);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 17;
            this.buttonOK.Text = "Clear";
            this.toolTip1.SetToolTip(this.buttonOK, "Save changes and close");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(208, 208);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 18;
            this.buttonCancel.Text = "Close";
            this.toolTip1.SetToolTip(this.buttonCancel, "Close without saving");
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonApply
            // 
            this.buttonApply.Location = new System.Drawing.Point(120, 208);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.TabIndex = 19;
            this.buttonApply.Text = "Update";
            this.toolTip1.SetToolTip(this.buttonApply, "Save changes");
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // EntrantForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(292, 240);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textBoxNumber);
            this.Controls.Add(this.textBoxSecondName);
            this.Controls.Add(this.textBoxFirstName);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.checkBoxNumber);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboBoxGrade);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.comboBoxClass);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EntrantForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Entrant";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.EntrantForm_Closing);
            this.Load += new System.EventHandler(this.EntrantForm_Load);
            this.Activated += new System.EventHandler(this.EntrantForm_Activated);
            this.ResumeLayout(false);

        }
		#endregion

		private void LoadForm()
		{
			// The combos are filled first so the entrant's stored class and grade, set below,
			// replace the default picks.
			LoadClass();
			LoadGrade();

			if(ID != null)
			{
				// Expects the key to match at least one row and shows only the first; UseId must
				// read True or False for bool.Parse.
				DataRow[] entrants = entrantset.Select(ID);
				textBoxFirstName.Text = entrants[0]["FirstName"].ToString();
				textBoxSecondName.Text = entrants[0]["LastName"].ToString();
				textBoxNumber.Text = entrants[0]["EntryId"].ToString();
				checkBoxNumber.Checked = bool.Parse(entrants[0]["UseId"].ToString());
				textBoxNumber.Enabled = checkBoxNumber.Checked;
				comboBoxClass.Text = entrants[0]["Class"].ToString();
				comboBoxGrade.Text = entrants[0]["Grade"].ToString();
			}
            else
            {
                buttonApply.Text = "Add";
            }
        }

        private void EntrantForm_Load(object sender, System.EventArgs e)
        {
            AssistantForm.Assistant().Topic("Register an ENTRANT");
            LoadForm();
            // Filling the controls fires their change handlers, which enable Apply; turning it off
            // here keeps it off until the user edits something.
            buttonApply.Enabled = false;
        }

        private void LoadClass()
        {
            comboBoxClass.Items.Clear();

            foreach (DataRow row in classSet.Table.Rows)
            {
                comboBoxClass.Items.Add(row["Class"].ToString());
            }

            if (comboBoxClass.Items.Count > 0)
            {
                // With two or more classes the second is the default, e.g. items A, B, C select B;
                // a single item is selected; an empty table leaves the text MIXED.
                comboBoxClass.SelectedIndex = comboBoxClass.Items.Count > 1 ? 1 : 0;
            }
            else
            {
                comboBoxClass.Text = "MIXED";
            }
        }

        private void LoadGrade()
        {
            comboBoxGrade.Items.Clear();

            foreach (DataRow row in gradeSet.Table.Rows)
            {
                comboBoxGrade.Items.Add(row["Grade"].ToString());
            }

            if (comboBoxGrade.Items.Count > 0)
            {
                comboBoxGrade.SelectedIndex = 0;
            }
            else
            {
                comboBoxGrade.Text = "10";
            }
        }

		private void UpdateClass()
		{
			// The typed class text is the lookup key; when classSet finds no row a new one is
			// inserted, so a free-typed class appears in the list the next time LoadClass runs.
			string filter = comboBoxClass.Text;
			DataRow[] rows = classSet.Select(filter);
			if(rows.Length == 0)
			{
				DataRow row = classSet.Table.NewRow();
				row.BeginEdit();
				row["Class"] = comboBoxClass.Text;
				row.EndEdit();
				classSet.Insert(row);
			}

		}

		private void UpdateGrade()
		{
			// Same steps as UpdateClass, for grades.
			string filter = comboBoxGrade.Text;
			DataRow[] rows = gradeSet.Select(filter);
			if(rows.Length == 0)
			{
				DataRow row = gradeSet.Table.NewRow();
				row.BeginEdit();
				row["Grade"] = comboBoxGrade.Text;
				row.EndEdit();
				gradeSet.Insert(row);
			}

		}

		private void UpdateData()
		{
			bool adding = false;
			DataRow entryRow = null;

			FirstName = textBoxFirstName.Text;
			LastName = textBoxSecondName.Text;
			// This title leaves out the file name that parent_FileNameChanged appends.
			this.Text = FirstName + " " + LastName;

			try
			{
				// A key that does not match exactly one row is handled like no key, and a new row
				// is built.
				if(ID != null)
				{
					DataRow[] entries = entrantset.Select(ID);
					if(entries.Length == 1)
					{
						entryRow = entries[0];
					}
					else
					{
						entryRow = entrantset.Table.NewRow();
						adding = true;
					}
				}
				else
				{
					entryRow = entrantset.Table.NewRow();
					adding = true;
				}

				if(entryRow != null)
				{
					entryRow.BeginEdit();
					entryRow["FirstName"] = textBoxFirstName.Text;
					entryRow["LastName"] = textBoxSecondName.Text;
					entryRow["Grade"] = comboBoxGrade.Text;
					entryRow["Class"] = comboBoxClass.Text;
					entryRow["EntryId"] = textBoxNumber.Text;
					entryRow["UseId"] = checkBoxNumber.Checked;
					entryRow.EndEdit();

					if(adding) 
					{
						// The handler is attached only around the insert so the generated ID is
						// read back; the finally block detaches it even if Insert throws, so later
						// updates through the same adapter do not run it.
						entrantset.Adapter.RowUpdated += new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
						try
						{
							entrantset.Insert(entryRow);
						}
						finally
						{
							entrantset.Adapter.RowUpdated -= new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
						}
					}
					else
					{
						entrantset.Update();
					}

					// The pick lists are extended only after the entrant is saved; a failed save
					// jumps to the message box and skips them.
					UpdateClass();
					UpdateGrade();

					buttonApply.Text = "Update";
				}
			}
			catch(OleDbException ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}

			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}
		}

		private void adapter_RowUpdated(object sender, OleDbRowUpdatedEventArgs e)
		{
			// Run on the same connection right after the insert, @@IDENTITY returns the key that
			// insert generated; storing it in ID makes the next Apply update this row instead of
			// inserting again.
			OleDbCommand command = new OleDbCommand("select @@IDENTITY", entrantset.Connection);

			if(e.StatementType == StatementType.Insert)
			{
				e.Row["ID"] = command.ExecuteScalar();
				ID = e.Row["ID"].ToString();

			}
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// This button is labelled Clear and is the form's AcceptButton, so pressing Enter also
			// clears the fields.
			Reset();
		}

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

		private void buttonApply_Click(object sender, System.EventArgs e)
		{
			UpdateData();
			// Apply stays disabled until another edit re-enables it.
			buttonApply.Enabled = false;
		}

		private void textBoxFirstName_TextChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}

		private void textBoxSecondName_TextChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}

		private void comboBoxClass_TextChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}

		/// <summary>
		/// Grade re-enables Apply only on a list selection, while the other fields react to any
		/// text change.
		/// </summary>
		private void comboBoxGrade_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}

		private void textBoxNumber_TextChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}

		private void checkBoxNumber_CheckStateChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
			textBoxNumber.Enabled = checkBoxNumber.Checked;
		}

		private void parent_Closing(object sender, CancelEventArgs e)
		{
			// Closing the owner closes this form too.
			Close();
		}

		private void EntrantForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			AssistantForm.Assistant().CloseHelp();

			// Unhooking keeps the owner from calling back into this closed form.
			if(parent != null)
			{
                parent.FileNameChanged -= new SeasonView.OnFileNameChanged(parent_FileNameChanged);
				parent.Closing -= new CancelEventHandler(parent_Closing);
			}

		}

		private void parent_FileNameChanged(string file)
		{                   
			// Uses parent.File rather than the argument; with names Ann and Lee and file x the
			// title reads "Ann Lee x".
			this.Text = FirstName + " " + LastName + " " + parent.File;
		}
		
		private void Reset()
		{
			// Clearing ID makes the next Apply insert; class and grade keep their current values.
			// Setting the texts fires the change handlers, so Apply becomes enabled.
			ID = null;
			textBoxFirstName.Text = "First Name";
			textBoxSecondName.Text = "Second Name";
			textBoxNumber.Text = "";
			textBoxNumber.Enabled = false;
			checkBoxNumber.Checked = false;
			buttonApply.Text = "Add";
		}

        private void EntrantForm_Activated(object sender, EventArgs e)
        {
        }

	}
}
