/*
 * Shows one entrant's results from PTT_MEET_RESULT as a stack of grids, one per distinct meet,
 * under a header panel holding the entrant's name. Load fills a "Results" table with all the
 * entrant's rows (wrapped by viewAll), an "Entrant" table for the labels, a "Meets" table and one
 * table per meet named after it, cloning the designer grid for each meet after the first. An edit
 * or delete in a meet grid is copied onto the matching Results row, found by Meet, FirstName,
 * LastName and Event, and saved through the shared adapter. A successful save sets Dirty and
 * raises DataSetChanged. Print and export walk eventTables in order, and closing while Dirty
 * offers to copy the data to the Pocket PC.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;
using System.IO;
using System.Threading;
using System.Web;
namespace Team_Timer_Office
{
	public class EntrantReport : Form
	{
        /// <summary>
        /// The designer creates an empty connection first, and the constructor then replaces it
        /// with the one passed in, so every query runs on the caller's connection.
        /// </summary>
        private OleDbConnection PTTConnection;//connection object to the database
        private DataSet entrantDataSet;// Create instance of DataSet
        /// <summary>
        /// Shared by load, edit and delete, each of which assigns the Select, Update or Delete
        /// command it needs just before calling Fill or Update.
        /// </summary>
        private OleDbDataAdapter adapter = new OleDbDataAdapter();
        /// <summary>
        /// Set from the constructor keys; these two values are parameters of every query and also
        /// form the export file names.
        /// </summary>
        private string firstName;
        private string lastName;
        /// <summary>
        /// Index 0 is always the designer grid, and Load adds clones in meet order, so grid i shows
        /// meet i; printing, export and resizing all rely on this order.
        /// </summary>
        private ArrayList eventTables;//stores each of the datagrids used
        private FontDialog fontDialog;
        private ContextMenu contextMenuLabel;
        private MenuItem menuItemFont;
        private DataGridTableStyle tableStyle;
        private Panel panelLabels;
        private DataGrid eventTable;
        private Label labelMeet;
        private Label labelLocation;
        private Label labelDate;
        private System.ComponentModel.Container components = null;
        private MainMenu mainMenu;
        private MenuItem menuItem1;
        private MenuItem menuItem4;
        private MenuItem menuItem6;
        private MenuItem menuItemPrint;
        private MenuItem menuItemPrintSetup;
        private DataGridPrinter printer;
        private ContextMenu contextMenuGrid;
        private MenuItem menuItemChangeGridFont;
        private MenuItem menuItemDelete;
        /// <summary>
        /// The grid the mouse last entered or whose current cell last changed; Delete and Change
        /// Font act on it, and it stays null until one of those events fires.
        /// </summary>
        private DataGrid currentGrid;
        /// <summary>
        /// View over the whole Results table; edit and delete set its Sort just before Find,
        /// because Find matches key values against the sort columns in order.
        /// </summary>
        private DataView viewAll;
        private MenuItem menuItemExport;
        private MenuItem menuItemExportHTML;
        private MenuItem menuItemExportExcel;
        private MenuItem menuItemExportCSV;
        private MenuItem menuItem2;
        /// <summary>
        /// Set after a successful edit or delete, cleared by the PDA export item, and checked when
        /// the form closes.
        /// </summary>
        private bool dirty;
        /// <summary>
        /// Raised after this form saves a change, and also relayed when the companion
        /// EntrantReport2 form reports one.
        /// </summary>
        public event OnUpdate DataSetChanged ;

        public delegate void OnUpdate();

        /// <summary>
        /// keys must hold the first name at index 0 and the last name at index 1, both as strings,
        /// or the casts throw. Seeding eventTables with the designer grid lets the first meet in
        /// Load reuse it instead of adding a clone.
        /// </summary>
        public EntrantReport(OleDbConnection connection,ArrayList keys)
		{
			InitializeComponent();
            PTTConnection = connection;
            this.firstName = (string)keys[0];
            this.lastName = (string)keys[1];
            eventTables = new ArrayList();
          
		    eventTables.Add(eventTable);
            printer = new DataGridPrinter();
		}
       
        public bool Dirty
        {
            get
            {
                return this.dirty;
            }
            set
            {
                this.dirty = value;
            }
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
		/// <summary>
		/// Designer layout: the label panel is docked at the top, 32 pixels high, with the first
		/// grid docked below it at Y 32. The File items carry MergeType and MergeOrder so they
		/// merge into an MDI parent's menu.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EntrantReport));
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
            // EntrantReport
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(471, 189);
            this.Controls.Add(this.eventTable);
            this.Controls.Add(this.panelLabels);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu;
            this.Name = "EntrantReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EntrantReport";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.EntrantReport_Closing);
            this.SizeChanged += new System.EventHandler(this.EntrantReport_SizeChanged);
            this.Load += new System.EventHandler(this.EntrantReport_Load);
            this.panelLabels.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.eventTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.entrantDataSet)).EndInit();
            this.ResumeLayout(false);

		}
		//function to create new datagrids
		private DataGrid AddDataGrid(DataGrid eventTable)
		{
            // Styling comes from the designer grid held in the field, while the parameter of the
            // same name, the previous grid in the stack, only supplies the position.
            DataGrid newDataGrid = new DataGrid();
	        ((System.ComponentModel.ISupportInitialize)(newDataGrid)).BeginInit();
            newDataGrid.AlternatingBackColor = this.eventTable.AlternatingBackColor;
            newDataGrid.BackColor = this.eventTable.BackColor;
            newDataGrid.BackgroundColor = this.eventTable.BackgroundColor;
            newDataGrid.BorderStyle = this.eventTable.BorderStyle;
            newDataGrid.CaptionBackColor = this.eventTable.CaptionBackColor;
            newDataGrid.CaptionForeColor = this.eventTable.CaptionForeColor;
            newDataGrid.Dock = this.eventTable.Dock;
            newDataGrid.FlatMode = this.eventTable.FlatMode;
            newDataGrid.Font = this.eventTable.Font;
            // The font copied on the line above is replaced at once, so a clone always starts in
            // Tahoma 8 whatever font the first grid has.
            newDataGrid.Font = new Font("Tahoma", 8F);
            newDataGrid.ForeColor = this.eventTable.ForeColor;
            newDataGrid.GridLineColor = this.eventTable.GridLineColor;
            newDataGrid.GridLineStyle = this.eventTable.GridLineStyle;
            newDataGrid.HeaderBackColor = this.eventTable.HeaderBackColor;
            newDataGrid.HeaderFont = this.eventTable.HeaderFont;
            newDataGrid.HeaderForeColor = this.eventTable.HeaderForeColor;
            newDataGrid.LinkColor = this.eventTable.LinkColor;
            // Places the clone directly below the previous grid; a previous grid at Y 32 with
            // height 184 puts the new one at Y 216.
            newDataGrid.Location = new System.Drawing.Point(eventTable.Location.X,eventTable.Location.Y+eventTable.Height);
            newDataGrid.ParentRowsBackColor = this.eventTable.ParentRowsBackColor;
            newDataGrid.ParentRowsForeColor = this.eventTable.ParentRowsForeColor;
            newDataGrid.PreferredRowHeight = this.eventTable.PreferredRowHeight;
            newDataGrid.RowHeadersVisible = this.eventTable.RowHeadersVisible;
            newDataGrid.SelectionBackColor =this.eventTable.SelectionBackColor;
            newDataGrid.SelectionForeColor = this.eventTable.SelectionForeColor;
            newDataGrid.Size = this.eventTable.Size;
            // Setting Anchor after Dock leaves the clone undocked, so the Location above decides
            // its position and it stretches with the form's width.
            newDataGrid.Anchor =AnchorStyles.Left| AnchorStyles.Right| AnchorStyles.Top;
            // Post-increment: the clone takes the designer grid's current tab index and the
            // designer grid's index then grows by one, so the first call gives the clone 1 and
            // leaves the designer grid at 2.
            newDataGrid.TabIndex = this.eventTable.TabIndex++;
            newDataGrid.ReadOnly = false;
            // Sharing the context menu lets Change Font and Delete work on every grid, and the two
            // handlers below keep currentGrid pointing at clones as well.
            newDataGrid.ContextMenu = eventTable.ContextMenu;
            newDataGrid.CurrentCellChanged +=new EventHandler(eventTable_CurrentCellChanged);
            newDataGrid.MouseEnter+=new EventHandler(eventTable_MouseEnter);
	        ((System.ComponentModel.ISupportInitialize)(newDataGrid)).EndInit();
            return newDataGrid;
		}

        //Function to populate each of the datagrids, captioned with the meet name,location and date
        private void EntrantReport_Load(object sender, System.EventArgs e)
		{
            try
            {
                // Every column of the entrant's rows goes into Results; edits and deletes later
                // locate their database row here through viewAll.
                string sqlQuery= "SELECT * FROM PTT_MEET_RESULT WHERE FirstName = ? and  LastName = ?";
                OleDbCommand command = new OleDbCommand(sqlQuery,PTTConnection);
                command.Parameters.AddWithValue("FirstName", this.firstName);
                command.Parameters.AddWithValue("LastName", this.lastName);
                adapter.SelectCommand = command;
                adapter.Fill(entrantDataSet, "Results");
                viewAll = new DataView(entrantDataSet.Tables["Results"]);

                // Both selected columns are fixed by the WHERE clause, so this table holds at most
                // one row; with none, the labels keep their text and no grid is filled.
                string sqlQuery2 = "SELECT DISTINCT FirstName,LastName from PTT_MEET_RESULT where FirstName = ? and LastName = ?";
                command = new OleDbCommand(sqlQuery2,PTTConnection);
                command.Parameters.AddWithValue("FirstName", this.firstName);
                command.Parameters.AddWithValue("LastName", this.lastName);
                adapter.SelectCommand = command;
                adapter.Fill(entrantDataSet, "Entrant");
                if (entrantDataSet.Tables["Entrant"].Rows.Count > 0)
                {
                    // The Meet label shows the first name and the Location label the last name,
                    // with Date cleared, so the window title and the print title become the
                    // entrant's name.
                    labelMeet.Text = entrantDataSet.Tables["Entrant"].Rows[0]["FirstName"].ToString();
                    labelLocation.Text = entrantDataSet.Tables["Entrant"].Rows[0]["LastName"].ToString();
                    labelDate.Text = "";
                    this.Text = labelMeet.Text + " " + labelLocation.Text;
                    string sqlQuery3= "select distinct Meet, Location,Date from PTT_MEET_RESULT where FirstName = ? and LastName = ?";
                    // Only the text changes; the command keeps its two name parameters, which
                    // match the two placeholders of this query.
                    command.CommandText = sqlQuery3;
                    adapter.SelectCommand = command;
                    adapter.Fill(entrantDataSet, "Meets");
                    //for each meet found adds a new datagrid containing the details
                    for (int i = 0; i < entrantDataSet.Tables["Meets"].Rows.Count; i++)
                    {
                        string captionText = entrantDataSet.Tables["Meets"].Rows[i]["Meet"] + " " + entrantDataSet.Tables["Meets"].Rows[i]["Location"] + " " + entrantDataSet.Tables["Meets"].Rows[i]["Date"] + " ";
                        // Three placeholders now, so the parameters are cleared and added again in
                        // placeholder order, since OLE DB binds question marks by position.
                        string sqlQuery4 = "select distinct Event,Laps,FinalTime from PTT_MEET_RESULT where Meet = ? and FirstName = ? and LastName = ?";
                        command.CommandText = sqlQuery4;
                        command.Parameters.Clear();
                        command.Parameters.AddWithValue("Meet", entrantDataSet.Tables["Meets"].Rows[i]["Meet"]);
                        command.Parameters.AddWithValue("FirstName", this.firstName);
                        command.Parameters.AddWithValue("LastName", this.lastName);
                        adapter.SelectCommand = command;
                        // Each meet's rows go into their own table named after the meet; the view
                        // and the update both use that table name as the meet value.
                        adapter.Fill(entrantDataSet, entrantDataSet.Tables["Meets"].Rows[i]["Meet"].ToString());
                        // A grid is added only when the list is one short: for three meets, i 0
                        // reuses the designer grid and i 1 and 2 each add a clone below the grid
                        // before it.
                        if (eventTables.Count == i)
                        {
                            eventTables.Add(AddDataGrid((DataGrid)eventTables[i - 1]));
                            this.Controls.Add(eventTables[i] as DataGrid);
                        }
                        // AllowNew false removes the grid's append row, and the ListChanged
                        // handler writes cell edits back to the database.
                        DataView view = new DataView(entrantDataSet.Tables[entrantDataSet.Tables["Meets"].Rows[i]["Meet"].ToString()]);
                        view.AllowNew = false;
                        view.ListChanged += new ListChangedEventHandler(view_ListChanged);
                        (eventTables[i] as DataGrid).DataSource = view;
                        (eventTables[i] as DataGrid).CaptionText = captionText;
                    }
                }
            }
            catch (OleDbException obj)
            {
                // Only OLE DB failures are caught here; after the message the companion report
                // below still opens.
                MessageBox.Show(obj.Message, "Team Timer Office");
            }
            // Opens EntrantReport2 for the same entrant in the same MDI parent; its change event
            // is relayed through form_DataSetChanged to this form's listeners.
            ArrayList keys = new ArrayList();
            keys.Add(this.firstName);
            keys.Add(this.lastName);
            EntrantReport2 report = new EntrantReport2(this.PTTConnection, keys);
            
            report.DataSetChanged += new EntrantReport2.OnUpdate(form_DataSetChanged);
            report.MdiParent = this.MdiParent;
            report.Show();
		}
       

		private void menuItemFont_Click(object sender, System.EventArgs e)
		{
			fontDialog = new FontDialog();
			if(fontDialog.ShowDialog() == DialogResult.OK)
			{
				// Only the header labels change; printing later takes the labelMeet font as the
				// printed header font.
				labelMeet.Font = fontDialog.Font;
				labelLocation.Font = fontDialog.Font;
				labelDate.Font = fontDialog.Font;
			}
		}

		//when window is resized reposition datagrids
		private void EntrantReport_SizeChanged(object sender, System.EventArgs e)
		{
			// Grid 0 stays docked under the panel; every later grid is re-placed below the one
			// before, stepping by the designer grid's height, so with Y 32 and height 184 the next
			// grids sit at 216 and 400.
			SuspendLayout();
			for(int i=1;i<eventTables.Count;i++)
			{
				(eventTables[i] as Control).Location = new System.Drawing.Point((eventTables[i-1] as Control).Location.X,(eventTables[i-1] as Control).Location.Y+eventTable.Height);
			}
			ResumeLayout();
		}

        //print the datagrids
        private void menuItemPrint_Click(object sender, System.EventArgs e)
        {
            // The three print handlers set up the shared printer identically, title from the
            // labels, section font from the grid header and header font from the label, then
            // differ only in the final call.
            printer.Reset();
            printer.DataGrids = eventTables;
            printer.Title = labelMeet.Text + " " + labelLocation.Text + " " + labelDate.Text;
            printer.SectionFont = this.eventTable.HeaderFont;
            printer.HeaderFont = this.labelMeet.Font;
            printer.Print();
        }
        //print preview of datagrids
        private void menuItem4_Click(object sender, System.EventArgs e)
        {
            printer.Reset();
            printer.DataGrids = eventTables;
            printer.Title = labelMeet.Text + " " + labelLocation.Text + " " + labelDate.Text;
            printer.SectionFont = this.eventTable.HeaderFont;
            printer.HeaderFont = this.labelMeet.Font;
            printer.PrintPreview();
        }
        //Display Printer Setup dialog
        private void menuItemPrintSetup_Click(object sender, System.EventArgs e)
        {
            printer.Reset();
            printer.DataGrids = eventTables;
            printer.Title = labelMeet.Text + " " + labelLocation.Text + " " + labelDate.Text;
            printer.SectionFont = this.eventTable.HeaderFont;
            printer.HeaderFont = this.labelMeet.Font;
            printer.PrintSetup();
        }
        

        private void eventTable_Validated(object sender, EventArgs e)
        {

        }

        private void eventTable_CurrentCellChanged(object sender, EventArgs e)
        {

            // Records which grid the user is working in, so the context menu acts on that grid.
            currentGrid = (DataGrid)sender;
        }

        //function to respond to datagrid changes
        private void view_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only cell edits on an existing row are written back; deletions also raise
            // ListChanged but fall outside this test.
            if (e.ListChangedType == ListChangedType.ItemChanged && e.NewIndex >= 0)
            {
                DataView tableView = (DataView)sender;
                DataRowView dr = tableView[e.NewIndex];
                string sqlQuery = "update PTT_MEET_RESULT set  Event = ?, FinalTime = ?,Laps = ?";
                sqlQuery += " where Meet = ? and FirstName = ? and LastName = ? and Event = ?";
                OleDbCommand command = new OleDbCommand(sqlQuery, PTTConnection);
                // The first three parameters are bound to source columns, so adapter.Update fills
                // them from the changed Results row; the WHERE values are fixed here.
                command.Parameters.Add("Event", OleDbType.VarChar, 40, "Event");
                command.Parameters.Add("FinalTime", OleDbType.VarChar, 40, "FinalTime");
                command.Parameters.Add("Laps", OleDbType.VarChar, 40, "Laps");
                command.Parameters.AddWithValue("Meet", tableView.Table.TableName);
                command.Parameters.AddWithValue("FirstName", this.firstName);
                command.Parameters.AddWithValue("LastName", this.lastName);
                // The original Event is used so a renamed event still matches its stored row; the
                // parameter name is just a label because binding is positional.
                command.Parameters.AddWithValue("WhereEvent", dr.Row["Event", DataRowVersion.Original]);
                adapter.UpdateCommand = command;

                // Commits the grid's pending edit; the row's original version stays readable until
                // AcceptChanges below.
                dr.EndEdit();

                //set variable to check against the viewAll Dataview - needed to change the corresponding row on this datagrid to reflect any edit changes
                object[] row = { tableView.Table.TableName, this.firstName, this.lastName, dr.Row["Event", DataRowVersion.Original], };
                viewAll.Sort = "Meet ASC, FirstName ASC,LastName ASC,Event ASC";
                // Find returns -1 when nothing matches, and then no database write happens,
                // although this grid keeps the edit.
                int findIndexChangeRow = viewAll.Find(row);
                if (findIndexChangeRow >= 0)
                {
                    try
                    {
                        DataRow newRow = viewAll[findIndexChangeRow].Row;
                        // Copying the three values marks the Results row modified, which is what
                        // makes adapter.Update run the UpdateCommand for it.
                        newRow.BeginEdit();
                        newRow["Event"] = dr["Event"];
                        newRow["FinalTime"] = dr["FinalTime"];
                        newRow["Laps"] = dr["Laps"];
                        newRow.EndEdit();
                        //update the database with the changes
                        adapter.Update(entrantDataSet, "Results");
                        // Accepting after the save turns the current values into the originals, so
                        // a second edit of the same row searches by the new event name.
                        tableView.Table.DataSet.AcceptChanges();
                        viewAll.Table.AcceptChanges();
                        this.Dirty = true;
                        if (DataSetChanged != null)
                            DataSetChanged();
                    }
                    catch (OleDbException ex)
                    {
                        // On failure Dirty stays unchanged and no change event is raised.
                        MessageBox.Show(ex.Message, "Team Timer Office");
                    }
                    catch (Exception currentException)
                    {
                        MessageBox.Show(currentException.Message, "Team Timer Office");
                    }

                }
            }
        }

        private void menuItemDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // The guard below returns early when the current row is out of range, for example
                // after the last row was deleted.
                int rowIndex = currentGrid.CurrentRowIndex;
                DataView tableView = (DataView)currentGrid.DataSource;
                // An emptied grid keeps a current row that is no longer there.
                if (rowIndex < 0 || rowIndex >= tableView.Count)
                    return;

                //set variable to check against the viewAll Dataview - needed to delete thecorresponding row on this datagrid
                object[] row = { tableView.Table.TableName, this.firstName, this.lastName, tableView[rowIndex]["Event"] };
                viewAll.Sort = "Meet ASC, FirstName ASC,LastName ASC,Event ASC";
                // Marks the row deleted in the meet table; the ListChanged this raises is not an
                // item change, so view_ListChanged ignores it.
                tableView.Delete(rowIndex);//delete chosen row from current datagrid
                int deleteFindIndex = viewAll.Find(row);
                if (deleteFindIndex >= 0) 
                {
                    // Marking the Results row deleted makes adapter.Update run the DeleteCommand,
                    // whose source-bound parameters take that row's original values.
                    viewAll.Delete(deleteFindIndex);
                    //delete the same row from the database
                    OleDbCommand deleteCommand = new OleDbCommand("DELETE * FROM PTT_MEET_RESULT WHERE Meet = ? AND Event = ?AND FirstName = ? AND LastName = ?", PTTConnection);
                    deleteCommand.Parameters.Add("Meet", OleDbType.VarChar, 40, "Meet");
                    deleteCommand.Parameters.Add("Event", OleDbType.VarChar, 40, "Event");
                    deleteCommand.Parameters.Add("FirstName", OleDbType.VarChar, 40, "FirstName");
                    deleteCommand.Parameters.Add("LastName", OleDbType.VarChar, 40, "LastName");

                    adapter.DeleteCommand = deleteCommand;
                    adapter.Update(entrantDataSet, "Results");
                    // Accepting removes the deleted rows from both tables; if Find fails, the row
                    // vanishes only from this grid and stays marked deleted.
                    entrantDataSet.AcceptChanges();
                    currentGrid.Refresh();
                    Dirty = true;
                    if (DataSetChanged != null)
                        DataSetChanged();
                }
            }
            catch (OleDbException exceptionDelete)
            {
                MessageBox.Show(exceptionDelete.Message, "Team Timer Office");
            }
        }

        private void eventTable_MouseEnter(object sender, EventArgs e)
        {
            currentGrid = (DataGrid)sender;
        }

        //export the datagrids to HTML
        private void menuItemExportHTML_Click(object sender, EventArgs e)
        {
            // Writes to a file named after the entrant in a PTT folder under My Documents,
            // starting with a one-cell table holding the entrant's name.
            HtmlFile htmlFile = new HtmlFile();//create new html file
            string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            path = path + "\\PTT\\" + firstName + " " + lastName + ".html";
            htmlFile.CreateHtmlFile(path, firstName + " "+lastName);//set file title to the current entrant name
            HtmlTable entrantTable = new HtmlTable("");//create new html table containing entrant name
            entrantTable.m_iTableType = HtmlTable.Type.HTML_TABLE_GRAY;
            entrantTable.m_iColumn = 1;
            entrantTable.m_iRow = 1;
            entrantTable.m_iWidth = 100;
            entrantTable.m_iFixedRow = 1;
            entrantTable.m_sHeaderArray.Add(firstName + " " + lastName);
            entrantTable.MakeHtmlTable();
            htmlFile.AddTable(ref entrantTable);
            //for each datagrid convert into HTML
            foreach (DataGrid datagrid in eventTables)
            {
                HtmlTable htmlTable = new HtmlTable(datagrid.CaptionText);
                DataView tableView = (DataView)datagrid.DataSource;
                DataTable table = tableView.Table;
                // The header row counts as a fixed row only when row headers show; with four data
                // rows, three columns and headers shown, m_iRow is 5 and twelve data strings are
                // added.
                if (datagrid.RowHeadersVisible)
                    htmlTable.m_iFixedRow = 1;
                htmlTable.m_iFixedColumn = 1;
                htmlTable.m_iTableType = HtmlTable.Type.HTML_TABLE_GRAYBAND;
                htmlTable.m_iColumn = table.Columns.Count;
                htmlTable.m_iRow = table.Rows.Count + htmlTable.m_iFixedRow;
                htmlTable.m_iWidth = 100;
                //add headings
                foreach (DataColumn col in table.Columns)
                {
                    htmlTable.m_sHeaderArray.Add(col.Caption);
                }
				//add details
                for (int i = 0; i < table.Rows.Count; i++)
                    for (int j = 0; j < table.Columns.Count; j++)
                    {
                        // Values are added row by row, each row's columns in order, read from the
                        // underlying table rather than the grid's view.
                        htmlTable.m_sDataArray.Add(table.Rows[i][j].ToString());
                    }
                htmlTable.MakeHtmlTable();
                htmlFile.AddTable(ref htmlTable);        
            }
            //write to file
            htmlFile.WriteHtmlFile();
            
        }
        //export the datagrids to Excel
        private void menuItemExportExcel_Click(object sender,EventArgs e)
        {
            try
            {
                // Any old file is deleted and an empty one created before every grid's table is
                // passed to ExportDetails with that same path, in grid order.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                path += "\\PTT\\";
                path = path + firstName + " " + lastName;
                path += ".xls";
                //delete existing file if exists
                if (File.Exists(path))
                    File.Delete(path);
                //create new file
                FileStream file = File.Open(path,FileMode.CreateNew);
                file.Close();
                //create new export object
                Export export = new Export("Win");
                //export datagrid
                foreach (DataGrid datagrid in eventTables)
                {
                    export.ExportDetails(((DataView)datagrid.DataSource).Table, Export.ExportFormat.Excel, path);
                }
            }
            catch (Exception exceptionExcel)
            {
                MessageBox.Show(exceptionExcel.Message, "Team Timer Office");
            }
        }


        //export datagrid to comma separated file - similar to export to Excel function
        private void menuItemExportCSV_Click(object sender, EventArgs e)
        {
            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                path += "\\PTT\\";
                path = path + firstName + " " + lastName;
                path += ".csv";
                // Same steps as the Excel export, with a .csv file and the CSV format.
                if (File.Exists(path))
                    File.Delete(path);
                FileStream file = File.Open(path, FileMode.CreateNew);
                file.Close();
                Export export = new Export("Win");
                foreach (DataGrid datagrid in eventTables)
                {
                    export.ExportDetails(((DataView)datagrid.DataSource).Table, Export.ExportFormat.CSV, path);
                }
            }
            catch (Exception exceptionCSV)
            {
                MessageBox.Show(exceptionCSV.Message, "Team Timer Office");
            }
        }

        private void contextMenuLabel_Popup(object sender, EventArgs e)
        {

        }

        private void menuItemChangeGridFont_Click(object sender, EventArgs e)
        {
            fontDialog = new FontDialog();
            if (fontDialog.ShowDialog() == DialogResult.OK)
            {
                
                // Only the grid last tracked in currentGrid gets the new font.
                currentGrid.Font = fontDialog.Font;

            }
        }
        
        private void menuItem2_Click(object sender, EventArgs e)
        {
            // Clearing Dirty means closing will not offer to update the Pocket PC.
            Dirty = false;
        }

        //asks about updating the Pocket PC if changes have been made to entrants details
        private void EntrantReport_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
                // Closing is never cancelled; ExportFile runs only when the user answers Yes,
                // because && stops on a No, and it is passed the connection's DataSource.
                if (Dirty == true)
                {
                    // Yes sends the results file to the Pocket PC, as PDA Export sends a season.
                    if (MessageBox.Show("You have made changes to Pocket Team Timer. Do you wish to update your Pocket PC ?", "Team Timer Office", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes
                        && !new PocketTeamTimer().ExportFile(PTTConnection.DataSource))
                        MessageBox.Show(" File could not be copied. Check that your Pocket PC is connected", "Team Timer Office");
                }
        }
        //pass value when dataset has been updated and inform corresponding form
        private void form_DataSetChanged()
        {
            // Passes the companion form's change notice on to whoever listens to this form.
            if (this.DataSetChanged != null)
                DataSetChanged();
        }

	}
}
