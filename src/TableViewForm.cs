/*
 * Shows a set's whole table in a grid, styled by the set's Columns. The user edits, adds and
 * deletes rows in the grid, and Update saves them through the set. With a parent SeasonView, the
 * title carries the parent's file, the form closes with the parent, and the parent's tree is
 * reloaded after a save.
 */
using System;
using System.ComponentModel;
using System.Data.OleDb;
using System.Windows.Forms;

namespace Team_Timer_Office
{
	/// <summary>
	/// Summary description for TableViewForm.
	/// </summary>
	public class TableViewForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGrid dataGrid;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button buttonUpdate;
		private System.Windows.Forms.Button buttonClose;
		private System.ComponentModel.Container components = null;
		private TeamTimerSet Set;
		private SeasonView parent;

		/// <summary>
		/// Columns reads the loaded table, so the set is loaded before its style is taken.
		/// </summary>
		private void Construct(TeamTimerSet Set)
		{
			this.Set = Set;
			Set.SelectAll();
			dataGrid.TableStyles.Add(Set.Columns);
			dataGrid.SetDataBinding(Set.DataSet, Set.TableName);
			this.Text = Set.Name;
			if (parent != null)
			{
				parent.Closing += new CancelEventHandler(parent_Closing);
				this.Text = Set.Name + " " + parent.File;
			}
		}

		public TableViewForm(TeamTimerSet Set, SeasonView parent)
		{
			this.parent = parent;
			InitializeComponent();
			Construct(Set);
		}

		public TableViewForm(TeamTimerSet Set)
		{
			InitializeComponent();
			Construct(Set);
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
			this.dataGrid = new System.Windows.Forms.DataGrid();
			this.panel1 = new System.Windows.Forms.Panel();
			this.buttonUpdate = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGrid
			// 
			this.dataGrid.DataMember = "";
			this.dataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid.Location = new System.Drawing.Point(0, 0);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.Size = new System.Drawing.Size(472, 246);
			this.dataGrid.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.buttonUpdate);
			this.panel1.Controls.Add(this.buttonClose);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 246);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(472, 40);
			this.panel1.TabIndex = 1;
			// 
			// buttonUpdate
			// 
			this.buttonUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonUpdate.Location = new System.Drawing.Point(304, 8);
			this.buttonUpdate.Name = "buttonUpdate";
			this.buttonUpdate.TabIndex = 0;
			this.buttonUpdate.Text = "Update";
			this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.Location = new System.Drawing.Point(388, 8);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.TabIndex = 1;
			this.buttonClose.Text = "Close";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// TableViewForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(472, 286);
			this.Controls.Add(this.dataGrid);
			this.Controls.Add(this.panel1);
			this.Name = "TableViewForm";
			this.Text = "Table";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.TableViewForm_Closing);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonUpdate_Click(object sender, System.EventArgs e)
		{
			try
			{
				Set.Update();
				if (parent != null)
				{
					parent.ReloadAll();
				}
			}
			catch (OleDbException ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}
		}

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void parent_Closing(object sender, CancelEventArgs e)
		{
			Close();
		}

		private void TableViewForm_Closing(object sender, CancelEventArgs e)
		{
			if (parent != null)
			{
				parent.Closing -= new CancelEventHandler(parent_Closing);
			}
		}
	}
}
