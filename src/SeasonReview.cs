/*
 * Builds a tree of season results from a Jet results database and opens reports from it. On load
 * the form makes a connection from the file path it was given. LoadTables then fills dataSetSeason
 * with three kinds of table: meets, events linked to meets by the Meet column, and one entrant
 * table for each event and meet. It walks these to make season, meet, event and entrant nodes, and
 * each node's Tag holds a Key naming a report type. A double-click opens that report on the same
 * connection, and the report's DataSetChanged event makes the form clear and rebuild everything.
 * CalculateStatistics rewrites each FinalTime with the change from the entrant's previous result
 * in that event.
 */
using System;
using System.Drawing;
using System.Web;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;

namespace Team_Timer_Office {
	/// <summary>
	/// Summary description for SeasonReview.
	/// </summary>
	public class SeasonReview : Form
	{
		/// <summary>
		/// Database path, set only by the constructor that takes a path; SeasonReview_Load puts it
		/// into the connection string.
		/// </summary>
		string file;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.TreeView SeasonTree;
		private OleDbConnection PTTConnection;
		private DataSet dataSetSeason;
		private OleDbCommand oleDbSelectCommand;
		private OleDbCommand oleDbInsertCommand;
		private OleDbCommand oleDbUpdateCommand;
		private OleDbCommand oleDbDeleteCommand;
		private OleDbDataAdapter adapter;

		public SeasonReview()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Only this constructor hooks QueryContinueDrag.
			QueryContinueDrag += new QueryContinueDragEventHandler(SeasonView_QueryContinueDrag);
		}

