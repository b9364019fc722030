/*
 * Shows one entrant's meet results from PTT_MEET_RESULT as a stack of grids, one per event, under
 * a header naming the entrant, and lets the user edit, delete, print and export them. The
 * constructor takes the connection and the entrant's first and last name. The Load handler fills a
 * shared DataSet with every result row (Results) and with one table per event, binding a DataView
 * of each event table to a grid and creating grids below the designer grid as needed. Edits and
 * deletes in a grid are matched to a Results row by key, written through the one shared adapter,
 * accepted, and announced through DataSetChanged while Dirty is set. Dirty decides whether closing
 * offers to copy the database to a Pocket PC.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;


using System.IO;
namespace Team_Timer_Office
{
	public class EntrantReport2 : System.Windows.Forms.Form

	{
		private System.Data.OleDb.OleDbConnection PTTConnection;
		/// <summary>
		/// One adapter serves every query and write in this form; each handler replaces its
		/// SelectCommand, UpdateCommand or DeleteCommand right before calling Fill or Update.
		/// </summary>
		private System.Data.OleDb.OleDbDataAdapter adapter = new System.Data.OleDb.OleDbDataAdapter();
		/// <summary>
		/// Holds the Results, Entrant and Events tables plus one table per event, each named after
		/// the event text returned by the database.
		/// </summary>
		private System.Data.DataSet entrantDataSet;
		private string firstName;
		private string lastName;
		/// <summary>
		/// Grids in display order; index 0 is the designer grid and index i shows the i-th row of
		/// the Events table. Printing and export walk this list.
		/// </summary>
		private System.Collections.ArrayList eventTables;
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
		private DataGridPrinter printer;
		private System.Windows.Forms.ContextMenu contextMenuGrid;
		private System.Windows.Forms.MenuItem menuItemChangeGridFont;
		private System.Windows.Forms.MenuItem menuItemDelete;
		/// <summary>
		/// Grid last entered by the mouse or whose current cell last changed; the Delete and Change
		/// Font menu items act on it, so one of those events must have fired first.
		/// </summary>
		private System.Windows.Forms.DataGrid currentGrid;
		/// <summary>
		/// View over the Results table used to find the database row behind a grid row; its Sort is
		/// reset before each Find because the update and delete handlers search with different key
		/// orders.
		/// </summary>
		private System.Data.DataView viewAll;
		private System.Windows.Forms.MenuItem menuItemExport;
		private System.Windows.Forms.MenuItem menuItemExportHTML;
		private System.Windows.Forms.MenuItem menuItemExportExcel;
		private System.Windows.Forms.MenuItem menuItemExportCSV;
		private System.Windows.Forms.MenuItem menuItem2;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set after a successful write to the database and cleared by the PDA menu item; when set,
		/// closing the form offers to copy the database file.
		/// </summary>
		private bool dirty = false;
		public bool Dirty
		{
			get {return dirty;}
			set{dirty = value;}
		}

		/// <summary>
		/// Raised with no arguments after each successful update or delete so a listening form can
		/// react.
		/// </summary>
		public delegate void OnUpdate();
		public event OnUpdate DataSetChanged;

		/// <summary>
		/// keys must hold at least two strings: index 0 is the first name and index 1 the last name
		/// used in every query and key lookup.
		/// </summary>
		public EntrantReport2(OleDbConnection connection, ArrayList keys)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			PTTConnection = connection;
			
			firstName = (string)keys[0];
			lastName = (string)keys[1];

			eventTables = new ArrayList();
			// The designer grid fills slot 0, so Load only creates grids for the second and later
			// events.
			eventTables.Add(eventTable);
			printer = new DataGridPrinter();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EntrantReport2));
			this.PTTConnection = new System.Data.OleDb.OleDbConnection();
			this.contextMenuLabel = new System.Windows.Forms.ContextMenu();
			this.menuItemFont = new System.Windows.Forms.MenuItem();
			this.fontDialog = new System.Windows.Forms.FontDialog();
			this.panelLabels = new System.Windows.Forms.Panel();
			this.labelDate = new System.Windows.Forms.Label();
			this.labelLocation = new System.Windows.Forms.Label();
			this.labelMeet = new System.Windows.Forms.Label();
			this.eventTable = new System.Windows.Forms.DataGrid();
			this.contextMenuGrid = new System.Windows.Forms.ContextMenu();
			this.menuItemChangeGridFont = new System.Windows.Forms.MenuItem();
			this.menuItemDelete = new System.Windows.Forms.MenuItem();
			this.entrantDataSet = new System.Data.DataSet();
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
			((System.ComponentModel.ISupportInitialize)(this.entrantDataSet)).BeginInit();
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
			this.labelDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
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
			this.labelLocation.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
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
			this.labelMeet.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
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
			// entrantDataSet
			// 
			this.entrantDataSet.DataSetName = "NewDataSet";
			this.entrantDataSet.Locale = new System.Globalization.CultureInfo("en-NZ");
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
			this.menuItem1.MergeType = System.Windows.Forms.MenuMerge.Replace;
			this.menuItem1.Text = "&File";
			// 
			// menuItemPrint
			// 
			this.menuItemPrint.Index = 0;
			this.menuItemPrint.MergeOrder = 4;
			this.menuItemPrint.MergeType = System.Windows.Forms.MenuMerge.Replace;
			this.menuItemPrint.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
			this.menuItemPrint.Text = "&Print";
			this.menuItemPrint.Click += new System.EventHandler(this.menuItemPrint_Click);
			// 
			// menuItemPrintSetup
			// 
			this.menuItemPrintSetup.Index = 1;
			this.menuItemPrintSetup.MergeOrder = 5;
			this.menuItemPrintSetup.MergeType = System.Windows.Forms.MenuMerge.Replace;
			this.menuItemPrintSetup.Text = "Print Set&up";
			this.menuItemPrintSetup.Click += new System.EventHandler(this.menuItemPrintSetup_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.MergeOrder = 6;
			this.menuItem4.MergeType = System.Windows.Forms.MenuMerge.Replace;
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
			// EntrantReport2
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(471, 189);
			this.Controls.Add(this.eventTable);
			this.Controls.Add(this.panelLabels);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "EntrantReport2";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "EntrantReport";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.EntrantReport2_Closing);
			this.SizeChanged += new System.EventHandler(this.EntrantReport2_SizeChanged);
			this.Load += new System.EventHandler(this.EntrantReport2_Load);
			this.panelLabels.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.eventTable)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.entrantDataSet)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		//funtion to add new DataGrid
		private System.Windows.Forms.DataGrid AddDataGrid(System.Windows.Forms.DataGrid eventTable)
		{
			// Builds a grid styled like the designer grid; styling is read from the field
			// this.eventTable, while position comes from the parameter of the same name, which is
			// the grid above.
			System.Windows.Forms.DataGrid eventTable2 = new DataGrid();
			
			eventTable2.BeginInit();
			eventTable2.AlternatingBackColor = this.eventTable.AlternatingBackColor;
			eventTable2.BackColor = this.eventTable.BackColor;
			eventTable2.BackgroundColor = this.eventTable.BackgroundColor;
			eventTable2.BorderStyle = this.eventTable.BorderStyle;
			eventTable2.CaptionBackColor = this.eventTable.CaptionBackColor;
			eventTable2.CaptionForeColor = this.eventTable.CaptionForeColor;
			eventTable2.Dock = this.eventTable.Dock;
			eventTable2.FlatMode = this.eventTable.FlatMode;
			eventTable2.Font = this.eventTable.Font;
			eventTable2.Font = new Font("Tahoma", 8F);
			eventTable2.ForeColor = this.eventTable.ForeColor;
			eventTable2.GridLineColor = this.eventTable.GridLineColor;
			eventTable2.GridLineStyle = this.eventTable.GridLineStyle;
			eventTable2.HeaderBackColor = this.eventTable.HeaderBackColor;
			eventTable2.HeaderFont = this.eventTable.HeaderFont;
			eventTable2.HeaderForeColor = this.eventTable.HeaderForeColor;
			eventTable2.LinkColor = this.eventTable.LinkColor;
			// With the grid above at Y 32 and 184 high, the new grid starts at Y 216.
			eventTable2.Location = new System.Drawing.Point(eventTable.Location.X,eventTable.Location.Y + eventTable.Height);
			eventTable2.ParentRowsBackColor = this.eventTable.ParentRowsBackColor;
			eventTable2.ParentRowsForeColor = this.eventTable.ParentRowsForeColor;
			eventTable2.PreferredRowHeight = this.eventTable.PreferredRowHeight;
			eventTable2.RowHeadersVisible = this.eventTable.RowHeadersVisible;

			eventTable2.SelectionBackColor = this.eventTable.SelectionBackColor;
			eventTable2.SelectionForeColor = this.eventTable.SelectionForeColor;
			eventTable2.Size = this.eventTable.Size;
			eventTable2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			// Post-increment: the new grid takes the designer grid's current tab index, and the
			// designer grid's own index goes up by one.
			eventTable2.TabIndex = this.eventTable.TabIndex++;
			eventTable2.ReadOnly = false;
			// Sharing the context menu gives every grid Change Font and Delete; those items act on
			// currentGrid, which the two handlers wired next keep pointing at the grid in use.
			eventTable2.ContextMenu = eventTable.ContextMenu;
			eventTable2.CurrentCellChanged += new System.EventHandler(this.eventTable_CurrentCellChanged);
			eventTable2.MouseEnter += new System.EventHandler(this.eventTable_MouseEnter);
			eventTable2.EndInit();

			return eventTable2;
		}

		private void label2_Click(object sender, System.EventArgs e)
		{
		
		}

		private void EntrantReport2_Load(object sender, System.EventArgs e)
		{
			// Any OleDbException during loading is shown in a message box, leaving whatever grids
			// were filled before it.
			try
			{
				//fetch the results for the entrant for the parent table
				string commandString = "SELECT * FROM PTT_MEET_RESULT WHERE FirstName = ? and  LastName = ?";

				// OleDb binds ? placeholders by position, so parameters are added in the same
				// order as they appear in the SQL.
				OleDbCommand command = new OleDbCommand(commandString, PTTConnection);
				command.Parameters.Add("FirstName", System.Data.OleDb.OleDbType.VarChar).Value = firstName;
				command.Parameters.Add("LastName", System.Data.OleDb.OleDbType.VarChar).Value = lastName;

				adapter.SelectCommand = command;
				// Results holds every column of every row for this entrant; updates and deletes
				// are written through this table.
				adapter.Fill(entrantDataSet,"Results");
				
				viewAll = new DataView(entrantDataSet.Tables["Results"]);
				//fetch the distinct results for each event
				commandString = "SELECT DISTINCT FirstName,LastName from PTT_MEET_RESULT where FirstName =? and LastName = ?";

				command = new OleDbCommand(commandString, PTTConnection);
				command.Parameters.Add("FirstName", System.Data.OleDb.OleDbType.VarChar).Value = firstName;
				command.Parameters.Add("LastName", System.Data.OleDb.OleDbType.VarChar).Value = lastName;

				adapter.SelectCommand = command;
				// Entrant is used only to fill the header; if the entrant has no results it is
				// empty and no grid gets data.
				adapter.Fill(entrantDataSet, "Entrant");
				if (entrantDataSet.Tables["Entrant"].Rows.Count > 0)
				{
					labelMeet.Text = entrantDataSet.Tables["Entrant"].Rows[0]["FirstName"].ToString();
					labelLocation.Text = entrantDataSet.Tables["Entrant"].Rows[0]["LastName"].ToString();
					// The date label is cleared but still forms part of the print title.
					labelDate.Text = "";
					this.Text = labelMeet.Text + " " + labelLocation.Text;

					commandString = "select distinct Event from PTT_MEET_RESULT where FirstName =? and LastName = ?";
					// Only the text changes; the FirstName and LastName parameters of the previous
					// command are reused as they are.
					command.CommandText = commandString;

					adapter.SelectCommand = command;
					adapter.Fill(entrantDataSet, "Events");
					for(int i = 0; i < entrantDataSet.Tables["Events"].Rows.Count; i++)
					{
						string eventCaption = entrantDataSet.Tables["Events"].Rows[i]["Event"].ToString();
						commandString = "select distinct Meet,Location,Date, Laps,FinalTime from PTT_MEET_RESULT where Event = ? and FirstName = ? and LastName = ?";

						command.CommandText = commandString;
						// Parameters are rebuilt each pass because Event now comes first, matching
						// the first ? in the new SQL.
						command.Parameters.Clear();
						command.Parameters.Add("Event", System.Data.OleDb.OleDbType.VarChar).Value = eventCaption;
						command.Parameters.Add("FirstName", System.Data.OleDb.OleDbType.VarChar).Value = firstName;
						command.Parameters.Add("LastName", System.Data.OleDb.OleDbType.VarChar).Value = lastName;

						adapter.SelectCommand = command;
						// Each event's rows go into a table named after the event text;
						// view_ListChanged and menuItemDelete_Click later use that table name as
						// the Event value in their keys.
						adapter.Fill(entrantDataSet,entrantDataSet.Tables["Events"].Rows[i]["Event"].ToString());

						//add a new grid if it doesn't exist
						if(eventTables.Count == i)
						{
							// With one grid already in the list, i 0 uses it; from i 1 on the
							// count equals i, so a grid is built below grid i-1 and added to the
							// form.
							eventTables.Add(AddDataGrid((eventTables[i-1] as DataGrid)));
							this.Controls.Add(eventTables[i] as DataGrid);
						}

						//create a data view for the grid and populate it
						DataView view = new DataView(entrantDataSet.Tables[entrantDataSet.Tables["Events"].Rows[i]["Event"].ToString()]);
						// Removes the grid's new-row line; only edits and deletions of existing
						// rows are handled.
						view.AllowNew = false;
						// Every event view reports edits to view_ListChanged, which writes them to
						// the database.
						view.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.view_ListChanged);
						(eventTables[i] as DataGrid).DataSource = view;
						(eventTables[i] as DataGrid).CaptionText = eventCaption;

						
					}
				}
			}
			catch(OleDbException ex)
			{
				MessageBox.Show(ex.Message,"Team Timer Office");
			}
		}

		private void menuItemFont_Click(object sender, System.EventArgs e)
		{
			fontDialog = new FontDialog();
			// The chosen font applies to all three header labels; printing takes its header font
			// from labelMeet.
			if (fontDialog.ShowDialog() == DialogResult.OK)
			{
				labelMeet.Font = fontDialog.Font;
				labelLocation.Font = fontDialog.Font;
				labelDate.Font = fontDialog.Font;
			}
		}

		private void EntrantReport2_SizeChanged(object sender, System.EventArgs e)
		{
			// Restacks grids 1 and up under their predecessor, spaced by the designer grid's
			// height, which copied grids share; three grids with the first at Y 32 and height 184
			// give Y 216 and 400.
			SuspendLayout();

			for(int i = 1; i < eventTables.Count; i++)
			{
				(eventTables[i] as Control).Location = new Point((eventTables[i-1] as Control).Location.X,(eventTables[i-1] as Control).Location.Y + eventTable.Height);
			}
		
			ResumeLayout();
		}

		private void panel3_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}

		private void menuItemPrint_Click(object sender, System.EventArgs e)
		{
			// The printer is reset, then given the grid list, a title built from the header
			// labels, and fonts from the designer grid header and labelMeet; preview and setup
			// repeat the same steps.
			printer.Reset();
			printer.DataGrids = eventTables;
			printer.Title = labelMeet.Text + " " + labelLocation.Text + " " + labelDate.Text;
			printer.SectionFont = eventTable.HeaderFont;
			printer.HeaderFont=labelMeet.Font;
			printer.Print();
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			printer.Reset();
			printer.DataGrids = eventTables;
			printer.Title = labelMeet.Text + " " + labelLocation.Text + " " + labelDate.Text;
			printer.SectionFont = eventTable.HeaderFont;
			printer.HeaderFont=labelMeet.Font;
			printer.PrintPreview();
		}

		private void menuItemPrintSetup_Click(object sender, System.EventArgs e)
		{
			printer.Reset();
			printer.DataGrids = eventTables;
			printer.Title = labelMeet.Text + " " + labelLocation.Text + " " + labelDate.Text;
			printer.SectionFont = eventTable.HeaderFont;
			printer.HeaderFont=labelMeet.Font;
			printer.PrintSetup();
		}

		private void eventTable_Validated(object sender, System.EventArgs e)
		{
		}

		private void eventTable_CurrentCellChanged(object sender, System.EventArgs e)
		{
			// Tracks the active grid for the shared context menu.
			currentGrid = (DataGrid)sender;
		}

		private void view_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			// Only a change to an existing row is written; additions, deletions and other list
			// changes are ignored here.
			if((e.ListChangedType == ListChangedType.ItemChanged) && (e.NewIndex >= 0))
			{


				DataView view = (DataView)sender;
				DataRowView viewRow = view[e.NewIndex];

				string updateString = "update PTT_MEET_RESULT set  Event = ?, FinalTime = ?,Laps = ?";
				
				updateString += " where Meet = ? and FirstName = ? and LastName =? and Event = ?";

				
				OleDbCommand updateCommand = new System.Data.OleDb.OleDbCommand(updateString,PTTConnection);
				// The three SET parameters get no value here; adapter.Update fills them from the
				// Event, FinalTime and Laps columns of the changed Results row.
				updateCommand.Parameters.Add("Event", System.Data.OleDb.OleDbType.VarChar, 40, "Event");
				updateCommand.Parameters.Add("FinalTime", System.Data.OleDb.OleDbType.VarChar, 40, "FinalTime");
				updateCommand.Parameters.Add("Laps", System.Data.OleDb.OleDbType.VarChar, 40, "Laps");
				// The Original version of Meet locates the row, so after editing a Meet cell from
				// A to B the search still uses A.
				updateCommand.Parameters.Add("Meet", System.Data.OleDb.OleDbType.VarChar).Value = viewRow.Row["Meet", DataRowVersion.Original];
				updateCommand.Parameters.Add("FirstName", System.Data.OleDb.OleDbType.VarChar).Value = firstName;
				updateCommand.Parameters.Add("LastName", System.Data.OleDb.OleDbType.VarChar).Value = lastName;
				// The grid's table name is the event, so it fills the last ? of the WHERE clause.
				updateCommand.Parameters.Add("WhereEvent", System.Data.OleDb.OleDbType.VarChar).Value = view.Table.TableName;
				adapter.UpdateCommand = updateCommand;

				// Commits the grid edit before its values are copied below.
				viewRow.EndEdit();
				// Key order must match the Sort set next: Meet, FirstName, LastName, Event.
				object[] keys = {viewRow.Row["Meet", DataRowVersion.Original],firstName,lastName,view.Table.TableName};

				viewAll.Sort = "Meet ASC, FirstName ASC,LastName ASC,Event ASC";

				// Find returns -1 when no Results row matches, and then nothing is written.
				int i = viewAll.Find(keys);

				if (i >= 0)
				{
					try
					{
						DataRow dr = viewAll[i].Row;
						dr.BeginEdit();
						// Only FinalTime and Laps come from the edited grid row; Event is
						// rewritten with the table name, so the SET and WHERE values for Event are
						// equal.
						dr["Event"] = view.Table.TableName;
						dr["FinalTime"] = viewRow["FinalTime"];
						dr["Laps"] = viewRow["Laps"];
						dr.EndEdit();

						// Sends the modified Results row through the UpdateCommand set above.
						adapter.Update(entrantDataSet,"Results");
						// Accepting the whole DataSet, which also holds the event tables, clears
						// their pending edits so a later Update sends only new changes.
						view.Table.DataSet.AcceptChanges();
						viewAll.Table.AcceptChanges();

						Dirty = true;

						//notify entrantForm that data has changed
						if(DataSetChanged != null)
							DataSetChanged();
					}
					catch(OleDbException ex)
					{
						MessageBox.Show(ex.Message,"Team Timer Office");
					}
					catch(System.Exception ex)
					{
						MessageBox.Show(ex.Message,"Team Timer Office");
					}
				}

				
			}
		}

		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The row index is the current row of currentGrid, which a prior mouse entry or
				// cell change must have set.
				int i = currentGrid.CurrentRowIndex;
				DataView view = (DataView)currentGrid.DataSource;
				// An emptied grid keeps a current row that is no longer there.
				if (i < 0 || i >= view.Count)
					return;

				//make the keys
				object[] keys = {view.Table.TableName,firstName,lastName,view[i]["Meet"]};

				// The keys are built before view.Delete(i), after which index i refers to another
				// row or none; their order Event, FirstName, LastName, Meet matches this Sort.
				viewAll.Sort = "Event ASC, FirstName ASC,LastName ASC,Meet ASC";
				view.Delete(i);

				// If no Results row matches, the grid row is removed only locally and the database
				// is left as is.
				int j = viewAll.Find(keys);

				if (j >= 0)
				{
					// Marks the Results row deleted; adapter.Update then runs the DeleteCommand
					// for it, bound to its Meet, Event, FirstName and LastName columns.
					viewAll.Delete(j);

					OleDbCommand deleteCommand = new System.Data.OleDb.OleDbCommand("DELETE * FROM PTT_MEET_RESULT WHERE Meet = ? AND Event = ?" +
						"AND FirstName = ? AND LastName = ?",PTTConnection);
					deleteCommand.Parameters.Add("Meet", System.Data.OleDb.OleDbType.VarChar, 40, "Meet");
					deleteCommand.Parameters.Add("Event", System.Data.OleDb.OleDbType.VarChar, 40, "Event");
					deleteCommand.Parameters.Add("FirstName", System.Data.OleDb.OleDbType.VarChar, 40, "FirstName");
					deleteCommand.Parameters.Add("LastName", System.Data.OleDb.OleDbType.VarChar, 40, "LastName");
					adapter.DeleteCommand = deleteCommand;
					adapter.Update(entrantDataSet,"Results");
					// Commits both the Results deletion and the event table deletion made by
					// view.Delete, so neither stays pending.
					entrantDataSet.AcceptChanges();
					//refresh the datagrid
					currentGrid.Refresh();

					// Marks that the database changed so closing offers the Pocket PC update.
					Dirty = true;
					
					//notify entrantForm that data has changed
					if(DataSetChanged != null)DataSetChanged();
				}


			}
			catch (OleDbException ex)
			{
				MessageBox.Show(ex.Message,"Team Timer Office");
			}
		}

		private void eventTable_MouseEnter(object sender, System.EventArgs e)
		{
			currentGrid = (DataGrid)sender;
		}

		private void adapter_RowUpdating(object sender, System.Data.OleDb.OleDbRowUpdatingEventArgs e)
		{
		}

		private void menuItemExportHTML_Click(object sender, System.EventArgs e)
		{
			HtmlFile htmlFile = new HtmlFile();
			string fileLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			// The file goes to the PTT folder inside the user's Personal folder, named from the
			// first and last name separated by a space.
			fileLocation += @"\PTT\" + firstName + " " + lastName + ".html";
			htmlFile.CreateHtmlFile(fileLocation,firstName + " " + lastName);

			// A one-cell table with the entrant's name heads the page before the event tables.
			HtmlTable parentTable = new HtmlTable("");
			parentTable.m_iTableType = HtmlTable.Type.HTML_TABLE_GRAY;
			parentTable.m_iColumn = 1;
			parentTable.m_iRow = 1;
			parentTable.m_iWidth = 100;
			parentTable.m_iFixedRow = 1;

			parentTable.m_sHeaderArray.Add(firstName + " " + lastName);

			parentTable.MakeHtmlTable();
			htmlFile.AddTable(ref parentTable);

			foreach(DataGrid eventTable in eventTables)
			{
				HtmlTable eventHtmlTable = new HtmlTable(eventTable.CaptionText);
				
				// Exports every row of the grid's underlying table, not just what the view shows.
				DataView view = (DataView)eventTable.DataSource;
				DataTable eventData = view.Table;

				// With row headers visible one fixed row is reserved, and the row count below
				// includes it: 3 data rows give 4.
				if (eventTable.RowHeadersVisible)
					eventHtmlTable.m_iFixedRow = 1;
				
				eventHtmlTable.m_iFixedColumn = 1;
				eventHtmlTable.m_iTableType = HtmlTable.Type.HTML_TABLE_GRAYBAND;
				eventHtmlTable.m_iColumn = eventData.Columns.Count;
				eventHtmlTable.m_iRow = eventData.Rows.Count + eventHtmlTable.m_iFixedRow;
				eventHtmlTable.m_iWidth = 100;

				foreach(DataColumn dc in eventData.Columns)
				{
					eventHtmlTable.m_sHeaderArray.Add(dc.Caption);
				}

				// Cells are added row by row; 2 rows of 5 columns add 10 strings, the first five
				// from row 0.
				for(int i = 0; i < eventData.Rows.Count; i++)
				{
					for(int j = 0; j < eventData.Columns.Count; j++)
					{
						eventHtmlTable.m_sDataArray.Add(eventData.Rows[i][j].ToString());
					}
				}

				eventHtmlTable.MakeHtmlTable();
				htmlFile.AddTable(ref eventHtmlTable);
			}

			// The page is written only after all tables have been added.
			htmlFile.WriteHtmlFile();
		}

		private void menuItemExportExcel_Click(object sender, System.EventArgs e)
		{
			try
			{
			
				string fileName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

				fileName += @"\PTT\";

				fileName += firstName +  " " + lastName;

			


				//we are writing a new file so if there is an exiting one now,
				//delete it
				fileName += ".xls";

				// An existing file is deleted first because File.Open with CreateNew fails on a
				// file that exists.
				if (File.Exists(fileName))
				{
					File.Delete(fileName);
				}


				//create a new one
				FileStream stream = File.Open(fileName,FileMode.CreateNew);
				stream.Close();

				Export export = new Export("Win");
				// Every grid's table is exported to the same file name in turn.
				foreach(DataGrid eventTable2 in eventTables)
				{
					export.ExportDetails(((DataView)eventTable2.DataSource).Table,Export.ExportFormat.Excel,fileName);
				}
			}
			catch(System.Exception ex)
			{
				MessageBox.Show(ex.Message,"Team Timer Office");
			}
		}

		private void menuItemExportCSV_Click(object sender, System.EventArgs e)
		{
			try
			{
			
				// Same path and steps as the Excel export, with a .csv name and the CSV format.
				string fileName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

				fileName += @"\PTT\";


				fileName += firstName +  " " + lastName;
			
			
				//we are writing a new file so if there is an exiting one now,
				//delete it
				fileName += ".csv";

				if (File.Exists(fileName))
				{
					File.Delete(fileName);
				}


				//create a new one
				FileStream stream = File.Open(fileName,FileMode.CreateNew);
				stream.Close();

				Export export = new Export("Win");
				foreach(DataGrid eventTable2 in eventTables)
				{
					export.ExportDetails(((DataView)eventTable2.DataSource).Table,Export.ExportFormat.CSV,fileName);
				}
			}
			catch(System.Exception ex)
			{
				MessageBox.Show(ex.Message,"Team Timer Office");
			}
		}

		private void contextMenuLabel_Popup(object sender, System.EventArgs e)
		{
		
		}

		private void menuItemChangeGridFont_Click(object sender, System.EventArgs e)
		{
			fontDialog = new FontDialog();
			if (fontDialog.ShowDialog() == DialogResult.OK)
			{
				// Only currentGrid changes font; the other grids keep theirs.
				currentGrid.Font = fontDialog.Font;
			}
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			// Clearing Dirty means closing no longer asks to update the Pocket PC.
			Dirty = false;
		}

		/// <summary>
		/// The prompt appears only when dirty is set, and ExportFile runs only after Yes because
		/// &amp;&amp; stops at the first false test; a false return shows the failure message.
		/// </summary>
		private void EntrantReport2_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Yes sends the results file to the Pocket PC, as PDA Export sends a season.
			if(dirty == true && MessageBox.Show("You have made changes to Pocket Team Timer. Do you wish to update your Pocket PC ?","Team Timer Office",MessageBoxButtons.YesNo,MessageBoxIcon.Warning) == DialogResult.Yes
				&& !new PocketTeamTimer().ExportFile(PTTConnection.DataSource))
				MessageBox.Show(" File could not be copied. Check that your Pocket PC is connected","Team Timer Office");
			
		}
	}
}
