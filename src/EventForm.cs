/*
 * Edits one event record (name, length, laps, class, tenth-second flag, lockout and display font)
 * and the list of entrants linked to it. Construct loads the event, entrant, class and
 * event-entrant sets on one shared connection. The ID field decides whether Load fills the
 * controls and whether UpdateData inserts or updates; it stays null until the event is first
 * saved. Two list views move entrants in or out of the event by drag and drop, and each move
 * writes event-entrant rows at once. Control edits enable the Update button, and imports add only
 * entrants whose first and last name are not already present.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;

namespace Team_Timer_Office
{
	public class EventForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox checkBoxSubSecond;
		private System.Windows.Forms.NumericUpDown numericUpDownLaps;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox comboBoxClass;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		/// <summary>
		/// Event table set given by the caller; its Connection is reused for every other set and
		/// for the identity queries.
		/// </summary>
		private TeamTimerSet Set;
		private TeamTimerSet entrantSet;
		private TeamTimerSet classSet;
		private EventEntrantSet eventEntrantSet;
		/// <summary>
		/// Key of the edited event as a string; null means unsaved. Load, Adapter_RowUpdated and
		/// Reset change it.
		/// </summary>
		private string ID=null;
		private System.Drawing.Font font = new Font("Tahoma", 10f, FontStyle.Regular);
		private System.Windows.Forms.FontDialog fontDialog;
		private System.Windows.Forms.Button buttonFont;
		private System.Windows.Forms.ListView listViewAllEntrants;
		private System.Windows.Forms.ListView listViewAddedEntrants;
		private System.Windows.Forms.NumericUpDown numericUpDownLength;
		private System.Windows.Forms.NumericUpDown numericUpDownLockout;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonNewEntrant;
		private System.Windows.Forms.Button buttonImport;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Newline-joined names of the items being dragged, shown as the tooltip while the drag
		/// gives feedback.
		/// </summary>
		private string dragTip;
		private System.Windows.Forms.Button buttonImportTM;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		/// <summary>
		/// Stays null with the two-argument constructor, so title updates and closing with the
		/// season view are skipped.
		/// </summary>
		private SeasonView parent = null;

		/// <summary>
		/// Must run after InitializeComponent, because parent_FileNameChanged reads textBoxName and
		/// writes the title. Only keys[0] is used; an empty list opens a new, unsaved event.
		/// </summary>
		private void Construct(TeamTimerSet Set, ArrayList keys)
		{
			this.Set = Set;
			Set.SelectAll();
			entrantSet = new EntrantSet(Set.Connection);
			entrantSet.SelectAll();
			classSet = new ClassSet(Set.Connection);
			classSet.SelectAll();
			eventEntrantSet = new EventEntrantSet(Set.Connection);
			eventEntrantSet.SelectAll();
			if (keys.Count != 0)
			{
				ID = keys[0].ToString();
			}

			if (parent != null)
			{
				// Both handlers are removed again in EventForm_Closing, so the parent keeps no
				// reference to a closed form.
				parent.Closing += new CancelEventHandler(parent_Closing);
				parent.FileNameChanged += new SeasonView.OnFileNameChanged(parent_FileNameChanged);
				// Sets the title only when ID is set. At this point the name box still holds its
				// default, and Load writes the title again.
				parent_FileNameChanged(parent.File);
			}
		}
		public EventForm(TeamTimerSet Set, ArrayList keys, SeasonView parent)
		{
			this.parent = parent;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Construct(Set, keys);
		}
		public EventForm(TeamTimerSet Set, ArrayList keys)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Construct(Set, keys);
		}

		public SeasonView SeasonViewForm
		{
			get { return parent; }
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EventForm));
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.checkBoxSubSecond = new System.Windows.Forms.CheckBox();
			this.numericUpDownLaps = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.comboBoxClass = new System.Windows.Forms.ComboBox();
			this.buttonApply = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.listViewAddedEntrants = new System.Windows.Forms.ListView();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.listViewAllEntrants = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.label6 = new System.Windows.Forms.Label();
			this.fontDialog = new System.Windows.Forms.FontDialog();
			this.buttonFont = new System.Windows.Forms.Button();
			this.numericUpDownLength = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownLockout = new System.Windows.Forms.NumericUpDown();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonNewEntrant = new System.Windows.Forms.Button();
			this.buttonImport = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.buttonImportTM = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLaps)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLength)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLockout)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Name";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(80, 8);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(168, 20);
			this.textBoxName.TabIndex = 1;
			this.textBoxName.Text = "Unknown";
			this.textBoxName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 23);
			this.label2.TabIndex = 3;
			this.label2.Text = "Length";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 72);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(48, 23);
			this.label3.TabIndex = 4;
			this.label3.Text = "Laps";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// checkBoxSubSecond
			// 
			this.checkBoxSubSecond.Location = new System.Drawing.Point(80, 128);
			this.checkBoxSubSecond.Name = "checkBoxSubSecond";
			this.checkBoxSubSecond.Size = new System.Drawing.Size(160, 32);
			this.checkBoxSubSecond.TabIndex = 6;
			this.checkBoxSubSecond.Text = "1/10 Second Timing";
			this.checkBoxSubSecond.CheckedChanged += new System.EventHandler(this.checkBoxSubSecond_CheckedChanged);
			// 
			// numericUpDownLaps
			// 
			this.numericUpDownLaps.Location = new System.Drawing.Point(80, 72);
			this.numericUpDownLaps.Minimum = new System.Decimal(new int[] {
																			  1,
																			  0,
																			  0,
																			  0});
			this.numericUpDownLaps.Name = "numericUpDownLaps";
			this.numericUpDownLaps.Size = new System.Drawing.Size(168, 20);
			this.numericUpDownLaps.TabIndex = 8;
			this.numericUpDownLaps.Value = new System.Decimal(new int[] {
																			1,
																			0,
																			0,
																			0});
			this.numericUpDownLaps.ValueChanged += new System.EventHandler(this.numericUpDownLaps_ValueChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 104);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(48, 23);
			this.label5.TabIndex = 10;
			this.label5.Text = "Class";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBoxClass
			// 
			this.comboBoxClass.Location = new System.Drawing.Point(80, 104);
			this.comboBoxClass.Name = "comboBoxClass";
			this.comboBoxClass.Size = new System.Drawing.Size(168, 21);
			this.comboBoxClass.TabIndex = 11;
			this.comboBoxClass.SelectedValueChanged += new System.EventHandler(this.comboBoxClass_SelectedValueChanged);
			// 
			// buttonApply
			// 
			this.buttonApply.AllowDrop = true;
			this.buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.buttonApply.Enabled = false;
			this.buttonApply.Location = new System.Drawing.Point(368, 368);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Size = new System.Drawing.Size(80, 24);
			this.buttonApply.TabIndex = 15;
			this.buttonApply.Text = "Update";
			this.toolTip1.SetToolTip(this.buttonApply, "Save changes");
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.listViewAddedEntrants);
			this.panel1.Controls.Add(this.splitter1);
			this.panel1.Controls.Add(this.listViewAllEntrants);
			this.panel1.Location = new System.Drawing.Point(8, 160);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(520, 200);
			this.panel1.TabIndex = 18;
			// 
			// listViewAddedEntrants
			// 
			this.listViewAddedEntrants.Activation = System.Windows.Forms.ItemActivation.TwoClick;
			this.listViewAddedEntrants.AllowDrop = true;
			this.listViewAddedEntrants.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																									this.columnHeader2});
			this.listViewAddedEntrants.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewAddedEntrants.Location = new System.Drawing.Point(124, 0);
			this.listViewAddedEntrants.Name = "listViewAddedEntrants";
			this.listViewAddedEntrants.Size = new System.Drawing.Size(394, 198);
			this.listViewAddedEntrants.TabIndex = 2;
			this.toolTip1.SetToolTip(this.listViewAddedEntrants, "Entrants currently in this Event");
			this.listViewAddedEntrants.View = System.Windows.Forms.View.Details;
			this.listViewAddedEntrants.ItemActivate += new System.EventHandler(this.listViewAddedEntrants_ItemActivate);
			this.listViewAddedEntrants.DragOver += new System.Windows.Forms.DragEventHandler(this.listViewAddedEntrants_DragOver);
			this.listViewAddedEntrants.MouseHover += new System.EventHandler(this.listViewAddedEntrants_MouseHover);
			this.listViewAddedEntrants.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewAddedEntrants_DragDrop);
			this.listViewAddedEntrants.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewAddedEntrants_DragEnter);
			this.listViewAddedEntrants.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewAddedEntrants_ItemDrag);
			this.listViewAddedEntrants.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.listViewAddedEntrants_GiveFeedback);
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Name";
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(121, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 198);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// listViewAllEntrants
			// 
			this.listViewAllEntrants.Activation = System.Windows.Forms.ItemActivation.TwoClick;
			this.listViewAllEntrants.AllowDrop = true;
			this.listViewAllEntrants.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								  this.columnHeader1});
			this.listViewAllEntrants.Dock = System.Windows.Forms.DockStyle.Left;
			this.listViewAllEntrants.Location = new System.Drawing.Point(0, 0);
			this.listViewAllEntrants.Name = "listViewAllEntrants";
			this.listViewAllEntrants.Size = new System.Drawing.Size(121, 198);
			this.listViewAllEntrants.TabIndex = 0;
			this.toolTip1.SetToolTip(this.listViewAllEntrants, "Entrants that can be added to this Event");
			this.listViewAllEntrants.View = System.Windows.Forms.View.Details;
			this.listViewAllEntrants.ItemActivate += new System.EventHandler(this.listViewAllEntrants_ItemActivate);
			this.listViewAllEntrants.DragOver += new System.Windows.Forms.DragEventHandler(this.listViewAllEntrants_DragOver);
			this.listViewAllEntrants.MouseHover += new System.EventHandler(this.listViewAllEntrants_MouseHover);
			this.listViewAllEntrants.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewAllEntrants_DragDrop);
			this.listViewAllEntrants.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewAllEntrants_DragEnter);
			this.listViewAllEntrants.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewAllEntrants_ItemDrag);
			this.listViewAllEntrants.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.listViewAllEntrants_GiveFeedback);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Name";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(272, 8);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(48, 23);
			this.label6.TabIndex = 19;
			this.label6.Text = "Lockout";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// buttonFont
			// 
			this.buttonFont.Location = new System.Drawing.Point(336, 40);
			this.buttonFont.Name = "buttonFont";
			this.buttonFont.TabIndex = 20;
			this.buttonFont.Text = "Font...";
			this.buttonFont.Click += new System.EventHandler(this.buttonFont_Click);
			// 
			// numericUpDownLength
			// 
			this.numericUpDownLength.Increment = new System.Decimal(new int[] {
																				  100,
																				  0,
																				  0,
																				  0});
			this.numericUpDownLength.Location = new System.Drawing.Point(80, 40);
			this.numericUpDownLength.Maximum = new System.Decimal(new int[] {
																				10000,
																				0,
																				0,
																				0});
			this.numericUpDownLength.Minimum = new System.Decimal(new int[] {
																				100,
																				0,
																				0,
																				0});
			this.numericUpDownLength.Name = "numericUpDownLength";
			this.numericUpDownLength.Size = new System.Drawing.Size(168, 20);
			this.numericUpDownLength.TabIndex = 21;
			this.numericUpDownLength.Value = new System.Decimal(new int[] {
																			  100,
																			  0,
																			  0,
																			  0});
			this.numericUpDownLength.ValueChanged += new System.EventHandler(this.numericUpDownLength_ValueChanged);
			// 
			// numericUpDownLockout
			// 
			this.numericUpDownLockout.Increment = new System.Decimal(new int[] {
																				   100,
																				   0,
																				   0,
																				   0});
			this.numericUpDownLockout.Location = new System.Drawing.Point(336, 8);
			this.numericUpDownLockout.Maximum = new System.Decimal(new int[] {
																				 2000,
																				 0,
																				 0,
																				 0});
			this.numericUpDownLockout.Minimum = new System.Decimal(new int[] {
																				 200,
																				 0,
																				 0,
																				 0});
			this.numericUpDownLockout.Name = "numericUpDownLockout";
			this.numericUpDownLockout.Size = new System.Drawing.Size(192, 20);
			this.numericUpDownLockout.TabIndex = 22;
			this.numericUpDownLockout.Value = new System.Decimal(new int[] {
																			   200,
																			   0,
																			   0,
																			   0});
			this.numericUpDownLockout.ValueChanged += new System.EventHandler(this.numericUpDownLockout_ValueChanged);
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(288, 368);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 23;
			this.buttonOK.Text = "Clear";
			this.toolTip1.SetToolTip(this.buttonOK, "Save changes and close");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(456, 368);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 24;
			this.buttonCancel.Text = "Close";
			this.toolTip1.SetToolTip(this.buttonCancel, "Close without saving changes");
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonNewEntrant
			// 
			this.buttonNewEntrant.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonNewEntrant.Location = new System.Drawing.Point(8, 368);
			this.buttonNewEntrant.Name = "buttonNewEntrant";
			this.buttonNewEntrant.TabIndex = 25;
			this.buttonNewEntrant.Text = "New Entrant";
			this.toolTip1.SetToolTip(this.buttonNewEntrant, "Create new Entrant details");
			this.buttonNewEntrant.Click += new System.EventHandler(this.buttonNewEntrant_Click);
			// 
			// buttonImport
			// 
			this.buttonImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonImport.Location = new System.Drawing.Point(96, 368);
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.TabIndex = 26;
			this.buttonImport.Text = "Import";
			this.toolTip1.SetToolTip(this.buttonImport, "Import Entrants from Pocket Team Timer");
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			// 
			// buttonImportTM
			// 
			this.buttonImportTM.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonImportTM.Location = new System.Drawing.Point(184, 368);
			this.buttonImportTM.Name = "buttonImportTM";
			this.buttonImportTM.TabIndex = 27;
			this.buttonImportTM.Text = "Import TM";
			this.toolTip1.SetToolTip(this.buttonImportTM, "Import Entrants from  Hy-Tek Team Manager");
			this.buttonImportTM.Click += new System.EventHandler(this.buttonImportTM_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "*.mdb";
			this.openFileDialog.Filter = "Team Manager Files (*.mdb)|*.mdb|All files (*.*)|*.*";
			this.openFileDialog.InitialDirectory = "\\\\MyDocuments\\PTT";
			this.openFileDialog.Title = "Team Manager Import";
			// 
			// EventForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(538, 400);
			this.Controls.Add(this.buttonImportTM);
			this.Controls.Add(this.buttonImport);
			this.Controls.Add(this.buttonNewEntrant);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.numericUpDownLockout);
			this.Controls.Add(this.numericUpDownLength);
			this.Controls.Add(this.buttonFont);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.comboBoxClass);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.numericUpDownLaps);
			this.Controls.Add(this.checkBoxSubSecond);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "EventForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Event";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.EventForm_Closing);
			this.Load += new System.EventHandler(this.EventForm_Load);
			this.Activated += new System.EventHandler(this.EventForm_Activated);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLaps)).EndInit();
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLength)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLockout)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Order matters. Classes are loaded first so the stored class can override the default
		/// selection. The field values are set next, and the entrant lists last, because
		/// LoadAllEntrants filters by the chosen class.
		/// </summary>
		private void EventForm_Load(object sender, System.EventArgs e)
		{
			AssistantForm.Assistant().Topic("Schedule an EVENT");
			LoadClass();

			// Sets the top of the 200–2000 range as the default for a new event. A stored row
			// overwrites it, and a stored value outside that range would make the assignment
			// throw.
			numericUpDownLockout.Value = 2000;

			if (ID != null)
			{
				DataRow[] rows = Set.Select(ID);
				foreach(DataRow row in rows)
				{
					textBoxName.Text = row["Name"].ToString();
					numericUpDownLength.Value = decimal.Parse(row["Length"].ToString());
					numericUpDownLockout.Value = decimal.Parse(row["Lockout"].ToString());
					numericUpDownLaps.Value = decimal.Parse(row["Laps"].ToString());
					checkBoxSubSecond.Checked = (bool)row["SubSecond"];
					comboBoxClass.Text = row["Class"].ToString();
					// Rebuilds the style from the saved fields; weight 800 means bold, matching
					// the 800/400 that UpdateData writes. For example, weight 800 with italic true
					// gives Bold|Italic.
					FontStyle style = 0;
					style |= int.Parse(row["FontWeight"].ToString()) == 800 ? FontStyle.Bold : 0;
					style |= bool.Parse(row["FontItalic"].ToString()) ? FontStyle.Italic : 0;
					style |= bool.Parse(row["FontUnderline"].ToString()) ? FontStyle.Underline : 0;
					font = new Font(row["Font"].ToString(), float.Parse(row["FontSize"].ToString()), style);
					fontDialog.Font = font;
					ID=row["ID"].ToString();
				}
			}
			else
			{
				buttonApply.Text = "Add";
			}

			if (ID != null && parent != null)
			{
				Text = textBoxName.Text + " " + numericUpDownLength.Value  + " " + parent.File;
			}

			LoadEntrants();
			LoadAllEntrants();
			// Filling the controls fires their change handlers, which enable Update; this turns it
			// back off so an unchanged event shows nothing to save.
			buttonApply.Enabled = false;
		}
		/// <summary>
		/// With two or more classes the second entry is selected, otherwise the first. For example,
		/// [A, B, C] selects B. With no classes the text "MIXED" is typed in, which LoadAllEntrants
		/// treats as no filter.
		/// </summary>
		private void LoadClass()
		{
			comboBoxClass.Items.Clear();
			foreach(DataRow row in classSet.Table.Rows)
			{
				comboBoxClass.Items.Add(row["Class"].ToString());
			}
			if (comboBoxClass.Items.Count > 0)
			{
				comboBoxClass.SelectedIndex = comboBoxClass.Items.Count > 1 ? 1 : 0;
			}
			else
			{
				comboBoxClass.Text = "MIXED";
			}
		}
		/// <summary>
		/// Looks up each link row of this event, then the entrant whose key is its Entry value. The
		/// item shows "First Last" and keeps the entrant ID in Tag, which the add, remove and edit
		/// code rely on.
		/// </summary>
		private void LoadEntrants()
		{
			listViewAddedEntrants.Items.Clear();
			if (ID != null)
			{
				foreach(DataRow eRow in eventEntrantSet.Select(ID))
				{
					foreach(DataRow row in entrantSet.Select(eRow["Entry"].ToString()))
					{
						ListViewItem item = new ListViewItem(row["FirstName"].ToString() + " " + row["LastName"].ToString());
						item.Tag = row["ID"].ToString();
						listViewAddedEntrants.Items.Add(item);
					}
				}				
			}	
		}
		/// <summary>
		/// With an ID, lists entrants of the selected class (or every class for "MIXED") that are
		/// not already children of the event. Without an ID it lists every entrant unfiltered.
		/// </summary>
		private void LoadAllEntrants()
		{
			listViewAllEntrants.BeginUpdate();
			listViewAllEntrants.Items.Clear();
			if (ID != null)
			{
				DataTable table = eventEntrantSet.Children(ID);
				foreach(DataRow row in entrantSet.Table.Rows)
				{
					if (row["Class"].ToString() == comboBoxClass.Text || comboBoxClass.Text == "MIXED")
					{
						ListViewItem item = new ListViewItem(row["FirstName"].ToString() + " " + row["LastName"].ToString());
						item.Tag = row["ID"].ToString();
						// The filter is built by concatenation, so it works only while entrant IDs
						// are numeric.
						if (table.Select("ID = " + row["ID"].ToString()).Length == 0)
						{
							listViewAllEntrants.Items.Add(item);
						}
					}
				}
			}
			else
			{
			foreach(DataRow row in entrantSet.Table.Rows)
				{
					ListViewItem item = new ListViewItem(row["FirstName"].ToString() + " " + row["LastName"].ToString());
					item.Tag = row["ID"].ToString();
					listViewAllEntrants.Items.Add(item);
				}
			}
			listViewAllEntrants.EndUpdate();
		}
		/// <summary>
		/// Saves a class typed into the combo box that the class set does not yet hold, so it is
		/// offered next time.
		/// </summary>
		private void UpdateClass()
		{
			string text = comboBoxClass.Text;
			DataRow[] rows = classSet.Select(text);
			if (rows.Length == 0)
			{
				DataRow row = classSet.Table.NewRow();
				row.BeginEdit();
				row["Class"] = comboBoxClass.Text;
				row.EndEdit();
				classSet.Insert(row);
			}
		}
		/// <summary>
		/// Inserts a new row when there is no ID or when ID does not match exactly one row;
		/// otherwise it edits that row and calls Set.Update. Errors are shown in a message box, and
		/// ID stays unchanged after a failed insert.
		/// </summary>
		private void UpdateData()
		{
			try
			{
				bool noRows = false;
				DataRow row=null;
				if (parent != null)
					parent_FileNameChanged(parent.File);
				// Attached only for this save so an insert can capture the new identity; the
				// finally block always detaches it.
				Set.Adapter.RowUpdated += new OleDbRowUpdatedEventHandler(Adapter_RowUpdated);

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
						noRows = true;
					}
				}
				else
				{
					row = Set.Table.NewRow();
					noRows = true;
				}
				if (row != null)
				{
					row.BeginEdit();
					// Meet is written as 0 on every save.
					row["Meet"] = 0;
					row["Name"] = textBoxName.Text;
					row["Length"] = numericUpDownLength.Value;
					row["Laps"] = numericUpDownLaps.Value;
					row["Class"] = comboBoxClass.Text;
					row["SubSecond"] = checkBoxSubSecond.Checked;
					row["Lockout"] = numericUpDownLockout.Value;
					row["Font"] = font.FontFamily.Name;
					row["FontSize"] = font.SizeInPoints;
					row["FontWeight"] = font.Bold ? 800 : 400;
					row["FontItalic"] = font.Italic;
					row["FontUnderline"] = font.Underline;
					row.EndEdit();
					if (noRows)
					{
						Set.Insert(row);
					}
					else
					{
						Set.Update();
					}
					// After the row is written, the class is saved, the added-entrant list is
					// refreshed and the button text changes to "Update".
					UpdateClass();
					LoadEntrants();
					buttonApply.Text="Update";
				}
			}
			catch (OleDbException ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}
			finally
			{
				Set.Adapter.RowUpdated -= new OleDbRowUpdatedEventHandler(Adapter_RowUpdated);
			}
		}
		private void buttonApply_Click(object sender, System.EventArgs e)
		{
			UpdateData();
			buttonApply.Enabled = false;
		}
		private void Adapter_RowUpdated(object sender, OleDbRowUpdatedEventArgs e)
		{			
			OleDbCommand command = new OleDbCommand("select @@IDENTITY", Set.Connection);
			if (e.StatementType == StatementType.Insert)
			{
				e.Row["ID"] = command.ExecuteScalar();
				ID=e.Row["ID"].ToString();
			}
		}

		/// <summary>
		/// The chosen font is kept only in memory until the next save, so the Update button is
		/// enabled.
		/// </summary>
		private void buttonFont_Click(object sender, System.EventArgs e)
		{
			fontDialog.Font = font;
			if (fontDialog.ShowDialog() == DialogResult.OK)
			{
				font = fontDialog.Font;
				buttonApply.Enabled = true;
			}
		}
		/// <summary>
		/// Suspends redraw of both lists while many items move.
		/// </summary>
		private void AddEntrants(ListView.SelectedListViewItemCollection indices)
		{
			listViewAllEntrants.BeginUpdate();
			listViewAddedEntrants.BeginUpdate();
			foreach (ListViewItem item in indices)
			{
				AddEntrant(item);
			}
			listViewAllEntrants.EndUpdate();
			listViewAddedEntrants.EndUpdate();
		}
		/// <summary>
		/// Skips items already in the added list. An unsaved event is saved first so that ID exists
		/// for the link rows.
		/// </summary>
		private void AddEntrant(ListViewItem item)
		{
			if (!listViewAddedEntrants.Items.Contains(item))
			{
				if (ID == null)
				{
					UpdateData();
				}
				listViewAllEntrants.Items.Remove(item);
				// Rank is the item's position in the added list; the third item added gets rank 2.
				int rank = listViewAddedEntrants.Items.Add(item).Index;
				// An existing link for this event and entrant gets its rank rewritten; otherwise a
				// new link row is inserted.
				DataRow[] rows = eventEntrantSet.Select(ID, item.Tag.ToString());
				if (rows.Length > 0)
				{
					foreach(DataRow row in rows)
					{
						row["Event"] = ID;
						row["Entry"] = item.Tag.ToString();
						row["Rank"] = rank;

					}
					eventEntrantSet.Update();
				}
				else
				{
					DataRow row = eventEntrantSet.Table.NewRow();
					row.BeginEdit();
					row["Event"] = ID;
					row["Entry"] = item.Tag.ToString();
					row["Rank"] = item.Index;
					row.EndEdit();
					eventEntrantSet.Insert(row);
				}
				buttonApply.Enabled = true;
			}
		}
		/// <summary>
		/// Moves the item back and deletes each link row for this event and entrant by its
		/// Event/Entry key. Update is enabled even when the item was already in the left list.
		/// </summary>
		private void RemoveEntrant(ListViewItem item)
		{
			if (!listViewAllEntrants.Items.Contains(item))
			{
				listViewAddedEntrants.Items.Remove(item);
				listViewAllEntrants.Items.Add(item);

				foreach (DataRow row in eventEntrantSet.Select(ID, item.Tag.ToString()))
				{
					ArrayList ids = new ArrayList();
					ids.Add(row["Event"]);
					ids.Add(row["Entry"]);
					eventEntrantSet.Delete(ids);
				}
			}
			buttonApply.Enabled = true;
		}
		private void RemoveEntrants(ListView.SelectedListViewItemCollection indices)
		{
			foreach (ListViewItem item in indices)
			{
				RemoveEntrant(item);
			}
		}

		/// <summary>
		/// A new class changes which entrants may be added, so the left list is rebuilt.
		/// </summary>
		private void comboBoxClass_SelectedValueChanged(object sender, System.EventArgs e)
		{
			LoadAllEntrants();
			buttonApply.Enabled = true;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// This button is labeled "Clear" and resets the form. Because its DialogResult is OK, a
		/// modal form also closes.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			Reset();
		}

		private void textBoxName_TextChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}

		private void numericUpDownLength_ValueChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}

		private void numericUpDownLaps_ValueChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}

		private void numericUpDownLockout_ValueChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}

		private void checkBoxSubSecond_CheckedChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;		
		}

		/// <summary>
		/// Opens a blank entrant editor modally and then refreshes this list and the season view,
		/// so the new entrant shows in both.
		/// </summary>
		private void buttonNewEntrant_Click(object sender, System.EventArgs e)
		{
			Form form = entrantSet.Form(new ArrayList(), SeasonViewForm);
			form.ShowDialog();
			LoadAllEntrants();
			if (SeasonViewForm != null)
				SeasonViewForm.ReloadAll();
		}

		/// <summary>
		/// Copies entrants from the handheld import into the entrant set. The set is reloaded first
		/// so duplicate checks see current rows.
		/// </summary>
		private void buttonImport_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			entrantSet.SelectAll();

			PocketTeamTimer ppc = new PocketTeamTimer();
			DataTable source = ppc.Import(entrantSet.TableName);
			if (source != null)
			{
				OleDbCommand command = new OleDbCommand("select @@IDENTITY", Set.Connection);
				foreach(DataRow row in source.Rows)
				{
					// Single quotes are doubled so names such as O'Neil stay valid inside the
					// DataTable filter string.
					string filter = "FirstName = '" + row["FirstName"].ToString().Replace("'", "''") + "' and LastName = '" + row["LastName"].ToString().Replace("'", "''") + "'";
					DataRow[] rows = entrantSet.Table.Select(filter);
					if (rows.Length == 0)
					{
						DataRow inserted = entrantSet.Table.NewRow();
						// Copies every column but the first, by position, so the imported table
						// must share the entrant table's column order.
						for(int i=1; i<row.ItemArray.Length; i++)
						{
							inserted[i] = row[i];
						}
						entrantSet.Insert(inserted);
						// The identity is read right after the insert, and AcceptChanges keeps the
						// row from being treated as a pending change.
						inserted["ID"] = command.ExecuteScalar();
						inserted.AcceptChanges();
					}
				}
				entrantSet.SelectAll();
				LoadAllEntrants();
			}
			else
			{
				MessageBox.Show("Import failed. Please check your Pocket PC is connected", "Team Timer Office", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			Cursor = Cursors.Default;
		}
		/// <summary>
		/// Packs the selected items under one format name; both lists accept only that format, so
		/// drags work in either direction.
		/// </summary>
		private void listViewAllEntrants_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			dragTip = "";
			ListView.SelectedListViewItemCollection items = listViewAllEntrants.SelectedItems;
			foreach (ListViewItem item in items)
			{
				dragTip = dragTip + item.Text + "\n";
			}
			DataObject data=new DataObject("System.Windows.Forms.ListView.SelectedListViewItemCollection", items);
			listViewAllEntrants.DoDragDrop(data, DragDropEffects.Move);
		}

		private void listViewAllEntrants_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent("System.Windows.Forms.ListView.SelectedListViewItemCollection"))
				e.Effect=DragDropEffects.Move;
			else
				e.Effect=DragDropEffects.None;
		}

		private void listViewAddedEntrants_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent("System.Windows.Forms.ListView.SelectedListViewItemCollection"))
				e.Effect=DragDropEffects.Move;
			else
				e.Effect=DragDropEffects.None;		
		}

		/// <summary>
		/// Dropping onto the added list adds the dragged items to the event. Items that came from
		/// this same list are skipped by AddEntrant.
		/// </summary>
		private void listViewAddedEntrants_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent("System.Windows.Forms.ListView.SelectedListViewItemCollection"))
			{
				e.Effect=DragDropEffects.None;
				Cursor = Cursors.WaitCursor;
				AddEntrants((ListView.SelectedListViewItemCollection)e.Data.GetData("System.Windows.Forms.ListView.SelectedListViewItemCollection"));
				Cursor = Cursors.Default;
			}
			else
				e.Effect=DragDropEffects.None;
		}

		private void listViewAddedEntrants_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			dragTip = "";
			ListView.SelectedListViewItemCollection items = listViewAddedEntrants.SelectedItems;
			foreach (ListViewItem item in items)
			{
				dragTip = dragTip + item.Text + "\n";
			}
			DataObject data=new DataObject("System.Windows.Forms.ListView.SelectedListViewItemCollection", items);
			listViewAddedEntrants.DoDragDrop(data, DragDropEffects.Move);		
		}

		private void listViewAddedEntrants_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent("System.Windows.Forms.ListView.SelectedListViewItemCollection"))
				e.Effect=DragDropEffects.Move;
			else
				e.Effect=DragDropEffects.None;		
		}

		private void listViewAllEntrants_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent("System.Windows.Forms.ListView.SelectedListViewItemCollection"))
				e.Effect=DragDropEffects.Move;
			else
				e.Effect=DragDropEffects.None;		
		}

		/// <summary>
		/// Dropping onto the left list removes the dragged items from the event.
		/// </summary>
		private void listViewAllEntrants_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent("System.Windows.Forms.ListView.SelectedListViewItemCollection"))
			{
				e.Effect=DragDropEffects.None;
				Cursor = Cursors.WaitCursor;
				RemoveEntrants((ListView.SelectedListViewItemCollection)e.Data.GetData("System.Windows.Forms.ListView.SelectedListViewItemCollection"));
				Cursor = Cursors.Default;
			}
			else
				e.Effect=DragDropEffects.None;		
		}
		/// <summary>
		/// Opens a non-modal entrant editor for each selected item, keyed by the ID stored in its
		/// Tag.
		/// </summary>
		private void ShowEntrant(ListView.SelectedListViewItemCollection items)
		{
			foreach(ListViewItem item in items)
			{
				ArrayList keys = new ArrayList();
				keys.Add(item.Tag.ToString());
				Form form = entrantSet.Form(keys, SeasonViewForm);
				form.Show();
			}	
		}

		private void listViewAllEntrants_ItemActivate(object sender, System.EventArgs e)
		{
			ListView.SelectedListViewItemCollection items = listViewAllEntrants.SelectedItems;
			ShowEntrant(items);
		}

		private void listViewAddedEntrants_ItemActivate(object sender, System.EventArgs e)
		{
			ListView.SelectedListViewItemCollection items = listViewAddedEntrants.SelectedItems;
			ShowEntrant(items);		
		}

		/// <summary>
		/// Replaces the fixed tooltip with usage hints only while something is selected.
		/// </summary>
		private void listViewAllEntrants_MouseHover(object sender, System.EventArgs e)
		{
			if (listViewAllEntrants.SelectedIndices.Count > 0)
			{
				toolTip1.SetToolTip(listViewAllEntrants, "Drag to add to Event\nDouble click to edit");	
			}
		}

		private void listViewAddedEntrants_MouseHover(object sender, System.EventArgs e)
		{
			if (listViewAddedEntrants.SelectedIndices.Count > 0)
			{
				toolTip1.SetToolTip(listViewAddedEntrants, "Drag to remove from Event\nDouble click to edit");	
			}
		}

		private void listViewAllEntrants_GiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
		{
			toolTip1.SetToolTip(listViewAllEntrants, dragTip);	
		}

		private void listViewAddedEntrants_GiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
		{
			toolTip1.SetToolTip(listViewAddedEntrants, dragTip);
		}

		/// <summary>
		/// Closes this form when the season view closes.
		/// </summary>
		private void parent_Closing(object sender, CancelEventArgs e)
		{
			this.Close();	
		}

		/// <summary>
		/// New delegate instances remove the handlers added in Construct, because delegates compare
		/// equal by target and method.
		/// </summary>
		private void EventForm_Closing(object sender, CancelEventArgs e)
		{
			AssistantForm.Assistant().CloseHelp();

			if (parent != null)
			{
				parent.FileNameChanged -= new SeasonView.OnFileNameChanged(parent_FileNameChanged);
				parent.Closing -= new CancelEventHandler(parent_Closing);
			}
		}

		/// <summary>
		/// The title joins name, length and file. For example, "Mile", 1600 and file f give "Mile
		/// 1600 f".
		/// </summary>
		private void parent_FileNameChanged(string file)
		{
			if (ID != null && parent != null)
			{
				Text = textBoxName.Text + " " + numericUpDownLength.Value + " " + parent.File;
			}						
		}

		/// <summary>
		/// Clearing ID makes the next save insert a new event. Lockout, class, font, tenth-second
		/// timing and the left list keep their current values.
		/// </summary>
		private void Reset()
		{
			ID = null;
			textBoxName.Text = "Unknown";
			numericUpDownLength.Value = 400;
			numericUpDownLaps.Value = 1;
			checkBoxSubSecond.Checked = false;
			listViewAddedEntrants.Items.Clear();
 			buttonApply.Text = "Add";
		}

		private void EventForm_Activated(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Imports athletes from the chosen .mdb file, mapping First, Last, Sex and CURR_YR to
		/// name, class and grade. It then saves the event, which inserts it if it is new.
		/// </summary>
		private void buttonImportTM_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				entrantSet.SelectAll();

				TeamManager tm = new TeamManager();
				DataTable source = tm.Import(openFileDialog.FileName, "Athlete");
				if (source != null)
				{
					OleDbCommand command = new OleDbCommand("select @@IDENTITY", Set.Connection);
					foreach(DataRow row in source.Rows)
					{
						string lastName = row["Last"].ToString().Replace("'", "''");
						string filter = "FirstName = '" + row["First"].ToString().Replace("'", "''") + "' and LastName = '" + lastName + "'";
						DataRow[] rows = entrantSet.Table.Select(filter);
						if (rows.Length == 0)
						{
							DataRow inserted = entrantSet.Table.NewRow();
							inserted["FirstName"] = row["First"];
							inserted["LastName"] = row["Last"];
							inserted["Class"] = row["Sex"];
							// An empty CURR_YR is stored as grade 9.
							inserted["Grade"] = (row["CURR_YR"].ToString() == "") ? 9 : row["CURR_YR"];
							entrantSet.Insert(inserted);
							inserted["ID"] = command.ExecuteScalar();
							inserted.AcceptChanges();
						}
					}
					entrantSet.SelectAll();
					LoadAllEntrants();

					UpdateData();
				}
				else
				{
					MessageBox.Show("Import failed. Please check your Pocket PC is connected", "Team Timer Office", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			Cursor = Cursors.Default;
		}
	}
}
