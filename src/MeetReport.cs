/*
 * Shows one meet's results from the PTT_MEET_RESULT table, read over an OLE DB connection, with
 * each event in its own stacked DataGrid. On load it fills three tables: "Results" with every row
 * for the meet, "Meet" for the header labels, and "Events" listing each event's name and lap
 * count. It then fills one more table and grid per event. An edit or delete in an event grid is
 * applied to the matching row of the all-results view and written back through the shared adapter;
 * on success it sets Dirty and raises DataSetChanged. Print, preview, HTML, Excel and CSV export
 * all walk the same list of grids, and closing while Dirty offers to copy the data file to a
 * Pocket PC.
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
	/// Built from a connection and a key list; only the first key is read, and it must be a string
	/// meet name.
	/// </summary>
	public class MeetReport : System.Windows.Forms.Form
	{
		private System.Data.OleDb.OleDbConnection PTTConnection;
		/// <summary>
		/// After loading, holds "Results", "Meet", "Events" and one table per event, each named
		/// after its event.
		/// </summary>
		private System.Data.DataSet meetDataSet;
		private string meetName;
		public delegate void OnUpdate();
		/// <summary>
		/// Raised after a successful edit or delete so that listeners can refresh; skipped when
		/// nobody subscribes.
		/// </summary>
		public event OnUpdate DataSetChanged;
		/// <summary>
		/// Grids in display order: entry 0 is the designer's eventTable and later entries come from
		/// AddDataGrid. Printing and exporting both iterate this list.
		/// </summary>
		ArrayList eventTables;
		private System.Windows.Forms.FontDialog fontDialog;
		private System.Windows.Forms.ContextMenu contextMenuLabel;
		private System.Windows.Forms.MenuItem menuItemFont;
		private System.Windows.Forms.DataGridTableStyle tableStyle;
		private System.Windows.Forms.Panel panelLabels;
		private System.Windows.Forms.DataGrid eventTable;
		
		private System.Windows.Forms.Label labelMeet;
		private System.Windows.Forms.Label labelLocation;
		private System.Windows.Forms.Label labelDate;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItemPrint;
		private System.Windows.Forms.MenuItem menuItemPrintSetup;
		/// <summary>
		/// Reused for print, preview and setup, with Reset called before each use.
		/// </summary>
		private DataGridPrinter printer;
		private System.Windows.Forms.ContextMenu contextMenuGrid;
		private System.Windows.Forms.MenuItem menuItemChangeGridFont;
		private System.Windows.Forms.MenuItem menuItemDelete;
		/// <summary>
		/// Shared by every fill, update and delete; its Select, Update and Delete commands are
		/// replaced before each operation.
		/// </summary>
		private System.Data.OleDb.OleDbDataAdapter adapter =new System.Data.OleDb.OleDbDataAdapter();
		/// <summary>
		/// Set whenever a grid's current cell changes or the mouse enters a grid. It stays null
		/// until one of those events fires.
		/// </summary>
		private System.Windows.Forms.DataGrid currentGrid;
		private System.Windows.Forms.MenuItem menuItemExportHTML;
		private System.Windows.Forms.MenuItem menuItemExportExcel;
		private System.Windows.Forms.MenuItem menuItemExportCSV;
		/// <summary>
		/// View over "Results"; its Sort is set to meet, event, first name, last name before each
		/// Find, so rows can be found by that four-part key.
		/// </summary>
		private System.Data.DataView viewAll;
		private System.Windows.Forms.MenuItem menuItemExport;
		private System.Windows.Forms.MenuItem menuItem2;
		/// <summary>
		/// Set after a database change and cleared only by the PDA menu item; read when the form
		/// closes.
		/// </summary>
		private bool dirty;
		private System.ComponentModel.Container components = null;
		public MeetReport(OleDbConnection connection,ArrayList keys)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			PTTConnection=connection;
			meetName=(string)keys[0];
			eventTables=new ArrayList();
			// Seeding the list with the designer grid lets the load loop reuse it for the first
			// event instead of creating a new one.
			eventTables.Add(eventTable);
			printer = new DataGridPrinter();
		}
		public bool Dirty
		{
			get
			{
				return dirty;
			}
			set
			{
				dirty = value;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MeetReport));
			this.PTTConnection = new System.Data.OleDb.OleDbConnection();
			this.eventTable = new System.Windows.Forms.DataGrid();
			this.contextMenuLabel = new System.Windows.Forms.ContextMenu();
			this.menuItemFont = new System.Windows.Forms.MenuItem();
			this.fontDialog = new System.Windows.Forms.FontDialog();
			this.panelLabels = new System.Windows.Forms.Panel();
			this.labelDate = new System.Windows.Forms.Label();
			this.labelLocation = new System.Windows.Forms.Label();
			this.labelMeet = new System.Windows.Forms.Label();
			this.contextMenuGrid = new System.Windows.Forms.ContextMenu();
			this.menuItemChangeGridFont = new System.Windows.Forms.MenuItem();
			this.menuItemDelete = new System.Windows.Forms.MenuItem();
			this.meetDataSet = new System.Data.DataSet();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemPrint = new System.Windows.Forms.MenuItem();
			this.menuItemPrintSetup = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItemExport = new System.Windows.Forms.MenuItem();
			this.menuItemExportHTML = new System.Windows.Forms.MenuItem();
			this.menuItemExportExcel = new System.Windows.Forms.MenuItem();
			this.menuItemExportCSV = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.panelLabels.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.eventTable)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.meetDataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// contextMenuLabel
			// 
			this.contextMenuLabel.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuItemFont});
			this.contextMenuLabel.Popup += new System.EventHandler(this.contextMenuLabel_Popup);
			// 
			// menuItemFont
			// 
			this.menuItemFont.Index = 0;
			this.menuItemFont.Text = "Font";
			this.menuItemFont.Click += new System.EventHandler(this.menuItemFont_Click);
			// 
			// panelLabels
			// 
			this.panelLabels.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.panelLabels.Controls.Add(this.labelDate);
			this.panelLabels.Controls.Add(this.labelLocation);
			this.panelLabels.Controls.Add(this.labelMeet);
			this.panelLabels.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelLabels.Location = new System.Drawing.Point(0, 0);
			this.panelLabels.Name = "panelLabels";
			this.panelLabels.Size = new System.Drawing.Size(471, 32);
			this.panelLabels.TabIndex = 0;
			// 
			// labelDate
			// 
			this.labelDate.ContextMenu = this.contextMenuLabel;
			this.labelDate.Dock = System.Windows.Forms.DockStyle.Right;
			this.labelDate.Location = new System.Drawing.Point(283, 0);
			this.labelDate.Name = "labelDate";
			this.labelDate.Size = new System.Drawing.Size(188, 32);
			this.labelDate.TabIndex = 2;
			this.labelDate.Text = "Date";
			this.labelDate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelLocation
			// 
			this.labelLocation.ContextMenu = this.contextMenuLabel;
			this.labelLocation.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelLocation.Location = new System.Drawing.Point(168, 0);
			this.labelLocation.Name = "labelLocation";
			this.labelLocation.Size = new System.Drawing.Size(180, 32);
			this.labelLocation.TabIndex = 1;
			this.labelLocation.Text = "Location";
			this.labelLocation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelMeet
			// 
			this.labelMeet.ContextMenu = this.contextMenuLabel;
			this.labelMeet.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelMeet.Location = new System.Drawing.Point(0, 0);
			this.labelMeet.Name = "labelMeet";
			this.labelMeet.Size = new System.Drawing.Size(168, 32);
			this.labelMeet.TabIndex = 0;
			this.labelMeet.Text = "Meet";
			this.labelMeet.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// eventTable
			// 
			this.eventTable.AlternatingBackColor = System.Drawing.Color.Lavender;
			this.eventTable.BackColor = System.Drawing.Color.WhiteSmoke;
			this.eventTable.BackgroundColor = System.Drawing.Color.LightGray;
			this.eventTable.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.eventTable.CaptionBackColor = System.Drawing.Color.LightSteelBlue;
			this.eventTable.CaptionForeColor = System.Drawing.Color.MidnightBlue;
			this.eventTable.ContextMenu = this.contextMenuGrid;
			this.eventTable.DataMember = "";
			this.eventTable.Dock = System.Windows.Forms.DockStyle.Top;
			this.eventTable.FlatMode = true;
			this.eventTable.Font = new System.Drawing.Font("Tahoma", 8F);
			this.eventTable.ForeColor = System.Drawing.Color.MidnightBlue;
			this.eventTable.GridLineColor = System.Drawing.Color.Gainsboro;
			this.eventTable.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
			this.eventTable.HeaderBackColor = System.Drawing.Color.MidnightBlue;
			this.eventTable.HeaderFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.eventTable.HeaderForeColor = System.Drawing.Color.WhiteSmoke;
			this.eventTable.LinkColor = System.Drawing.Color.Teal;
			this.eventTable.Location = new System.Drawing.Point(0, 32);
			this.eventTable.Name = "eventTable";
			this.eventTable.ParentRowsBackColor = System.Drawing.Color.Gainsboro;
			this.eventTable.ParentRowsForeColor = System.Drawing.Color.MidnightBlue;
			this.eventTable.SelectionBackColor = System.Drawing.Color.CadetBlue;
			this.eventTable.SelectionForeColor = System.Drawing.Color.WhiteSmoke;
			this.eventTable.Size = new System.Drawing.Size(471, 184);
			this.eventTable.TabIndex = 1;
			this.eventTable.Validated += new System.EventHandler(this.eventTable_Validated);
			this.eventTable.CurrentCellChanged += new System.EventHandler(this.eventTable_CurrentCellChanged);
			this.eventTable.MouseEnter += new System.EventHandler(this.eventTable_MouseEnter);
			// 
			// contextMenuGrid
			// 
			this.contextMenuGrid.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.menuItemChangeGridFont,
																							 this.menuItemDelete});
			// 
			// menuItemChangeGridFont
			// 
			this.menuItemChangeGridFont.Index = 0;
			this.menuItemChangeGridFont.Text = "Change Font";
			this.menuItemChangeGridFont.Click += new System.EventHandler(this.menuItemChangeGridFont_Click);
			// 
			// menuItemDelete
			// 
			this.menuItemDelete.Index = 1;
			this.menuItemDelete.Text = "Delete";
			this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
			// 
			// meetDataSet
			// 
			this.meetDataSet.DataSetName = "NewDataSet";
			this.meetDataSet.Locale = new System.Globalization.CultureInfo("en-NZ");
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItemPrint,
																					   this.menuItemPrintSetup,
																					   this.menuItem4,
																					   this.menuItem6,
																					   this.menuItemExport});
			this.menuItem1.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this.menuItem1.Text = "&File";
			// 
			// menuItemPrint
			// 
			this.menuItemPrint.Index = 0;
			this.menuItemPrint.MergeOrder = 4;
			this.menuItemPrint.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this.menuItemPrint.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
			this.menuItemPrint.Text = "&Print";
			this.menuItemPrint.Click += new System.EventHandler(this.menuItemPrint_Click);
			// 
			// menuItemPrintSetup
			// 
			this.menuItemPrintSetup.Index = 1;
			this.menuItemPrintSetup.MergeOrder = 5;
			this.menuItemPrintSetup.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this.menuItemPrintSetup.Text = "Print Set&up";
			this.menuItemPrintSetup.Click += new System.EventHandler(this.menuItemPrintSetup_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.MergeOrder = 6;
			this.menuItem4.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this.menuItem4.Text = "P&rint Preview";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 3;
			this.menuItem6.MergeOrder = 7;
			this.menuItem6.Text = "-";
			// 
			// menuItemExport
			// 
			this.menuItemExport.Index = 4;
			this.menuItemExport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItemExportHTML,
																						   this.menuItemExportExcel,
																						   this.menuItemExportCSV,
																						   this.menuItem2});
			this.menuItemExport.MergeOrder = 8;
			this.menuItemExport.Text = "Export...";
			// 
			// menuItemExportHTML
			// 
			this.menuItemExportHTML.Index = 0;
			this.menuItemExportHTML.Text = "HTML";
			this.menuItemExportHTML.Click += new System.EventHandler(this.menuItemExportHTML_Click);
			// 
			// menuItemExportExcel
			// 
			this.menuItemExportExcel.Index = 1;
			this.menuItemExportExcel.Text = "Excel";
			this.menuItemExportExcel.Click += new System.EventHandler(this.menuItemExportExcel_Click);
			// 
			// menuItemExportCSV
			// 
			this.menuItemExportCSV.Index = 2;
			this.menuItemExportCSV.Text = "CSV";
			this.menuItemExportCSV.Click += new System.EventHandler(this.menuItemExportCSV_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 3;
			this.menuItem2.Text = "PDA";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// MeetReport
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(471, 189);
			this.Controls.Add(this.eventTable);
			this.Controls.Add(this.panelLabels);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "MeetReport";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "EventReport";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MeetReport_Closing);
			this.SizeChanged += new System.EventHandler(this.MeetReport_SizeChanged);
			this.Load += new System.EventHandler(this.MeetReport_Load);
			this.panelLabels.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.eventTable)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.meetDataSet)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Copies the designer grid's look but positions the new grid from the passed grid. For
		/// example, a passed grid at (0,32) with height 184 puts the new grid at (0,216).
		/// </summary>
		private System.Windows.Forms.DataGrid AddDataGrid(System.Windows.Forms.DataGrid eventTable)
		{
			System.Windows.Forms.DataGrid newDataGrid=new System.Windows.Forms.DataGrid();
			((System.ComponentModel.ISupportInitialize)(newDataGrid)).BeginInit();
			
			newDataGrid.AlternatingBackColor = this.eventTable.AlternatingBackColor;
			newDataGrid.BackColor = this.eventTable.BackColor;
			newDataGrid.BackgroundColor = this.eventTable.BackgroundColor;
			newDataGrid.BorderStyle = this.eventTable.BorderStyle;
			newDataGrid.CaptionBackColor =this.eventTable.CaptionBackColor; 
			newDataGrid.CaptionForeColor = this.eventTable.CaptionForeColor;
			newDataGrid.Dock = this.eventTable.Dock;
			newDataGrid.FlatMode = this.eventTable.FlatMode;
			newDataGrid.Font = this.eventTable.Font;
			// Replaces the font copied on the previous line, so every added grid starts with its
			// own Tahoma 8pt font.
			newDataGrid.Font =new Font("Tahoma", 8F); 

			newDataGrid.ForeColor = this.eventTable.ForeColor;
			newDataGrid.GridLineColor = this.eventTable.GridLineColor;
			newDataGrid.GridLineStyle = this.eventTable.GridLineStyle;
			newDataGrid.HeaderBackColor = this.eventTable.HeaderBackColor;
			newDataGrid.HeaderFont = this.eventTable.HeaderFont;
			newDataGrid.HeaderForeColor = this.eventTable.HeaderForeColor;
			newDataGrid.LinkColor = this.eventTable.LinkColor;
			newDataGrid.Location = new System.Drawing.Point(eventTable.Location.X,eventTable.Location.Y + eventTable.Height);
			newDataGrid.ParentRowsBackColor = this.eventTable.ParentRowsBackColor;
			newDataGrid.ParentRowsForeColor = this.eventTable.ParentRowsForeColor;
			newDataGrid.PreferredRowHeight = this.eventTable.PreferredRowHeight;
			newDataGrid.RowHeadersVisible = this.eventTable.RowHeadersVisible;
			newDataGrid.SelectionBackColor = this.eventTable.SelectionBackColor;
			newDataGrid.SelectionForeColor = this.eventTable.SelectionForeColor;
			newDataGrid.Size = this.eventTable.Size;
			newDataGrid.Anchor= System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Right|System.Windows.Forms.AnchorStyles.Left;
			// Post-increment: the new grid takes eventTable's current TabIndex, and then
			// eventTable's own index goes up by one. Starting from 1, the first added grid gets 1
			// and the second gets 2.
			newDataGrid.TabIndex = this.eventTable.TabIndex++;
			newDataGrid.ReadOnly = false;
			newDataGrid.ContextMenu=eventTable.ContextMenu;
			// Only these two handlers are wired, which is enough to keep currentGrid pointing at
			// the grid in use.
			newDataGrid.CurrentCellChanged +=new EventHandler(eventTable_CurrentCellChanged);
			newDataGrid.MouseEnter +=new EventHandler(eventTable_MouseEnter);
			((System.ComponentModel.ISupportInitialize)(newDataGrid)).EndInit();
			return newDataGrid;
	
		}

		private void label2_Click(object sender, System.EventArgs e)
		{

		}

		private void MeetReport_Load(object sender, System.EventArgs e)
		{
	     
			//meetDataSet created in Constructor.
			//Fill the Result table in meetDataSet
			string queryString = "SELECT * FROM PTT_MEET_RESULT WHERE Meet = ?";
			OleDbCommand command = new OleDbCommand(queryString,PTTConnection);
			command.Parameters.Add("Meet", OleDbType.VarChar).Value = meetName;
			adapter.SelectCommand = command;
		 
			// Fill creates the named table if it is absent, and it is what viewAll and every later
			// update and delete work against.
			adapter.Fill(meetDataSet,"Results");
			viewAll= new DataView( meetDataSet.Tables["Results"]);
      
			//Fill Meet Table From Information in PTT_MEET_RESULT table for this Event
			queryString = "SELECT DISTINCT Meet,Location,Date from PTT_MEET_RESULT where Meet=?";
			command = new OleDbCommand(queryString,PTTConnection);
			command.Parameters.Add("Meet", OleDbType.VarChar).Value = meetName;
			adapter.SelectCommand = command;
			adapter.Fill(meetDataSet,"Meet");
        
			//Sets meet,location name and date its on top
			labelMeet.Text =meetDataSet.Tables["Meet"].Rows[0]["Meet"].ToString();
			labelLocation.Text =meetDataSet.Tables["Meet"].Rows[0]["Location"].ToString();
			labelDate.Text =meetDataSet.Tables["Meet"].Rows[0]["Date"].ToString();


			this.Text = labelMeet.Text;
			//Fill the Event Table From Information in PTT_MEET_RESULT table for this Event
			queryString="select distinct Event, Laps from PTT_MEET_RESULT where Meet= ?";
			// Reuses the command from the Meet query, which still carries its single Meet
			// parameter, so this query's only ? binds to meetName.
			command.CommandText = queryString;
			adapter.SelectCommand = command;
			adapter.Fill(meetDataSet,"Events");

			for (int i=0;i<meetDataSet.Tables["Events"].Rows.Count ; i++)
			{
				string eventName=meetDataSet.Tables["Events"].Rows[i]["Event"].ToString();
				queryString="select distinct FirstName,LastName,FinalTime,Laps";
				// Laps must parse as an integer. For example, 3 laps give "select distinct
				// FirstName,LastName,FinalTime,Laps,Lap1,Lap2,Lap3 from ... order by FinalTime
				// asc".
				int laps=int.Parse(meetDataSet.Tables["Events"].Rows[i]["Laps"].ToString());
				for (int j=1;j<=laps;j++)
				{
					queryString+=",";
					queryString+="Lap"+ j;
					
				}
				queryString+=" from PTT_MEET_RESULT where Meet = ?";
				queryString+=" and Event = ?";
				queryString+=" order by FinalTime asc";

				command.CommandText = queryString;
				// OLE DB binds ? markers by position, so the old parameter is cleared and Meet is
				// added before Event, matching the order in the WHERE clause.
				command.Parameters.Clear();
				command.Parameters.Add("Meet", OleDbType.VarChar).Value = meetName;
				command.Parameters.Add("Event", OleDbType.VarChar).Value = eventName;
				adapter.SelectCommand = command;
				adapter.Fill(meetDataSet,eventName);

				// For i = 0 the seeded grid already exists. From i = 1 on, each event gets a new
				// grid placed under the previous one. With no events, eventTable is left without a
				// data source.
				if (eventTables.Count == i)
				{
					eventTables.Add(AddDataGrid((System.Windows.Forms.DataGrid)eventTables[i - 1]));
					this.Controls.Add(eventTables[i] as System.Windows.Forms.DataGrid);
				}

				DataView viewSingle=new DataView(meetDataSet.Tables[eventName]);
				// Blocks adding rows through the grid; only edits and deletes flow back to the
				// database.
				viewSingle.AllowNew = false;
				// Every edit in this event's view triggers view_ListChanged, which writes the
				// change to the database.
				viewSingle.ListChanged += new ListChangedEventHandler(view_ListChanged);
				(eventTables[i] as System.Windows.Forms.DataGrid).DataSource=viewSingle;
				(eventTables[i] as System.Windows.Forms.DataGrid).CaptionText=eventName;
			}

		}

		/// <summary>
		/// The label font chosen here also becomes the print header font.
		/// </summary>
		private void menuItemFont_Click(object sender, System.EventArgs e)
		{
			fontDialog=new FontDialog();
			if(fontDialog.ShowDialog()==DialogResult.OK)
			{
				labelMeet.Font=this.fontDialog.Font;
				labelLocation.Font=this.fontDialog.Font;
				labelDate.Font=this.fontDialog.Font;
			}

		}

		/// <summary>
		/// Restacks the grids one eventTable height apart, which assumes every grid keeps that
		/// height. With a height of 184 and the first grid at Y 32, the next two grids land at 216
		/// and 400.
		/// </summary>
		private void MeetReport_SizeChanged(object sender, System.EventArgs e)
		{
			this.SuspendLayout();
			for (int i=1 ;i<this.eventTables.Count; i++)
			{
				(this.eventTables[i] as System.Windows.Forms.Control).Location=new System.Drawing.Point((this.eventTables[i - 1] as System.Windows.Forms.Control).Location.X,
					(this.eventTables[i - 1] as System.Windows.Forms.Control).Location.Y + this.eventTable.Height );
			}
			this.ResumeLayout();
		}

		private void panel3_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

		}

		private void menuItemPrint_Click(object sender, System.EventArgs e)
		{
		

			printer.Reset();
			printer.DataGrids = eventTables;
			// Meet, location and date text joined with single spaces, as in "Meet Location Date".
			printer.Title = labelMeet.Text +" "+ labelLocation.Text +" "+ labelDate.Text;
			printer.SectionFont=eventTable.HeaderFont;
			printer.HeaderFont=labelMeet.Font;
			printer.Print();
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			printer.Reset();
			printer.DataGrids = eventTables;
			printer.Title = labelMeet.Text +" "+ labelLocation.Text +" "+ labelDate.Text;
			printer.SectionFont=eventTable.HeaderFont;
			printer.HeaderFont=labelMeet.Font;
			printer.PrintPreview();
		}

		private void menuItemPrintSetup_Click(object sender, System.EventArgs e)
		{
			printer.Reset();
			printer.DataGrids = eventTables;
			printer.Title = labelMeet.Text +" "+ labelLocation.Text +" "+ labelDate.Text;
			printer.SectionFont=eventTable.HeaderFont;
			printer.HeaderFont=labelMeet.Font;
			printer.PrintSetup();
		}

		private void eventTable_Validated(object sender, System.EventArgs e)
		{
		}

		private void eventTable_CurrentCellChanged(object sender, System.EventArgs e)
		{
			// Records which grid the Delete and Change Font menu items act on.
			currentGrid=(System.Windows.Forms.DataGrid)sender;
		}
       
		private void view_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			// Reacts only to edits of an existing row; adds, deletes and resets pass through
			// untouched.
			if(e.ListChangedType == System.ComponentModel.ListChangedType.ItemChanged  && e.NewIndex>=0)
			{
				DataView table=(DataView)sender;

				// The row is found in the view's order, and by the names it had before the edit.
				string queryString="update PTT_MEET_RESULT set  FirstName = ?, LastName = ?,FinalTime = ?,";
				// Uses the original version of the names because the database row and the viewAll
				// row still carry the names from before the edit.
				string firstName=table[e.NewIndex].Row["FirstName", DataRowVersion.Original].ToString();
				string lastName=table[e.NewIndex].Row["LastName", DataRowVersion.Original].ToString();

				// Reads this row's lap count to build the SET list. With 2 laps the text becomes
				// "... FinalTime = ?,Lap1=?,Lap2=?".
				int lapNumber=int.Parse(table[e.NewIndex]["Laps"].ToString());
				for (int i=1; i< lapNumber;i++)
				{
					queryString+="Lap"+i+"=?,";
				}
				queryString+="Lap"+lapNumber+"=?";
		
				string whereClause=queryString+
					" where Meet = ? and Event = ? and FirstName = ? and LastName = ?";
				
				OleDbCommand update= new OleDbCommand(whereClause,PTTConnection);
				// These parameters take their values from the named columns of the row being
				// updated. They are added in the same order as the ? markers: the SET fields
				// first, then the four WHERE values.
				update.Parameters.Add("FirstName", OleDbType.VarChar,40,"FirstName");
				update.Parameters.Add("LastName", OleDbType.VarChar, 40,"LastName");
				update.Parameters.Add("FinalTime",OleDbType.VarChar,40,"FinalTime");
				for (int i=1; i<= lapNumber;i++)
				{
					string lap="Lap"+i;
					update.Parameters.Add(lap,OleDbType.VarChar,40,lap);
				}
				update.Parameters.Add("WhereMeet", OleDbType.VarChar).Value = meetName;
				// The table name is the event name, because each event table was filled under its
				// event's name.
				update.Parameters.Add("WhereEvent", OleDbType.VarChar).Value = table.Table.TableName;
				update.Parameters.Add("WhereFirstName", OleDbType.VarChar).Value = firstName;
				update.Parameters.Add("WhereLastName", OleDbType.VarChar).Value = lastName;

				adapter.UpdateCommand=update;

				DataRowView rowView=table[e.NewIndex];
				// Commits the grid edit so that rowView returns the new values when they are
				// copied below.
				rowView.EndEdit();
				object[] keyFields=new object[4];
				keyFields[0]=meetName;
				keyFields[1]=table.Table.TableName;
				keyFields[2] =firstName;
				keyFields[3] =lastName;
				// Find searches by the view's sort columns, so the key array must follow this same
				// order.
				viewAll.Sort="Meet ASC, Event ASC,FirstName ASC,LastName ASC";
				int rowMatched=viewAll.Find(keyFields);
				if (rowMatched>=0)
				{
					try
					{
						// Copying the edit into the Results row marks that row as modified, so
						// adapter.Update on "Results" runs the UpdateCommand for it.
						DataRow rowsource=viewAll[rowMatched].Row;
						rowsource.BeginEdit();
						rowsource["FirstName"] =rowView["FirstName"];
						rowsource["LastName"] =rowView["LastName"];
						rowsource["FinalTime"] =rowView["FinalTime"];
						for (int i=1; i<=lapNumber;i++)
						{
							string lap="Lap"+i;
							rowsource[lap] =rowView[lap];
						}
						rowsource.EndEdit();
						// If the update throws, the copied values stay in the Results row as
						// pending changes, and Dirty is not set.
						adapter.Update(meetDataSet,"Results");
						// Marks all rows in the DataSet unchanged, so a later Update does not send
						// this edit again.
						table.Table.DataSet.AcceptChanges();
						viewAll.Table.AcceptChanges();
						Dirty = true;
						if (DataSetChanged !=null)
							DataSetChanged();

					}
					catch (System.Data.OleDb.OleDbException ex)
					{
						MessageBox.Show(ex.Message, "Team Timer Office");
					}
					catch (System.Exception ex)
					{
						MessageBox.Show(ex.Message, "Team Timer Office");
					}
				}
			}
		}

		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				int currentRow = currentGrid.CurrentRowIndex;
				// The grid's data source is the per-event DataView assigned during load.
				DataView table =(DataView)(currentGrid.DataSource);
				// An emptied grid keeps a current row that is no longer there.
				if (currentRow < 0 || currentRow >= table.Count)
					return;

				object[] keyFields=new object[4];
				keyFields[0]=meetName;
				keyFields[1]=table.Table.TableName;
				// The names are read before Delete, because the row cannot be read through the
				// view once it is deleted.
				keyFields[2] =table[currentRow]["FirstName"];
				keyFields[3] =table[currentRow]["LastName"];
				viewAll.Sort="Meet ASC, Event ASC,FirstName ASC,LastName ASC";
				table.Delete(currentRow);
				// The event table is separate from "Results", so the same row must be found there
				// as well. If it is not found, the row disappears from the grid, but the database
				// is untouched and Dirty stays unchanged.
				int deletedRow=viewAll.Find(keyFields);
				if (deletedRow < 0)
					return;
				// Marks the Results row deleted so that adapter.Update runs the DeleteCommand for
				// it.
				viewAll.Delete(deletedRow);
				//delete from datasource
				OleDbCommand deleteCommand=new OleDbCommand ("DELETE * FROM PTT_MEET_RESULT" +
					" WHERE Meet = ?"+
					" AND Event = ?"+
					"AND FirstName = ?"+
					" AND LastName = ?"
					,PTTConnection);
				// Each parameter reads its value from the named column of the deleted row, in the
				// order of the ? markers.
				deleteCommand.Parameters.Add("Meet", OleDbType.VarChar,40,"Meet");
				deleteCommand.Parameters.Add("Event",OleDbType.VarChar,40,"Event");
				deleteCommand.Parameters.Add("FirstName", OleDbType.VarChar,40,"FirstName");
				deleteCommand.Parameters.Add("LastName", OleDbType.VarChar,40,"LastName");
				adapter.DeleteCommand=deleteCommand;
				adapter.Update(meetDataSet,"Results");
				// Commits the deletion in every table, so the rows marked deleted are removed from
				// the DataSet.
				meetDataSet.AcceptChanges();
				currentGrid.Refresh();
				Dirty = true;
				if (DataSetChanged !=null)
					DataSetChanged();
			}
			catch(System.Data.OleDb.OleDbException ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}


		}

		private void eventTable_MouseEnter(object sender, System.EventArgs e)
		{
			currentGrid=(System.Windows.Forms.DataGrid)sender;
		}

		private void adapter_RowUpdating(object sender, System.Data.OleDb.OleDbRowUpdatingEventArgs e)
		{
				   
		}

		private void menuItemExportHTML_Click(object sender, System.EventArgs e)
		{
			HtmlFile htmlFile = new HtmlFile();
			
			string path = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			path += "\\PTT\\";
			// Writes to the PTT folder under the user's documents, with the file named from the
			// meet and location, as in "Meet Location.html".
			path = path+ meetName +" "+ labelLocation.Text +".html";
			htmlFile.CreateHtmlFile(path, meetName);

			HtmlTable headerTable = new HtmlTable("");
			{
				// A one-row, three-column banner table holding the meet, location and date.
				headerTable.m_iTableType = HtmlTable.Type.HTML_TABLE_GRAY;
				headerTable.m_iColumn = 3;
				headerTable.m_iRow =1;
				headerTable.m_iWidth =100;
				headerTable.m_iFixedRow = 1;
				headerTable.m_sHeaderArray.Add(meetName);
				headerTable.m_sHeaderArray.Add(labelLocation.Text);
				headerTable.m_sHeaderArray.Add(labelDate.Text);
				headerTable.MakeHtmlTable();
				htmlFile.AddTable(ref headerTable);
			}
			// Each grid's whole underlying table is exported, including the Laps column, in table
			// order rather than the grid's sort order.
			foreach ( System.Windows.Forms.DataGrid grid in eventTables)
			{
				HtmlTable htmlTable = new HtmlTable(grid.CaptionText);
				DataView dv = (System.Data.DataView )grid.DataSource;
				DataTable dt = dv.Table;
				if (grid.RowHeadersVisible)
				{
					htmlTable.m_iFixedRow=1 ;
				}
				htmlTable.m_iFixedColumn=1;
				htmlTable.m_iTableType = HtmlTable.Type.HTML_TABLE_GRAYBAND;
				htmlTable.m_iColumn = dt.Columns.Count;
				// The row count includes the fixed header row when there is one. For example, 5
				// results give 6 rows.
				htmlTable.m_iRow = dt.Rows.Count+htmlTable.m_iFixedRow;
				htmlTable.m_iWidth =100;
				foreach(DataColumn column in dt.Columns)
				{
					htmlTable.m_sHeaderArray.Add(column.Caption);
				}
				for (int i =0 ; i< dt.Rows.Count; i++)
				{
					for (int j= 0;j <dt.Columns.Count; j++)
					{
						// Cells are added row by row. For example, 5 rows with 7 columns add 35
						// strings.
						htmlTable.m_sDataArray.Add(dt.Rows[i][j].ToString());
					}
				}
				htmlTable.MakeHtmlTable();
				htmlFile.AddTable(ref htmlTable);
			}
			htmlFile.WriteHtmlFile();
		}


		private void menuItemExportExcel_Click(object sender, System.EventArgs e)
		{
			try
			{
				string path = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				path += "\\PTT\\";
				path = path + meetName+ " " + labelLocation.Text;
				path += ".xls";
				if (System.IO.File.Exists(path) == true)
				{
					// An existing export file is removed and an empty one is created before any
					// grid is written to that path.
					System.IO.File.Delete(path);
				}
				System.IO.FileStream myFile = System.IO.File.Open(path,System.IO.FileMode.CreateNew);
				myFile.Close();
				Export export = new Export("Win");
      
				foreach ( System.Windows.Forms.DataGrid grid in eventTables)
				{
					// Every grid's table is passed to ExportDetails with the same file path.
					export.ExportDetails(((DataView)grid.DataSource).Table, Export.ExportFormat.Excel, path);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}
		}

		private void menuItemExportCSV_Click(object sender, System.EventArgs e)
		{
			try
			{
				string path = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				path += "\\PTT\\";
				path = path + meetName+ " " + labelLocation.Text;
				path += ".csv";
				if (System.IO.File.Exists(path) == true)
				{
					System.IO.File.Delete(path);
				}
				System.IO.FileStream myFile = System.IO.File.Open(path,System.IO.FileMode.CreateNew);
				myFile.Close();
				Export export = new Export("Win");
      
				foreach ( System.Windows.Forms.DataGrid grid in eventTables)
				{
					// Same flow as the Excel export, using the CSV format and a .csv path.
					export.ExportDetails(((DataView)grid.DataSource).Table, Export.ExportFormat.CSV, path);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");
			}
		}

		private void contextMenuLabel_Popup(object sender, System.EventArgs e)
		{
		
		}


		private void menuItemChangeGridFont_Click(object sender, System.EventArgs e)
		{
			fontDialog=new FontDialog();
			if(fontDialog.ShowDialog()==DialogResult.OK)
			{
				// Changes only the grid recorded in currentGrid; the other grids keep their fonts.
				currentGrid.Font=this.fontDialog.Font;
			}
		}
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			// Only clears Dirty, so closing afterwards does not ask about updating the Pocket PC.
			this.Dirty = false;
		}

		private void MeetReport_Closing(object sender, CancelEventArgs e)
		{
			// Closing is never cancelled; the prompt only decides whether the copy is attempted.
			if (this.Dirty)
			{
				// Yes sends the results file to the Pocket PC, as PDA Export sends a season.
				DialogResult result = MessageBox.Show("You have made changes to Pocket Team Timer. Do you wish to update your Pocket PC ?", "Team Timer Office", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				// Passes the connection's data source to the copy; a false result shows the
				// message, and the form still closes.
				if (result == DialogResult.Yes && !new PocketTeamTimer().ExportFile(PTTConnection.DataSource))
					MessageBox.Show(" File could not be copied. Check that your Pocket PC is connected", "Team Timer Office");
			}
		
		}
		
	}
}