		public SeasonReview(string file)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.file = file;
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
			this.SeasonTree = new System.Windows.Forms.TreeView();
			this.PTTConnection = new System.Data.OleDb.OleDbConnection();
			this.dataSetSeason = new System.Data.DataSet();
			this.oleDbSelectCommand = new System.Data.OleDb.OleDbCommand();
			this.oleDbInsertCommand = new System.Data.OleDb.OleDbCommand();
			this.oleDbUpdateCommand = new System.Data.OleDb.OleDbCommand();
			this.oleDbDeleteCommand = new System.Data.OleDb.OleDbCommand();
			this.adapter = new System.Data.OleDb.OleDbDataAdapter();
			((System.ComponentModel.ISupportInitialize)(this.dataSetSeason)).BeginInit();
			this.SuspendLayout();
			// 
			// SeasonTree
			// 
			this.SeasonTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SeasonTree.HotTracking = true;
			this.SeasonTree.ImageIndex = -1;
			this.SeasonTree.LabelEdit = true;
			this.SeasonTree.Location = new System.Drawing.Point(0, 0);
			this.SeasonTree.Name = "SeasonTree";
			this.SeasonTree.SelectedImageIndex = -1;
			this.SeasonTree.Size = new System.Drawing.Size(292, 266);
			this.SeasonTree.TabIndex = 0;
			this.SeasonTree.DoubleClick += new System.EventHandler(this.SeasonTree_DoubleClick);
			this.SeasonTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.SeasonTree_AfterSelect);
			this.SeasonTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.SeasonTree_DragEnter);
			this.SeasonTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.SeasonTree_ItemDrag);
			this.SeasonTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.SeasonTree_DragDrop);
			// 
			// PTTConnection
			// 
			this.PTTConnection.ConnectionString = @"Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database Locking Mode=0;Data Source=""C:\Documents and Settings\jdoe\Desktop\1712725869PTT_RESULT.mdb"";Mode=Share Deny None;Jet OLEDB:Engine Type=4;Provider=""Microsoft.Jet.OLEDB.4.0"";Jet OLEDB:System database=;Jet OLEDB:SFP=False;persist security info=False;Extended Properties=;Jet OLEDB:Compact Without Replica Repair=False;Jet OLEDB:Encrypt Database=False;Jet OLEDB:Create System Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;User ID=Admin;Jet OLEDB:Global Bulk Transactions=1";
			this.PTTConnection.InfoMessage += new System.Data.OleDb.OleDbInfoMessageEventHandler(this.PTTConnection_InfoMessage);
			// 
			// dataSetSeason
			// 
			this.dataSetSeason.DataSetName = "NewDataSet";
			this.dataSetSeason.Locale = new System.Globalization.CultureInfo("en-NZ");
			// 
			// adapter
			// 
			this.adapter.DeleteCommand = this.oleDbDeleteCommand;
			this.adapter.InsertCommand = this.oleDbInsertCommand;
			this.adapter.SelectCommand = this.oleDbSelectCommand;
			this.adapter.UpdateCommand = this.oleDbUpdateCommand;
			// 
			// SeasonReview
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Controls.Add(this.SeasonTree);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "SeasonReview";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Current Season";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SeasonReview_Closing);
			this.Load += new System.EventHandler(this.SeasonReview_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataSetSeason)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Does nothing when Connection is null. An OleDbException is shown in a message box, and
		/// any nodes already added stay in the tree. Relations.Add throws on a second MeetEvents
		/// relation, so the dataset must be emptied before calling again, as
		/// SeasonReview_DataSetChanged does.
		/// </summary>
		private void LoadTables(OleDbConnection Connection)
		{
			if(Connection != null)
			{
				try
				{
					TreeNode season = New("Season Results",null); 
					adapter.SelectCommand = new OleDbCommand("SELECT DISTINCT Meet,Location,Date from PTT_MEET_RESULT",Connection);
					adapter.Fill(dataSetSeason, "Meets");

					adapter.SelectCommand = new OleDbCommand("select distinct Meet,Event,Laps from PTT_MEET_RESULT",Connection);
					adapter.Fill(dataSetSeason, "Events");

					DataColumn meetColumn = dataSetSeason.Tables["Meets"].Columns["Meet"];
					DataColumn eventsColumn = dataSetSeason.Tables["Events"].Columns["Meet"];

					// With false, no constraint is created, so an event whose Meet has no row in
					// Meets is allowed and never appears in the tree.
					DataRelation meetToEvents = new DataRelation("MeetEvents", meetColumn, eventsColumn, false);
					dataSetSeason.Relations.Add(meetToEvents);


					int lapTotal;

					foreach (DataRow eventrow in dataSetSeason.Tables["Events"].Rows)
					{
						// Laps sets how many lap columns are selected; with Laps = 3 the query
						// adds Lap1,Lap2,Lap3 after FinalTime.
						lapTotal = int.Parse(eventrow["Laps"].ToString());
						string eventID = eventrow["Event"].ToString();
						string meetID = eventrow["Meet"].ToString();

						string meetquerySql = "select distinct Meet,Event,FirstName,LastName,FinalTime";
						for(int index = 1; index <= lapTotal; index++)
						{
							meetquerySql += ",";
							meetquerySql += "Lap"+index;
						}
						meetquerySql += " from PTT_MEET_RESULT where Meet = ?";
				
						meetquerySql += " and Event = ?";
				
						// Reuses the Events command, replacing its text and parameters. OleDb
						// parameters bind by position, so Meet must be added before Event to match
						// the two placeholders.
						adapter.SelectCommand.CommandText = meetquerySql;
						adapter.SelectCommand.Parameters.Clear();
						adapter.SelectCommand.Parameters.AddWithValue("@Meet", meetID);
						adapter.SelectCommand.Parameters.AddWithValue("@Event", eventID);
						// The table name is the event, a space, then the meet: event 100m at meet
						// M1 gives "100m M1", the name looked up again when the entrant nodes are
						// built.
						adapter.Fill(dataSetSeason, eventID  + " " + meetID);
					}


					foreach (DataRow meetrow in dataSetSeason.Tables["Meets"].Rows)
					{
						string meetID = meetrow["Meet"].ToString();
						TreeNode thisMeet = New(meetID, season); 
						thisMeet.Tag = new Key(typeof(MeetReport),meetID);
						foreach (DataRow eventrow in meetrow.GetChildRows("MeetEvents"))
						{
							string eventID = eventrow["Event"].ToString();
							TreeNode thisEvent = New(eventID, thisMeet); 
							// Event nodes carry the meet's key, so double-clicking an event opens
							// its meet report.
							thisEvent.Tag = new Key(typeof(MeetReport),meetID);
							foreach (DataRow entrantrow in dataSetSeason.Tables[(eventID  + " " + meetID)].Rows)
							{
								string First = entrantrow["FirstName"].ToString();
								string Last = entrantrow["LastName"].ToString();
								TreeNode thisEntrant = New(First + " " + Last, thisEvent); 
								// Entrants are keyed by first and last name only, not by meet or
								// event.
								thisEntrant.Tag = new Key(typeof(EntrantReport),First,Last); 
							}
						}
					}
					season.Expand();
				}
				catch(OleDbException ex)
				{
					MessageBox.Show(ex.Message, "Team Timer Office");     
				}        
			}
		}
		private void CalculateStatistics()
		{
			try
			{
				string sql = "select distinct FirstName, LastName from PTT_MEET_RESULT";

				DataTable entrantTable = new DataTable("Entrants");
				adapter.SelectCommand = new OleDbCommand(sql,PTTConnection);
				adapter.Fill(entrantTable);

				sql = "select distinct Event from PTT_MEET_RESULT";

				DataTable eventTable= new DataTable("Events");
				adapter.SelectCommand = new OleDbCommand(sql,PTTConnection);
				adapter.Fill(eventTable);

				// Opened by hand because ExecuteNonQuery needs an open connection, while Fill
				// opens and closes a closed connection itself. It is closed again when the method
				// ends, however it ends.
				PTTConnection.Open();

				foreach (DataRow entrant in entrantTable.Rows)
				{
					foreach (DataRow eve in eventTable.Rows)
					{
						string fetchall= "select distinct FinalTime, Date, Meet, Location "+
							" from PTT_MEET_RESULT where FirstName = ?"+
							" and LastName = ?"+
							" and Event = ? order by Date ASC";
					
						DataTable td = new DataTable("stats");
						adapter.SelectCommand = new OleDbCommand(fetchall,PTTConnection);
						adapter.SelectCommand.Parameters.AddWithValue("@FirstName", entrant["FirstName"]);
						adapter.SelectCommand.Parameters.AddWithValue("@LastName", entrant["LastName"]);
						adapter.SelectCommand.Parameters.AddWithValue("@Event", eve["Event"]);
						adapter.Fill(td);

						// Rows are in date order. The loop walks from the newest result down to
						// the second, comparing each with the one before it. The earliest result
						// is never changed, and with one row the loop does not run.
						for(int index = td.Rows.Count-1; index > 0 ;index--)
						{
							string ft1 = td.Rows[index]["FinalTime"].ToString();
							// Drops any earlier " (…)" suffix so an already-marked time parses
							// again.
							int pos1 = ft1.IndexOf('(');
							if(pos1 != -1)
								ft1 = ft1.Substring(0,pos1).TrimEnd();

							string ft2 = td.Rows[index-1]["FinalTime"].ToString();	
							int pos2 = ft2.IndexOf('(');
							if(pos2 != -1)
								ft2 = ft2.Substring(0,pos2).TrimEnd();

							float f1 = Seconds(ft1);
							float f2 = Seconds(ft2);

							// With ft1 "33.10" and ft2 "32.50" the result is "33.10  (00.60)", and with
							// ft2 "33.70" it is "33.10  (-00.60)", the sign inside the brackets.
							string result = ft1+" "+(f1-f2).ToString(" (00.00); (-00.00)");

							// The update matches entrant, event and meet, so every such row for
							// that meet gets the same text.
							string finalstats = "update PTT_MEET_RESULT set FinalTime = ?"+
								" where FirstName = ?"+
								" and LastName = ?"+
								" and Event = ?"+
								" and Meet = ?";

							adapter.UpdateCommand=new OleDbCommand(finalstats,PTTConnection);
							adapter.UpdateCommand.Parameters.AddWithValue("@FinalTime", result);
							adapter.UpdateCommand.Parameters.AddWithValue("@FirstName", entrant["FirstName"]);
							adapter.UpdateCommand.Parameters.AddWithValue("@LastName", entrant["LastName"]);
							adapter.UpdateCommand.Parameters.AddWithValue("@Event", eve["Event"]);
							adapter.UpdateCommand.Parameters.AddWithValue("@Meet", td.Rows[index]["Meet"]);
							adapter.UpdateCommand.ExecuteNonQuery();
						}
					}
				}
			}
			catch(OleDbException ex)
			{
				MessageBox.Show(ex.Message, "Team Timer Office");     
			} 
			finally
			{
				if (PTTConnection.State == ConnectionState.Open)
					PTTConnection.Close();
			}
		}

		/// <summary>
		/// A final time in seconds, such as 62.5, or in minutes and seconds, such as 1:02.5; both
		/// give 62.5.
		/// </summary>
		private static float Seconds(string time)
		{
			int colon = time.IndexOf(':');
			if (colon == -1)
				return float.Parse(time);
			return int.Parse(time.Substring(0, colon)) * 60 + float.Parse(time.Substring(colon + 1));
		}

		private void SeasonReview_Load(object sender, System.EventArgs e)
		{
			string connectionstring = "Provider=\"Microsoft.Jet.OLEDB.4.0\";Data Source="+file;
	
			PTTConnection = new OleDbConnection(connectionstring);

			LoadTables(PTTConnection);
		}
		/// <summary>
		/// Adds a root node when node is null, otherwise a child of node, and returns the new node.
		/// </summary>
		private TreeNode New(string text, TreeNode node)
		{
			if (node == null)
				return SeasonTree.Nodes.Add(text);

			return node.Nodes.Add(text);
		}
		
		private void SeasonTree_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
		
		}

		private void SeasonTree_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
		}

		private void SeasonView_QueryContinueDrag(object sender,QueryContinueDragEventArgs e)
		{
			// Keeps a drag going whatever keys or buttons change.
			e.Action = DragAction.Continue;
		}

		private void SeasonTree_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
		
		}

		private void SeasonTree_DoubleClick(object sender, System.EventArgs e)
		{
			// shows the results for the clicked thing
			if((SeasonTree.SelectedNode != null)&&(SeasonTree.SelectedNode.Tag != null))
			{
				Form report = null;
				// The Tag is cast straight to Key; LoadTables sets a Key on every node except the
				// root.
				Key key = (Key)SeasonTree.SelectedNode.Tag;
				if(key.type == typeof(MeetReport))
				{
					report = new MeetReport(PTTConnection,key.keys);
					((MeetReport)report).DataSetChanged += new MeetReport.OnUpdate(SeasonReview_DataSetChanged);
				}
				if(key.type ==  typeof(EntrantReport))
				{
					report = new EntrantReport(PTTConnection,key.keys);
					((EntrantReport)report).DataSetChanged += new EntrantReport.OnUpdate(SeasonReview_DataSetChanged);
				}
				if(report != null)
				{
					// The report opens beside this form under the same MDI parent and shares its
					// connection.
					report.MdiParent = this.MdiParent;
					report.Show();
				}
			}
		}

		private void PTTConnection_InfoMessage(object sender, System.Data.OleDb.OleDbInfoMessageEventArgs e)
		{
		
		}

		private void SeasonTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
		
		}

		/// <summary>
		/// Relations are cleared before tables so MeetEvents no longer ties them together.
		/// LoadTables can then add the relation again to an empty dataset.
		/// </summary>
		private void SeasonReview_DataSetChanged()
		{
			/// Reload the treeview
			SeasonTree.CollapseAll();
			SeasonTree.Nodes.Clear();
			dataSetSeason.Relations.Clear();
			dataSetSeason.Tables.Clear();
			LoadTables(PTTConnection);
		}

		private void SeasonReview_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Asks the assistant form to reload its own tree as this window closes.
			AssistantForm.Assistant().LoadTree();
		}
	}
}
