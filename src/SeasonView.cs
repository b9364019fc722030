/*
 * Shows one season database as a tree in a tool window and edits it through context menus, drag
 * and drop and assistant tasks. On load the form opens an OLE DB connection to the file, builds
 * seven TeamTimerSet tables on that one connection, fills them in LoadTables and rebuilds the tree
 * in LoadView; most edits end by running those two again. Each tree node carries a Key holding a
 * set type, row keys and the context menu to show, and the click, double-click, menu and drag
 * handlers choose what to do from that Key's type. Row updates reported by any adapter queue
 * ReloadAll on the UI thread, and Save As copies the file, reopens it and raises FileNameChanged.
 */
#region Using directives

using System;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;

#endregion

namespace Team_Timer_Office
{
	public class SeasonView : System.Windows.Forms.Form
	{
		/// <summary>
		/// Path of the season database; SeasonView_Load builds the connection string from it, so it
		/// must be set before the form loads, and Save As replaces it only when the copy succeeds.
		/// </summary>
		private string file;
		private System.Windows.Forms.TreeView SeasonTree;
		private System.Data.OleDb.OleDbConnection PTTConnection;
		private System.Data.OleDb.OleDbCommand oleDbSelectCommand;
		private System.Data.OleDb.OleDbCommand oleDbInsertCommand;
		private System.Data.OleDb.OleDbCommand oleDbUpdateCommand;
		private System.Data.OleDb.OleDbCommand oleDbDeleteCommand;
		private System.Windows.Forms.ContextMenu contextMenuTop;
		private System.Windows.Forms.MenuItem menuItemNewMeet;
		private System.Windows.Forms.MenuItem menuItemDeleteAllMeets;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.ContextMenu contextMenuMeet;
		private System.Windows.Forms.MenuItem menuItemMeetNewEvent;
		private System.Windows.Forms.MenuItem menuItemMeetAddEvent;
		private System.Windows.Forms.MenuItem menuItemMeetDelete;
		private System.Windows.Forms.MenuItem menuItemMeetDeleteEvents;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.ContextMenu contextMenuMeetEvent;
		private System.Windows.Forms.MenuItem menuItemMeetEventNewEntrant;
		private System.Windows.Forms.MenuItem menuItemMeetEventAddEntrant;
		private System.Windows.Forms.MenuItem menuItemMeetEventDeleteAllEntrants;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItemMeetEventDelete;
		private System.Windows.Forms.ContextMenu contextMenuItem;
		private System.Windows.Forms.MenuItem menuItemItemNew;
		private System.Windows.Forms.MenuItem menuItemItemDelete;
		/// <summary>
		/// The seven sets below are all created in SeasonView_Load over the same PTTConnection; the
		/// tree is built from their in-memory tables, so they must be filled before LoadView runs.
		/// </summary>
		private TeamTimerSet meetSet;
		private TeamTimerSet eventSet;
		private TeamTimerSet entrantSet;
		private TeamTimerSet classSet;
		private TeamTimerSet gradeSet;
		private TeamTimerSet meetEventSet;
		private TeamTimerSet eventEntrantSet;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemSaveAs;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.MenuItem menuItemExport;
		private System.Windows.Forms.ContextMenu contextMenuEntrant;
		private System.Windows.Forms.MenuItem menuItemEntrantNew;
		private System.Windows.Forms.MenuItem menuItemEntrantDeleteAll;
		private System.Windows.Forms.MenuItem menuItemEntrantUpGrade;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItemMeetCreate;
		private System.Windows.Forms.MenuItem menuItemEventCreate;
		private System.Windows.Forms.MenuItem menuItemEntrantCreate;
		private System.Windows.Forms.MenuItem menuItemDeleteByGrade;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.MenuItem menuItemViewMeetTable;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItemViewEntrantTable;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItemViewTable;
		/// <summary>
		/// Text of the node being dragged, kept between ItemDrag and GiveFeedback so the tooltip
		/// can show it during the drag.
		/// </summary>
		private string dragTip;

		/// <summary>
		/// Raised after Save As with the File value at that moment, which is still the old path if
		/// the copy failed.
		/// </summary>
		public delegate void OnFileNameChanged(string file);
		public event OnFileNameChanged FileNameChanged;

		public string File
		{
			get { return file; }
		}

		public SeasonView()
		{
			InitializeComponent();
		}

		public SeasonView(string file)
		{
			InitializeComponent();
			this.file = file;
		}

