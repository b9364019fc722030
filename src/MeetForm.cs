/*
 * A dialog for editing one meet record (name, location, date) and choosing which events belong to
 * it, by dragging items between an "all events" list and a "current events" list. Construct loads
 * the meet, event and meet-event sets over the meet set's connection; ID stays null until a meet
 * row exists, and Adapter_RowUpdated fills it from @@IDENTITY after an insert. Adding an event to
 * an unsaved meet first saves the meet through UpdateData, so the link row has a meet key. Link
 * rows are inserted or deleted as soon as items are dropped. An optional SeasonView parent keeps
 * the caption showing its file name and closes this form when it closes; both subscriptions are
 * removed in MeetForm_Closing.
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
	/// Meet Form
	/// </summary>
	public class MeetForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Meet data set; its Adapter, Table, Select, Insert and Update calls drive every save of
		/// the meet row.
		/// </summary>
		private TeamTimerSet	Set;
		private EventSet		eventSet;
		private MeetEventSet	meetEventSet;
		private System.Windows.Forms.DateTimePicker dateTimePicker;
		private System.Windows.Forms.TextBox textBoxLocation;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ListView listViewAllEvents;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.ListView listViewAddedEvents;
		
		/// <summary>
		/// Key of the meet being edited, held as a string; null means no saved meet yet, so the
		/// next save inserts. It is set from the constructor keys, by Adapter_RowUpdated after an
		/// insert, and cleared by Reset.
		/// </summary>
		private string ID;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonNewEvent;
		private System.Windows.Forms.Button buttonImport;
		private System.Windows.Forms.ToolTip tipAddedEvents;
		private System.Windows.Forms.ToolTip tipAllEvents;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Text of the items being dragged, one per line; built in the ItemDrag handlers and shown
		/// as a tooltip by the GiveFeedback handlers.
		/// </summary>
		private string		dragTip;
		private System.Windows.Forms.HelpProvider helpProvider1;
		/// <summary>
		/// May be null when the two-argument constructor is used; every use is guarded by a null
		/// check.
		/// </summary>
		private SeasonView	parent;
		
		/// <summary>
		/// Construction Processing
		/// </summary>
		/// <param name="Set">A Meet DataSet</param>
		/// <param name="keys">The keys to select/insert</param>
		private void Construct(TeamTimerSet Set, ArrayList keys)
		{
			// Only keys[0] is used. An empty list leaves ID null, so the form opens as a new meet.
			ID = null;
			this.Set = Set;
			Set.SelectAll();
			eventSet = new EventSet(Set.Connection);
			eventSet.SelectAll();
			meetEventSet = new MeetEventSet(Set.Connection);
			meetEventSet.SelectAll();
			if (keys.Count != 0)
			{
				ID = keys[0].ToString();
			}
			// These subscriptions are undone in MeetForm_Closing. The immediate call sets the
			// caption before the form is shown.
			if (parent != null)
			{
				parent.FileNameChanged +=new SeasonView.OnFileNameChanged(parent_FileNameChanged);
				parent.Closing +=new System.ComponentModel.CancelEventHandler(parent_Closing);
				parent_FileNameChanged(parent.File);
			}
		}

		/// <summary>
		/// Contructor
		/// </summary>
		/// <param name="Set">A Meet DataSet</param>
		/// <param name="keys">The keys to select/insert</param>
		/// <param name="parent">A seasonview parent to keep filename insync</param>
		public MeetForm(TeamTimerSet Set, ArrayList keys, SeasonView parent)
		{
			// parent must be assigned before Construct runs, because Construct subscribes to the
			// parent's events.
			this.parent = parent;
			InitializeComponent();
			Construct(Set, keys);
		}

		/// <summary>
		/// Contructor
		/// </summary>
		/// <param name="Set">A Meet DataSet</param>
		/// <param name="keys">The keys to select/insert</param>
		public MeetForm(TeamTimerSet Set, ArrayList keys)
		{
			// parent stays null here, so caption syncing and closing together with a season view
			// are skipped.
			InitializeComponent();
			Construct(Set, keys);
		}
		/// <summary>
		/// SeasonViewForm
		/// Retrieves the parent form
		/// </summary>
		public SeasonView SeasonViewForm
		{
			get
			{
				return parent;
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		///</summary>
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MeetForm));
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxLocation = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.buttonApply = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.listViewAddedEvents = new System.Windows.Forms.ListView();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.listViewAllEvents = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonNewEvent = new System.Windows.Forms.Button();
			this.buttonImport = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(88, 8);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(192, 20);
			this.textBoxName.TabIndex = 0;
			this.textBoxName.Text = "Unknown";
			this.textBoxName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 24);
			this.label1.TabIndex = 1;
			this.label1.Text = "Name";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dateTimePicker
			// 
			this.dateTimePicker.Location = new System.Drawing.Point(88, 40);
			this.dateTimePicker.Name = "dateTimePicker";
			this.dateTimePicker.Size = new System.Drawing.Size(192, 20);
			this.dateTimePicker.TabIndex = 2;
			this.dateTimePicker.ValueChanged += new System.EventHandler(this.dateTimePicker_ValueChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(0, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 23);
			this.label2.TabIndex = 3;
			this.label2.Text = "Date";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxLocation
			// 
			this.textBoxLocation.Location = new System.Drawing.Point(88, 72);
			this.textBoxLocation.Name = "textBoxLocation";
			this.textBoxLocation.Size = new System.Drawing.Size(192, 20);
			this.textBoxLocation.TabIndex = 4;
			this.textBoxLocation.Text = "Unknown";
			this.textBoxLocation.TextChanged += new System.EventHandler(this.textBoxLocation_TextChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(0, 72);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(80, 23);
			this.label3.TabIndex = 5;
			this.label3.Text = "Location";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// buttonApply
			// 
			this.buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonApply.Enabled = false;
			this.buttonApply.Location = new System.Drawing.Point(368, 328);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Size = new System.Drawing.Size(80, 23);
			this.buttonApply.TabIndex = 7;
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
			this.panel1.Controls.Add(this.listViewAddedEvents);
			this.panel1.Controls.Add(this.splitter1);
			this.panel1.Controls.Add(this.listViewAllEvents);
			this.panel1.Location = new System.Drawing.Point(0, 96);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(544, 223);
			this.panel1.TabIndex = 8;
			// 
			// listViewAddedEvents
			// 
			this.listViewAddedEvents.Activation = System.Windows.Forms.ItemActivation.TwoClick;
			this.listViewAddedEvents.AllowDrop = true;
			this.listViewAddedEvents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								   this.columnHeader2});
			this.listViewAddedEvents.Dock = System.Windows.Forms.DockStyle.Right;
			this.listViewAddedEvents.Location = new System.Drawing.Point(124, 0);
			this.listViewAddedEvents.Name = "listViewAddedEvents";
			this.listViewAddedEvents.Size = new System.Drawing.Size(418, 221);
			this.listViewAddedEvents.TabIndex = 2;
			this.toolTip1.SetToolTip(this.listViewAddedEvents, "Events currently in this Meet");
			this.listViewAddedEvents.View = System.Windows.Forms.View.Details;
			this.listViewAddedEvents.ItemActivate += new System.EventHandler(this.listViewAddedEvents_ItemActivate);
			this.listViewAddedEvents.DragOver += new System.Windows.Forms.DragEventHandler(this.listViewAddedEvents_DragOver);
			this.listViewAddedEvents.MouseHover += new System.EventHandler(this.listViewAddedEvents_MouseHover);
			this.listViewAddedEvents.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewAddedEvents_DragDrop);
			this.listViewAddedEvents.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewAddedEvents_ItemDrag);
			this.listViewAddedEvents.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewAddedEvents_DragEnter);
			this.listViewAddedEvents.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.listViewAddedEvents_GiveFeedback);
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Current Events";
			this.columnHeader2.Width = 414;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(121, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 221);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// listViewAllEvents
			// 
			this.listViewAllEvents.Activation = System.Windows.Forms.ItemActivation.TwoClick;
			this.listViewAllEvents.AllowDrop = true;
			this.listViewAllEvents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								this.columnHeader1});
			this.listViewAllEvents.Dock = System.Windows.Forms.DockStyle.Left;
			this.helpProvider1.SetHelpString(this.listViewAllEvents, "Drag and drop events to add them to the meet");
			this.listViewAllEvents.Location = new System.Drawing.Point(0, 0);
			this.listViewAllEvents.Name = "listViewAllEvents";
			this.helpProvider1.SetShowHelp(this.listViewAllEvents, true);
			this.listViewAllEvents.Size = new System.Drawing.Size(121, 221);
			this.listViewAllEvents.TabIndex = 0;
			this.toolTip1.SetToolTip(this.listViewAllEvents, "Events that can be added to the Meet");
			this.listViewAllEvents.View = System.Windows.Forms.View.Details;
			this.listViewAllEvents.ItemActivate += new System.EventHandler(this.listViewAllEvents_ItemActivate);
			this.listViewAllEvents.DragOver += new System.Windows.Forms.DragEventHandler(this.listViewAllEvents_DragOver);
			this.listViewAllEvents.MouseHover += new System.EventHandler(this.listViewAllEvents_MouseHover);
			this.listViewAllEvents.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewAllEvents_DragDrop);
			this.listViewAllEvents.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewAllEvents_ItemDrag);
			this.listViewAllEvents.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewAllEvents_DragEnter);
			this.listViewAllEvents.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.listViewAllEvents_GiveFeedback);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "All Events";
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(288, 328);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 9;
			this.buttonOK.Text = "Clear";
			this.toolTip1.SetToolTip(this.buttonOK, "Save changes and close");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonCancel.Location = new System.Drawing.Point(456, 328);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 10;
			this.buttonCancel.Text = "Close";
			this.toolTip1.SetToolTip(this.buttonCancel, "Close without saving changes");
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonNewEvent
			// 
			this.buttonNewEvent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonNewEvent.Location = new System.Drawing.Point(8, 328);
			this.buttonNewEvent.Name = "buttonNewEvent";
			this.buttonNewEvent.TabIndex = 11;
			this.buttonNewEvent.Text = "New Event";
			this.toolTip1.SetToolTip(this.buttonNewEvent, "Create a new Event");
			this.buttonNewEvent.Click += new System.EventHandler(this.buttonNewEvent_Click);
			// 
			// buttonImport
			// 
			this.buttonImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonImport.Location = new System.Drawing.Point(96, 328);
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.TabIndex = 12;
			this.buttonImport.Text = "Import";
			this.toolTip1.SetToolTip(this.buttonImport, "Import Events from Pocket Team Timer");
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			// 
			// toolTip1
			// 
			this.toolTip1.ShowAlways = true;
			// 
			// MeetForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(546, 359);
			this.Controls.Add(this.buttonImport);
			this.Controls.Add(this.buttonNewEvent);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.textBoxLocation);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.dateTimePicker);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MeetForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Meet";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MeetForm_Closing);
			this.Load += new System.EventHandler(this.MeetForm_Load);
			this.Activated += new System.EventHandler(this.MeetForm_Activated);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// UpdateData
		/// Update or add the Meet record from the controls
		/// </summary>
		private void UpdateData()
		{
			// Saves the controls into the meet row, inserting or updating as needed, then reloads
			// both lists because an insert changes ID. Errors are only shown in a message box, so
			// callers carry on afterwards.
			try
			{
				bool add = false;
				DataRow	row = null;
				if (parent != null)
				{
					parent_FileNameChanged(parent.File);
				}
				// Attached only for this save, so that an insert writes the generated key back
				// into ID. The finally block detaches it so handlers do not pile up over repeated
				// saves.
				Set.Adapter.RowUpdated += new OleDbRowUpdatedEventHandler(Adapter_RowUpdated);
				if (ID != null)
				{
					DataRow[] rows = Set.Select(ID);
					// If ID is set but Select returns zero rows or more than one, a new row is
					// inserted rather than editing any of them.
					if (rows.Length == 1)
					{
						row = rows[0];
					}
					else
					{
						row = Set.Table.NewRow();
						add = true;
					}
				}
				else
				{
					row = Set.Table.NewRow();
					add = true;
				}
				if (row != null)
				{
					row.BeginEdit();
					row["Name"] = textBoxName.Text;
					row["Location"] = textBoxLocation.Text;
					// MeetDate is written only when the table has that column, and it is stored as
					// a short date string, not as a DateTime.
					if (Set.Table.Columns.Contains("MeetDate"))
					{
						row["MeetDate"] = dateTimePicker.Value.ToShortDateString(); 
					}
					row.EndEdit();
					if (add)
					{
						Set.Insert(row);
					}
					else
					{
						Set.Update();
					}
				}
				LoadEvents();
				LoadAllEvents();
				buttonApply.Text = "Update";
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
		/// <summary>
		/// Apply_Click
		/// Update the Meet record
		/// </summary>
		private void buttonApply_Click(object sender, System.EventArgs e)
		{	
			// Apply is disabled after the save; the next edit of a field or an event list enables
			// it again.
			UpdateData();
			buttonApply.Enabled = false;
		}

		private void MeetForm_Load(object sender, System.EventArgs e)
		{
			// The assistant topic and the task highlight bracket the loading of the record.
			AssistantForm.Assistant().Topic("Schedule a MEET");
			if (ID != null)
			{
				DataRow[] rows = Set.Select(ID);
				// If several rows match, the last one's values remain in the controls.
				foreach (DataRow row in rows)
				{
					textBoxName.Text = row["Name"].ToString();
					textBoxLocation.Text = row["Location"].ToString();
					try
					{
						// A missing or unparsable date is ignored, and the picker keeps its
						// current value.
						dateTimePicker.Value = DateTime.Parse(row["MeetDate"].ToString());
					}
					catch (Exception)
					{}
				}
			}
			else
			{
				// A new meet labels the button "Add"; UpdateData changes it back to "Update" after
				// a successful save.
				buttonApply.Text = "Add";
			}
			if (parent != null)
			{
				parent_FileNameChanged(parent.File);
			}
			LoadEvents();
			LoadAllEvents();
			AssistantForm.Assistant().HighlightTask(AssistantForm.OfficeTasks.ScheduleMeet);
		}
		/// <summary>
		/// LoadAllEvents
		/// Load the List View with current Events from Events and MeetEvent tables.
		/// Only the events that are not assigned to the Meet will be loaded.
		/// </summary>
		private void LoadAllEvents()
		{
			// For a saved meet, only events without a link row for this meet are listed. The
			// filter is built from the event ID; for example, ID 7 gives "ID = 7". Each item shows
			// "Name Length" and carries the event ID string in its Tag, which AddEvent,
			// RemoveEvent and ShowEvents read.
			listViewAllEvents.Items.Clear();
			if (ID != null)
			{
				DataTable children = meetEventSet.Children(ID);
				foreach (DataRow row in eventSet.Table.Rows)
				{
					if (children.Select("ID = " + row["ID"].ToString()).Length == 0)
					{
						ListViewItem li = new ListViewItem(row["Name"].ToString() + " " + row["Length"].ToString());
						li.Tag = row["ID"].ToString();
						listViewAllEvents.Items.Add(li);
					}
				}
			}
			else
			{
				foreach (DataRow row in eventSet.Table.Rows)
				{
					ListViewItem li = new ListViewItem(row["Name"].ToString() + " " + row["Length"].ToString());
					li.Tag = row["ID"].ToString();
					listViewAllEvents.Items.Add(li);
				}
			}
		}
		/// <summary>
		/// LoadEvents
		/// Load the List View with current Events from MeetEvent table.
		/// </summary>
		private void LoadEvents()
		{
			// A new meet (ID null) leaves this list empty. Items carry the event ID in Tag, as in
			// LoadAllEvents.
			listViewAddedEvents.Items.Clear();
			if (ID != null)
			{
				DataTable children = meetEventSet.Children(ID);
				foreach (DataRow row in children.Rows)
				{
					ListViewItem li = new ListViewItem(row["Name"].ToString() + " " + row["Length"].ToString());
					li.Tag = row["ID"].ToString();
					listViewAddedEvents.Items.Add(li);
				}
			}
		}
		/// <summary>
		/// Adapter_RowUpdated
		/// After Meet record has been updated, retrieve the new ID and put it back into the new data row.
		/// </summary>
		/// <param name="sender">Ignored</param>
		/// <param name="e">Data from the Meet RowUpdated event</param>
		private void Adapter_RowUpdated(object sender, OleDbRowUpdatedEventArgs e)
		{
			// Runs for every row the meet adapter updates while UpdateData is attached, but only
			// inserts query @@IDENTITY on the same connection. That value becomes the row's ID and
			// the form's ID.
			OleDbCommand select = new OleDbCommand("select @@IDENTITY", Set.Connection);
			if (e.StatementType == StatementType.Insert)
			{
				e.Row["ID"] = select.ExecuteScalar();
				ID = e.Row["ID"].ToString();
			}
		}
		/// <summary>
		/// AddEvent
		/// Process the selected event to the added event list
		/// </summary>
		/// <param name="item">Item from the ListView</param>
		private void AddEvent(ListViewItem item)
		{
			int	index;
			// An unsaved meet is saved first so the link row below has a Meet key.
			if (ID == null)
			{
				UpdateData();
			}
			// Items already in the added list are skipped, so dropping that list's own selection
			// back onto it does nothing.
			if (!listViewAddedEvents.Items.Contains(item))
			{
				listViewAllEvents.Items.Remove(item);
				index = listViewAddedEvents.Items.Add(item).Index;
				// An existing link row for this meet and event pair is rewritten and updated;
				// otherwise a new link row is inserted straight away.
				DataRow[] rows = meetEventSet.Select(new string[] {ID, item.Tag.ToString()});
				if (rows.Length > 0)
				{
					foreach (DataRow row in rows)
					{
						row["Meet"] = ID;
						row["Event"] = item.Tag.ToString();
					}
					meetEventSet.Update();
				}
				else
				{
					DataRow row;
					row = meetEventSet.Table.NewRow();
					row.BeginEdit();
					row["Meet"] = ID;
					row["Event"] = item.Tag.ToString();
					row.EndEdit();
					meetEventSet.Insert(row);
				}
				buttonApply.Enabled = true;
			}
		}
		/// <summary>
		/// AddEvents
		/// Process the selected events to the added event list
		/// </summary>
		/// <param name="indices">items from the listview</param>
		private void AddEvents(ListView.SelectedListViewItemCollection indices)
		{
			// BeginUpdate and EndUpdate suppress repainting of both lists while several items are
			// moved.
			listViewAllEvents.BeginUpdate();
			listViewAddedEvents.BeginUpdate();
			foreach (ListViewItem item in indices)
			{
				AddEvent(item);
			}
			listViewAllEvents.EndUpdate();
			listViewAddedEvents.EndUpdate();
		}
		/// <summary>
		/// RemoveEvent
		/// Move the selected event back to the all event list
		/// </summary>
		/// <param name="item">Item from the ListView</param>
		private void RemoveEvent(ListViewItem item)
		{
			// Items already in the all-events list are skipped, so dropping that list's own
			// selection onto it does nothing. Each matching link row is deleted at once by its
			// Meet and Event values.
			if (!listViewAllEvents.Items.Contains(item))
			{
				listViewAddedEvents.Items.Remove(item);
				listViewAllEvents.Items.Add(item);
				DataRow[] rows = meetEventSet.Select(new string[] {ID, item.Tag.ToString() });
				foreach (DataRow row in rows)
				{
					ArrayList keys = new ArrayList();
					keys.Add(row["Meet"]);
					keys.Add(row["Event"]);
					meetEventSet.Delete(keys);
				}
			}
		}
		/// <summary>
		/// RemoveEvents
		/// Move the selected events back to the all event list
		/// </summary>
		/// <param name="indices">items from the listview</param>
		private void RemoveEvents(ListView.SelectedListViewItemCollection indices)
		{
			foreach (ListViewItem item in indices)
			{
				RemoveEvent(item);
			}
		}

		private void buttonNewEvent_Click(object sender, System.EventArgs e)
		{
			// An empty key list opens the event form for a new event. It is shown modally, so the
			// available list and the parent's views are reloaded only after it closes.
			Form form = eventSet.Form(new ArrayList(), SeasonViewForm);
			form.ShowDialog();
			LoadAllEvents();
			if (SeasonViewForm != null)
			{
				SeasonViewForm.ReloadAll();
			}
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Calls Reset, which turns the form into a new, unsaved meet; nothing is saved here.
			Reset();
		}

		private void textBoxName_TextChanged(object sender, System.EventArgs e)
		{
			// This also fires when Load or Reset assigns the text, which enables Apply.
			buttonApply.Enabled = true;
		}

		private void dateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}

		private void textBoxLocation_TextChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled = true;
		}
		/// <summary>
		/// buttonCancel_Click
		/// Close the form
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void buttonImport_Click(object sender, System.EventArgs e)
		{
			// The wait cursor is restored at the end whether the import returned data or failed
			// with null.
			Cursor = Cursors.WaitCursor;
			PocketTeamTimer ptt = new PocketTeamTimer();
			DataTable table = ptt.Import(eventSet.TableName);
			if (table != null)
			{
				OleDbCommand select = new OleDbCommand("select @@IDENTITY", eventSet.Connection);
				foreach (DataRow row in table.Rows)
				{
					String Expression;
					DataRow[] rows;
					DataRow insert;
					int	i;

					// Imported rows are matched to existing events on Name and Length, with single
					// quotes doubled for the filter; for example, a name with one apostrophe gets
					// two inside the quoted literal. Only rows with no match are inserted.
					Expression = "Name = '" + row["Name"].ToString().Replace("'", "''") + "' and Length = " + row["Length"];
					rows = eventSet.Table.Select(Expression);
					if (rows.Length == 0)
					{
						insert = eventSet.Table.NewRow();
						// Values are copied by position from column 1 onward, so both tables must
						// share a column order. Column 0 is not copied, and the ID is then taken
						// from @@IDENTITY after the insert.
						for (i = 1; i < row.ItemArray.Length; i++)
						{
							insert[i] = row[i];
						}
						eventSet.Insert(insert);
						insert["ID"] = select.ExecuteScalar();
						// AcceptChanges keeps the ID assigned after the insert from being treated
						// as a pending change.
						insert.AcceptChanges();
					}
				}
				// The event set is reloaded so that LoadAllEvents sees the imported rows.
				eventSet.SelectAll();
				LoadAllEvents();
			}
			else
			{
				MessageBox.Show("Import failed. Please check your Pocket PC is connected", "Team Timer Office", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			Cursor = Cursors.Default;
		}
		/// <summary>
		/// Show the selected events
		/// </summary>
		/// <param name="items">ListView items to be displayed</param>
		private void ShowEvents(ListView.SelectedListViewItemCollection items)
		{
			// Each selected item opens its own non-modal event form as a child of this form's MDI
			// parent.
			foreach (ListViewItem item in items)
			{
				ArrayList keys = new ArrayList();
				keys.Add(item.Tag.ToString());
				Form form = eventSet.Form(keys, SeasonViewForm);
				form.MdiParent = MdiParent;
				form.Show();
			}
		}

		private void listViewAllEvents_ItemActivate(object sender, System.EventArgs e)
		{
			ListView.SelectedListViewItemCollection indices = listViewAllEvents.SelectedItems;
			ShowEvents(indices);
		}

		private void listViewAddedEvents_ItemActivate(object sender, System.EventArgs e)
		{
			ListView.SelectedListViewItemCollection indices = listViewAddedEvents.SelectedItems;
			ShowEvents(indices);
		}

		private void listViewAllEvents_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// The whole SelectedItems collection, not just the item under the mouse, becomes the
			// drag data under a custom format name, which is the only format either list accepts.
			dragTip = "";
			ListView.SelectedListViewItemCollection indices = listViewAllEvents.SelectedItems;
			foreach (ListViewItem item in indices)
			{
				dragTip += item.Text + "\n"; 
			}
			DataObject dragData = new DataObject("System.Windows.Forms.ListView.SelectedListViewItemCollection", indices);

			listViewAllEvents.DoDragDrop(dragData, DragDropEffects.Move);
		}

		/// <summary>
		/// Accepts only the list-item format set in the ItemDrag handlers; anything else shows
		/// no-drop.
		/// </summary>
		private void listViewAllEvents_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent("System.Windows.Forms.ListView.SelectedListViewItemCollection")) 
			{
				e.Effect = DragDropEffects.Move;
			}
			else 
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void listViewAddedEvents_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent("System.Windows.Forms.ListView.SelectedListViewItemCollection")) 
			{
				e.Effect = DragDropEffects.Move;
			}
			else 
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void listViewAddedEvents_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Dropping on the current-events list adds the dragged items to the meet; the wait
			// cursor covers the database writes.
			if(e.Data.GetDataPresent("System.Windows.Forms.ListView.SelectedListViewItemCollection")) 
			{
				e.Effect = DragDropEffects.None;
				Cursor = Cursors.WaitCursor;
				AddEvents((ListView.SelectedListViewItemCollection)e.Data.GetData("System.Windows.Forms.ListView.SelectedListViewItemCollection"));
				Cursor = Cursors.Default;

			}
			else 
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void listViewAddedEvents_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// Mirrors listViewAllEvents_ItemDrag for the current-events list.
			dragTip = "";
			ListView.SelectedListViewItemCollection indices = listViewAddedEvents.SelectedItems;
			foreach (ListViewItem item in indices)
			{
				dragTip += item.Text + "\n"; 
			}
			DataObject dragData = new DataObject("System.Windows.Forms.ListView.SelectedListViewItemCollection", indices);

			listViewAddedEvents.DoDragDrop(dragData, DragDropEffects.Move);
		}

		private void listViewAddedEvents_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent("System.Windows.Forms.ListView.SelectedListViewItemCollection")) 
			{
				e.Effect = DragDropEffects.Move;
			}
			else 
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void listViewAllEvents_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Dropping on the all-events list removes the dragged items from the meet.
			if(e.Data.GetDataPresent("System.Windows.Forms.ListView.SelectedListViewItemCollection")) 
			{
				e.Effect = DragDropEffects.None;
				Cursor = Cursors.WaitCursor;
				RemoveEvents((ListView.SelectedListViewItemCollection)e.Data.GetData("System.Windows.Forms.ListView.SelectedListViewItemCollection"));
				Cursor = Cursors.Default;

			}
			else 
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void listViewAllEvents_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent("System.Windows.Forms.ListView.SelectedListViewItemCollection")) 
			{
				e.Effect = DragDropEffects.Move;
			}
			else 
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void listViewAllEvents_MouseHover(object sender, System.EventArgs e)
		{
			// The hint replaces the designer tooltip only while something is selected, and it
			// remains after the selection is cleared.
			if (listViewAllEvents.SelectedIndices.Count > 0)
			{
				toolTip1.SetToolTip(listViewAllEvents, "Drag to add to Meet\nDouble click to edit");
			}
		}

		private void listViewAddedEvents_MouseHover(object sender, System.EventArgs e)
		{
			if (listViewAddedEvents.SelectedIndices.Count > 0)
			{
				toolTip1.SetToolTip(listViewAddedEvents, "Drag to remove from Meet\nDouble click to edit");
			}
		}

		private void listViewAllEvents_GiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
		{
			// During a drag, the tooltip shows the names collected in dragTip.
			toolTip1.SetToolTip(listViewAllEvents, dragTip);

		}

		private void listViewAddedEvents_GiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
		{
			toolTip1.SetToolTip(listViewAddedEvents, dragTip);
		}
		/// <summary>
		/// parent_FileNameChanged
		/// Update the form caption with new filename
		/// </summary>
		/// <param name="file">filename</param>
		private void parent_FileNameChanged(string file)
		{
			// The caption is built from the name box and parent.File; for example, the name
			// "Spring Open" with the file "season" gives "Spring Open season".
			if (parent != null)
			{
				this.Text = textBoxName.Text + " " + parent.File;
			}
		}
		/// <summary>
		/// parent_Closing
		/// Close this form when parent closes
		/// </summary>
		private void parent_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closes this form whenever the season view starts closing.
			Close();
		}
		/// <summary>
		/// MeetForm_Closing
		/// </summary>
		private void MeetForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Unsubscribing stops the parent from raising events into a form that has closed.
			AssistantForm.Assistant().CloseHelp();

			if (parent != null)
			{
				parent.FileNameChanged -= new SeasonView.OnFileNameChanged(parent_FileNameChanged);
				parent.Closing -= new System.ComponentModel.CancelEventHandler(parent_Closing);
			}
		}
		/// <summary>
		/// Reset
		/// Clear data on the form and add new data
		/// </summary>
		private void Reset()
		{
			// Clearing ID makes the next save insert a new meet. The all-events list and the date
			// picker keep their current contents.
			ID = null;
			textBoxName.Text = "Unknown";
			textBoxLocation.Text = "Unknown";
			listViewAddedEvents.Items.Clear();
			buttonApply.Text = "Add";
		}

		private void MeetForm_Activated(object sender, System.EventArgs e)
		{
		}
	}
}