		/// <summary>
		/// Returns the meet set only, not the other six.
		/// </summary>
		public TeamTimerSet Set
		{
			get { return meetSet; }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SeasonView));
            this.SeasonTree = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.PTTConnection = new System.Data.OleDb.OleDbConnection();
            this.oleDbSelectCommand = new System.Data.OleDb.OleDbCommand();
            this.oleDbInsertCommand = new System.Data.OleDb.OleDbCommand();
            this.oleDbUpdateCommand = new System.Data.OleDb.OleDbCommand();
            this.oleDbDeleteCommand = new System.Data.OleDb.OleDbCommand();
            this.contextMenuTop = new System.Windows.Forms.ContextMenu();
            this.menuItemNewMeet = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItemDeleteAllMeets = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItemViewTable = new System.Windows.Forms.MenuItem();
            this.contextMenuMeet = new System.Windows.Forms.ContextMenu();
            this.menuItemMeetNewEvent = new System.Windows.Forms.MenuItem();
            this.menuItemMeetAddEvent = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItemMeetDelete = new System.Windows.Forms.MenuItem();
            this.menuItemMeetDeleteEvents = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItemViewMeetTable = new System.Windows.Forms.MenuItem();
            this.contextMenuMeetEvent = new System.Windows.Forms.ContextMenu();
            this.menuItemMeetEventNewEntrant = new System.Windows.Forms.MenuItem();
            this.menuItemMeetEventAddEntrant = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItemMeetEventDelete = new System.Windows.Forms.MenuItem();
            this.menuItemMeetEventDeleteAllEntrants = new System.Windows.Forms.MenuItem();
            this.contextMenuItem = new System.Windows.Forms.ContextMenu();
            this.menuItemItemNew = new System.Windows.Forms.MenuItem();
            this.menuItemItemDelete = new System.Windows.Forms.MenuItem();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemFile = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemMeetCreate = new System.Windows.Forms.MenuItem();
            this.menuItemEventCreate = new System.Windows.Forms.MenuItem();
            this.menuItemEntrantCreate = new System.Windows.Forms.MenuItem();
            this.menuItemSaveAs = new System.Windows.Forms.MenuItem();
            this.menuItemExport = new System.Windows.Forms.MenuItem();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.contextMenuEntrant = new System.Windows.Forms.ContextMenu();
            this.menuItemEntrantNew = new System.Windows.Forms.MenuItem();
            this.menuItemEntrantDeleteAll = new System.Windows.Forms.MenuItem();
            this.menuItemEntrantUpGrade = new System.Windows.Forms.MenuItem();
            this.menuItemDeleteByGrade = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemViewEntrantTable = new System.Windows.Forms.MenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // SeasonTree
            // 
            this.SeasonTree.AllowDrop = true;
            this.SeasonTree.BackColor = System.Drawing.SystemColors.HighlightText;
            this.SeasonTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SeasonTree.FullRowSelect = true;
            this.SeasonTree.HideSelection = false;
            this.SeasonTree.ImageList = this.imageList1;
            this.SeasonTree.Location = new System.Drawing.Point(0, 0);
            this.SeasonTree.Name = "SeasonTree";
            this.SeasonTree.Size = new System.Drawing.Size(290, 264);
            this.SeasonTree.TabIndex = 0;
            this.SeasonTree.Click += new System.EventHandler(this.SeasonTree_Click);
            this.SeasonTree.DragOver += new System.Windows.Forms.DragEventHandler(this.SeasonTree_DragOver);
            this.SeasonTree.MouseHover += new System.EventHandler(this.SeasonTree_MouseHover);
            this.SeasonTree.DoubleClick += new System.EventHandler(this.SeasonTree_DoubleClick);
            this.SeasonTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.SeasonTree_AfterSelect);
            this.SeasonTree.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.SeasonTree_BeforeCollapse);
            this.SeasonTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.SeasonTree_BeforeExpand);
            this.SeasonTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.SeasonTree_DragEnter);
            this.SeasonTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.SeasonTree_ItemDrag);
            this.SeasonTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.SeasonTree_DragDrop);
            this.SeasonTree.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.SeasonTree_GiveFeedback);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // PTTConnection
            // 
            this.PTTConnection.ConnectionString = "Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database L" +
                "ocking Mode=0;Data Source=\"C:\\Documents and Settings\\garnono\\Desktop\\1712725869PT" +
                "T_RESULT.mdb\";Mode=Share Deny None;Jet OLEDB:Engine Type=4;Provider=\"Microsoft.Je" +
                "t.OLEDB.4.0\";Jet OLEDB:System database=;Jet OLEDB:SFP=False;persist security info" +
                "=False;Extended Properties=;Jet OLEDB:Compact Without Replica Repair=False;Jet OL" +
                "EDB:Encrypt Database=False;Jet OLEDB:Create System Database=False;Jet OLEDB:Don\'t" +
                " Copy Locale on Compact=False;User ID=Admin;Jet OLEDB:Global Bulk Transactions=1" +
                "";
            this.PTTConnection.InfoMessage += new System.Data.OleDb.OleDbInfoMessageEventHandler(this.PTTConnection_InfoMessage);
            // 
            // contextMenuTop
            // 
            this.contextMenuTop.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemNewMeet,
            this.menuItem3,
            this.menuItemDeleteAllMeets,
            this.menuItem7,
            this.menuItemViewTable});
            this.contextMenuTop.Popup += new System.EventHandler(this.contextMenuTop_Popup);
            // 
            // menuItemNewMeet
            // 
            this.menuItemNewMeet.Index = 0;
            this.menuItemNewMeet.Text = "New";
            this.menuItemNewMeet.Click += new System.EventHandler(this.menuItemNew_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 1;
            this.menuItem3.Text = "-";
            // 
            // menuItemDeleteAllMeets
            // 
            this.menuItemDeleteAllMeets.Index = 2;
            this.menuItemDeleteAllMeets.Text = "Delete All";
            this.menuItemDeleteAllMeets.Click += new System.EventHandler(this.menuItemDeleteAllMeets_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 3;
            this.menuItem7.Text = "-";
            // 
            // menuItemViewTable
            // 
            this.menuItemViewTable.Index = 4;
            this.menuItemViewTable.Text = "View Table";
            this.menuItemViewTable.Click += new System.EventHandler(this.menuItemViewTable_Click);
            // 
            // contextMenuMeet
            // 
            this.contextMenuMeet.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemMeetNewEvent,
            this.menuItemMeetAddEvent,
            this.menuItem6,
            this.menuItemMeetDelete,
            this.menuItemMeetDeleteEvents,
            this.menuItem4,
            this.menuItemViewMeetTable});
            // 
            // menuItemMeetNewEvent
            // 
            this.menuItemMeetNewEvent.Index = 0;
            this.menuItemMeetNewEvent.Text = "New Event";
            // 
            // menuItemMeetAddEvent
            // 
            this.menuItemMeetAddEvent.Index = 1;
            this.menuItemMeetAddEvent.Text = "Add Event";
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 2;
            this.menuItem6.Text = "-";
            // 
            // menuItemMeetDelete
            // 
            this.menuItemMeetDelete.Index = 3;
            this.menuItemMeetDelete.Text = "Delete";
            // 
            // menuItemMeetDeleteEvents
            // 
            this.menuItemMeetDeleteEvents.Index = 4;
            this.menuItemMeetDeleteEvents.Text = "Delete Events";
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 5;
            this.menuItem4.Text = "-";
            // 
            // menuItemViewMeetTable
            // 
            this.menuItemViewMeetTable.Index = 6;
            this.menuItemViewMeetTable.Text = "View Table";
            // 
            // contextMenuMeetEvent
            // 
            this.contextMenuMeetEvent.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemMeetEventNewEntrant,
            this.menuItemMeetEventAddEntrant,
            this.menuItem5,
            this.menuItemMeetEventDelete,
            this.menuItemMeetEventDeleteAllEntrants});
            this.contextMenuMeetEvent.Popup += new System.EventHandler(this.contextMenuMeetEvent_Popup);
            // 
            // menuItemMeetEventNewEntrant
            // 
            this.menuItemMeetEventNewEntrant.Index = 0;
            this.menuItemMeetEventNewEntrant.Text = "New Entrant";
            // 
            // menuItemMeetEventAddEntrant
            // 
            this.menuItemMeetEventAddEntrant.Index = 1;
            this.menuItemMeetEventAddEntrant.Text = "Add Entrant";
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 2;
            this.menuItem5.Text = "-";
            // 
            // menuItemMeetEventDelete
            // 
            this.menuItemMeetEventDelete.Index = 3;
            this.menuItemMeetEventDelete.Text = "Delete";
            // 
            // menuItemMeetEventDeleteAllEntrants
            // 
            this.menuItemMeetEventDeleteAllEntrants.Index = 4;
            this.menuItemMeetEventDeleteAllEntrants.Text = "Delete Entrants";
            // 
            // contextMenuItem
            // 
            this.contextMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemItemNew,
            this.menuItemItemDelete});
            // 
            // menuItemItemNew
            // 
            this.menuItemItemNew.Index = 0;
            this.menuItemItemNew.Text = "New";
            this.menuItemItemNew.Click += new System.EventHandler(this.menuItemNew_Click);
            // 
            // menuItemItemDelete
            // 
            this.menuItemItemDelete.Index = 1;
            this.menuItemItemDelete.Text = "Delete";
            this.menuItemItemDelete.Click += new System.EventHandler(this.menuItemItemDelete_Click);
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFile});
            // 
            // menuItemFile
            // 
            this.menuItemFile.Index = 0;
            this.menuItemFile.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItemSaveAs,
            this.menuItemExport});
            this.menuItemFile.Text = "&File";
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemMeetCreate,
            this.menuItemEventCreate,
            this.menuItemEntrantCreate});
            this.menuItem1.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuItem1.Text = "New";
            // 
            // menuItemMeetCreate
            // 
            this.menuItemMeetCreate.Index = 0;
            this.menuItemMeetCreate.MergeOrder = 1;
            this.menuItemMeetCreate.Text = "Meet";
            this.menuItemMeetCreate.Click += new System.EventHandler(this.menuItemMeetCreate_Click);
            // 
            // menuItemEventCreate
            // 
            this.menuItemEventCreate.Index = 1;
            this.menuItemEventCreate.MergeOrder = 2;
            this.menuItemEventCreate.Text = "Event";
            this.menuItemEventCreate.Click += new System.EventHandler(this.menuItemEventCreate_Click);
            // 
            // menuItemEntrantCreate
            // 
            this.menuItemEntrantCreate.Index = 2;
            this.menuItemEntrantCreate.MergeOrder = 3;
            this.menuItemEntrantCreate.Text = "Entrant";
            this.menuItemEntrantCreate.Click += new System.EventHandler(this.menuItemEntrantCreate_Click);
            // 
            // menuItemSaveAs
            // 
            this.menuItemSaveAs.Index = 1;
            this.menuItemSaveAs.MergeOrder = 3;
            this.menuItemSaveAs.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuItemSaveAs.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftA;
            this.menuItemSaveAs.Text = "Save &As";
            this.menuItemSaveAs.Click += new System.EventHandler(this.menuItemSaveAs_Click);
            // 
            // menuItemExport
            // 
            this.menuItemExport.Index = 2;
            this.menuItemExport.MergeOrder = 5;
            this.menuItemExport.Text = "PDA Export";
            this.menuItemExport.Click += new System.EventHandler(this.menuItemExport_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.CreatePrompt = true;
            this.saveFileDialog.Title = "Save As...";
            this.saveFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog_FileOk);
            // 
            // contextMenuEntrant
            // 
            this.contextMenuEntrant.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemEntrantNew,
            this.menuItemEntrantDeleteAll,
            this.menuItemEntrantUpGrade,
            this.menuItemDeleteByGrade,
            this.menuItem2,
            this.menuItemViewEntrantTable});
            // 
            // menuItemEntrantNew
            // 
            this.menuItemEntrantNew.Index = 0;
            this.menuItemEntrantNew.Text = "New";
            this.menuItemEntrantNew.Click += new System.EventHandler(this.menuItemNew_Click);
            // 
            // menuItemEntrantDeleteAll
            // 
            this.menuItemEntrantDeleteAll.Index = 1;
            this.menuItemEntrantDeleteAll.Text = "Delete All";
            this.menuItemEntrantDeleteAll.Click += new System.EventHandler(this.menuItemDeleteAllMeets_Click);
            // 
            // menuItemEntrantUpGrade
            // 
            this.menuItemEntrantUpGrade.Index = 2;
            this.menuItemEntrantUpGrade.Text = "Move Up Grade";
            this.menuItemEntrantUpGrade.Click += new System.EventHandler(this.menuItemEntrantUpGrade_Click);
            // 
            // menuItemDeleteByGrade
            // 
            this.menuItemDeleteByGrade.Index = 3;
            this.menuItemDeleteByGrade.Text = "Delete Grade";
            this.menuItemDeleteByGrade.Click += new System.EventHandler(this.menuItemDeleteByGrade_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 4;
            this.menuItem2.Text = "-";
            // 
            // menuItemViewEntrantTable
            // 
            this.menuItemViewEntrantTable.Index = 5;
            this.menuItemViewEntrantTable.Text = "View Table";
            this.menuItemViewEntrantTable.Click += new System.EventHandler(this.menuItemViewTable_Click);
            // 
            // SeasonView
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(290, 264);
            this.Controls.Add(this.SeasonTree);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Menu = this.mainMenu;
            this.Name = "SeasonView";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Current Season";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SeasonView_Closing);
            this.Load += new System.EventHandler(this.SeasonView_Load);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Adds one child node per entrant linked to the given event ID, labelled "FirstName
		/// LastName"; for example, if event 7 has link rows naming entrants 3 and 9, two nodes are
		/// added under the event node. A fresh EventEntrantSet is loaded in full on every call and
		/// then filtered, while the entrant rows come from the already loaded entrantSet.
		/// </summary>
		private void AddEntrants(string Event, TreeNode node)
		{
			EventEntrantSet EventEntrants = new EventEntrantSet(PTTConnection);
			EventEntrants.SelectAll();

			DataRow[] rows = EventEntrants.Select(Event);

			foreach (DataRow r in rows)
			{
				// An Entry value with no matching entrant row gives an empty array, so that link
				// simply adds no node.
				DataRow[] entry = entrantSet.Select(r["Entry"].ToString());

				foreach (DataRow e in entry)
				{
					string name = e["FirstName"].ToString() + " " + e["LastName"];
					TreeNode node2 = New(name, node);
					node2.Tag = new Key(typeof(EntrantSet), entrantSet.Key(e));
					node2.ImageIndex = 2;
					(node2.Tag as Key).menu = contextMenuItem;
				}
			}
		}

		/// <summary>
		/// Mirror of AddEntrants going the other way: for the given entrant ID it finds the linked
		/// event IDs and adds one node per matching event row, labelled with name and length, such
		/// as "Relay 400" for Name "Relay" and Length "400".
		/// </summary>
		private void AddEventsFromEntrant(string Entrant, TreeNode node)
		{
			EventEntrantSet EventEntrants = new EventEntrantSet(PTTConnection);
			EventEntrants.SelectAll();

			DataRow[] rows = EventEntrants.SelectFromEntrant(Entrant);

			foreach (DataRow r in rows)
			{
				DataRow[] entry = eventSet.Select(r["Event"].ToString());

				foreach (DataRow e in entry)
				{
					string name = e["Name"].ToString() + " " + e["Length"];
					TreeNode node2 = New(name, node);
					node2.Tag = new Key(typeof(EventSet), eventSet.Key(e));
					(node2.Tag as Key).menu = contextMenuItem;
				}
			}
		}


		/// <summary>
		/// Rebuilds the whole tree from the in-memory tables: a root named after the file, then
		/// headings for meets, events, entrants, classes and grades, each holding one node per row.
		/// Meets nest their linked events, and those events nest their entrants; entrants nest
		/// their class line, grade line and linked events. Image indexes 0 to 4 mark meet, event,
		/// entrant, class and grade rows, and 5 marks the root and headings.
		/// </summary>
		private void LoadView(DataSet tables)
		{
			this.Text = file;

			// BeginUpdate holds back repainting while every node is cleared and re-added;
			// EndUpdate must follow for the tree to redraw.
			SeasonTree.BeginUpdate();
			SeasonTree.Nodes.Clear();

			TreeNode season = New(this.file, null);
			season.ImageIndex = 5;

			TreeNode meets = New(meetSet.Name, season);
			meets.ImageIndex = 5;

			// A heading's Key has no row keys, so double-click and New on it open an empty form
			// for its set, and its menu is the heading menu rather than the item menu.
			Key k = new Key(typeof(MeetSet), null);
			k.menu = contextMenuTop;
			meets.Tag = k;

			foreach (DataRow r in meetSet.Table.Rows)
			{
				TreeNode meet = New(r["Name"].ToString(), meets);

				meet.ImageIndex = 0;

				meet.Tag = new Key(typeof(MeetSet), meetSet.Key(r));
				(meet.Tag as Key).menu = contextMenuItem;

				// The link table is reloaded for every meet row, so a season with many meets
				// queries it many times in one rebuild.
				MeetEventSet meetEvents = new MeetEventSet(PTTConnection);
				meetEvents.SelectAll();

				DataRow[] rows = meetEvents.Select(new string[] {r["ID"].ToString()});

				foreach (DataRow row in rows)
				{
					DataRow[] rows2 = eventSet.Select(row["Event"].ToString());
					foreach (DataRow row2 in rows2)
					{
						string e = row2["Name"].ToString() + " " + row2["Length"];
						TreeNode evnt = New(e, meet);
						evnt.Tag = new Key(typeof(EventSet), eventSet.Key(row2));
						(evnt.Tag as Key).menu = contextMenuItem;
						evnt.ImageIndex = 1;

						AddEntrants(row2["ID"].ToString(), evnt);
					}
				}
			}

			meets.Expand();

			TreeNode events = New(eventSet.Name, season);
			events.Tag = new Key(typeof(EventSet), null);
			events.ImageIndex = 5;
			(events.Tag as Key).menu = contextMenuTop;

			foreach (DataRow row2 in eventSet.Table.Rows)
			{
				TreeNode evnt = New(eventSet.RowLabel(row2), events);
				evnt.Tag = new Key(typeof(EventSet), eventSet.Key(row2));
				evnt.ImageIndex = 1;
				(evnt.Tag as Key).menu = contextMenuItem;

				AddEntrants(row2["ID"].ToString(), evnt);
			}

			TreeNode entrants = New(entrantSet.Name, season);
			entrants.ImageIndex = 5;
			entrants.Tag = new Key(typeof(EntrantSet), null);
			(entrants.Tag as Key).menu = contextMenuEntrant;

			foreach (DataRow r in entrantSet.Table.Rows)
			{
				TreeNode entrant = New(entrantSet.RowLabel(r), entrants);
				entrant.Tag = new Key(typeof(EntrantSet), entrantSet.Key(r));
				entrant.ImageIndex = 2;
				(entrant.Tag as Key).menu = contextMenuItem;

				// Class and grade lines get no Tag, so clicks, double-clicks and drags on them
				// find no Key and do nothing.
				if (r["Class"].ToString() != "")
				{
					New(r["Class"].ToString() + " Class", entrant);
				}
				if (r["Grade"].ToString() != "")
				{
					New("Grade " + r["Grade"].ToString(), entrant);
				}

				AddEventsFromEntrant(r["ID"].ToString(), entrant);
			}


			TreeNode classes = New(classSet.Name, season);
			classes.Tag = new Key(typeof(ClassSet), null);
			classes.ImageIndex = 5;
			(classes.Tag as Key).menu = contextMenuTop;

			foreach (DataRow r in classSet.Table.Rows)
			{
				TreeNode clss = New(classSet.RowLabel(r), classes);
				clss.Tag = new Key(typeof(ClassSet), classSet.Key(r));
				(clss.Tag as Key).menu = contextMenuItem;
				clss.ImageIndex = 3;
			}


			TreeNode grades = New(gradeSet.Name, season);
			grades.Tag = new Key(typeof(GradeSet), null);
			grades.ImageIndex = 5;
			(grades.Tag as Key).menu = contextMenuTop;
				
			foreach (DataRow r in gradeSet.Table.Rows)
			{
				TreeNode grade = New(gradeSet.RowLabel(r), grades);
				grade.Tag = new Key(typeof(GradeSet), gradeSet.Key(r));
				(grade.Tag as Key).menu = contextMenuItem;
				grade.ImageIndex = 4;
			}

			SeasonTree.EndUpdate();

			season.Expand();
		}

		/// <summary>
		/// Refills all seven tables from the database. Each adapter's RowUpdated handler is removed
		/// before its table is selected and added back only after all seven are refilled; because
		/// delegate removal matches on target and method, a fresh delegate removes the earlier one,
		/// so repeated reloads leave each adapter with one subscription.
		/// </summary>
		private void LoadTables(OleDbConnection database)
		{
			try
			{
				meetSet.Adapter.RowUpdated -= new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
					meetSet.SelectAll();
					meetSet.AlterTable();
					// The meet table is selected a second time so its rows are read after
					// AlterTable has run.
					meetSet.SelectAll();

					eventSet.Adapter.RowUpdated -= new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
					eventSet.SelectAll();

					entrantSet.Adapter.RowUpdated -= new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
					entrantSet.SelectAll();

					meetEventSet.Adapter.RowUpdated -= new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
					meetEventSet.SelectAll();

					eventEntrantSet.Adapter.RowUpdated -= new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
					eventEntrantSet.SelectAll();

					classSet.Adapter.RowUpdated -= new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
					classSet.SelectAll();

					gradeSet.Adapter.RowUpdated -= new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
					gradeSet.SelectAll();

					meetSet.Adapter.RowUpdated += new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
					eventSet.Adapter.RowUpdated += new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
					entrantSet.Adapter.RowUpdated += new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
					meetEventSet.Adapter.RowUpdated += new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
					eventEntrantSet.Adapter.RowUpdated += new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
					classSet.Adapter.RowUpdated += new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
					gradeSet.Adapter.RowUpdated += new OleDbRowUpdatedEventHandler(adapter_RowUpdated);
			}
			catch (OleDbException e)
			{
				MessageBox.Show(e.Message, "Team Timer Office");
			}
		}

		/// <summary>
		/// Called both by the form's Load event and directly after Save As, so every step must
		/// tolerate running again on the same form. The connection is opened before the sets are
		/// built because they all share it, and LoadTables must finish before LoadView reads the
		/// tables. Only OLE DB errors are caught; the cursor is reset either way.
		/// </summary>
		private void SeasonView_Load(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			// Load runs again after Save As, so any earlier subscription goes first.
			AssistantForm.Assistant().OnTaskSelected -= new AssistantForm.TaskSelected(Assistant_OnTaskSelected);
			AssistantForm.Assistant().OnTaskSelected += new AssistantForm.TaskSelected(Assistant_OnTaskSelected);

			try
			{
				string connectionString = "Provider=\"Microsoft.Jet.OLEDB.4.0\";Data Source=" + file;

				// A new connection object replaces the designer one each time, so after Save As
				// the sets are rebuilt over the connection to the new file.
				PTTConnection = new OleDbConnection(connectionString);
				PTTConnection.Open();

				entrantSet = new EntrantSet(PTTConnection);	
				classSet = new ClassSet(PTTConnection);
				gradeSet = new GradeSet(PTTConnection);
				meetSet = new MeetSet(PTTConnection);
				eventSet = new EventSet(PTTConnection);
				meetEventSet = new MeetEventSet(PTTConnection);
				eventEntrantSet = new EventEntrantSet(PTTConnection);

				LoadTables(PTTConnection);
				LoadView(meetSet.DataSet);

			}
			catch (System.Data.OleDb.OleDbException excpt)
			{
				MessageBox.Show(excpt.Message, "Team Timer Office");
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Adds a node at the root when no parent is given, otherwise under the parent, and returns
		/// it so callers can set its Tag and image.
		/// </summary>
		private TreeNode New(string text, TreeNode node)
		{
			if (node == null)
				return SeasonTree.Nodes.Add(text);
			else
				return node.Nodes.Add(text);
		}

		/// <summary>
		/// Opens the edit form of the set named by the node's Key, passing its row keys; a heading
		/// passes no row keys. The form becomes a child of this window's MDI parent, and nodes
		/// without a Tag are ignored.
		/// </summary>
		private void SeasonTree_DoubleClick(object sender, System.EventArgs e)
		{
			if (SeasonTree.SelectedNode != null)
			{
				if (SeasonTree.SelectedNode.Tag != null)
				{
					Form form = null;
					Key key = (Key)SeasonTree.SelectedNode.Tag;
					if (key.type == typeof(MeetSet)) form = meetSet.Form(key.keys, this);
					if (key.type == typeof(EntrantSet)) form = entrantSet.Form(key.keys, this);
					if (key.type == typeof(EventSet)) form = eventSet.Form(key.keys, this);
					if (key.type == typeof(ClassSet)) form = classSet.Form(key.keys, this);
					if (key.type == typeof(GradeSet)) form = gradeSet.Form(key.keys, this);

					if (form != null)
					{
						form.MdiParent = this.MdiParent;
						form.Show();
					}
				}
			}
		}

		private void PTTConnection_InfoMessage(object sender, System.Data.OleDb.OleDbInfoMessageEventArgs e)
		{

		}

		private void SeasonTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			
		}

		private void Tables_CollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
		{

		}

		private void SeasonView_RowChanged(object sender, System.Data.DataRowChangeEventArgs e)
		{
			LoadView(meetSet.DataSet);
		}

		private void SeasonView_RowDeleted(object sender, System.Data.DataRowChangeEventArgs e)
		{
			LoadView(meetSet.DataSet);
		}

		/// <summary>
		/// Swaps the form's context menu to the one stored in the node's Key; clicking a node
		/// without a Tag leaves the previous menu in place.
		/// </summary>
		private void SeasonTree_Click(object sender, System.EventArgs e)
		{
			if (SeasonTree.SelectedNode != null)
				if (SeasonTree.SelectedNode.Tag != null)
				{
					Key key = (Key)SeasonTree.SelectedNode.Tag;
					this.ContextMenu = key.menu;
				}
		}

		private void NewMeet()
		{
		}

		/// <summary>
		/// Shared by the heading, item and entrant New menu items: opens the selected node's set
		/// form with an empty key list, whatever row the node stands for.
		/// </summary>
		private void menuItemNew_Click(object sender, System.EventArgs e)
		{
			if (SeasonTree.SelectedNode != null)
			{
				if (SeasonTree.SelectedNode.Tag != null)
				{
					Form form = null;
					Key key = (Key)SeasonTree.SelectedNode.Tag;
					if (key.type == typeof(MeetSet)) form = meetSet.Form(new ArrayList(), this);
					if (key.type == typeof(EntrantSet)) form = entrantSet.Form(new ArrayList(), this);
					if (key.type == typeof(ClassSet)) form = classSet.Form(new ArrayList(), this);
					if (key.type == typeof(GradeSet)) form = gradeSet.Form(new ArrayList(), this);
					if (key.type == typeof(EventSet)) form = eventSet.Form(new ArrayList(), this);

					if (form != null)
					{
						form.MdiParent = this.MdiParent;
						form.Show();
					}
				}
			}
		}

		/// <summary>
		/// Public entry point that rereads every table and then rebuilds the tree, in that order so
		/// the tree never shows stale rows.
		/// </summary>
		public void ReloadAll()
		{
			LoadTables(PTTConnection);
			LoadView(meetSet.DataSet);
		}

		/// <summary>
		/// Queues ReloadAll through BeginInvoke so the reload runs on the UI thread after the
		/// adapter finishes the update that raised this event, instead of inside it.
		/// </summary>
		private void adapter_RowUpdated(object sender, System.Data.OleDb.OleDbRowUpdatedEventArgs e)
		{
			BeginInvoke(new MethodInvoker(ReloadAll));
		}

		/// <summary>
		/// Deletes the row behind the selected node, first removing its link rows so no meet-event
		/// or event-entrant link points to a missing row: meets lose their event links, entrants
		/// their event links, events both kinds; classes and grades have no links here. keys[0] is
		/// taken as the row ID, and afterwards every table is reread and the tree rebuilt.
		/// </summary>
		private void menuItemItemDelete_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			if (SeasonTree.SelectedNode != null)
			{
				if (SeasonTree.SelectedNode.Tag != null)
				{
					Key key = (Key)SeasonTree.SelectedNode.Tag;
					if (key.type == typeof(MeetSet)) 
					{
						MeetEventSet meetEvents = new MeetEventSet(PTTConnection);
						meetEvents.SelectAll();
						meetEvents.DeleteMeet(key.keys[0].ToString());

						meetSet.Delete(key.keys);
					}
					
					if (key.type == typeof(EntrantSet))
					{
						EventEntrantSet eventEntrants = new EventEntrantSet(PTTConnection);
						eventEntrants.SelectAll();
						eventEntrants.DeleteEntrant(key.keys[0].ToString());

						entrantSet.Delete(key.keys);
					}

					if (key.type == typeof(ClassSet)) classSet.Delete(key.keys);

					if (key.type == typeof(GradeSet)) gradeSet.Delete(key.keys);
				
					
					if (key.type == typeof(EventSet))
					{
						EventEntrantSet eventEntrants = new EventEntrantSet(PTTConnection);
						eventEntrants.SelectAll();
						eventEntrants.DeleteEvent(key.keys[0].ToString());

						MeetEventSet meetEvents = new MeetEventSet(PTTConnection);
						meetEvents.SelectAll();
						meetEvents.DeleteEvent(key.keys[0].ToString());

						eventSet.Delete(key.keys);
					}
				}

				LoadTables(PTTConnection);
				LoadView(meetSet.DataSet);
			}

			Cursor = Cursors.Default;

		}

		/// <summary>
		/// Empties the whole set named by the selected node's Key and rebuilds the tree without
		/// rereading the tables, so the view shows only what each set now holds in memory. The
		/// entrant menu's Delete All item is wired here too.
		/// </summary>
		private void menuItemDeleteAllMeets_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			if (SeasonTree.SelectedNode != null)
			{
				if (SeasonTree.SelectedNode.Tag != null)
				{
					Key key = (Key)SeasonTree.SelectedNode.Tag;
					if (key.type == typeof(MeetSet))
					{
						meetSet.DeleteAll();
						LoadView(meetSet.DataSet);
					}

					if (key.type == typeof(EntrantSet))
					{
						entrantSet.DeleteAll();
						LoadView(entrantSet.DataSet);
					}

					if (key.type == typeof(ClassSet))
					{
						classSet.DeleteAll();
						LoadView(classSet.DataSet);
					}

					if (key.type == typeof(GradeSet))
					{
						gradeSet.DeleteAll();
						LoadView(gradeSet.DataSet);
					}

					if (key.type == typeof(EventSet))
					{
						eventSet.DeleteAll();
						LoadView(eventSet.DataSet);
					}
				}
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Only a registered copy can save; otherwise a notice form is shown. The connection is
		/// closed before the copy so the open database file is released, and SeasonView_Load is
		/// then called directly to reopen whichever file is current. For example, a copy that fails
		/// leaves file unchanged, so the old database is reopened and FileNameChanged reports the
		/// old path.
		/// </summary>
		private void menuItemSaveAs_Click(object sender, System.EventArgs e)
		{
			Registration register = new Registration();
			
			if (register.Registered)
			{
				saveFileDialog.InitialDirectory = @"\My Documents\PTT";
				saveFileDialog.Filter = "PTT files (*.ptt)|*.ptt|All files (*.*)|*.*";
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					PTTConnection.Close();

					// A failed copy keeps the season open on its own file.
					string newFile = saveFileDialog.FileName;
					try
					{
						System.IO.File.Copy(file, newFile, true);
						this.file = newFile;
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message, "Team Timer Office");
					}
					SeasonView_Load(this, null);

					if (FileNameChanged != null)
						FileNameChanged(File);
				}
			}
			else
			{
				RegisterNotifyForm form = new RegisterNotifyForm();
				form.ShowDialog();
			}
		}

		private void saveFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{

		}

		/// <summary>
		/// Hands the current file path to PocketTeamTimer.ExportFile and reports its true or false
		/// result in a message box.
		/// </summary>
		private void menuItemExport_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			PocketTeamTimer ptt = new PocketTeamTimer();
			bool result = ptt.ExportFile(this.file);

			if (result == true)
				MessageBox.Show("The data file has been successfully exported", "Team Timer Office");
			else
				MessageBox.Show(" File could not be copied. Check that your Pocket PC is connected", "Team Timer Office");

			Cursor = Cursors.Default;
		}

		private void contextMenuMeetEvent_Popup(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Runs the entrant set's grade upgrade and then rereads all tables and rebuilds the tree
		/// so the new grades appear.
		/// </summary>
		private void menuItemEntrantUpGrade_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			EntrantSet entrants = entrantSet as EntrantSet;
			entrants.Upgrade();
			LoadTables(PTTConnection);
			LoadView(meetSet.DataSet);

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// The three File &gt; New handlers open a blank form for their set directly, without
		/// looking at the selected node.
		/// </summary>
		private void menuItemMeetCreate_Click(object sender, System.EventArgs e)
		{
			MeetForm form = new MeetForm(meetSet, new ArrayList(), this);
			form.MdiParent = this.MdiParent;
			form.Show();
		}

		private void menuItemEventCreate_Click(object sender, System.EventArgs e)
		{
			EventForm form = new EventForm(eventSet, new ArrayList(), this);
			form.MdiParent = this.MdiParent;
			form.Show();
		}

		private void menuItemEntrantCreate_Click(object sender, System.EventArgs e)
		{
			EntrantForm form = new EntrantForm(entrantSet as EntrantSet, new ArrayList(), this);
			form.MdiParent = this.MdiParent;
			form.Show();
		}

		private void menuItemSeasonImport_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Asks for a grade in a modal dialog; only OK leads to entrants of that grade being
		/// deleted and the data reloaded, and the wait cursor is shown only for that work.
		/// </summary>
		private void menuItemDeleteByGrade_Click(object sender, System.EventArgs e)
		{
			int grade = 0;

			SelectGradeForm form = new SelectGradeForm(PTTConnection);
			if (form.ShowDialog() == DialogResult.OK)
			{

				Cursor = Cursors.WaitCursor;

				grade = form.SelectedGrade;

				EntrantSet entrants = entrantSet as EntrantSet;
				entrants.DeleteGrade(grade);
				LoadTables(PTTConnection);
				LoadView(gradeSet.DataSet);

				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// While a dragged node hovers, a collapsed target is expanded only when the drop would
		/// create a link: an event over a meet, or an entrant over an event. The type names are
		/// compared as strings, which match typeof checks elsewhere because all sets live in the
		/// Team_Timer_Office namespace.
		/// </summary>
		private void SeasonTree_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent("System.Windows.Forms.TreeNode")) 
			{
				e.Effect = DragDropEffects.Scroll | DragDropEffects.Copy;
				
				Point pt = new Point();
				pt.X = e.X;
				pt.Y = e.Y;
				// Drag coordinates arrive in screen space, so they are converted to tree client
				// coordinates before GetNodeAt.
				pt = SeasonTree.PointToClient(pt);
				TreeNode target = SeasonTree.GetNodeAt(pt);

				if (target != null && !target.IsExpanded)
				{
					TreeNode source = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
					Key sourceKey = (Key)source.Tag;
					Key targetKey = (Key)target.Tag;
					// The season and the class and grade lines under an entrant have no key.
					bool keyed = sourceKey != null && targetKey != null;

					if (keyed && sourceKey.type.ToString() == "Team_Timer_Office.EventSet" && targetKey.type.ToString() == "Team_Timer_Office.MeetSet")
						target.Expand();
					else if (keyed && sourceKey.type.ToString() == "Team_Timer_Office.EntrantSet" && targetKey.type.ToString() == "Team_Timer_Office.EventSet")
						target.Expand(); 
				}

			}
			else 
			{
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Links two rows when a node is dropped: an event onto a meet adds a meet-event row, an
		/// entrant onto an event adds an event-entrant row. Both rows must still exist in the
		/// loaded tables, and the link table is checked first so dropping the same pair twice adds
		/// nothing. The tree is patched by inserting a copy of the dragged node at the top of the
		/// target rather than rebuilding it.
		/// </summary>
		private void SeasonTree_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			e.Effect = DragDropEffects.None; 
			// Clears the drag tooltip that GiveFeedback kept setting during the drag.
			toolTip1.SetToolTip(SeasonTree, "");

			if(e.Data.GetDataPresent("System.Windows.Forms.TreeNode")) 
			{
				Point pt = new Point();
				pt.X = e.X;
				pt.Y = e.Y;
				pt = SeasonTree.PointToClient(pt);
				TreeNode target = SeasonTree.GetNodeAt(pt);

				if (target != null)
				{
					Cursor = Cursors.WaitCursor;

					TreeNode source = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
					Key sourceKey = (Key)source.Tag;
					Key targetKey = (Key)target.Tag;
					// Only two items link: the season, the class and grade lines under an entrant
					// and the headings have no row.
					bool linked = sourceKey != null && targetKey != null && sourceKey.keys.Count > 0 && targetKey.keys.Count > 0;
					
					if (linked && sourceKey.type.ToString() == "Team_Timer_Office.EventSet" && targetKey.type.ToString() == "Team_Timer_Office.MeetSet")
					{
						DataRow[] meet = meetSet.Select(targetKey.keys[0].ToString());
						DataRow[] evnt = eventSet.Select(sourceKey.keys[0].ToString());
						if (meet.Length > 0 && evnt.Length > 0)
						{

							MeetEventSet meetEvent = new MeetEventSet(PTTConnection);
							meetEvent.SelectAll();
							// The meet-event Select takes the meet ID first and the event ID
							// second; the event-entrant Select below takes the event ID first and
							// the entry ID second.
							DataRow[] rowsSelect = meetEvent.Select(targetKey.keys[0].ToString(), sourceKey.keys[0].ToString());

							if (rowsSelect.Length == 0)
							{
								DataRow row = meetEvent.Table.NewRow();
								row["Meet"] = targetKey.keys[0];
								row["Event"] = sourceKey.keys[0];
								meetEvent.Insert(row);

								// The copy carries the source node's Key, so it behaves like the
								// original for clicks and menus.
								target.Nodes.Insert(0, (TreeNode)source.Clone());
							}
						}
					}
					else if (linked && sourceKey.type.ToString() == "Team_Timer_Office.EntrantSet" && targetKey.type.ToString() == "Team_Timer_Office.EventSet")
					{
						DataRow[] evnt = eventSet.Select(targetKey.keys[0].ToString());
						DataRow[] entry = entrantSet.Select(sourceKey.keys[0].ToString());
						if (evnt.Length > 0 && entry.Length > 0)
						{
							EventEntrantSet eventEntrant = new EventEntrantSet(PTTConnection);
							eventEntrant.SelectAll();
							DataRow[] rowsSelect = eventEntrant.Select(targetKey.keys[0].ToString(), sourceKey.keys[0].ToString());

							if (rowsSelect.Length == 0)
							{
								DataRow row = eventEntrant.Table.NewRow();
								row["Event"] = targetKey.keys[0];
								row["Entry"] = sourceKey.keys[0];
								eventEntrant.Insert(row);

								target.Nodes.Insert(0, (TreeNode)source.Clone());
							}
						}
					}
				}
			}

			Cursor = Cursors.Default;
		}

		private void SeasonTree_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{

			if(e.Data.GetDataPresent("System.Windows.Forms.TreeNode")) 
				e.Effect = DragDropEffects.Scroll | DragDropEffects.Copy;
			else 
				e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Wraps the dragged node under the TreeNode format name that DragEnter, DragOver and
		/// DragDrop test for, so drags from other sources get no effect. The only effects offered
		/// are Scroll and Copy.
		/// </summary>
		private void SeasonTree_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			DataObject data = new DataObject("System.Windows.Forms.TreeNode", e.Item);
			dragTip = (e.Item as TreeNode).Text;
			SeasonTree.DoDragDrop(data, DragDropEffects.Scroll | DragDropEffects.Copy); 
		}

		private void SeasonTree_GiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
		{
			toolTip1.SetToolTip(SeasonTree, dragTip);
		}

		/// <summary>
		/// Refreshes the assistant's tree and stops it calling into this form, then closes the
		/// connection only if it is still open, since a failed load or Save As can leave it closed.
		/// </summary>
		private void SeasonView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			AssistantForm.Assistant().LoadTree();
			AssistantForm.Assistant().OnTaskSelected -= new AssistantForm.TaskSelected(Assistant_OnTaskSelected);

			if (PTTConnection.State == ConnectionState.Open)
				PTTConnection.Close();
		}

		private void SeasonTree_MouseHover(object sender, System.EventArgs e)
		{
			if (SeasonTree.SelectedNode != null)
			{
				toolTip1.SetToolTip(SeasonTree, "Right click for options");
			}
		}

		private void contextMenuTop_Popup(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Opens the table view of the set named by the selected node's Key; the heading and
		/// entrant View Table items both come here.
		/// </summary>
		private void menuItemViewTable_Click(object sender, System.EventArgs e)
		{
			if (SeasonTree.SelectedNode != null)
			{
				if (SeasonTree.SelectedNode.Tag != null)
				{
					Form form = null;
					Key key = (Key)SeasonTree.SelectedNode.Tag;
					if (key.type == typeof(MeetSet)) form = meetSet.TableView(this);
					if (key.type == typeof(EntrantSet)) form = entrantSet.TableView(this);
					if (key.type == typeof(ClassSet)) form = classSet.TableView(this);
					if (key.type == typeof(GradeSet)) form = gradeSet.TableView(this);
					if (key.type == typeof(EventSet)) form = eventSet.TableView(this);

					if (form != null)
					{
						form.MdiParent = this.MdiParent;
						form.Show();
					}
				}
			}

			Cursor = Cursors.Default;
		}

		private void menuItemViewEntrantTable_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Maps each assistant task to a blank form or table view on the matching set; tasks not
		/// listed fall through with nothing shown.
		/// </summary>
		private void Assistant_OnTaskSelected(TreeNode node, AssistantForm.OfficeTasks task)
		{
			Form form = null;

			switch(task)
			{
				// meet
				case AssistantForm.OfficeTasks.ScheduleMeet:
				form = meetSet.Form(new ArrayList(), this);
				if (form != null)
				{
					form.MdiParent = this.MdiParent;
					form.Show();
				}
				break;

				// event
				case AssistantForm.OfficeTasks.ScheduleEvent:
				form = eventSet.Form(new ArrayList(), this);
				if (form != null)
				{
					form.MdiParent = this.MdiParent;
					form.Show();
				}
				break;

				// entrant
				case AssistantForm.OfficeTasks.RegisterEntrant:
				form = entrantSet.Form(new ArrayList(), this);
				if (form != null)
				{
					form.MdiParent = this.MdiParent;
					form.Show();
				}
				break;

				// manage entrants
				case AssistantForm.OfficeTasks.ManageEntrants:
				form = entrantSet.TableView(this);
				if (form != null)
				{
					form.MdiParent = this.MdiParent;
					form.Show();
				}
				break;

				case AssistantForm.OfficeTasks.ManageMeets:
				form = meetSet.TableView(this);
				if (form != null)
				{
					form.MdiParent = this.MdiParent;
					form.Show();
				}
				break;

				case AssistantForm.OfficeTasks.ManageEvents:
				form = eventSet.TableView(this);
				if (form != null)
				{
					form.MdiParent = this.MdiParent;
					form.Show();
				}
				break;
			}
		}


		private void Table_RowDeleted(object sender, DataRowChangeEventArgs e)
		{
			LoadView(meetSet.DataSet);

		}

		/// <summary>
		/// An expanding node always takes index 5, the icon used for the root and headings.
		/// </summary>
		private void SeasonTree_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			e.Node.ImageIndex = 5;
		}

		private void SeasonTree_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// A collapsed node takes back the icon of its own type; the season and the headings keep the folder.
			Key key = e.Node.Tag as Key;
			if (key == null || key.keys.Count == 0)
				e.Node.ImageIndex = 5;
			else
				e.Node.ImageIndex = Array.IndexOf(new Type[] {typeof(MeetSet), typeof(EventSet), typeof(EntrantSet), typeof(ClassSet), typeof(GradeSet)}, key.type);
		}
	}
}
